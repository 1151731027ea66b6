-- 计算本期（@CAID）工资到 HR_SalaryTotalTemp（每人一行，每个工资项一列，列名为工资项名称）：
-- 1 标准：有薪资标准（HR_SalaryLevel）的工资项取与员工部门、岗位相符的第一条标准；
-- 2 考勤：每个考勤种类一列，取工资月份内该种类的合计（HR_WorkCheck.WorkCheckType = HR_WorkCheckType.ID）；
-- 3 公式：有计算公式（Expressions）的工资项按 OrderID 依次计算；公式与 PerUser、NewAccount 的写法相同：
--   工资项写 SalaryID（可加方括号），考勤种类写名称，% 即 *0.01，如 S01*0.5、Y01-[事假]*100；
--   计算前工资项换成本表以工资项名称命名的列；
-- 4 个税：类别 3 的工资项以 BaseSalaryID 工资项减起征点（参数 10405020，默认 2000）为应纳税所得额，
--   取 BeginMoney <= 所得额 < EndMoney 的税率，税额 = 所得额 * Scale / 100 - KMoney；然后公式再算一遍（实发可含个税）。
-- @Users（逗号分隔）非空时只重算这些人，别人的计算结果不动（重算）；
-- @EditSalaryID 非空时不重取标准与考勤，只在已算好的数据上重算公式与个税，跳过被修改的这一项（修改）；
-- @NoResult=1 时不回结果（供其他过程调用）。
CREATE PROCEDURE HR_Salary_ExpSalary
    @CAID bigint,
    @UserID bigint = 0,
    @Users varchar(8000) = '',
    @EditSalaryID nvarchar(20) = '',
    @NoResult int = 0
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

    SET @Users = IsNull(@Users, '')
    SET @EditSalaryID = IsNull(@EditSalaryID, '')
    EXEC HR_Salary_CreateSalaryTemp
    IF @EditSalaryID = ''
    BEGIN
        DELETE FROM HR_SalaryTotalTemp WHERE CAID = @CAID
            AND (@Users = '' OR CHARINDEX(',' + CAST(UserID AS varchar(20)) + ',', ',' + @Users + ',') > 0)
        INSERT INTO HR_SalaryTotalTemp(UserID, SalaryMonth, CAID, PayID, DepartmentID, CreateUserID)
        SELECT UserID, @Month, @CAID, ID, DepartmentID, @UserID FROM HR_SalaryPayRelation WHERE CAID = @CAID AND IsPay = 1
            AND (@Users = '' OR CHARINDEX(',' + CAST(UserID AS varchar(20)) + ',', ',' + @Users + ',') > 0)
    END

    DECLARE @Items TABLE(N int IDENTITY(1,1), Kind int, SalaryID nvarchar(20), Col nvarchar(210), Expr nvarchar(4000), BaseCol nvarchar(210))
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

    IF @EditSalaryID <> ''
        DELETE FROM @Items WHERE Kind IN (1, 2) OR SalaryID = @EditSalaryID

    DECLARE @i int, @n int, @Kind int, @SalaryID nvarchar(20), @Col nvarchar(210), @Expr nvarchar(4000), @BaseCol nvarchar(210), @sql nvarchar(4000), @Who nvarchar(200)
    -- 公式里的 SalaryID（单独的词或方括号里的名字）换成 [工资项名称]，其余照抄
    DECLARE @p int, @q int, @c nvarchar(1), @Tok nvarchar(210), @Name nvarchar(100), @Ops nvarchar(30), @Out nvarchar(4000)
    SET @Ops = N' +-*/()<>=!,''&|^~#' + CHAR(9) + CHAR(10) + CHAR(13)
    SELECT @i = Min(N), @n = Max(N) FROM @Items
    WHILE @i <= @n
    BEGIN
        SET @Expr = NULL
        SELECT @Expr = REPLACE(Expr, '%', '*0.01') FROM @Items WHERE N = @i
        IF @Expr IS NOT NULL
        BEGIN
            SELECT @Out = N'', @p = 1
            WHILE @p <= LEN(@Expr)
            BEGIN
                SET @c = SUBSTRING(@Expr, @p, 1)
                IF @c = '['
                BEGIN
                    SET @q = CHARINDEX(']', @Expr, @p)
                    IF @q = 0 SET @q = LEN(@Expr) + 1
                    SET @Tok = SUBSTRING(@Expr, @p + 1, @q - @p - 1)
                    SET @p = @q + 1
                END
                ELSE IF CHARINDEX(@c, @Ops) = 0
                BEGIN
                    SET @q = @p
                    WHILE @q <= LEN(@Expr) AND CHARINDEX(SUBSTRING(@Expr, @q, 1), @Ops + '[') = 0 SET @q = @q + 1
                    SET @Tok = SUBSTRING(@Expr, @p, @q - @p)
                    SET @p = @q
                    IF CHARINDEX(@c, N'0123456789.') > 0   -- 数字照抄
                    BEGIN
                        SET @Out = @Out + @Tok
                        SET @Tok = NULL
                    END
                END
                ELSE
                BEGIN
                    SET @Tok = NULL
                    SET @Out = @Out + @c
                    SET @p = @p + 1
                END
                IF @Tok IS NOT NULL
                BEGIN
                    SET @Name = NULL
                    SELECT @Name = SalaryName FROM HR_SalarySet WHERE SalaryID = @Tok
                    IF @Name IS NOT NULL SET @Out = @Out + '[' + REPLACE(@Name, ']', ']]') + ']'
                    ELSE IF @c = '[' SET @Out = @Out + '[' + @Tok + ']'
                    ELSE SET @Out = @Out + @Tok
                END
            END
            UPDATE @Items SET Expr = @Out WHERE N = @i
        END
        SET @i = @i + 1
    END
    SET @Who = N' AND (@Users = '''' OR CHARINDEX('','' + CAST(HR_SalaryTotalTemp.UserID AS varchar(20)) + '','', '','' + @Users + '','') > 0)'
    SELECT @i = Min(N), @n = Max(N) FROM @Items
    WHILE @i <= @n
    BEGIN
        SET @Kind = NULL
        SELECT @Kind = Kind, @SalaryID = SalaryID, @Col = Col, @Expr = Expr, @BaseCol = BaseCol FROM @Items WHERE N = @i
        IF @Kind IS NULL
            SET @sql = N''
        ELSE IF @Kind = 1
            SET @sql = N'UPDATE T SET ' + @Col + N' = IsNull((SELECT TOP 1 CAST(L.Express AS money) FROM HR_SalaryLevel L
                WHERE L.SalaryID = @SalaryID
                  AND (IsNull(L.Department, '''') = '''' OR CHARINDEX('','' + CAST(P.DepartmentID AS varchar(20)) + '','', '','' + L.Department + '','') > 0)
                  AND (IsNull(L.Post, '''') = '''' OR CHARINDEX('','' + IsNull(P.PostID, '''') + '','', '','' + L.Post + '','') > 0)
                ORDER BY L.ID), 0)
                FROM HR_SalaryTotalTemp T INNER JOIN HR_SalaryPayRelation P ON T.PayID = P.ID WHERE T.CAID = @CAID
                  AND (@Users = '''' OR CHARINDEX('','' + CAST(T.UserID AS varchar(20)) + '','', '','' + @Users + '','') > 0)'
        ELSE IF @Kind = 2
            SET @sql = N'UPDATE HR_SalaryTotalTemp SET ' + @Col + N' = IsNull((SELECT Sum(W.Number) FROM HR_WorkCheck W
                INNER JOIN HR_WorkCheckType K ON W.WorkCheckType = K.ID
                WHERE W.UserID = HR_SalaryTotalTemp.UserID AND K.WorkCheckName = @SalaryID
                  AND YEAR(W.CheckDate) = @SYear AND MONTH(W.CheckDate) = @SMonth), 0) WHERE CAID = @CAID' + @Who
        ELSE IF @Kind = 3
            SET @sql = N'UPDATE HR_SalaryTotalTemp SET ' + @Col + N' = IsNull(' + @Expr + N', 0) WHERE CAID = @CAID' + @Who
        ELSE
            SET @sql = N'UPDATE HR_SalaryTotalTemp SET ' + @Col + N' = IsNull((SELECT TOP 1 (HR_SalaryTotalTemp.' + @BaseCol + N' - @NoTax) * X.Scale / 100 - X.KMoney
                FROM HR_TaxSet X WHERE X.BeginMoney <= HR_SalaryTotalTemp.' + @BaseCol + N' - @NoTax AND X.EndMoney > HR_SalaryTotalTemp.' + @BaseCol + N' - @NoTax), 0)
                WHERE CAID = @CAID' + @Who
        IF @sql <> N''
            EXEC sp_executesql @sql, N'@CAID bigint, @SalaryID nvarchar(50), @SYear int, @SMonth int, @NoTax money, @Users varchar(8000)',
                @CAID = @CAID, @SalaryID = @SalaryID, @SYear = @SYear, @SMonth = @SMonth, @NoTax = @NoTax, @Users = @Users
        SET @i = @i + 1
    END

    IF @NoResult = 1 RETURN 0
    SELECT T.*, U.UserName, D.DepartmentName
    FROM HR_SalaryTotalTemp T
    LEFT JOIN System_Users U ON T.UserID = U.UserID
    LEFT JOIN System_Department D ON T.DepartmentID = D.DepartmentID
    WHERE T.CAID = @CAID
    ORDER BY D.OrderStr, U.OrderID, T.UserID
    RETURN 0
END
GO
