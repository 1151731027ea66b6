-- 广东评审申报的项目批量导入：页面已校验并组好物业业态（@SonProperty），同一申报中项目名称重复的记入 Wygl_Charge_CalcError，其余写入申报的项目
CREATE PROCEDURE Register_CompanyProject_GdImport
    @WarningCount int OUTPUT,
    @ErrCount int OUTPUT,
    @GoodCount int OUTPUT,
    @UserID int,
    @developId int,
    @Num int,
    @Province nvarchar(20),
    @City nvarchar(20),
    @ProjectName nvarchar(100),
    @ContractBeginDate nvarchar(20),
    @ContractCloseDate nvarchar(20),
    @EmployerNumber nvarchar(20),
    @ServiceType nvarchar(20),
    @SonProperty nvarchar(max)
AS
BEGIN
    SET @WarningCount = 0
    SET @ErrCount = 0
    SET @GoodCount = 0
    IF EXISTS (SELECT 1 FROM Register_CompanyProject WHERE developId = @developId AND ProjectName = @ProjectName)
    BEGIN
        INSERT INTO Wygl_Charge_CalcError (UserID, ChargeItemTypeID, Content, CreateDate)
        VALUES (@UserID, '107510', '导入项目第[' + CAST(@Num AS nvarchar(10)) + ']条数据失败！原因：项目' + @ProjectName + '已存在！', GETDATE())
        SET @ErrCount = 1
        RETURN 0
    END
    INSERT INTO Register_CompanyProject (developId, CompanyMemberID, CreateDate, Province, City, ProjectName, ContractBeginDate, ContractCloseDate, EmployerNumber, ServiceType, SonProperty)
    VALUES (@developId, CAST(@UserID AS nvarchar(20)), GETDATE(), @Province, @City, @ProjectName, @ContractBeginDate, @ContractCloseDate, @EmployerNumber, @ServiceType, @SonProperty)
    SET @GoodCount = 1
END
GO
