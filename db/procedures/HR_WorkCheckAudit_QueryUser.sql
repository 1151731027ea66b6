-- 考勤报审单（@AuditID）的员工：报审部门（HR_WorkCheckAuditList）里的员工，带报审月的出勤汇总（HR_WorkCheckInfo）与考勤合计
CREATE PROCEDURE HR_WorkCheckAudit_QueryUser
    @AuditID varchar(20),
    @UserName nvarchar(50) = '',
    @UserID bigint
AS
BEGIN
    DECLARE @Month datetime, @CheckMonth int, @BeginDate varchar(20), @EndDate varchar(20)
    SELECT @Month = AuditMonth FROM HR_WorkCheckAudit WHERE ID = @AuditID
    SET @CheckMonth = YEAR(@Month) * 100 + MONTH(@Month)
    EXEC HR_MonthClosing_GetDate @Month = @CheckMonth, @BeginDate = @BeginDate OUTPUT, @EndDate = @EndDate OUTPUT
    SELECT L.AuditID, U.UserID, U.UserName, U.certificateName AS UserCode, U.DepartmentID, D.DepartmentName, D.AncestorName, @CheckMonth AS CheckMonth,
        IsNull((SELECT Sum(C.Number) FROM HR_WorkCheck C WHERE C.UserID = U.UserID AND C.CheckDate >= @BeginDate AND C.CheckDate <= @EndDate), 0) AS CheckNumber,
        I.WorkDay, I.RealDay, I.LateTimes, I.LeaveEarlyTimes, I.ForgetClock, I.Remark
    FROM HR_WorkCheckAuditList L
    INNER JOIN System_Users U ON U.DepartmentID = L.DepartmentID
    LEFT JOIN System_Department D ON U.DepartmentID = D.DepartmentID
    LEFT JOIN HR_WorkCheckInfo I ON I.UserID = U.UserID AND I.CheckMonth = @CheckMonth
    WHERE L.AuditID = @AuditID
      AND IsNull(U.workDate, '1900-01-01') <= @EndDate
      AND (U.isDifficulty IN (1, 2) OR (U.isDifficulty = 3 AND U.Children >= @BeginDate))
      AND (IsNull(@UserName, '') = '' OR U.UserName LIKE '%' + @UserName + '%')
    ORDER BY D.OrderStr, U.OrderID, U.UserID
END
GO
