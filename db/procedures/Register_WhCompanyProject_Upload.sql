-- 项目清单批量导入的一行（武汉样表，同 Register_CompanyProject_Upload，没有年耗电量、项目来源、竣工交付年份三列）：校验不通过的写入 Wygl_Charge_CalcError（ChargeItemTypeID 107510），
-- 通过的放入 [项目清单批量导入样表]，完成上传时由 Register_CompanyProject_CopyUpProject 转入申报的项目
CREATE PROCEDURE Register_WhCompanyProject_Upload
    @WarningCount int OUTPUT,
    @ErrCount int OUTPUT,
    @GoodCount int OUTPUT,
    @UserID int,
    @developid int,
    @Num int,
    @项目所在省份 nvarchar(600) = NULL,
    @项目所在城市 nvarchar(600) = NULL,
    @项目名称 nvarchar(600) = NULL,
    @合同截止日期 nvarchar(600) = NULL,
    @项目开发企业名称 nvarchar(600) = NULL,
    @项目负责人 nvarchar(600) = NULL,
    @收缴率 nvarchar(600) = NULL,
    @收费方式 nvarchar(600) = NULL,
    @业主委员会情况 nvarchar(600) = NULL,
    @获奖年份 nvarchar(600) = NULL,
    @获奖级别 nvarchar(600) = NULL,
    @物业类型 nvarchar(600) = NULL,
    @建筑面积 nvarchar(600) = NULL,
    @物业费标准 nvarchar(600) = NULL,
    @二手房交易均价 nvarchar(600) = NULL,
    @年耗电量 nvarchar(600) = NULL,
    @项目来源 nvarchar(600) = NULL,
    @项目竣工交付年份 nvarchar(600) = NULL
AS
BEGIN
    SET @WarningCount = 0
    SET @ErrCount = 0
    SET @GoodCount = 0
    DECLARE @Err nvarchar(500)
    SET @Err = ''
    DECLARE @Type int
    SET @Type = CASE @物业类型 WHEN '多层住宅' THEN 1 WHEN '高层住宅' THEN 2 WHEN '独立式住宅' THEN 3 WHEN '写字楼物业' THEN 4
        WHEN '政府机关办公物业' THEN 5 WHEN '产业园区物业项目' THEN 6 WHEN '商业物业' THEN 7 WHEN '学校物业' THEN 8 WHEN '医院物业' THEN 9
        WHEN '场馆类物业' THEN 10 WHEN '公共交通类物业（除机场）' THEN 11 WHEN '航空物业' THEN 12 WHEN '其他公建类物业' THEN 13 WHEN '其他类型物业' THEN 14 ELSE 0 END
    DECLARE @Percent nvarchar(600)
    SET @Percent = REPLACE(ISNULL(@收缴率, ''), '%', '')
    IF ISNULL(@项目名称, '') = '' SET @Err = @Err + '项目名称不能为空；'
    IF ISNULL(@项目所在省份, '') = '' OR ISNULL(@项目所在城市, '') = '' SET @Err = @Err + '项目所在省份、城市不能为空；'
    IF @Type = 0 SET @Err = @Err + '物业类型不正确；'
    IF ISNUMERIC(ISNULL(@建筑面积, '')) = 0 SET @Err = @Err + '建筑面积应为数字；'
    IF ISNUMERIC(ISNULL(@物业费标准, '')) = 0 SET @Err = @Err + '物业费标准应为数字；'
    IF @Percent <> '' AND ISNUMERIC(@Percent) = 0 SET @Err = @Err + '收缴率应为数字；'
    IF @Err <> ''
    BEGIN
        INSERT INTO Wygl_Charge_CalcError (UserID, ChargeItemTypeID, Content, CreateDate)
        VALUES (@UserID, '107510', '第' + CAST(@Num AS nvarchar(10)) + '行（' + ISNULL(@项目名称, '') + '）：' + @Err, GETDATE())
        SET @ErrCount = 1
        RETURN 0
    END
    INSERT INTO [项目清单批量导入样表] (UserID, developid, Province, City, ProjectName, ContractCloseDate, DevelopName, ProjectPerson, CostPercent,
        CostType, QwnersCommittee, RewardInfoYear, RewardInfo, SonProperty, ProjectOrigin, ProjectFinishYear)
    VALUES (@UserID, @developid, @项目所在省份, @项目所在城市, @项目名称, @合同截止日期, @项目开发企业名称, @项目负责人,
        CASE WHEN @Percent = '' THEN NULL ELSE CAST(@Percent AS decimal(18,2)) END,
        CASE @收费方式 WHEN '包干制' THEN 1 WHEN '酬金制' THEN 2 ELSE 0 END,
        CASE @业主委员会情况 WHEN '未成立' THEN 1 WHEN '已成立' THEN 2 WHEN '筹备中' THEN 3 ELSE 0 END,
        @获奖年份, @获奖级别,
        '<Root><Item PropertyType="' + CAST(@Type AS nvarchar(10)) + '" buildArea="' + CAST(CAST(@建筑面积 AS decimal(18,2)) AS nvarchar(30))
            + '" CostStandard="' + CAST(CAST(@物业费标准 AS decimal(18,2)) AS nvarchar(30))
            + '" HouseFold="' + ISNULL(@二手房交易均价, '') + '" ElectricLoss="' + CASE WHEN ISNUMERIC(ISNULL(@年耗电量, '')) = 1 THEN @年耗电量 ELSE '0' END + '" /></Root>',
        CASE @项目来源 WHEN '外拓第三方项目' THEN 1 ELSE 0 END,
        @项目竣工交付年份)
    SET @GoodCount = 1
END
GO
