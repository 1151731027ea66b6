-- 修改一条基数调整日志（@ID）：生效日期、备注，及调整后金额（只有最后一条可改金额，员工基数与汇总表随之改）；
-- 不能保存时返回一行 Summary
CREATE PROCEDURE HR_SalaryWellLogSave
    @ID bigint,
    @NewMoney money = NULL,
    @StartDate datetime = NULL,
    @Remark nvarchar(500) = NULL,
    @UserID bigint
AS
BEGIN
    DECLARE @EmpID bigint, @WellID bigint, @WellName nvarchar(200), @Sql nvarchar(1000)
    SELECT @EmpID = UserID, @WellID = WellID FROM HR_SalaryUserWellLog WHERE ID = @ID
    IF @EmpID IS NULL
    BEGIN
        SELECT '调整记录不存在！' AS Summary
        RETURN
    END
    IF @NewMoney IS NOT NULL AND EXISTS(SELECT 1 FROM HR_SalaryUserWellLog B WHERE B.UserID = @EmpID AND B.WellID = @WellID AND B.ID > @ID)
    BEGIN
        SELECT '不是最后一条调整，不能修改金额！' AS Summary
        RETURN
    END
    UPDATE HR_SalaryUserWellLog
    SET NewMoney = IsNull(@NewMoney, NewMoney), StartDate = IsNull(@StartDate, StartDate), Remark = IsNull(@Remark, Remark),
        UpdateUserID = @UserID, UpdateTime = GetDate()
    WHERE ID = @ID
    IF @NewMoney IS NOT NULL
    BEGIN
        UPDATE HR_SalaryUserWell SET [Money] = @NewMoney WHERE UserID = @EmpID AND WellID = @WellID
        SELECT @WellName = WellName FROM HR_SalaryWell WHERE ID = @WellID
        IF EXISTS(SELECT 1 FROM HR_SalaryTotalWelfare WHERE UserID = @EmpID)
        BEGIN
            SET @Sql = 'UPDATE HR_SalaryTotalWelfare SET [' + @WellName + '] = ' + CONVERT(varchar(30), @NewMoney) + ' WHERE UserID = ' + CONVERT(varchar(20), @EmpID)
            EXEC(@Sql)
        END
    END
END
GO
