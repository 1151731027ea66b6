-- 考勤表的员工：操作员（@UserID）可管辖部门里 @BeginDate~@EndDate 在职的员工（@DepartmentID 含下级部门、@UserName 模糊、
-- @Users 逗号分隔，空为不限），带该期间的考勤：记录天数、各考勤合计、迟到早退次数，及考勤月（HR_MonthClosing）的出勤汇总
CREATE PROCEDURE HR_WorkCheck_QueryUser
    @BeginDate varchar(20),
    @EndDate varchar(20),
    @DepartmentID varchar(50) = '',
    @UserName nvarchar(50) = '',
    @Users varchar(8000) = '',
    @UserID bigint
AS
BEGIN
    DECLARE @CheckMonth int
    SELECT @CheckMonth = CloseMonth FROM HR_MonthClosing WHERE BeginDate <= @EndDate AND EndDate >= @EndDate
    IF @CheckMonth IS NULL SET @CheckMonth = YEAR(CONVERT(datetime, @EndDate)) * 100 + MONTH(CONVERT(datetime, @EndDate))
    SELECT U.UserID, U.UserName, U.certificateName AS UserCode, U.DepartmentID, D.DepartmentName, D.AncestorName, U.Post,
        P.ParamValueName AS PostName, U.WorkCheckRules, @CheckMonth AS CheckMonth,
        (SELECT Count(DISTINCT C.CheckDate) FROM HR_WorkCheck C WHERE C.UserID = U.UserID AND C.CheckDate >= @BeginDate AND C.CheckDate <= @EndDate AND C.WorkCheckType IS NOT NULL) AS CheckDays,
        IsNull((SELECT Sum(C.Number) FROM HR_WorkCheck C WHERE C.UserID = U.UserID AND C.CheckDate >= @BeginDate AND C.CheckDate <= @EndDate), 0) AS CheckNumber,
        IsNull((SELECT Sum(C.LateTimes) FROM HR_WorkCheck C WHERE C.UserID = U.UserID AND C.CheckDate >= @BeginDate AND C.CheckDate <= @EndDate), 0) AS LateTimes,
        IsNull((SELECT Sum(C.LeaveEarlyTimes) FROM HR_WorkCheck C WHERE C.UserID = U.UserID AND C.CheckDate >= @BeginDate AND C.CheckDate <= @EndDate), 0) AS LeaveEarlyTimes,
        I.WorkDay, I.RealDay, I.ForgetClock, I.Remark
    FROM System_Users U
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = U.DepartmentID
    LEFT JOIN System_Department D ON U.DepartmentID = D.DepartmentID
    LEFT JOIN System_ParamValue P ON P.ParamTypeID = '30' AND P.ParamValue = U.Post
    LEFT JOIN HR_WorkCheckInfo I ON I.UserID = U.UserID AND I.CheckMonth = @CheckMonth
    WHERE IsNull(U.workDate, '1900-01-01') <= @EndDate
      AND (U.isDifficulty IN (1, 2) OR (U.isDifficulty = 3 AND U.Children >= @BeginDate))
      AND (IsNull(@DepartmentID, '') = '' OR U.DepartmentID IN (SELECT DepartmentID FROM FN_System_Department_ChildrenAll(@DepartmentID)))
      AND (IsNull(@UserName, '') = '' OR U.UserName LIKE '%' + @UserName + '%')
      AND (IsNull(@Users, '') = '' OR U.UserID IN (SELECT F1 FROM f_splitstr(@Users, ',')))
    ORDER BY D.OrderStr, U.OrderID, U.UserID
END
GO
