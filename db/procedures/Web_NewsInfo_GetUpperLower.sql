-- 上一篇、下一篇：@KindId 为栏目号（可为逗号分隔的一组栏目），
-- 结果一为上一篇（较新的一篇），结果二为下一篇（较早的一篇）
CREATE PROCEDURE Web_NewsInfo_GetUpperLower
    @ResourceId int,
    @KindId nvarchar(100)
AS
BEGIN
    SET NOCOUNT ON
    SELECT TOP 1 ResourceID AS NewsID, Title AS NewsTitle, KindID AS NewsClassID, PublicDate AS NewsDate
    FROM WEB_Resource
    WHERE CHARINDEX(',' + KindID + ',', ',' + @KindId + ',') > 0 AND ResourceID > @ResourceId
    ORDER BY ResourceID
    SELECT TOP 1 ResourceID AS NewsID, Title AS NewsTitle, KindID AS NewsClassID, PublicDate AS NewsDate
    FROM WEB_Resource
    WHERE CHARINDEX(',' + KindID + ',', ',' + @KindId + ',') > 0 AND ResourceID < @ResourceId
    ORDER BY ResourceID DESC
END
GO
