-- 栏目导航：结果一为栏目本身（栏目号、名称、上级栏目号与名称、外链），
-- 结果二为所在大栏目的下级栏目（顶级栏目取其下级，否则取同级），结果三为本栏目的下级栏目（子菜单）
CREATE PROCEDURE Web_NewsClass_GetNavByID
    @NewsClassID bigint
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @KindID varchar(20)
    DECLARE @Parent varchar(20)
    SET @KindID = CAST(@NewsClassID AS varchar(20))
    SELECT @Parent = Parent FROM WEB_ResourceKind WHERE KindID = @KindID
    SELECT K.KindID AS NewsClassID, K.KindName AS NewsClassName, ISNULL(K.Parent, '0') AS NewsClassParentID,
        P.KindName AS NewsClassParentName, K.LinkUrl AS NewsClassOutLink
    FROM WEB_ResourceKind K LEFT JOIN WEB_ResourceKind P ON K.Parent = P.KindID
    WHERE K.KindID = @KindID
    IF ISNULL(@Parent, '0') = '0'
        SET @Parent = @KindID
    SELECT KindID AS NewsClassID, KindName AS NewsClassName, LinkUrl AS NewsClassOutLink, KindID, KindName
    FROM WEB_ResourceKind
    WHERE Parent = @Parent AND Status = 1
    ORDER BY OrderID, KindID
    SELECT KindID AS NewsClassID, KindName AS NewsClassName, LinkUrl AS NewsClassOutLink, KindID, KindName
    FROM WEB_ResourceKind
    WHERE Parent = @KindID AND Status = 1
    ORDER BY OrderID, KindID
END
GO
