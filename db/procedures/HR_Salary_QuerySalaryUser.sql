-- 本期（@CAID）发放名单及其工资：只含操作人（@UserID）可管辖部门的人员；@AccountID 可选，只取用该账套发放的
-- （名单上账套为 0 的按默认账套）。不带 @ShowDate 回发放名单一张表；@ShowDate=1 时回两张表：
-- 一为这些人已保存的工资（PayID、SalaryID、PersonMoney），二为发放名单（ID 即 PayID），供导出 Excel 时按人排列各工资项。
CREATE PROCEDURE HR_Salary_QuerySalaryUser
    @CAID bigint,
    @AccountID bigint = NULL,
    @ShowDate int = 0,
    @UserID bigint = 0
AS
BEGIN
    DECLARE @Default bigint
    SELECT @Default = ID FROM HR_SalaryAccountSet WHERE AccountFlag = '1'
    CREATE TABLE #Pay(ID bigint)
    INSERT INTO #Pay(ID)
    SELECT P.ID FROM HR_SalaryPayRelation P
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = P.DepartmentID
    WHERE P.CAID = @CAID
      AND (IsNull(@AccountID, 0) = 0 OR CASE WHEN IsNull(P.AccountID, 0) <= 0 THEN @Default ELSE P.AccountID END = @AccountID)

    IF IsNull(@ShowDate, 0) = 1
        SELECT S.PayID, S.UserID, S.DepartmentID, S.SalaryID, S.PersonMoney
        FROM HR_Salary S INNER JOIN #Pay T ON S.PayID = T.ID

    SELECT P.ID, P.ID AS PayID, P.CAID, P.UserID, P.DepartmentID, U.certificateName AS UserCode, U.UserName, U.PostTitle,
        (SELECT TOP 1 ParamValueName FROM System_ParamValue WHERE ParamTypeID = 29 AND ParamValue = U.BankType) AS BankTypeName,
        U.BankCode, D.DepartmentName, D.AncestorName,
        (SELECT TOP 1 ParamValueName FROM System_ParamValue WHERE ParamTypeID = 30 AND ParamValue = P.PostID) AS PostName,
        (SELECT TOP 1 ParamValueName FROM System_ParamValue WHERE ParamTypeID = 10400501 AND ParamValue = P.BusinessID) AS BusinessName,
        (SELECT TOP 1 ParamValueName FROM System_ParamValue WHERE ParamTypeID = 28 AND ParamValue = P.WorkType) AS WorkTypeName,
        (SELECT TOP 1 ParamValueName FROM System_ParamValue WHERE ParamTypeID = 10405009 AND ParamValue = P.UserType) AS UserTypeName,
        U.workDate AS WorkDate, P.SYear AS Syear, P.SMonth AS Smonth, P.PayCounts,
        CAST(P.SYear * 100 + P.SMonth AS varchar(6)) AS PayMonth, IsNull(P.PayType, 1) AS PayType, IsNull(P.IsPay, 1) AS IsPay, P.Remark,
        CASE WHEN IsNull(P.AccountID, 0) <= 0 THEN @Default ELSE P.AccountID END AS AccountID
    FROM HR_SalaryPayRelation P
    INNER JOIN #Pay T ON P.ID = T.ID
    LEFT JOIN System_Users U ON P.UserID = U.UserID
    LEFT JOIN System_Department D ON P.DepartmentID = D.DepartmentID
    ORDER BY D.OrderStr, U.OrderID, P.UserID
    DROP TABLE #Pay
    RETURN 0
END
GO
