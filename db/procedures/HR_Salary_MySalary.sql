-- 我的工资：员工（@UserID）查看本人已保存的工资。须先设好查看密码（System_UserSetting 的 SalaryPersonPass），
-- 且 @PassWord 与之相符：回两张表，一为已保存工资的各次发放（HR_SalaryPayRelation），
-- 二为各次发放的工资项金额（只含打印项 IsPrint=1）。未设密码回 NS_Code -1，密码不符回 -2，都不回工资。
-- @SYear/@SMonth 可选，按发放年月筛选。
CREATE PROCEDURE HR_Salary_MySalary
    @UserID bigint,
    @PassWord nvarchar(200) = NULL,
    @SYear int = NULL,
    @SMonth int = NULL
AS
BEGIN
    DECLARE @Pass nvarchar(2000)
    SELECT @Pass = SettingValue FROM System_UserSetting WHERE UserID = @UserID AND SettingName = 'SalaryPersonPass'
    IF IsNull(@Pass, '') = ''
    BEGIN
        SELECT -1 AS NS_Code, N'请先设置工资查看密码' AS NS_Summary
        RETURN -1
    END
    IF IsNull(@PassWord, '') <> @Pass
    BEGIN
        SELECT -2 AS NS_Code, N'工资查看密码不正确' AS NS_Summary
        RETURN -2
    END

    SELECT P.ID AS PayID, P.CAID, P.SYear, P.SMonth, P.PayCounts, P.PayType, P.IsPay, P.Remark,
        D.DepartmentName, U.UserName
    FROM HR_SalaryPayRelation P
    LEFT JOIN System_Users U ON P.UserID = U.UserID
    LEFT JOIN System_Department D ON P.DepartmentID = D.DepartmentID
    WHERE P.UserID = @UserID AND EXISTS(SELECT 1 FROM HR_Salary S WHERE S.PayID = P.ID)
      AND (@SYear IS NULL OR P.SYear = @SYear) AND (@SMonth IS NULL OR P.SMonth = @SMonth)
    ORDER BY P.SYear DESC, P.SMonth DESC, P.PayCounts DESC

    SELECT S.PayID, S.SYear, S.SMonth, S.PayCounts, S.SalaryID, T.SalaryName, T.SalaryType, T.OrderID, S.PersonMoney
    FROM HR_Salary S
    INNER JOIN HR_SalaryPayRelation P ON S.PayID = P.ID
    INNER JOIN HR_SalarySet T ON S.SalaryID = T.SalaryID
    WHERE P.UserID = @UserID AND IsNull(T.IsPrint, '1') = '1'
      AND (@SYear IS NULL OR P.SYear = @SYear) AND (@SMonth IS NULL OR P.SMonth = @SMonth)
    ORDER BY S.SYear DESC, S.SMonth DESC, S.PayCounts DESC, T.OrderID
    RETURN 0
END
GO
