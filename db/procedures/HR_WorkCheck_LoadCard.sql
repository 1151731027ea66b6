-- 导入打卡文件：@Cards 每条打卡以分号隔开，一条为“工号,打卡时间”；按工号找员工写入打卡记录（同人同时刻的不重复写）。
-- 结果为导入了打卡的员工（UserID、姓名、条数、最早与最晚打卡）；没有可导入的打卡时只回一列的说明
CREATE PROCEDURE HR_WorkCheck_LoadCard
    @Cards varchar(8000),
    @UserID bigint
AS
BEGIN
    DECLARE @Card TABLE(UserCode nvarchar(50), CheckTime datetime, CardUserID bigint)
    INSERT INTO @Card(UserCode, CheckTime)
    SELECT LTRIM(RTRIM(LEFT(F1, CHARINDEX(',', F1) - 1))), CONVERT(datetime, LTRIM(RTRIM(SUBSTRING(F1, CHARINDEX(',', F1) + 1, 100))))
    FROM f_splitstr(@Cards, ';') WHERE CHARINDEX(',', F1) > 1 AND IsDate(LTRIM(RTRIM(SUBSTRING(F1, CHARINDEX(',', F1) + 1, 100)))) = 1
    UPDATE @Card SET CardUserID = (SELECT Min(U.UserID) FROM System_Users U WHERE U.certificateName = UserCode)
    DELETE FROM @Card WHERE CardUserID IS NULL
    IF NOT EXISTS(SELECT 1 FROM @Card)
    BEGIN
        SELECT '没有可导入的打卡记录（工号不存在或时间有误）' AS Msg
        RETURN
    END
    INSERT INTO HR_WorkCheckRecord(UserCode, UserID, CheckTime, CreateUserID)
    SELECT DISTINCT C.UserCode, C.CardUserID, C.CheckTime, @UserID FROM @Card C
    WHERE NOT EXISTS(SELECT 1 FROM HR_WorkCheckRecord R WHERE R.UserID = C.CardUserID AND R.CheckTime = C.CheckTime)
    SELECT U.UserID, U.UserName, Count(*) AS CardCount, Min(C.CheckTime) AS FirstTime, Max(C.CheckTime) AS LastTime
    FROM @Card C INNER JOIN System_Users U ON C.CardUserID = U.UserID
    GROUP BY U.UserID, U.UserName
    ORDER BY U.UserID
END
GO
