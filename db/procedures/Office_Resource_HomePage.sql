-- 信息管理统计（Resource.Query）：操作员（@UserID）可管理的栏目（WEB_ResourceKind.PowerUsersID 为空或含其编号，同 Resource.del）
-- 中已发布的信息，每个栏目一行：信息条数（ResourceCount）与点击数合计（Hits）
CREATE PROCEDURE Office_Resource_HomePage
    @UserID bigint = 0
AS
BEGIN
    SELECT K.KindID, K.KindName, Count(*) AS ResourceCount, Sum(A.Hits) AS Hits
    FROM WEB_Resource A INNER JOIN WEB_ResourceKind K ON A.KindID = K.KindID
    WHERE IsNull(K.PowerUsersID, '') = '' OR CHARINDEX(',' + CAST(@UserID AS varchar(20)) + ',', ',' + K.PowerUsersID + ',') > 0
    GROUP BY K.KindID, K.KindName, K.OrderID
    ORDER BY K.OrderID, K.KindID
    RETURN 0
END
GO
