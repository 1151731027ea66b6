-- 计算本期（@CAID）工资到 HR_SalaryTotalTemp（每人一行，每个工资项一列，列名为工资项名称）：
-- 1 标准：有薪资标准（HR_SalaryLevel）的工资项取与员工部门、岗位相符的第一条标准；
-- 2 考勤：每个考勤种类一列，取工资月份内该种类的合计（HR_WorkCheck.WorkCheckType = HR_WorkCheckType.ID）；
-- 3 公式：有计算公式（Expressions，如 [基本工资]*0.5）的工资项按 OrderID 依次计算；
-- 4 个税：类别 3 的工资项以 BaseSalaryID 工资项减起征点（参数 10405020，默认 2000）为应纳税所得额，
--   取 BeginMoney <= 所得额 < EndMoney 的税率，税额 = 所得额 * Scale / 100 - KMoney；然后公式再算一遍（实发可含个税）。
CREATE PROCEDURE HR_Salary_ExpSalary
    @CAID bigint,
    @UserID bigint = 0
AS
BEGIN
    DECLARE @SYear int, @SMonth int, @Closed int, @Month datetime, @NoTax money
    SELECT @SYear = SYear, @SMonth = SMonth, @Closed = isClose FROM HR_CompanyAccount WHERE ID = @CAID
    IF @SYear IS NULL
    BEGIN
        SELECT -1 AS NS_Code, N'发薪期间不存在' AS NS_Summary
        RETURN -1
    END
    IF @Closed = 1
    BEGIN
        SELECT -2 AS NS_Code, N'该期间已月结，不能计算' AS NS_Summary
        RETURN -2
    END
    SET @Month = CAST(CAST(@SYear AS varchar(4)) + '-' + RIGHT('0' + CAST(@SMonth AS varchar(2)), 2) + '-01' AS datetime)
    SELECT @NoTax = CAST(ParamValue AS money) FROM System_ParamValue WHERE ParamTypeID = 10405020
    IF @NoTax IS NULL SET @NoTax = 2000

    EXEC HR_Salary_CreateSalaryTemp
    DELETE FROM HR_SalaryTotalTemp WHERE CAID = @CAID
    INSERT INTO HR_SalaryTotalTemp(UserID, SalaryMonth, CAID, PayID, DepartmentID, CreateUserID)
    SELECT UserID, @Month, @CAID, ID, DepartmentID, @UserID FROM HR_SalaryPayRelation WHERE CAID = @CAID AND IsPay = 1

    DECLARE @Items TABLE(N int IDENTITY(1,1), Kind int, SalaryID nvarchar(20), Col nvarchar(210), Expr nvarchar(2000), BaseCol nvarchar(210))
    -- 标准
    INSERT INTO @Items(Kind, SalaryID, Col)
    SELECT 1, S.SalaryID, '[' + REPLACE(S.SalaryName, ']', ']]') + ']' FROM HR_SalarySet S
    WHERE EXISTS(SELECT 1 FROM HR_SalaryLevel L WHERE L.SalaryID = S.SalaryID) ORDER BY S.OrderID
    -- 考勤
    INSERT INTO @Items(Kind, SalaryID, Col)
    SELECT 2, WorkCheckName, '[' + REPLACE(WorkCheckName, ']', ']]') + ']' FROM HR_WorkCheckType
    WHERE IsNull(WorkCheckName, '') <> '' AND WorkCheckName NOT IN (SELECT SalaryName FROM HR_SalarySet) GROUP BY WorkCheckName
    -- 公式
    INSERT INTO @Items(Kind, SalaryID, Col, Expr)
    SELECT 3, SalaryID, '[' + REPLACE(SalaryName, ']', ']]') + ']', Expressions FROM HR_SalarySet
    WHERE IsNull(Expressions, '') <> '' ORDER BY OrderID
    -- 个税
    INSERT INTO @Items(Kind, SalaryID, Col, BaseCol)
    SELECT 4, S.SalaryID, '[' + REPLACE(S.SalaryName, ']', ']]') + ']', '[' + REPLACE(B.SalaryName, ']', ']]') + ']'
    FROM HR_SalarySet S INNER JOIN HR_SalarySet B ON S.BaseSalaryID = B.SalaryID
    WHERE S.SalaryType = '3' ORDER BY S.OrderID
    -- 公式再算一遍
    INSERT INTO @Items(Kind, SalaryID, Col, Expr)
    SELECT 3, SalaryID, '[' + REPLACE(SalaryName, ']', ']]') + ']', Expressions FROM HR_SalarySet
    WHERE IsNull(Expressions, '') <> '' AND EXISTS(SELECT 1 FROM HR_SalarySet WHERE SalaryType = '3') ORDER BY OrderID

    DECLARE @i int, @n int, @Kind int, @SalaryID nvarchar(20), @Col nvarchar(210), @Expr nvarchar(2000), @BaseCol nvarchar(210), @sql nvarchar(4000)
    SELECT @i = 1, @n = Count(*) FROM @Items
    WHILE @i <= @n
    BEGIN
        SELECT @Kind = Kind, @SalaryID = SalaryID, @Col = Col, @Expr = Expr, @BaseCol = BaseCol FROM @Items WHERE N = @i
        IF @Kind = 1
            SET @sql = N'UPDATE T SET ' + @Col + N' = IsNull((SELECT TOP 1 CAST(L.Express AS money) FROM HR_SalaryLevel L
                WHERE L.SalaryID = @SalaryID
                  AND (IsNull(L.Department, '''') = '''' OR CHARINDEX('','' + CAST(P.DepartmentID AS varchar(20)) + '','', '','' + L.Department + '','') > 0)
                  AND (IsNull(L.Post, '''') = '''' OR CHARINDEX('','' + IsNull(P.PostID, '''') + '','', '','' + L.Post + '','') > 0)
                ORDER BY L.ID), 0)
                FROM HR_SalaryTotalTemp T INNER JOIN HR_SalaryPayRelation P ON T.PayID = P.ID WHERE T.CAID = @CAID'
        ELSE IF @Kind = 2
            SET @sql = N'UPDATE HR_SalaryTotalTemp SET ' + @Col + N' = IsNull((SELECT Sum(W.Number) FROM HR_WorkCheck W
                INNER JOIN HR_WorkCheckType K ON W.WorkCheckType = K.ID
                WHERE W.UserID = HR_SalaryTotalTemp.UserID AND K.WorkCheckName = @SalaryID
                  AND YEAR(W.CheckDate) = @SYear AND MONTH(W.CheckDate) = @SMonth), 0) WHERE CAID = @CAID'
        ELSE IF @Kind = 3
            SET @sql = N'UPDATE HR_SalaryTotalTemp SET ' + @Col + N' = IsNull(' + @Expr + N', 0) WHERE CAID = @CAID'
        ELSE
            SET @sql = N'UPDATE HR_SalaryTotalTemp SET ' + @Col + N' = IsNull((SELECT TOP 1 (HR_SalaryTotalTemp.' + @BaseCol + N' - @NoTax) * X.Scale / 100 - X.KMoney
                FROM HR_TaxSet X WHERE X.BeginMoney <= HR_SalaryTotalTemp.' + @BaseCol + N' - @NoTax AND X.EndMoney > HR_SalaryTotalTemp.' + @BaseCol + N' - @NoTax), 0)
                WHERE CAID = @CAID'
        EXEC sp_executesql @sql, N'@CAID bigint, @SalaryID nvarchar(50), @SYear int, @SMonth int, @NoTax money',
            @CAID = @CAID, @SalaryID = @SalaryID, @SYear = @SYear, @SMonth = @SMonth, @NoTax = @NoTax
        SET @i = @i + 1
    END

    SELECT T.*, U.UserName, D.DepartmentName
    FROM HR_SalaryTotalTemp T
    LEFT JOIN System_Users U ON T.UserID = U.UserID
    LEFT JOIN System_Department D ON T.DepartmentID = D.DepartmentID
    WHERE T.CAID = @CAID
    ORDER BY D.OrderStr, U.OrderID, T.UserID
    RETURN 0
END
GO
