-- 考勤机 @AppID 上的员工 @UserID 重新同步：有打卡权限的标为待同步（IsSync 0），由下次同步重传中控；@OPUserID 为操作员
CREATE PROCEDURE HR_WorkCheckApp_ResetUserSync
    @AppID bigint,
    @UserID bigint,
    @OPUserID bigint
AS
BEGIN
    IF NOT EXISTS(SELECT 1 FROM HR_WorkCheckInstallationUser WHERE AppID = @AppID AND UserID = @UserID)
    BEGIN
        SELECT -1 AS NS_Code, '该员工不能在此考勤机打卡' AS NS_Summary
        RETURN
    END
    UPDATE HR_WorkCheckInstallationUser SET IsSync = 0, SyncTime = NULL WHERE AppID = @AppID AND UserID = @UserID
    SELECT 100 AS NS_Code, '已重置，等待同步' AS NS_Summary
END
GO
