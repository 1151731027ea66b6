-- Every table and view the code reads or writes, one CREATE TABLE each (T-SQL).

-- ===== System: parameters, areas, files, users and roles =====
CREATE TABLE System_ParamValue (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ParamTypeID bigint NOT NULL,
    ParamValueID bigint NOT NULL,
    ParamValue nvarchar(500) NULL,
    ParamValueName nvarchar(200) NULL
)
GO
CREATE TABLE System_Area (
    AreaCode nvarchar(20) NOT NULL PRIMARY KEY,
    AreaName nvarchar(100) NOT NULL,
    ParentAreaCode nvarchar(20) NULL,
    Layer int NULL
)
GO
CREATE TABLE Streets (
    StreetCode nvarchar(20) NOT NULL PRIMARY KEY,
    StreetName nvarchar(100) NOT NULL,
    CountyCode nvarchar(20) NULL
)
GO
CREATE TABLE System_File (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    FileID bigint NOT NULL,
    FileName nvarchar(260) NULL,
    URL nvarchar(500) NULL,
    [DateTime] datetime NULL,
    FileSize bigint NULL,
    CreateUserID bigint NULL
)
GO
CREATE TABLE System_Users (
    UserID bigint IDENTITY(1,1) PRIMARY KEY,
    UserName nvarchar(100) NULL,
    AreaCode nvarchar(20) NULL
)
GO
CREATE TABLE System_Roles (
    RoleID bigint IDENTITY(1,1) PRIMARY KEY,
    RoleName nvarchar(100) NULL
)
GO
CREATE TABLE System_RoleUser (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RoleID bigint NOT NULL,
    UserID bigint NOT NULL
)
GO

-- ===== Members =====
CREATE TABLE Register_Member (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RegisterID nvarchar(50) NOT NULL,
    PassWord nvarchar(200) NULL,
    MemberName nvarchar(200) NULL,
    MemberID nvarchar(50) NULL,
    MainMemberID bigint NULL,
    WorkDept nvarchar(100) NULL,
    MemberType int NULL,
    ChargePwdDate datetime NULL,
    RegisterDate datetime NULL
)
GO
CREATE TABLE Register_CompanyMember (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NOT NULL,
    CompanyName nvarchar(200) NULL,
    Status int NULL
)
GO
CREATE TABLE Register_CompanyMember_Status (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NOT NULL,
    MemberType int NULL,
    Status int NULL
)
GO

