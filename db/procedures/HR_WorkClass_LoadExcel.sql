-- 导入排班（Excel 每行调用一次）：员工（@UserCode 工号，无工号时按 @UserName）@WorkDate 上的班次（@ClassName 班次简称或名称，
-- 未停用的），当天原有的排班换为导入的
CREATE PROCEDURE HR_WorkClass_LoadExcel
    @UserCode nvarchar(50) = '',
    @UserName nvarchar(50) = '',
    @WorkDate varchar(20),
    @ClassName nvarchar(50),
    @UserID bigint
AS
BEGIN
    DECLARE @U bigint, @Class bigint
    SELECT @U = UserID FROM System_Users
    WHERE (IsNull(@UserCode, '') <> '' AND certificateName = @UserCode) OR (IsNull(@UserCode, '') = '' AND UserName = @UserName)
    IF @U IS NULL
    BEGIN
        SELECT -1 AS NS_Code, '员工不存在：' + IsNull(@UserCode, '') + IsNull(@UserName, '') AS NS_Summary
        RETURN
    END
    SELECT @Class = Min(ID) FROM HR_WorkClass WHERE IsNull(IsDel, 0) = 0 AND (ClassShortName = @ClassName OR ClassName = @ClassName)
    IF @Class IS NULL OR IsDate(@WorkDate) = 0
    BEGIN
        SELECT -2 AS NS_Code, '班次或日期有误：' + @ClassName + ' ' + @WorkDate AS NS_Summary
        RETURN
    END
    DELETE FROM HR_UserWorkClass WHERE UserID = @U AND WorkDate = CONVERT(datetime, @WorkDate)
    INSERT INTO HR_UserWorkClass(UserID, DepartmentID, PostID, BusinessID, ClassID, WorkDate, UpdateUserID, UpdateDate)
    SELECT UserID, DepartmentID, Post, Business, @Class, CONVERT(datetime, @WorkDate), @UserID, GetDate() FROM System_Users WHERE UserID = @U
    SELECT 100 AS NS_Code, '导入成功' AS NS_Summary
END
GO
