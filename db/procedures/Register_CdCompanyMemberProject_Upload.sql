-- 会员在管项目批量导入的一行（成都样表，Excel 列名即参数名）：校验不通过的写入 Wygl_Charge_CalcError（ChargeItemTypeID 107510），
-- 通过的放入 成都协会项目批量导入样表（UserID 为单位会员ID），导入页随后转入 Register_CompanyMemberNewProject
CREATE PROCEDURE Register_CdCompanyMemberProject_Upload
    @WarningCount int OUTPUT,
    @ErrCount int OUTPUT,
    @GoodCount int OUTPUT,
    @UserID int,
    @developid int,
    @Num int,
    @项目所在省份 nvarchar(600) = NULL,
    @项目所在城市 nvarchar(600) = NULL,
    @项目所在区县 nvarchar(600) = NULL,
    @项目名称 nvarchar(600) = NULL,
    @物业类型 nvarchar(600) = NULL,
    @建筑面积 nvarchar(600) = NULL,
    @物业费标准 nvarchar(600) = NULL,
    @联系方式 nvarchar(600) = NULL,
    @收费方式 nvarchar(600) = NULL,
    @业主委员会情况 nvarchar(600) = NULL
AS
BEGIN
    SET @WarningCount = 0
    SET @ErrCount = 0
    SET @GoodCount = 0
    DECLARE @Err nvarchar(500)
    SET @Err = ''
    DECLARE @Type int
    SET @Type = CASE @物业类型 WHEN '多层住宅' THEN 1 WHEN '高层住宅' THEN 2 WHEN '独立式住宅' THEN 3 WHEN '办公物业' THEN 4
        WHEN '工业物业' THEN 5 WHEN '学校物业' THEN 6 WHEN '医院物业' THEN 7 WHEN '商业物业' THEN 8 WHEN '场馆物业' THEN 9
        WHEN '其它物业' THEN 10 ELSE 0 END
    IF ISNULL(@项目名称, '') = '' SET @Err = @Err + '项目名称不能为空；'
    IF @Type = 0 SET @Err = @Err + '物业类型不正确；'
    IF ISNUMERIC(ISNULL(@建筑面积, '')) = 0 SET @Err = @Err + '建筑面积应为数字；'
    IF ISNULL(@物业费标准, '') <> '' AND ISNUMERIC(@物业费标准) = 0 SET @Err = @Err + '物业费标准应为数字；'
    IF @Err <> ''
    BEGIN
        INSERT INTO Wygl_Charge_CalcError (UserID, ChargeItemTypeID, Content, CreateDate)
        VALUES (@UserID, '107510', '第' + CAST(@Num AS nvarchar(10)) + '行（' + ISNULL(@项目名称, '') + '）：' + @Err, GETDATE())
        SET @ErrCount = 1
        RETURN 0
    END
    INSERT INTO 成都协会项目批量导入样表 (UserID, developid, 项目所在省份, 项目所在城市, 项目所在区县, 项目名称, 物业类型, 联系方式,
        [建筑面积(万m2)], [物业费标准(元/m2/月)], 收费方式, 业主委员会)
    VALUES (@UserID, @developid, @项目所在省份, @项目所在城市, @项目所在区县, @项目名称, @Type, @联系方式,
        CAST(@建筑面积 AS decimal(18,2)), @物业费标准,
        CASE @收费方式 WHEN '包干制' THEN 1 WHEN '酬金制' THEN 2 ELSE 0 END,
        CASE @业主委员会情况 WHEN '未成立' THEN 1 WHEN '已成立' THEN 2 WHEN '筹备中' THEN 3 ELSE 0 END)
    SET @GoodCount = 1
END
GO