-- ===== Credit declaration, review and publicity =====
-- 企业诚信申报（浙江）：申报主表、在管项目、优良/不良信息、操作日志
CREATE TABLE Register_CompanyDeveloperInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WebResourceActivityID bigint NULL,
    MemberID bigint NULL,
    CompanyName nvarchar(200) NULL,
    CorporationCode nvarchar(50) NULL,
    Corporation nvarchar(50) NULL,
    CreateDate datetime NULL,
    RegisterType nvarchar(50) NULL,
    Address nvarchar(300) NULL,
    Province nvarchar(20) NULL,
    City nvarchar(20) NULL,
    Area nvarchar(20) NULL,
    YearCapital decimal(18,2) NULL,
    MemberType int NULL,
    BusinessLicenseFile nvarchar(200) NULL,
    TaxProofFile nvarchar(200) NULL,
    SocialSecurityFile nvarchar(200) NULL,
    Status int NULL,
    BeforeStatus nvarchar(10) NULL,
    SubmitDate datetime NULL,
    AuditRemark nvarchar(max) NULL,
    ProjectNum int NULL,
    ProjectArea decimal(18,2) NULL,
    BasicInfoScore decimal(18,2) NULL,
    ExcellentScore decimal(18,2) NULL,
    NegativeScore decimal(18,2) NULL,
    CompanyScore decimal(18,2) NULL,
    CountyScore decimal(18,2) NULL,
    CityScore decimal(18,2) NULL,
    ProvinceScore decimal(18,2) NULL,
    PublishState int NULL,
    PublishUserID nvarchar(20) NULL,
    PublishDate datetime NULL
)
GO
CREATE TABLE Register_CompanyProject (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    developId bigint NOT NULL,
    CompanyMemberID nvarchar(20) NULL,
    ProjectCode nvarchar(100) NULL,
    CreateDate datetime NULL,
    status int NULL,
    Province nvarchar(20) NULL,
    City nvarchar(20) NULL,
    Area nvarchar(20) NULL,
    Street nvarchar(20) NULL,
    Address nvarchar(300) NULL,
    ProjectName nvarchar(200) NULL,
    SonProperty nvarchar(max) NULL,
    ContractBeginDate nvarchar(20) NULL,
    ContractCloseDate nvarchar(20) NULL,
    CompanyName nvarchar(200) NULL,
    DevelopName nvarchar(200) NULL,
    ProjectPerson nvarchar(50) NULL,
    ProjectManagePhone nvarchar(50) NULL,
    IsOld int NULL,
    IsSecurity int NULL,
    YearCapital decimal(18,2) NULL,
    CostPercent decimal(18,2) NULL,
    CostType int NULL,
    QwnersCommittee int NULL,
    ContractFile nvarchar(200) NULL,
    HouseFile nvarchar(200) NULL,
    OldFile nvarchar(200) NULL,
    AuditRemark nvarchar(500) NULL
)
GO
-- 优良信息 Type=1，不良信息 Type=0
CREATE TABLE Register_NegativeInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DevelopID bigint NOT NULL,
    Type int NOT NULL,
    DetailType int NULL,
    IntegralID bigint NULL,
    Level nvarchar(50) NULL,
    AppearDate nvarchar(20) NULL,
    CertificateNo nvarchar(100) NULL,
    Froms nvarchar(200) NULL,
    Remark nvarchar(500) NULL,
    NegativeScore decimal(18,2) NULL,
    AuditStatus int NULL
)
GO
-- 优良事实与不良行为的分值
CREATE TABLE Register_TypeValue_Integral (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TypeCode nvarchar(20) NOT NULL,
    ParentTypeCode nvarchar(20) NULL,
    TypeName nvarchar(200) NULL,
    TypeValue decimal(18,2) NULL
)
GO
CREATE TABLE Register_DevelopOperateLogs (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID nvarchar(20) NULL,
    DevelopID nvarchar(20) NULL,
    Type nvarchar(50) NULL,
    Content nvarchar(1000) NULL,
    CreateDate datetime NULL
)
GO
-- 项目导入的错误记录
CREATE TABLE Wygl_Charge_CalcError (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID nvarchar(20) NULL,
    Content nvarchar(1000) NULL,
    CreateDate datetime NULL
)
GO
-- 诚信建设信息采集：年度上报主表（ReportingStatus：1 已上报待审核，2 审核通过，3 审核不通过，4 填报中）
CREATE TABLE CreditReportingMain (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID nvarchar(20) NULL,
    CreateMemberID nvarchar(20) NOT NULL,
    CompanyName nvarchar(200) NULL,
    ReportingStatus int NOT NULL DEFAULT(4),
    ProjectStatus int NULL,
    ProjectNum int NULL,
    ProjectArea decimal(18,2) NULL,
    SystemScore decimal(18,2) NULL,
    CreateDate datetime NULL,
    SubmitDate datetime NULL
)
GO
-- 物业服务项目清单
CREATE TABLE CreditProject (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MainID bigint NOT NULL,
    ResourceID nvarchar(20) NULL,
    UserID nvarchar(20) NULL,
    Type int NULL,
    Status int NULL,
    Province nvarchar(20) NULL,
    City nvarchar(20) NULL,
    ProjectName nvarchar(200) NULL,
    SonProperty nvarchar(max) NULL,
    ContractDeadline nvarchar(50) NULL,
    PropertyServiceFeesRate nvarchar(20) NULL,
    ChargeMethod nvarchar(20) NULL,
    OwnerCommitteeMember nvarchar(20) NULL,
    IsInformationDisclosure nvarchar(20) NULL,
    IsrefuseClassification nvarchar(20) NULL,
    IsPartyOrganization nvarchar(20) NULL,
    IsAffordableHousing nvarchar(20) NULL,
    IsOldResidentialArea nvarchar(20) NULL,
    Honor nvarchar(20) NULL,
    HonorFile nvarchar(20) NULL,
    CreateDate datetime NULL
)
GO
-- 物业服务（顾问服务）：顾问服务与合同储备项目数、面积
CREATE TABLE CreditPropertyServiceProjects (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MainID bigint NOT NULL,
    ResourceID nvarchar(20) NULL,
    Type int NULL,
    Status int NULL,
    UserID nvarchar(20) NULL,
    ConsultantNum int NULL,
    ConsultantArea decimal(18,2) NULL,
    ContractReserveNum int NULL,
    ContractReserveArea decimal(18,2) NULL,
    UpdateDate datetime NULL
)
GO
CREATE TABLE CreditOperateLogs (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID nvarchar(20) NULL,
    MainID nvarchar(20) NULL,
    LogType int NULL,
    Content nvarchar(1000) NULL,
    CreateDate datetime NULL
)
GO
-- 申报所属的活动记录（Status=5 已公示；FinalTotal 最终得分，CreRank 信用等级）
CREATE TABLE Register_WebResourceActivity (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint NULL,
    MemberID bigint NULL,
    Status int NULL,
    CreateDate datetime NULL,
    AuditRemark nvarchar(1000) NULL,
    EndAuditRemark nvarchar(1000) NULL,
    FinalTotal decimal(18,2) NULL,
    CreRank nvarchar(10) NULL
)
GO
