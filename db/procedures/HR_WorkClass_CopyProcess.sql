-- 人事变动（转正、调动）生效后的排班：员工（@Users 逗号分隔）@ForceDate 起的排班改记为员工现在的部门、岗位与业务，
-- 出勤与定编按新部门统计；@CreateUserID 为操作员
CREATE PROCEDURE HR_WorkClass_CopyProcess
    @Users varchar(8000),
    @ForceDate varchar(20),
    @CreateUserID bigint
AS
BEGIN
    DECLARE @n int
    UPDATE HR_UserWorkClass SET
        DepartmentID = (SELECT U.DepartmentID FROM System_Users U WHERE U.UserID = HR_UserWorkClass.UserID),
        PostID = (SELECT U.Post FROM System_Users U WHERE U.UserID = HR_UserWorkClass.UserID),
        BusinessID = (SELECT U.Business FROM System_Users U WHERE U.UserID = HR_UserWorkClass.UserID),
        UpdateUserID = @CreateUserID, UpdateDate = GetDate()
    WHERE UserID IN (SELECT F1 FROM f_splitstr(@Users, ',')) AND WorkDate >= @ForceDate
    SET @n = @@ROWCOUNT
    SELECT 100 AS NS_Code, '已转入' + CONVERT(varchar(20), @n) + '天排班' AS NS_Summary
END
GO
