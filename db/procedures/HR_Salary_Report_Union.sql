-- 明细查询（合并）：把几次发放（@CAIDs，逗号分隔）的已保存工资按人、按工资项合并相加，每人每项一行；
-- @SalaryID 可选。
CREATE PROCEDURE HR_Salary_Report_Union
    @CAIDs varchar(2000),
    @SalaryID nvarchar(20) = NULL
AS
BEGIN
    SELECT A.UserID, U.UserName, U.certificateName AS UserCode, A.DepartmentID, D.DepartmentName, A.SalaryID, B.SalaryName, B.OrderID,
        Count(DISTINCT A.PayID) AS PayTimes, Sum(A.PersonMoney) AS PersonMoney
    FROM HR_Salary A
    LEFT JOIN HR_SalarySet B ON A.SalaryID = B.SalaryID
    LEFT JOIN System_Users U ON A.UserID = U.UserID
    LEFT JOIN System_Department D ON A.DepartmentID = D.DepartmentID
    WHERE CHARINDEX(',' + CAST(A.CAID AS varchar(20)) + ',', ',' + @CAIDs + ',') > 0
      AND (IsNull(@SalaryID, '') = '' OR A.SalaryID = @SalaryID)
    GROUP BY A.UserID, U.UserName, U.certificateName, A.DepartmentID, D.DepartmentName, D.OrderStr, U.OrderID, A.SalaryID, B.SalaryName, B.OrderID
    ORDER BY D.OrderStr, U.OrderID, A.UserID, B.OrderID
    RETURN 0
END
GO
