-- 保存信息类别：@KindID 为空时在 @Parent（空或 0 为顶级）下新增，编号为上级编号加两位顺序号（顶级为四位顶级编号的最大值加一），
-- 层次、上级路径（AncestorID、AncestorName）与排序串（OrderStr）随上级，上级不再是末级；@KindID 非空时修改该类别
-- （名称改了，下级的名称路径随之改）。同一上级下类别名称不能重复（-1），上级或要修改的类别不存在（-2）。
-- 回 NS_Code 100 与类别编号 KindID。@UserID 为操作人。
CREATE PROCEDURE WEB_ResourceKind_Save
    @KindID varchar(20) = '',
    @KindName nvarchar(100),
    @Parent varchar(20) = '0',
    @Flag int = 2,
    @Status int = 1,
    @OrderID int = 0,
    @LinkUrl nvarchar(500) = NULL,
    @GroupID varchar(100) = NULL,
    @PowerUsersID varchar(2000) = NULL,
    @UserID bigint = 0
AS
BEGIN
    DECLARE @Layer int, @AncestorID varchar(200), @AncestorName nvarchar(1000), @OrderStr varchar(200), @Next int, @OldName nvarchar(1000), @Path varchar(200)
    SET @KindID = IsNull(@KindID, '')
    SET @Parent = IsNull(@Parent, '')
    SET @OrderID = IsNull(@OrderID, 0)
    IF @KindID <> ''
    BEGIN
        SELECT @Parent = Parent, @OldName = AncestorName, @Path = IsNull(AncestorID, '|') + KindID + '|' FROM WEB_ResourceKind WHERE KindID = @KindID
        IF @Parent IS NULL
        BEGIN
            SELECT -2 AS NS_Code, N'类别不存在' AS NS_Summary
            RETURN 0
        END
    END
    IF EXISTS(SELECT 1 FROM WEB_ResourceKind WHERE Parent = @Parent AND KindName = @KindName AND KindID <> @KindID)
    BEGIN
        SELECT -1 AS NS_Code, N'同一上级下已有该类别名称' AS NS_Summary
        RETURN 0
    END
    IF @Parent IN ('', '0')
        SELECT @Layer = 1, @AncestorID = '|', @AncestorName = @KindName, @OrderStr = RIGHT('000' + CAST(@OrderID AS varchar(10)), 3)
    ELSE
    BEGIN
        SELECT @Layer = Layer + 1, @AncestorID = IsNull(AncestorID, '|') + KindID + '|',
            @AncestorName = IsNull(AncestorName, KindName) + '/' + @KindName,
            @OrderStr = IsNull(OrderStr, '') + RIGHT('000' + CAST(@OrderID AS varchar(10)), 3)
        FROM WEB_ResourceKind WHERE KindID = @Parent
        IF @Layer IS NULL
        BEGIN
            SELECT -2 AS NS_Code, N'上级类别不存在' AS NS_Summary
            RETURN 0
        END
    END

    IF @KindID = ''
    BEGIN
        IF @Parent IN ('', '0')
        BEGIN
            SET @Parent = '0'
            SELECT @Next = IsNull(Max(CAST(KindID AS int)), 1000) + 1 FROM WEB_ResourceKind WHERE Layer = 1 AND LEN(KindID) = 4
            SET @KindID = CAST(@Next AS varchar(20))
        END
        ELSE
        BEGIN
            SELECT @Next = IsNull(Max(CAST(RIGHT(KindID, 2) AS int)), 0) + 1 FROM WEB_ResourceKind
            WHERE Parent = @Parent AND LEN(KindID) = LEN(@Parent) + 2 AND LEFT(KindID, LEN(@Parent)) = @Parent
            IF @Next > 99
            BEGIN
                SELECT -3 AS NS_Code, N'该上级下的类别已满' AS NS_Summary
                RETURN 0
            END
            SET @KindID = @Parent + RIGHT('0' + CAST(@Next AS varchar(2)), 2)
            UPDATE WEB_ResourceKind SET IsLeaf = 0 WHERE KindID = @Parent
        END
        INSERT INTO WEB_ResourceKind(KindID, KindName, Parent, AncestorID, AncestorName, OrderStr, Layer, IsLeaf, Flag, Status, OrderID, LinkUrl, GroupID, PowerUsersID)
        VALUES(@KindID, @KindName, @Parent, @AncestorID, @AncestorName, @OrderStr, @Layer, 1, IsNull(@Flag, 2), IsNull(@Status, 1), @OrderID, @LinkUrl, @GroupID, @PowerUsersID)
    END
    ELSE
    BEGIN
        UPDATE WEB_ResourceKind SET KindName = @KindName, AncestorName = @AncestorName, OrderStr = @OrderStr, Flag = IsNull(@Flag, Flag),
            Status = IsNull(@Status, Status), OrderID = @OrderID, LinkUrl = @LinkUrl, GroupID = @GroupID, PowerUsersID = @PowerUsersID
        WHERE KindID = @KindID
        IF @OldName IS NOT NULL AND @OldName <> @AncestorName
            UPDATE WEB_ResourceKind SET AncestorName = @AncestorName + SUBSTRING(AncestorName, LEN(@OldName) + 1, 1000)
            WHERE AncestorID LIKE @Path + '%' AND LEFT(AncestorName, LEN(@OldName) + 1) = @OldName + '/'
    END
    SELECT 100 AS NS_Code, N'保存成功' AS NS_Summary, @KindID AS KindID
    RETURN 0
END
GO
