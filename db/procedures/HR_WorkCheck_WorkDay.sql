-- 设置工作日历：日历 @WorkID 中 @BeginDate 至 @EndDate 的每一天设为 @WorkTypeID（参数 10401502：1 工作日 2 休息日 3 节假日）
CREATE PROCEDURE HR_WorkCheck_WorkDay
    @WorkID varchar(20) = '0',
    @BeginDate varchar(20),
    @EndDate varchar(20) = '',
    @WorkTypeID varchar(10),
    @UserID bigint
AS
BEGIN
    DECLARE @d datetime, @e datetime, @Name nvarchar(50)
    SET @d = CONVERT(datetime, @BeginDate)
    SET @e = CASE WHEN IsNull(@EndDate,'') = '' THEN @d ELSE CONVERT(datetime, @EndDate) END
    IF @e < @d
    BEGIN
        SELECT -1 AS NS_Code, '结束日期早于开始日期' AS NS_Summary
        RETURN
    END
    SELECT @Name = ParamValueName FROM System_ParamValue WHERE ParamTypeID = 10401502 AND ParamValueID = @WorkTypeID
    IF @Name IS NULL
    BEGIN
        SELECT -2 AS NS_Code, '日期类型不存在' AS NS_Summary
        RETURN
    END
    WHILE @d <= @e
    BEGIN
        IF EXISTS(SELECT 1 FROM HR_WorkDay WHERE WorkID = @WorkID AND WorkDate = @d)
            UPDATE HR_WorkDay SET WorkTypeID = @WorkTypeID, summary = @Name, CreateUserID = @UserID, CreateTime = GetDate()
            WHERE WorkID = @WorkID AND WorkDate = @d
        ELSE
            INSERT INTO HR_WorkDay(WorkID, WorkDate, WorkDay, WorkTypeID, summary, CreateUserID) VALUES(@WorkID, @d, @d, @WorkTypeID, @Name, @UserID)
        SET @d = DATEADD(day, 1, @d)
    END
    SELECT 100 AS NS_Code, '保存成功' AS NS_Summary
END
GO
