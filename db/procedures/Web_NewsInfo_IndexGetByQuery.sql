-- 首页按栏目分页取信息：@Condition 为栏目号，含其下一级栏目；只取在显示期内的信息
-- 结果一为当页信息，结果二为总条数
CREATE PROCEDURE Web_NewsInfo_IndexGetByQuery
    @PageIndex int,
    @PageSize int,
    @Condition nvarchar(1000)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @KindID varchar(20)
    SET @KindID = LTRIM(RTRIM(@Condition))
    SELECT * FROM (
        SELECT row_number() over (order by A.TopPoint, A.OrderID, A.PublicDate desc) AS RowNum, A.*,
            A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate,
            A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
        FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
        WHERE (A.KindID = @KindID OR B.Parent = @KindID)
            AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ) T
    WHERE RowNum > @PageIndex * @PageSize AND RowNum <= (@PageIndex + 1) * @PageSize
    ORDER BY RowNum
    SELECT COUNT(*) AS TotalCount
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = @KindID OR B.Parent = @KindID)
        AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
END
GO
