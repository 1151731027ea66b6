-- 锁定（@IsLock 1）或解锁（0）求职者：别人锁定的不能再锁，也只有锁定人能解锁
CREATE PROCEDURE HR_JobSeeker_Lock
    @JobSeekerID bigint,
    @UserID bigint,
    @IsLock int,
    @Remark varchar(1000) = ''
AS
BEGIN
    IF NOT EXISTS(SELECT 1 FROM WEB_JobSeeker WHERE ID = @JobSeekerID)
    BEGIN
        SELECT -1 AS NS_Code, '求职者不存在' AS NS_Summary
        RETURN
    END
    IF EXISTS(SELECT 1 FROM WEB_JobSeeker WHERE ID = @JobSeekerID AND IsNull(IsLocked,0) = 1 AND IsNull(LockUpdateUserID,0) <> @UserID)
    BEGIN
        SELECT -2 AS NS_Code, '已被他人锁定' AS NS_Summary
        RETURN
    END
    UPDATE WEB_JobSeeker SET IsLocked = @IsLock, LockUpdateUserID = CASE WHEN @IsLock = 1 THEN @UserID ELSE NULL END,
        LockTime = GetDate(), LockRemark = @Remark
    WHERE ID = @JobSeekerID
    SELECT 100 AS NS_Code, CASE WHEN @IsLock = 1 THEN '已锁定' ELSE '已解锁' END AS NS_Summary
END
GO
