-- 工资检查提示：本期（@CAID）已保存的工资对照各部门的工资预警（HR_SalaryWarningSetting，按部门、职务与工资项；
-- WarningType 0 为 MinMoney~MaxMoney 区间，1 为 HR_SalaryWarningSettingList 中的几个固定金额）。
-- 有超出的回每个超出一行（NS_Code -1，NS_Summary 提示，人员、工资项与金额）；都在预警内则不回行。
CREATE PROCEDURE HR_Salary_CheckSalaryWarning
    @CAID bigint,
    @UserID bigint = 0
AS
BEGIN
    CREATE TABLE #Out(UserID bigint, UserName nvarchar(100), DepartmentName nvarchar(100), SalaryID nvarchar(20), SalaryName nvarchar(50), PersonMoney money)
    INSERT INTO #Out(UserID, UserName, DepartmentName, SalaryID, SalaryName, PersonMoney)
    SELECT A.UserID, U.UserName, D.DepartmentName, A.SalaryID, T.SalaryName, A.PersonMoney
    FROM HR_Salary A
    INNER JOIN HR_SalaryPayRelation P ON A.PayID = P.ID
    INNER JOIN HR_SalaryWarningSetting W ON W.SalaryID = A.SalaryID AND W.DepartmentID = A.DepartmentID
        AND CAST(W.BusinessID AS varchar(20)) = IsNull(P.BusinessID, '')
    LEFT JOIN HR_SalarySet T ON A.SalaryID = T.SalaryID
    LEFT JOIN System_Users U ON A.UserID = U.UserID
    LEFT JOIN System_Department D ON A.DepartmentID = D.DepartmentID
    WHERE A.CAID = @CAID
      AND ((W.WarningType = 0 AND (A.PersonMoney < W.MinMoney OR A.PersonMoney > W.MaxMoney))
        OR (W.WarningType = 1 AND NOT EXISTS(SELECT 1 FROM HR_SalaryWarningSettingList L WHERE L.SID = W.ID AND L.[Money] = A.PersonMoney)))

    DECLARE @Count int, @Name nvarchar(100), @Item nvarchar(50)
    SELECT @Count = Count(DISTINCT UserID) FROM #Out
    SELECT TOP 1 @Name = UserName, @Item = SalaryName FROM #Out ORDER BY UserID
    SELECT -1 AS NS_Code,
        N'"' + @Name + N'"' + CASE WHEN @Count > 1 THEN N'等' + CAST(@Count AS nvarchar(10)) + N'人' ELSE N'' END + N'的"' + @Item + N'"超出工资预警' AS NS_Summary,
        O.*
    FROM #Out O ORDER BY O.UserID
    DROP TABLE #Out
    RETURN 0
END
GO
