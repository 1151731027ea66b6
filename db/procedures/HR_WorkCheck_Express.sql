-- 考勤统计：员工（@UserID 逗号分隔）@Month 月（yyyy-MM）按排班与打卡记录算考勤。
-- @LoadBegin~@LoadEnd（空为整个考勤月，超出考勤月的略去）内每个排了班（HR_UserWorkClass，班次 TypeID=0）的日子重算一行
-- 打卡考勤（HR_WorkCheck：RecordID=1、无考勤种类）：打卡取班次的有效打卡时段（OnTime1Begin~最后一次下班的 OffTimeNEnd，
-- 未设的为上班前、下班后 4 小时）内的最早与最晚一次；两次及以上为出勤（trueDay 1，trueTime 为上下班时间内的工时），
-- 最早一次晚于上班为迟到，最晚一次早于下班为早退，只有一次为漏打卡。
-- 再汇总整个考勤月到 HR_WorkCheckInfo：应出勤（排班天数）、实出勤、迟到早退次数与漏打卡次数；结果为各员工的汇总
CREATE PROCEDURE HR_WorkCheck_Express
    @UserID varchar(8000),
    @Month varchar(20),
    @LoadBegin varchar(20) = '',
    @LoadEnd varchar(20) = '',
    @CreateUserID bigint
