-- 员工 @UUserID 离职：删去离职生效日 @ForceDate 之后的排班，返回删去的天数
CREATE PROCEDURE HR_Resign_DelWorkClass
    @ForceDate varchar(20),
    @UUserID bigint,
    @UserID bigint
AS
BEGIN
    DECLARE @n int
    SELECT @n = Count(*) FROM HR_UserWorkClass WHERE UserID = @UUserID AND WorkDate > @ForceDate
    DELETE FROM HR_UserWorkClass WHERE UserID = @UUserID AND WorkDate > @ForceDate
    SELECT 100 AS NS_Code, '删除离职后的排班' + CONVERT(varchar(20), @n) + '天' AS NS_Summary
END
GO
