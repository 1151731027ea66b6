-- 薪酬批量调整（流程 @TaskID 的明细，或 @GUID 的明细）生效：按证件号码与姓名找员工、按名称找基数项目，
-- 记调整日志（带流程号）并改员工基数，再重写基数汇总表；有找不到的行时不调整，返回 Code -100 与原因
CREATE PROCEDURE HR_SalaryBatchAdjust_Set
    @TaskID varchar(50) = '',
    @GUID varchar(50) = '',
    @UserID bigint
AS
BEGIN
    DECLARE @Rows TABLE(UserID bigint, WellID bigint, UserName nvarchar(50), WellName nvarchar(200), NewMoney money, StartDate datetime, Remark nvarchar(500))
    INSERT INTO @Rows(UserID, WellID, UserName, WellName, NewMoney, StartDate, Remark)
    SELECT U.UserID, W.ID, A.UserName, A.WellName, A.NewMoney, A.StartDate, A.Remark
    FROM BPM_薪酬批量调整_明细表 A
    LEFT JOIN System_Users U ON U.PostTitle = A.PostTitle AND U.UserName = A.UserName
    LEFT JOIN HR_SalaryWell W ON W.WellName = A.WellName
    WHERE (IsNull(@TaskID, '') <> '' AND A.TaskID = @TaskID) OR (IsNull(@TaskID, '') = '' AND A.GUID = @GUID)

    IF NOT EXISTS(SELECT 1 FROM @Rows)
    BEGIN
        SELECT -100 AS Code, '没有调整明细！' AS Summary
        RETURN
    END
    DECLARE @Bad nvarchar(2000)
    SELECT @Bad = IsNull(@Bad + '；', '') + UserName + CASE WHEN UserID IS NULL THEN '：证件号码和姓名不匹配' ELSE '：基数项目' + IsNull(WellName, '') + '不存在' END
    FROM @Rows WHERE UserID IS NULL OR WellID IS NULL
    IF @Bad IS NOT NULL
    BEGIN
        SELECT -100 AS Code, @Bad AS Summary
        RETURN
    END

    INSERT INTO HR_SalaryUserWellLog(UserID, WellID, OldMoney, NewMoney, CreateUserID, StartDate, UpdateUserID, UpdateTime, Remark, TaskID)
    SELECT R.UserID, R.WellID, (SELECT Max(W.[Money]) FROM HR_SalaryUserWell W WHERE W.UserID = R.UserID AND W.WellID = R.WellID),
        R.NewMoney, @UserID, IsNull(R.StartDate, '1900-01-01'), @UserID, GetDate(), R.Remark, CASE WHEN IsNull(@TaskID, '') = '' THEN NULL ELSE @TaskID END
    FROM @Rows R
    UPDATE HR_SalaryUserWell SET [Money] = (SELECT Max(R.NewMoney) FROM @Rows R WHERE R.UserID = HR_SalaryUserWell.UserID AND R.WellID = HR_SalaryUserWell.WellID)
    WHERE EXISTS(SELECT 1 FROM @Rows R WHERE R.UserID = HR_SalaryUserWell.UserID AND R.WellID = HR_SalaryUserWell.WellID)
    INSERT INTO HR_SalaryUserWell(UserID, WellID, [Money])
    SELECT DISTINCT R.UserID, R.WellID, R.NewMoney FROM @Rows R
    WHERE NOT EXISTS(SELECT 1 FROM HR_SalaryUserWell W WHERE W.UserID = R.UserID AND W.WellID = R.WellID)
    EXEC HR_Salary_WelfareSetting
    SELECT 100 AS Code, '成功调整' + CONVERT(varchar(20), Count(*)) + '条' AS Summary FROM @Rows
END
GO
