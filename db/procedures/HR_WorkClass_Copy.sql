-- 排班复制：员工（@Users 逗号分隔）@FromMonth 月（yyyy-MM）的排班按日复制到 @ToMonth 月（目标月没有的日子略去），
-- 目标月原有的排班先删去；返回复制的天数
CREATE PROCEDURE HR_WorkClass_Copy
    @Users varchar(8000),
    @FromMonth varchar(10),
    @ToMonth varchar(10),
    @UserID bigint
AS
BEGIN
    DECLARE @FromBegin datetime, @ToBegin datetime, @ToEnd datetime, @n int
    SET @FromBegin = CONVERT(datetime, LEFT(@FromMonth, 7) + '-01')
    SET @ToBegin = CONVERT(datetime, LEFT(@ToMonth, 7) + '-01')
    SET @ToEnd = DATEADD(day, -1, DATEADD(month, 1, @ToBegin))
    IF @FromBegin = @ToBegin
    BEGIN
        SELECT -1 AS NS_Code, '源月份与目标月份相同' AS NS_Summary
        RETURN
    END
    DELETE FROM HR_UserWorkClass WHERE UserID IN (SELECT F1 FROM f_splitstr(@Users, ',')) AND WorkDate >= @ToBegin AND WorkDate <= @ToEnd
    INSERT INTO HR_UserWorkClass(UserID, DepartmentID, PostID, BusinessID, ClassID, CycIndex, CycWorkClassID, WorkDate, UpdateUserID, UpdateDate)
    SELECT A.UserID, A.DepartmentID, A.PostID, A.BusinessID, A.ClassID, A.CycIndex, A.CycWorkClassID, DATEADD(day, DATEDIFF(day, @FromBegin, A.WorkDate), @ToBegin), @UserID, GetDate()
    FROM HR_UserWorkClass A
    WHERE A.UserID IN (SELECT F1 FROM f_splitstr(@Users, ',')) AND A.WorkDate >= @FromBegin AND A.WorkDate < DATEADD(month, 1, @FromBegin)
      AND DATEADD(day, DATEDIFF(day, @FromBegin, A.WorkDate), @ToBegin) <= @ToEnd
    SET @n = @@ROWCOUNT
    SELECT 100 AS NS_Code, '已复制' + CONVERT(varchar(20), @n) + '天' AS NS_Summary
END
GO
