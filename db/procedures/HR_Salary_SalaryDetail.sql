-- 工资明细：一名员工（@QueryUserID）在发放月份 @BeginMonth 到 @EndMonth（yyyyMM，可空）之间已保存的工资，
-- 每次发放每个打印项（IsPrint=1）一行。参数以文本传入。
CREATE PROCEDURE HR_Salary_SalaryDetail
    @QueryUserID varchar(20),
    @BeginMonth varchar(6) = NULL,
    @EndMonth varchar(6) = NULL,
    @UserID bigint = 0
AS
BEGIN
    SELECT A.PayID, A.CAID, A.UserID, U.UserName, D.DepartmentName, A.SYear, A.SMonth, A.PayCounts,
        CAST(A.SYear * 100 + A.SMonth AS varchar(6)) AS PayMonth, A.SalaryID, B.SalaryName, B.OrderID, A.PersonMoney
    FROM HR_Salary A
    INNER JOIN HR_SalarySet B ON A.SalaryID = B.SalaryID
    LEFT JOIN System_Users U ON A.UserID = U.UserID
    LEFT JOIN System_Department D ON A.DepartmentID = D.DepartmentID
    WHERE A.UserID = CAST(@QueryUserID AS bigint) AND IsNull(B.IsPrint, '1') = '1'
      AND (IsNull(@BeginMonth, '') = '' OR A.SYear * 100 + A.SMonth >= CAST(@BeginMonth AS int))
      AND (IsNull(@EndMonth, '') = '' OR A.SYear * 100 + A.SMonth <= CAST(@EndMonth AS int))
    ORDER BY A.SYear, A.SMonth, A.PayCounts, B.OrderID
    RETURN 0
END
GO
