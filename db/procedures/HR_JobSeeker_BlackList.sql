-- 求职者列入（@IsBlackList 1）或移出（0）黑名单，记下原因
CREATE PROCEDURE HR_JobSeeker_BlackList
    @JobSeekerID bigint,
    @UserID bigint,
    @IsBlackList int,
    @BlackListCause varchar(1000) = ''
AS
BEGIN
    IF NOT EXISTS(SELECT 1 FROM WEB_JobSeeker WHERE ID = @JobSeekerID)
    BEGIN
        SELECT -1 AS NS_Code, '求职者不存在' AS NS_Summary
        RETURN
    END
    UPDATE WEB_JobSeeker SET IsBlacklist = @IsBlackList, BlackListCause = @BlackListCause, BlacklistUpdateUserID = @UserID, UpdateUserID = @UserID, UpdateTime = GetDate()
    WHERE ID = @JobSeekerID
    SELECT 100 AS NS_Code, CASE WHEN @IsBlackList = 1 THEN '已列入黑名单' ELSE '已移出黑名单' END AS NS_Summary
END
GO
