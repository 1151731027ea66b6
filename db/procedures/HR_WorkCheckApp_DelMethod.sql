-- 删去考勤机 @AppID 的打卡权限 @ID（逗号分隔），然后重算可打卡员工
CREATE PROCEDURE HR_WorkCheckApp_DelMethod
    @AppID varchar(20),
    @ID varchar(8000)
AS
BEGIN
    DELETE FROM HR_WorkCheckInstallationMethod WHERE AppID = @AppID AND ID IN (SELECT F1 FROM f_splitstr(@ID, ','))
    EXEC HR_WorkCheckApp_ResetMethod @AppID = @AppID
END
GO
