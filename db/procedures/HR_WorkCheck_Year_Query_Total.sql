-- 年假统计的合计（@CheckYear 年，操作员 @UserID 可管辖部门，@DepartmentID 含下级部门，@UserName 模糊）：设了年假的人数、
-- 应休、已休、可休天数，调休存入（ExchangingHolidayType=1）与已用（=2）天数
CREATE PROCEDURE HR_WorkCheck_Year_Query_Total
    @CheckYear varchar(10),
    @DepartmentID varchar(50) = '',
    @UserName nvarchar(50) = '',
    @UserID bigint
AS
BEGIN
    DECLARE @U TABLE(UserID bigint)
    INSERT INTO @U(UserID)
    SELECT U.UserID FROM System_Users U
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = U.DepartmentID
    WHERE (IsNull(@DepartmentID, '') = '' OR U.DepartmentID IN (SELECT DepartmentID FROM FN_System_Department_ChildrenAll(@DepartmentID)))
      AND (IsNull(@UserName, '') = '' OR U.UserName LIKE '%' + @UserName + '%')
    DECLARE @Use TABLE(IsYear int, Exchange int, Number decimal(18,2))
    INSERT INTO @Use(IsYear, Exchange, Number)
    SELECT IsNull(W.IsYear, 0), IsNull(W.ExchangingHolidayType, 0), IsNull(A.Number, 0) FROM HR_WorkCheck A
    INNER JOIN HR_WorkCheckType W ON A.WorkCheckType = W.ID
    INNER JOIN HR_MonthClosing M ON A.CheckDate >= M.BeginDate AND A.CheckDate <= M.EndDate
    WHERE A.UserID IN (SELECT UserID FROM @U) AND M.CloseMonth / 100 = @CheckYear
    DECLARE @Users int, @YearDays decimal(18,2), @UseDays decimal(18,2), @In decimal(18,2), @Out decimal(18,2)
    SELECT @Users = Count(*), @YearDays = IsNull(Sum(YearDays), 0) FROM HR_WorkCheckYear WHERE CheckYear = @CheckYear AND UserID IN (SELECT UserID FROM @U)
    SELECT @UseDays = IsNull(Sum(Number), 0) FROM @Use WHERE IsYear = 1
    SELECT @In = IsNull(Sum(Number), 0) FROM @Use WHERE Exchange = 1
    SELECT @Out = IsNull(Sum(Number), 0) FROM @Use WHERE Exchange = 2
    SELECT @Users AS Users, @YearDays AS YearDays, @UseDays AS UseDays, @YearDays - @UseDays AS RemainDays,
        @In AS ExchangeDays, @Out AS ExchangeUseDays, @In - @Out AS ExchangeRemainDays
END
GO