AS
BEGIN
    DECLARE @CloseMonth int, @BeginDate varchar(20), @EndDate varchar(20), @First datetime
    SET @First = CONVERT(datetime, LEFT(@Month, 7) + '-01')
    SET @CloseMonth = YEAR(@First) * 100 + MONTH(@First)
    EXEC HR_MonthClosing_GetDate @Month = @CloseMonth, @BeginDate = @BeginDate OUTPUT, @EndDate = @EndDate OUTPUT
    IF IsNull(@LoadBegin, '') = '' OR CONVERT(datetime, @LoadBegin) < CONVERT(datetime, @BeginDate) SET @LoadBegin = @BeginDate
    IF IsNull(@LoadEnd, '') = '' OR CONVERT(datetime, @LoadEnd) > CONVERT(datetime, @EndDate) SET @LoadEnd = @EndDate

    DECLARE @Shift TABLE(UserID bigint, WorkDate datetime, DepartmentID nvarchar(50), OnTime datetime, OffTime datetime, WinBegin datetime, WinEnd datetime)
    INSERT INTO @Shift(UserID, WorkDate, DepartmentID, OnTime, OffTime, WinBegin, WinEnd)
    SELECT T.UserID, T.WorkDate, T.DepartmentID, T.OnTime, T.OffTime,
        CASE WHEN IsNull(T.OnBegin, '') = '' THEN DATEADD(hour, -4, T.OnTime)
             ELSE DATEADD(day, T.OnBeginType, CONVERT(datetime, CONVERT(varchar(10), T.WorkDate, 23) + ' ' + T.OnBegin)) END,
        CASE WHEN IsNull(T.OffEnd, '') = '' THEN DATEADD(hour, 4, T.OffTime)
             ELSE DATEADD(day, T.OffEndType, CONVERT(datetime, CONVERT(varchar(10), T.WorkDate, 23) + ' ' + T.OffEnd)) END
    FROM (
        SELECT A.UserID, A.WorkDate, A.DepartmentID, W.OnTime1Begin AS OnBegin, IsNull(W.OnTime1BeginType, 0) AS OnBeginType,
            DATEADD(day, IsNull(W.OnTime1Type, 0), CONVERT(datetime, CONVERT(varchar(10), A.WorkDate, 23) + ' ' + W.OnTime1)) AS OnTime,
            CASE WHEN IsNull(W.OffTime3, '') <> '' THEN DATEADD(day, IsNull(W.OffTime3Type, 0), CONVERT(datetime, CONVERT(varchar(10), A.WorkDate, 23) + ' ' + W.OffTime3))
                 WHEN IsNull(W.OffTime2, '') <> '' THEN DATEADD(day, IsNull(W.OffTime2Type, 0), CONVERT(datetime, CONVERT(varchar(10), A.WorkDate, 23) + ' ' + W.OffTime2))
                 ELSE DATEADD(day, IsNull(W.OffTime1Type, 0), CONVERT(datetime, CONVERT(varchar(10), A.WorkDate, 23) + ' ' + W.OffTime1)) END AS OffTime,
            CASE WHEN IsNull(W.OffTime3, '') <> '' THEN W.OffTime3End WHEN IsNull(W.OffTime2, '') <> '' THEN W.OffTime2End ELSE W.OffTime1End END AS OffEnd,
            CASE WHEN IsNull(W.OffTime3, '') <> '' THEN IsNull(W.OffTime3EndType, 0) WHEN IsNull(W.OffTime2, '') <> '' THEN IsNull(W.OffTime2EndType, 0) ELSE IsNull(W.OffTime1EndType, 0) END AS OffEndType
        FROM HR_UserWorkClass A
        INNER JOIN HR_WorkClass W ON A.ClassID = W.ID AND IsNull(W.TypeID, 0) = 0 AND IsNull(W.OnTime1, '') <> ''
        WHERE A.UserID IN (SELECT F1 FROM f_splitstr(@UserID, ',')) AND A.WorkDate >= @LoadBegin AND A.WorkDate <= @LoadEnd
    ) T

    DECLARE @Day TABLE(UserID bigint, WorkDate datetime, DepartmentID nvarchar(50), OnTime datetime, OffTime datetime, FirstCard datetime, LastCard datetime, Cards int)
    INSERT INTO @Day(UserID, WorkDate, DepartmentID, OnTime, OffTime, FirstCard, LastCard, Cards)
    SELECT S.UserID, S.WorkDate, S.DepartmentID, S.OnTime, S.OffTime,
        (SELECT Min(R.CheckTime) FROM HR_WorkCheckRecord R WHERE R.UserID = S.UserID AND R.CheckTime >= S.WinBegin AND R.CheckTime <= S.WinEnd),
        (SELECT Max(R.CheckTime) FROM HR_WorkCheckRecord R WHERE R.UserID = S.UserID AND R.CheckTime >= S.WinBegin AND R.CheckTime <= S.WinEnd),
        (SELECT Count(*) FROM HR_WorkCheckRecord R WHERE R.UserID = S.UserID AND R.CheckTime >= S.WinBegin AND R.CheckTime <= S.WinEnd)
    FROM @Shift S

    DELETE FROM HR_WorkCheck WHERE RecordID = 1 AND WorkCheckType IS NULL
      AND UserID IN (SELECT F1 FROM f_splitstr(@UserID, ',')) AND CheckDate >= @LoadBegin AND CheckDate <= @LoadEnd
    INSERT INTO HR_WorkCheck(UserID, WorkCheckType, Number, CheckDate, CheckTime, trueDay, trueTime, LateTimes, LeaveEarlyTimes, RecordID, CheckBy, DepartmentID)
    SELECT UserID, NULL, 0, WorkDate,
        CASE WHEN Cards = 0 THEN '' WHEN Cards = 1 THEN RIGHT(CONVERT(varchar(16), FirstCard, 120), 5)
             ELSE RIGHT(CONVERT(varchar(16), FirstCard, 120), 5) + '-' + RIGHT(CONVERT(varchar(16), LastCard, 120), 5) END,
        CASE WHEN Cards >= 2 THEN 1 ELSE 0 END,
        CASE WHEN Cards >= 2 AND (CASE WHEN LastCard < OffTime THEN LastCard ELSE OffTime END) > (CASE WHEN FirstCard > OnTime THEN FirstCard ELSE OnTime END)
             THEN ROUND(DATEDIFF(minute, CASE WHEN FirstCard > OnTime THEN FirstCard ELSE OnTime END, CASE WHEN LastCard < OffTime THEN LastCard ELSE OffTime END) / 60.0, 2) ELSE 0 END,
        CASE WHEN Cards >= 1 AND FirstCard > OnTime THEN 1 ELSE 0 END,
        CASE WHEN Cards >= 2 AND LastCard < OffTime THEN 1 ELSE 0 END,
        1, @CreateUserID, DepartmentID
    FROM @Day

    DECLARE @Sum TABLE(UserID bigint, WorkDay decimal(18,2), RealDay decimal(18,2), LateTimes int, LeaveEarlyTimes int, ForgetClock decimal(18,2))
    INSERT INTO @Sum(UserID, WorkDay, RealDay, LateTimes, LeaveEarlyTimes, ForgetClock)
    SELECT U.UserID,
        (SELECT Count(*) FROM HR_UserWorkClass A INNER JOIN HR_WorkClass W ON A.ClassID = W.ID AND IsNull(W.TypeID, 0) = 0
         WHERE A.UserID = U.UserID AND A.WorkDate >= @BeginDate AND A.WorkDate <= @EndDate),
        IsNull((SELECT Sum(C.trueDay) FROM HR_WorkCheck C WHERE C.UserID = U.UserID AND C.RecordID = 1 AND C.WorkCheckType IS NULL AND C.CheckDate >= @BeginDate AND C.CheckDate <= @EndDate), 0),
        IsNull((SELECT Sum(C.LateTimes) FROM HR_WorkCheck C WHERE C.UserID = U.UserID AND C.CheckDate >= @BeginDate AND C.CheckDate <= @EndDate), 0),
        IsNull((SELECT Sum(C.LeaveEarlyTimes) FROM HR_WorkCheck C WHERE C.UserID = U.UserID AND C.CheckDate >= @BeginDate AND C.CheckDate <= @EndDate), 0),
        (SELECT Count(*) FROM HR_WorkCheck C WHERE C.UserID = U.UserID AND C.RecordID = 1 AND C.WorkCheckType IS NULL AND LEN(C.CheckTime) = 5 AND C.CheckDate >= @BeginDate AND C.CheckDate <= @EndDate)
    FROM System_Users U WHERE U.UserID IN (SELECT F1 FROM f_splitstr(@UserID, ','))

    UPDATE HR_WorkCheckInfo SET
        WorkDay = (SELECT S.WorkDay FROM @Sum S WHERE S.UserID = HR_WorkCheckInfo.UserID),
        RealDay = (SELECT S.RealDay FROM @Sum S WHERE S.UserID = HR_WorkCheckInfo.UserID),
        LateTimes = (SELECT S.LateTimes FROM @Sum S WHERE S.UserID = HR_WorkCheckInfo.UserID),
        LeaveEarlyTimes = (SELECT S.LeaveEarlyTimes FROM @Sum S WHERE S.UserID = HR_WorkCheckInfo.UserID),
        ForgetClock = (SELECT S.ForgetClock FROM @Sum S WHERE S.UserID = HR_WorkCheckInfo.UserID)
    WHERE CheckMonth = @CloseMonth AND UserID IN (SELECT UserID FROM @Sum)
    INSERT INTO HR_WorkCheckInfo(UserID, CheckMonth, WorkDay, RealDay, LateTimes, LeaveEarlyTimes, ForgetClock, CreateUserID, DepartmentID)
    SELECT S.UserID, @CloseMonth, S.WorkDay, S.RealDay, S.LateTimes, S.LeaveEarlyTimes, S.ForgetClock, @CreateUserID, U.DepartmentID
    FROM @Sum S INNER JOIN System_Users U ON S.UserID = U.UserID
    WHERE NOT EXISTS(SELECT 1 FROM HR_WorkCheckInfo I WHERE I.UserID = S.UserID AND I.CheckMonth = @CloseMonth)

    SELECT S.UserID, U.UserName, @CloseMonth AS CheckMonth, S.WorkDay, S.RealDay, S.LateTimes, S.LeaveEarlyTimes, S.ForgetClock
    FROM @Sum S INNER JOIN System_Users U ON S.UserID = U.UserID ORDER BY S.UserID
END
GO
