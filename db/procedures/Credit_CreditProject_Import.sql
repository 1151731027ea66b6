-- 批量导入物业服务项目（Excel 每行调用一次）：检查后写入 CreditProject，出参为本行的告警数、错误数、成功数；
-- 不能导入的原因按 Excel 行号记入 Wygl_Charge_CalcError
CREATE PROCEDURE Credit_CreditProject_Import
    @WarningCount int OUTPUT,
    @ErrCount int OUTPUT,
    @GoodCount int OUTPUT,
    @Num int,
    @MainID int,
    @ResourceID nvarchar(32),
    @Status int,
    @UserID int,
    @Province nvarchar(20),
    @City nvarchar(20),
    @ProjectName nvarchar(100),
    @ContractDeadline nvarchar(50),
    @PropertyServiceFeesRate varchar(20),
    @ChargeMethod nvarchar(20),
    @OwnerCommitteeMember nvarchar(20),
    @IsInformationDisclosure nvarchar(20),
    @IsrefuseClassification nvarchar(20),
    @IsPartyOrganization nvarchar(20),
    @IsAffordableHousing nvarchar(20),
    @IsOldResidentialArea nvarchar(20),
    @Honor nvarchar(20),
    @SonProperty nvarchar(max)
AS
BEGIN
    SET @WarningCount = 0
    SET @ErrCount = 0
    SET @GoodCount = 0
    DECLARE @Reason nvarchar(200)
    SET @Reason = ''
    -- 只有本会员填报中、未通过或退回的上报可以导入
    IF NOT EXISTS (SELECT 1 FROM CreditReportingMain WHERE ID = @MainID AND CreateMemberID = CONVERT(nvarchar(20), @UserID) AND ReportingStatus IN (3, 4, 5))
        SET @Reason = N'上报已提交或不存在，不能导入'
    ELSE IF ISNULL(LTRIM(RTRIM(@ProjectName)), '') = ''
        SET @Reason = N'项目名称不能为空'
    ELSE IF EXISTS (SELECT 1 FROM CreditProject WHERE MainID = @MainID AND ProjectName = LTRIM(RTRIM(@ProjectName)))
        SET @Reason = N'项目名称重复'
    ELSE IF @ChargeMethod = '-1' OR @OwnerCommitteeMember = '-1' OR @IsInformationDisclosure = '-1' OR @IsrefuseClassification = '-1'
         OR @IsPartyOrganization = '-1' OR @IsAffordableHousing = '-1' OR @IsOldResidentialArea = '-1' OR @Honor = '-1'
        SET @Reason = N'收费方式、业主委员会情况、是否项或所获荣誉的取值不在可选范围内'
    IF @Reason <> ''
    BEGIN
        SET @ErrCount = 1
        INSERT INTO Wygl_Charge_CalcError (UserID, ChargeItemTypeID, [Content], OpDate)
        VALUES (CONVERT(nvarchar(20), @UserID), 10101, N'导入文件第[' + CONVERT(nvarchar(10), @Num) + N']条记录导入失败！原因：' + @Reason + N'！', GETDATE())
        RETURN 0
    END
    -- 合同截止日期不是日期时照常导入，记一条告警
    IF ISDATE(@ContractDeadline) = 0
    BEGIN
        SET @WarningCount = 1
        INSERT INTO Wygl_Charge_CalcError (UserID, ChargeItemTypeID, [Content], OpDate)
        VALUES (CONVERT(nvarchar(20), @UserID), 10101, N'导入文件第[' + CONVERT(nvarchar(10), @Num) + N']条记录：合同截止日期不是日期！', GETDATE())
    END
    INSERT INTO CreditProject (MainID, ResourceID, UserID, Type, Status, Province, City, ProjectName, SonProperty, ContractDeadline, PropertyServiceFeesRate,
        ChargeMethod, OwnerCommitteeMember, IsInformationDisclosure, IsrefuseClassification, IsPartyOrganization, IsAffordableHousing, IsOldResidentialArea, Honor, CreateDate)
    VALUES (@MainID, @ResourceID, CONVERT(nvarchar(20), @UserID), 2, @Status, @Province, @City, LTRIM(RTRIM(@ProjectName)), @SonProperty, @ContractDeadline, @PropertyServiceFeesRate,
        @ChargeMethod, @OwnerCommitteeMember, @IsInformationDisclosure, @IsrefuseClassification, @IsPartyOrganization, @IsAffordableHousing, @IsOldResidentialArea, @Honor, GETDATE())
    SET @GoodCount = 1
    RETURN 0
END
GO
