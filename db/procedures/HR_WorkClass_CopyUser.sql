-- 按一个员工复制排班：@FromUserID 在 @BeginDate~@EndDate 的排班逐日复制给员工 @Users（逗号分隔），他们这段时间原有的排班先删去；
-- 结果为复制后的排班（员工、日期、班次），源员工这段时间没有排班时为 NS_Code -1
CREATE PROCEDURE HR_WorkClass_CopyUser
    @FromUserID varchar(20),
    @Users varchar(8000),
    @BeginDate varchar(20),
    @EndDate varchar(20),
    @UserID bigint
AS
BEGIN
    IF NOT EXISTS(SELECT 1 FROM HR_UserWorkClass WHERE UserID = @FromUserID AND WorkDate >= @BeginDate AND WorkDate <= @EndDate)
    BEGIN
        SELECT -1 AS NS_Code, '该员工这段时间没有排班' AS NS_Summary
        RETURN
    END
    DECLARE @To TABLE(UserID bigint)
    INSERT INTO @To(UserID) SELECT UserID FROM System_Users WHERE UserID IN (SELECT F1 FROM f_splitstr(@Users, ',')) AND UserID <> @FromUserID
    DELETE FROM HR_UserWorkClass WHERE UserID IN (SELECT UserID FROM @To) AND WorkDate >= @BeginDate AND WorkDate <= @EndDate
    INSERT INTO HR_UserWorkClass(UserID, DepartmentID, PostID, BusinessID, ClassID, CycIndex, CycWorkClassID, WorkDate, UpdateUserID, UpdateDate)
    SELECT U.UserID, U.DepartmentID, U.Post, U.Business, A.ClassID, A.CycIndex, A.CycWorkClassID, A.WorkDate, @UserID, GetDate()
    FROM HR_UserWorkClass A CROSS JOIN @To T INNER JOIN System_Users U ON T.UserID = U.UserID
    WHERE A.UserID = @FromUserID AND A.WorkDate >= @BeginDate AND A.WorkDate <= @EndDate
    SELECT A.UserID, U.UserName, CONVERT(varchar(10), A.WorkDate, 23) AS WorkDate, A.ClassID, W.ClassShortName
    FROM HR_UserWorkClass A INNER JOIN @To T ON A.UserID = T.UserID
    INNER JOIN System_Users U ON A.UserID = U.UserID LEFT JOIN HR_WorkClass W ON A.ClassID = W.ID
    WHERE A.WorkDate >= @BeginDate AND A.WorkDate <= @EndDate
    ORDER BY A.UserID, A.WorkDate
END
GO
