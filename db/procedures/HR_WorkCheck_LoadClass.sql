-- 排班转考勤：@TrialDepartmentID（含下级部门）员工 @TrialMonth 月的排班天数（班次 TypeID=0）记为该考勤月（HR_MonthClosing）的
-- 应出勤天数（HR_WorkCheckInfo.WorkDay，没有的新建）；结果为处理的人数，没有排班时无结果
CREATE PROCEDURE HR_WorkCheck_LoadClass
    @TrialMonth varchar(20),
    @TrialDepartmentID varchar(50),
    @UserID bigint
AS
BEGIN
    DECLARE @CloseMonth int, @BeginDate varchar(20), @EndDate varchar(20), @First datetime
    SET @First = CONVERT(datetime, LEFT(@TrialMonth, 7) + '-01')
    SET @CloseMonth = YEAR(@First) * 100 + MONTH(@First)
    EXEC HR_MonthClosing_GetDate @Month = @CloseMonth, @BeginDate = @BeginDate OUTPUT, @EndDate = @EndDate OUTPUT
    DECLARE @Plan TABLE(UserID bigint, DepartmentID nvarchar(50), WorkDay decimal(18,2))
    INSERT INTO @Plan(UserID, DepartmentID, WorkDay)
    SELECT U.UserID, U.DepartmentID, Count(*) FROM HR_UserWorkClass A
    INNER JOIN HR_WorkClass W ON A.ClassID = W.ID AND IsNull(W.TypeID, 0) = 0
    INNER JOIN System_Users U ON A.UserID = U.UserID
    WHERE U.DepartmentID IN (SELECT DepartmentID FROM FN_System_Department_ChildrenAll(@TrialDepartmentID))
      AND A.WorkDate >= @BeginDate AND A.WorkDate <= @EndDate
    GROUP BY U.UserID, U.DepartmentID
    IF NOT EXISTS(SELECT 1 FROM @Plan) RETURN
    UPDATE HR_WorkCheckInfo SET WorkDay = (SELECT P.WorkDay FROM @Plan P WHERE P.UserID = HR_WorkCheckInfo.UserID)
    WHERE CheckMonth = @CloseMonth AND UserID IN (SELECT UserID FROM @Plan)
    INSERT INTO HR_WorkCheckInfo(UserID, CheckMonth, WorkDay, CreateUserID, DepartmentID)
    SELECT P.UserID, @CloseMonth, P.WorkDay, @UserID, P.DepartmentID FROM @Plan P
    WHERE NOT EXISTS(SELECT 1 FROM HR_WorkCheckInfo I WHERE I.UserID = P.UserID AND I.CheckMonth = @CloseMonth)
    SELECT Count(*) AS Users FROM @Plan
END
GO
