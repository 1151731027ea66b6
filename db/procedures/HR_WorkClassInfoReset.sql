-- 重新计算员工（@Users 逗号分隔）在 @BeginDate 至 @EndDate 各月的排班出勤天数（排有非休息班次的天数），记入 HR_WorkClassInfo
CREATE PROCEDURE HR_WorkClassInfoReset
    @Users varchar(8000),
    @BeginDate varchar(20),
    @EndDate varchar(20),
    @UserID bigint
AS
BEGIN
    DECLARE @Days TABLE(UserID bigint, DepartmentID bigint, CheckMonth varchar(6), WorkDay int)
    INSERT INTO @Days(UserID, DepartmentID, CheckMonth, WorkDay)
    SELECT A.UserID, U.DepartmentID, CONVERT(varchar(6), A.WorkDate, 112), Count(DISTINCT A.WorkDate)
    FROM HR_UserWorkClass A
    INNER JOIN HR_WorkClass W ON A.ClassID = W.ID AND IsNull(W.TypeID, 0) = 0
    INNER JOIN System_Users U ON A.UserID = U.UserID
    WHERE A.UserID IN (SELECT F1 FROM f_splitstr(@Users, ',')) AND A.WorkDate >= @BeginDate AND A.WorkDate <= @EndDate
    GROUP BY A.UserID, U.DepartmentID, CONVERT(varchar(6), A.WorkDate, 112)
    UPDATE HR_WorkClassInfo SET WorkDay = (SELECT D.WorkDay FROM @Days D WHERE D.UserID = HR_WorkClassInfo.UserID AND D.CheckMonth = HR_WorkClassInfo.CheckMonth AND D.DepartmentID = HR_WorkClassInfo.DepartmentID),
        CreateUserID = @UserID, CreateTime = GetDate()
    WHERE EXISTS(SELECT 1 FROM @Days D WHERE D.UserID = HR_WorkClassInfo.UserID AND D.CheckMonth = HR_WorkClassInfo.CheckMonth AND D.DepartmentID = HR_WorkClassInfo.DepartmentID)
    INSERT INTO HR_WorkClassInfo(UserID, DepartmentID, CheckMonth, WorkDay, CreateUserID)
    SELECT D.UserID, D.DepartmentID, D.CheckMonth, D.WorkDay, @UserID FROM @Days D
    WHERE NOT EXISTS(SELECT 1 FROM HR_WorkClassInfo I WHERE I.UserID = D.UserID AND I.CheckMonth = D.CheckMonth AND I.DepartmentID = D.DepartmentID)
    SELECT 100 AS NS_Code, '重算完成' AS NS_Summary
END
GO
