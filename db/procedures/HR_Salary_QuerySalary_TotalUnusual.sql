-- 查询异常：本期（@CAID）与上月（上一个发放月份的全部发放）相比工资合计有变化的人员，含本月新增与本月不再发放的；
-- Money 为 @SalaryIDs（逗号分隔，空为全部项）的合计：LastMoney 上月，ThisMoney 本期，DiffMoney 差额。
CREATE PROCEDURE HR_Salary_QuerySalary_TotalUnusual
    @CAID bigint,
    @SalaryIDs nvarchar(2000) = NULL,
    @UserID bigint = 0
AS
BEGIN
    DECLARE @SYear int, @SMonth int, @LYear int, @LMonth int
    SELECT @SYear = SYear, @SMonth = SMonth FROM HR_CompanyAccount WHERE ID = @CAID
    SELECT @LYear = CASE WHEN @SMonth = 1 THEN @SYear - 1 ELSE @SYear END, @LMonth = CASE WHEN @SMonth = 1 THEN 12 ELSE @SMonth - 1 END

    CREATE TABLE #Money(UserID bigint, LastMoney money, ThisMoney money)
    INSERT INTO #Money(UserID, LastMoney, ThisMoney)
    SELECT S.UserID,
        Sum(CASE WHEN S.SYear = @LYear AND S.SMonth = @LMonth THEN S.PersonMoney ELSE 0 END),
        Sum(CASE WHEN S.CAID = @CAID THEN S.PersonMoney ELSE 0 END)
    FROM HR_Salary S
    WHERE (S.CAID = @CAID OR (S.SYear = @LYear AND S.SMonth = @LMonth))
      AND (IsNull(@SalaryIDs, '') = '' OR CHARINDEX(',' + S.SalaryID + ',', ',' + @SalaryIDs + ',') > 0)
    GROUP BY S.UserID

    SELECT M.UserID, U.UserName, U.certificateName AS UserCode, D.DepartmentName, M.LastMoney, M.ThisMoney, M.ThisMoney - M.LastMoney AS DiffMoney
    FROM #Money M
    LEFT JOIN System_Users U ON M.UserID = U.UserID
    LEFT JOIN System_Department D ON U.DepartmentID = D.DepartmentID
    WHERE M.LastMoney <> M.ThisMoney
    ORDER BY D.OrderStr, U.OrderID, M.UserID
    DROP TABLE #Money
    RETURN 0
END
GO
