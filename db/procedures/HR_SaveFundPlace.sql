-- 保存法人单位（@PlaceCode = BCRM_Legal_Unit.ID）的公积金设置：有则改，无则增；下限不能大于上限，比例在 0～100；
-- 返回一行 Code（100 成功，-100 失败）、Summary
CREATE PROCEDURE HR_SaveFundPlace
    @PlaceCode varchar(50),
    @UpperLimit decimal(18,2) = 0,
    @LowerLimit decimal(18,2) = 0,
    @CompanyProportion decimal(18,4) = 0,
    @PersonalProportion decimal(18,4) = 0,
    @State int = 1,
    @OrderID int = 0,
    @opUserID bigint
AS
BEGIN
    DECLARE @Name nvarchar(200)
    SELECT @Name = Name FROM BCRM_Legal_Unit WHERE CONVERT(varchar(50), ID) = @PlaceCode
    IF @Name IS NULL
    BEGIN
        SELECT -100 AS Code, '法人单位不存在！' AS Summary
        RETURN
    END
    IF @LowerLimit > @UpperLimit
    BEGIN
        SELECT -100 AS Code, '基数下限不能大于上限！' AS Summary
        RETURN
    END
    IF @CompanyProportion < 0 OR @CompanyProportion > 100 OR @PersonalProportion < 0 OR @PersonalProportion > 100
    BEGIN
        SELECT -100 AS Code, '缴纳比例应在0到100之间！' AS Summary
        RETURN
    END
    IF EXISTS(SELECT 1 FROM HR_FundPlace WHERE PlaceCode = @PlaceCode)
        UPDATE HR_FundPlace SET PlaceName = @Name, UpperLimit = @UpperLimit, LowerLimit = @LowerLimit, CompanyProportion = @CompanyProportion,
            PersonalProportion = @PersonalProportion, State = @State, OrderID = @OrderID, UpdateUserID = @opUserID, UpdateDate = GetDate()
        WHERE PlaceCode = @PlaceCode
    ELSE
        INSERT INTO HR_FundPlace(PlaceCode, PlaceName, UpperLimit, LowerLimit, CompanyProportion, PersonalProportion, State, OrderID, CreateUserID, CreateDate, UpdateUserID, UpdateDate)
        VALUES(@PlaceCode, @Name, @UpperLimit, @LowerLimit, @CompanyProportion, @PersonalProportion, @State, @OrderID, @opUserID, GetDate(), @opUserID, GetDate())
    SELECT 100 AS Code, '保存成功！' AS Summary
END
GO
