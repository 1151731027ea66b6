-- 删除一条人事变动（ChangeDetail.delete）：删除 HR_ChangeDetail 中的 @ID，并在操作日志记下操作人（@UserID）、员工与变动内容。
-- 没有这条变动时返回 -1。
CREATE PROCEDURE HumanResource_ChangeDetail_Del
    @ID bigint,
    @UserID bigint
AS
BEGIN
    DECLARE @Employee bigint, @Title nvarchar(200)
    SELECT @Employee = UserID, @Title = Title FROM HR_ChangeDetail WHERE ID = @ID
    IF @Employee IS NULL RETURN -1
    BEGIN TRANSACTION
    DELETE FROM HR_ChangeDetail WHERE ID = @ID
    INSERT INTO System_OperationLog(UserID, Summary, OperatorDate, KeyName, KeyValue)
    VALUES(@UserID, N'删除人事变动：' + IsNull(@Title, '') + N'（ID ' + CONVERT(varchar(20), @ID) + N'）', GETDATE(), 'UserID', @Employee)
    COMMIT TRANSACTION
    RETURN 0
END
GO
