-- 排班与出勤对照：操作员（@UserID）可管辖部门员工（@DepartmentID 含下级部门，@Users 逗号分隔，空为不限）@BeginDate~@EndDate
-- 每天排的班次，及当天按打卡算出的考勤（HR_WorkCheck_Express 写的打卡时间、出勤、迟到早退）
CREATE PROCEDURE HR_WorkCheck_QueryPlan
    @BeginDate varchar(20),
    @EndDate varchar(20),
    @DepartmentID varchar(50) = '',
    @Users varchar(8000) = '',
    @UserID bigint
AS
BEGIN
    SELECT A.UserID, U.UserName, U.DepartmentID, D.DepartmentName, CONVERT(varchar(10), A.WorkDate, 23) AS WorkDate, A.ClassID,
        W.ClassName, W.ClassShortName, W.OnTime1, W.OffTime1, W.TypeID, C.CheckTime, C.trueDay, C.trueTime, C.LateTimes, C.LeaveEarlyTimes
    FROM HR_UserWorkClass A
    INNER JOIN System_Users U ON A.UserID = U.UserID
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = U.DepartmentID
    LEFT JOIN HR_WorkClass W ON A.ClassID = W.ID
    LEFT JOIN System_Department D ON U.DepartmentID = D.DepartmentID
    LEFT JOIN HR_WorkCheck C ON C.UserID = A.UserID AND C.CheckDate = A.WorkDate AND C.RecordID = 1 AND C.WorkCheckType IS NULL
    WHERE A.WorkDate >= @BeginDate AND A.WorkDate <= @EndDate
      AND (IsNull(@DepartmentID, '') = '' OR U.DepartmentID IN (SELECT DepartmentID FROM FN_System_Department_ChildrenAll(@DepartmentID)))
      AND (IsNull(@Users, '') = '' OR A.UserID IN (SELECT F1 FROM f_splitstr(@Users, ',')))
    ORDER BY D.OrderStr, A.UserID, A.WorkDate
END
GO
