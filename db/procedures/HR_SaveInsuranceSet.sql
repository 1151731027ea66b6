-- 保存社保险种：@ID 为 0 时新增，否则修改；名称不能为空或与其他险种重复；返回一行 Code（100 成功，-100 失败）、Summary、ID
CREATE PROCEDURE HR_SaveInsuranceSet
    @ID bigint = 0,
    @InsuranceName nvarchar(100),
    @OrderID int = 0,
    @Remark nvarchar(500) = '',
    @State int = 1,
    @opUserID bigint
AS
BEGIN
    IF IsNull(LTRIM(RTRIM(@InsuranceName)), '') = ''
    BEGIN
        SELECT -100 AS Code, '险种名称不能为空！' AS Summary, @ID AS ID
        RETURN
    END
    IF EXISTS(SELECT 1 FROM HR_InsuranceSet WHERE InsuranceName = @InsuranceName AND ID <> IsNull(@ID, 0))
    BEGIN
        SELECT -100 AS Code, '险种名称已存在！' AS Summary, @ID AS ID
        RETURN
    END
    IF IsNull(@ID, 0) > 0
    BEGIN
        UPDATE HR_InsuranceSet SET InsuranceName = @InsuranceName, OrderID = @OrderID, Remark = @Remark, State = @State,
            UpdateUserID = @opUserID, UpdateDate = GetDate()
        WHERE ID = @ID
    END
    ELSE
    BEGIN
        INSERT INTO HR_InsuranceSet(InsuranceName, OrderID, Remark, State, CreateUserID, CreateDate, UpdateUserID, UpdateDate)
        VALUES(@InsuranceName, @OrderID, @Remark, @State, @opUserID, GetDate(), @opUserID, GetDate())
        SET @ID = SCOPE_IDENTITY()
    END
    SELECT 100 AS Code, '保存成功！' AS Summary, @ID AS ID
END
GO
