-- 给考勤机 @AppID 加打卡权限：@TypeID 0 所有人，1 员工，2 部门；@CID 为员工或部门（逗号分隔）；然后重算可打卡员工
CREATE PROCEDURE HR_WorkCheckApp_SetMethod
    @AppID varchar(20),
    @TypeID varchar(10),
    @CID varchar(8000) = '0',
    @CreateUserID varchar(20) = '0'
AS
BEGIN
    IF NOT EXISTS(SELECT 1 FROM HR_WorkCheckInstallation WHERE ID = @AppID)
    BEGIN
        SELECT -1 AS NS_Code, '考勤机不存在' AS NS_Summary
        RETURN
    END
    IF @TypeID = '0'
    BEGIN
        IF NOT EXISTS(SELECT 1 FROM HR_WorkCheckInstallationMethod WHERE AppID = @AppID AND TypeID = 0)
            INSERT INTO HR_WorkCheckInstallationMethod(AppID, TypeID, CID, CreateUserID) VALUES(@AppID, 0, 0, @CreateUserID)
    END
    ELSE
        INSERT INTO HR_WorkCheckInstallationMethod(AppID, TypeID, CID, CreateUserID)
        SELECT @AppID, @TypeID, F1, @CreateUserID FROM f_splitstr(@CID, ',')
        WHERE F1 NOT IN (SELECT CID FROM HR_WorkCheckInstallationMethod WHERE AppID = @AppID AND TypeID = @TypeID)
    EXEC HR_WorkCheckApp_ResetMethod @AppID = @AppID
END
GO
