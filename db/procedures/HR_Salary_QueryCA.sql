-- 发薪期间一览：某年（@SYear，0 为全部）各期的发放人数与应发合计（工资项类别 1 应发）
CREATE PROCEDURE HR_Salary_QueryCA
    @SYear int = 0,
    @UserID bigint = 0
AS
BEGIN
    SELECT A.ID, A.SYear, A.SMonth, A.PayCounts, A.isClose,
        CASE WHEN A.isClose = 1 THEN N'已月结' ELSE N'未月结' END AS isCloseName,
        (SELECT Count(*) FROM HR_SalaryPayRelation P WHERE P.CAID = A.ID AND P.IsPay = 1) AS UserCount,
        IsNull((SELECT Sum(S.PersonMoney) FROM HR_Salary S INNER JOIN HR_SalarySet T ON S.SalaryID = T.SalaryID
                WHERE S.CAID = A.ID AND T.SalaryType = '1'), 0) AS TotalMoney
    FROM HR_CompanyAccount A
    WHERE @SYear = 0 OR A.SYear = @SYear
    ORDER BY A.SYear DESC, A.SMonth DESC, A.PayCounts DESC
    RETURN 0
END
GO
