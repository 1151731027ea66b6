-- 计算 @Month（yyyy-MM）的人事月度分析：月末在职人数（入职日不晚于月末，且未离职或离职日在月末之后）、
-- 当月入职人数、当月离职人数（人事变动 TypeID=4 生效日在当月）、离职率 = 离职 / 月末在职；同月重算时替换
CREATE PROCEDURE BI_HR_ComplexCalc
    @Month varchar(7),
    @UserID bigint
AS
BEGIN
    DECLARE @Begin datetime, @End datetime, @ID bigint
    SET @Begin = CONVERT(datetime, @Month + '-01')
    SET @End = DATEADD(day, -1, DATEADD(month, 1, @Begin))
    DELETE FROM BI_HR_MonthDepartment WHERE MonthID IN (SELECT ID FROM BI_HR_Month WHERE [Month] = @Month)
    DELETE FROM BI_HR_Month WHERE [Month] = @Month

    DECLARE @Staff TABLE(UserID bigint, DepartmentID bigint, Joined int)
    INSERT INTO @Staff(UserID, DepartmentID, Joined)
    SELECT U.UserID, U.DepartmentID, CASE WHEN U.workDate >= @Begin THEN 1 ELSE 0 END FROM System_Users U
    WHERE U.workDate <= @End
      AND NOT EXISTS(SELECT 1 FROM HR_ChangeDetail C WHERE C.UserID = U.UserID AND C.TypeID = 4 AND C.ForceDate <= @End)
    DECLARE @Fired TABLE(UserID bigint, DepartmentID bigint)
    INSERT INTO @Fired(UserID, DepartmentID)
    SELECT DISTINCT C.UserID, U.DepartmentID FROM HR_ChangeDetail C INNER JOIN System_Users U ON C.UserID = U.UserID
    WHERE C.TypeID = 4 AND C.ForceDate >= @Begin AND C.ForceDate <= @End

    INSERT INTO BI_HR_Month([Month], UserCount, JoinCount, FireCount, TurnoverRate, CreateUserID)
    SELECT @Month, (SELECT Count(*) FROM @Staff), (SELECT Count(*) FROM @Staff WHERE Joined = 1), (SELECT Count(*) FROM @Fired), 0, @UserID
    SET @ID = SCOPE_IDENTITY()
    UPDATE BI_HR_Month SET TurnoverRate = CASE WHEN UserCount > 0 THEN CONVERT(decimal(18,4), FireCount) / UserCount ELSE 0 END WHERE ID = @ID

    INSERT INTO BI_HR_MonthDepartment(MonthID, DepartmentID, UserCount, JoinCount, FireCount)
    SELECT @ID, D.DepartmentID,
        (SELECT Count(*) FROM @Staff S WHERE S.DepartmentID = D.DepartmentID),
        (SELECT Count(*) FROM @Staff S WHERE S.DepartmentID = D.DepartmentID AND S.Joined = 1),
        (SELECT Count(*) FROM @Fired F WHERE F.DepartmentID = D.DepartmentID)
    FROM System_Department D
    SELECT 100 AS NS_Code, '计算完成' AS NS_Summary
END
GO
