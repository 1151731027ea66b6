-- 设施网首页（FacDefault.aspx）：0 图片轮播 9010（有图片的信息）
CREATE PROCEDURE Web_NewsInfo_GetFacTopAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT TOP 5 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A
    WHERE A.KindID = '9010' AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
END
GO
