-- 浙江信用申报的项目批量导入（CreditManage）：页面已校验省市区街道、组好物业业态（@SonProperty）并生成项目编码，
-- 同一申报中项目名称重复的记入 Wygl_Charge_CalcError，其余写入申报的项目
CREATE PROCEDURE Register_CompanyProject_Import
    @WarningCount int OUTPUT,
    @ErrCount int OUTPUT,
    @GoodCount int OUTPUT,
    @UserID int,
    @developid int,
    @Num int,
    @Province nvarchar(20),
    @City nvarchar(20),
    @Area nvarchar(50),
    @Street nvarchar(50),
    @ProjectCode varchar(50),
    @Address nvarchar(50),
    @ProjectName nvarchar(100),
    @ProjectPerson nvarchar(20),
    @ProjectManagePhone nvarchar(50),
    @CompanyName nvarchar(200),
    @ContractBeginDate varchar(20),
    @ContractCloseDate nvarchar(20),
    @DevelopName nvarchar(100),
    @CostPercent varchar(20),
    @YearCapital varchar(20),
    @IsSecurity nvarchar(20),
    @IsOld nvarchar(20),
    @CostType nvarchar(20),
    @QwnersCommittee nvarchar(20),
    @SonProperty nvarchar(max)
AS
BEGIN
    SET @WarningCount = 0
    SET @ErrCount = 0
    SET @GoodCount = 0
    IF EXISTS (SELECT 1 FROM Register_CompanyProject WHERE developId = @developid AND ProjectName = @ProjectName)
    BEGIN
        INSERT INTO Wygl_Charge_CalcError (UserID, ChargeItemTypeID, Content, OpDate)
        VALUES (@UserID, '107510', '导入文件第[' + CAST(@Num AS nvarchar(10)) + ']条记录导入失败！原因：项目' + @ProjectName + '已存在！', GETDATE())
        SET @ErrCount = 1
        RETURN 0
    END
    INSERT INTO Register_CompanyProject (developId, CompanyMemberID, ProjectCode, CreateDate, Province, City, Area, Street, Address, ProjectName, ProjectPerson, ProjectManagePhone,
        CompanyName, ContractBeginDate, ContractCloseDate, DevelopName, CostPercent, YearCapital, IsSecurity, IsOld, CostType, QwnersCommittee, SonProperty)
    VALUES (@developid, CAST(@UserID AS nvarchar(20)), @ProjectCode, GETDATE(), @Province, @City, @Area, @Street, @Address, @ProjectName, @ProjectPerson, @ProjectManagePhone,
        @CompanyName, @ContractBeginDate, @ContractCloseDate, @DevelopName, CAST(@CostPercent AS decimal(18,2)), CAST(@YearCapital AS decimal(18,2)),
        CAST(@IsSecurity AS int), CAST(@IsOld AS int), CAST(@CostType AS int), CAST(@QwnersCommittee AS int), @SonProperty)
    SET @GoodCount = 1
END
GO
