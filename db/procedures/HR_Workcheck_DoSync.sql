-- 生成待传中控的数据：考勤机 @CID（逗号分隔，空为全部启用的考勤机）的设备、区域，
-- 以及尚未同步的可打卡员工与其区域权限
CREATE PROCEDURE HR_Workcheck_DoSync
    @CID varchar(8000) = '',
    @UserID bigint = 0
AS
BEGIN
    DECLARE @Apps TABLE(ID bigint)
    INSERT INTO @Apps(ID) SELECT ID FROM HR_WorkCheckInstallation
    WHERE Status = 1 AND (IsNull(@CID, '') = '' OR ID IN (SELECT F1 FROM f_splitstr(@CID, ',')))

    INSERT INTO HR_WorkCheckAreaToZK(AreaID, AreaName, FatherAreaID, Status, Flag)
    SELECT DISTINCT D.DepartmentID, D.DepartmentName, D.FatherDepartmentID, D.Status, 0
    FROM HR_WorkCheckInstallation A INNER JOIN System_Department D ON A.DepartmentID = D.DepartmentID
    WHERE A.ID IN (SELECT ID FROM @Apps)
      AND NOT EXISTS(SELECT 1 FROM HR_WorkCheckAreaToZK Z WHERE Z.AreaID = D.DepartmentID AND Z.AreaName = D.DepartmentName)

    INSERT INTO HR_WorkCheckInstallationToZK(SN, AppName, AreaID, Status, Flag)
    SELECT A.AppCode, A.AppName, A.DepartmentID, A.Status, 0 FROM HR_WorkCheckInstallation A
    WHERE A.ID IN (SELECT ID FROM @Apps)
      AND NOT EXISTS(SELECT 1 FROM HR_WorkCheckInstallationToZK Z WHERE Z.SN = A.AppCode AND Z.AppName = A.AppName AND Z.Status = A.Status)

    INSERT INTO System_UsersToZK(UserID, UserCode, UserName, DepartmentID, UserStatus, Flag)
    SELECT DISTINCT U.UserID, U.certificateName, U.UserName, U.DepartmentID, U.UserStatus, 0
    FROM HR_WorkCheckInstallationUser I INNER JOIN System_Users U ON I.UserID = U.UserID
    WHERE I.AppID IN (SELECT ID FROM @Apps) AND I.IsSync = 0
      AND NOT EXISTS(SELECT 1 FROM System_UsersToZK Z WHERE Z.UserID = U.UserID AND Z.Flag = 0)

    INSERT INTO HR_WorkCheckUserAreaToZK(UserID, AreaID, Status, Flag)
    SELECT DISTINCT I.UserID, A.DepartmentID, 1, 0
    FROM HR_WorkCheckInstallationUser I INNER JOIN HR_WorkCheckInstallation A ON I.AppID = A.ID
    WHERE I.AppID IN (SELECT ID FROM @Apps) AND I.IsSync = 0
      AND NOT EXISTS(SELECT 1 FROM HR_WorkCheckUserAreaToZK Z WHERE Z.UserID = I.UserID AND Z.AreaID = A.DepartmentID AND Z.Flag = 0)
    RETURN 0
END
GO
