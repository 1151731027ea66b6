-- 按考勤机 @AppID 的打卡权限（HR_WorkCheckInstallationMethod）重算可打卡员工：新加的待同步，不再有权限的删去
CREATE PROCEDURE HR_WorkCheckApp_ResetMethod
    @AppID bigint
AS
BEGIN
    DECLARE @Users TABLE(UserID bigint)
    INSERT INTO @Users(UserID)
    SELECT DISTINCT U.UserID FROM System_Users U
    INNER JOIN HR_WorkCheckInstallationMethod M ON M.AppID = @AppID
        AND (M.TypeID = 0 OR (M.TypeID = 1 AND M.CID = U.UserID) OR (M.TypeID = 2 AND M.CID = U.DepartmentID))
    WHERE U.UserStatus = '1'
    DELETE FROM HR_WorkCheckInstallationUser WHERE AppID = @AppID AND UserID NOT IN (SELECT UserID FROM @Users)
    INSERT INTO HR_WorkCheckInstallationUser(AppID, UserID, IsSync)
    SELECT @AppID, UserID, 0 FROM @Users WHERE UserID NOT IN (SELECT UserID FROM HR_WorkCheckInstallationUser WHERE AppID = @AppID)
    UPDATE HR_WorkCheckInstallation SET LastMethodTime = GetDate() WHERE ID = @AppID
    SELECT 100 AS NS_Code, '已重算' AS NS_Summary
END
GO
