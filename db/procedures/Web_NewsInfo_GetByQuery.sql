-- 按条件分页查询信息：@Condition 为调用方拼好的条件（以 and 开头，别名 A=WEB_Resource、B=WEB_ResourceKind），
-- @PageIndex 从 0 起；结果一为当页信息，结果二为总条数
CREATE PROCEDURE Web_NewsInfo_GetByQuery
    @PageIndex int,
    @PageSize int,
    @Condition nvarchar(1000),
    @OrderBy nvarchar(250)
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @Sql nvarchar(4000)
    IF @OrderBy IS NULL OR LTRIM(RTRIM(@OrderBy)) = ''
        SET @OrderBy = N'A.TopPoint, A.OrderID, A.PublicDate desc'
    IF @Condition IS NULL
        SET @Condition = N''
    SET @Sql = N'select * from (select row_number() over (order by ' + @OrderBy + N') as RowNum, A.*, '
        + N'A.Title as NewsTitle, A.ResourceID as NewsID, A.KindID as NewsClassID, A.PublicDate as NewsDate, '
        + N'A.URL as NewsOutLink, A.ImageUrl as NewsImgUrl, A.Content as NewsContent, B.KindName as NewsClassName '
        + N'from WEB_Resource A left join WEB_ResourceKind B on A.KindID=B.KindID where 1=1 ' + @Condition
        + N') T where RowNum > ' + CAST(@PageIndex * @PageSize AS nvarchar(20))
        + N' and RowNum <= ' + CAST((@PageIndex + 1) * @PageSize AS nvarchar(20)) + N' order by RowNum'
    EXEC (@Sql)
    SET @Sql = N'select count(*) as TotalCount from WEB_Resource A left join WEB_ResourceKind B on A.KindID=B.KindID where 1=1 ' + @Condition
    EXEC (@Sql)
END
GO
