-- 系统参数、文件与门户资讯（栏目、信息）
-- System_ParamValue: ParamTypeID 参数类型，ParamValueID 参数号，ParamValue 值，ParamValueName 名称
CREATE TABLE System_ParamValue (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ParamTypeID bigint NOT NULL,
    ParamValueID varchar(50) NOT NULL,
    ParamValue nvarchar(500) NULL,
    ParamValueName nvarchar(200) NULL,
    CreateTime datetime NULL DEFAULT (getdate()),
    ParamFlag int NULL DEFAULT 0,
    Status int NULL DEFAULT 1
)
GO
-- System_File: 上传的文件；FileID 为一组文件（一条信息的附件）的编号
CREATE TABLE System_File (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    FileID bigint NOT NULL DEFAULT (0),
    FileName nvarchar(200) NULL,
    URL nvarchar(500) NULL,
    FileSize bigint NULL DEFAULT (0),
    CreateUserID bigint NULL DEFAULT (0),
    [datetime] datetime NULL DEFAULT (getdate()),
    CreateDate datetime NULL
)
GO
-- WEB_ResourceKind: 信息栏目；Parent 为上级栏目（顶级为 0），LinkUrl 为栏目外链
CREATE TABLE WEB_ResourceKind (
    KindID varchar(20) NOT NULL PRIMARY KEY,
    KindName nvarchar(100) NOT NULL,
    Parent varchar(20) NOT NULL DEFAULT ('0'),
    AncestorID varchar(200) NULL,
    Layer int NOT NULL DEFAULT (1),
    Flag int NOT NULL DEFAULT (2),
    Status int NOT NULL DEFAULT (1),
    OrderID int NOT NULL DEFAULT (0),
    LinkUrl nvarchar(500) NULL
)
GO
-- WEB_Resource: 信息（资讯、图片、视频）；URL 为外链，LimitDay 为自 StartDate 起显示的天数（0 不限）
CREATE TABLE WEB_Resource (
    ResourceID bigint IDENTITY(1,1) PRIMARY KEY,
    KindID varchar(20) NOT NULL,
    Title nvarchar(300) NOT NULL,
    TitleStyle nvarchar(50) NULL,
    Content ntext NULL,
    Author nvarchar(100) NULL,
    Source nvarchar(200) NULL,
    PublicDate datetime NULL DEFAULT (getdate()),
    StartDate datetime NULL DEFAULT (getdate()),
    LimitDay int NOT NULL DEFAULT (0),
    TopPoint int NOT NULL DEFAULT (0),
    OrderID int NOT NULL DEFAULT (0),
    URL nvarchar(500) NULL,
    IsUseURL int NOT NULL DEFAULT (0),
    ImageUrl nvarchar(500) NULL,
    ImgFileID bigint NOT NULL DEFAULT (0),
    FileID bigint NOT NULL DEFAULT (0),
    Hits int NOT NULL DEFAULT (0),
    Status int NOT NULL DEFAULT (1),
    CreateDate datetime NULL DEFAULT (getdate()),
    TypeID int NULL,
    EndDate datetime NULL,
    ID AS (ResourceID),
    MemberType nvarchar(50) NULL,
    WarmTips nvarchar(2000) NULL,
    IsRadioTrainingClass int NULL,
    IsShowFileAttach int NULL,
    IsShowHotel int NULL,
    HotelDateModify int NULL,
    IsHotelFeeUnion int NULL,
    IsShowInvoice int NULL,
    IsShowMeals int NULL,
    RegPeopleNum int NULL,
    IsShowVisit int NULL,
    IsMeetSite int NULL,
    IsInvoice int NULL,
    IsWMeal int NULL,
    FromBy nvarchar(100) NULL,
    Keywords nvarchar(200) NULL
)
GO
-- ===== 会员：入会申请、会员状态、推荐、会员服务 =====
CREATE TABLE Register_Member (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RegisterID nvarchar(50) NOT NULL,
    PassWord nvarchar(200) NULL,
    MemberName nvarchar(100) NULL,
    MemberType int NULL,
    MainMemberID bigint NULL,
    MemberID nvarchar(50) NULL,
    WorkDept nvarchar(100) NULL,
    WorkCompany nvarchar(200) NULL,
    RegisterType nvarchar(20) NULL,
    CompanyType nvarchar(20) NULL,
    CompanyInfo nvarchar(2000) NULL,
    IsMember int NULL,
    MemberServices nvarchar(20) NULL,
    IsStopMember int NULL,
    FileLogo nvarchar(500) NULL,
    Mobile nvarchar(20) NULL,
    IsUsing int NULL,
    LoginError int NULL,
    ChargePwdDate datetime NULL,
    RegisterDate datetime NULL,
    LinkMan nvarchar(100) NULL,
    Phone nvarchar(50) NULL,
    Fax nvarchar(50) NULL,
    Email nvarchar(200) NULL,
    Address nvarchar(500) NULL,
    PostCode nvarchar(20) NULL,
    ShengFen nvarchar(50) NULL,
    QualificationLevel nvarchar(50) NULL,
    VerificationCode nvarchar(50) NULL,
    VerificationCodeUpdateTime datetime NULL,
    FatherMemberID bigint NULL,
    LogoFileID bigint NULL,
    CardID nvarchar(50) NULL,
    Sex nvarchar(10) NULL,
    Education nvarchar(50) NULL,
    BeginWorkDate nvarchar(20) NULL,
    JobTitle nvarchar(50) NULL,
    OtherJobTitle nvarchar(50) NULL,
    Certificate int NULL,
    JobTitleYears nvarchar(20) NULL,
    Major nvarchar(50) NULL,
    OtherMajor nvarchar(50) NULL,
    IsHotel int NULL,
    IsWMeal int NULL,
    MeetSite nvarchar(100) NULL,
    PhotoIDFile nvarchar(300) NULL,
    EntName nvarchar(200) NULL,
    EntPostCode nvarchar(20) NULL,
    EntAddress nvarchar(300) NULL,
    EntPhone nvarchar(50) NULL,
    EntFax nvarchar(50) NULL,
    EntEmail nvarchar(100) NULL,
    RegisterMobile nvarchar(20) NULL,
    ContactName nvarchar(50) NULL,
    ContactMobile nvarchar(50) NULL
)
GO
CREATE TABLE Register_CompanyMember_Status (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NOT NULL,
    MemberType int NULL,
    CurMemberType int NULL,
    Status int NOT NULL DEFAULT 0,
    GeneralStatus int NULL,
    IsRepresent int NULL,
    RepresentDate datetime NULL,
    SubmitDate datetime NULL,
    SubmitSource int NULL,
    CheckerDate datetime NULL,
    CheckerRemark nvarchar(500) NULL,
    QuitDate datetime NULL,
    QuitRemark nvarchar(500) NULL,
    CreateDate datetime NULL,
    ImportType int NULL,
    FillType int NULL
)
GO
CREATE TABLE Register_CompanyMember (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NOT NULL,
    StatusID bigint NOT NULL,
    CompanyName nvarchar(200) NULL,
    RegisterType nvarchar(20) NULL,
    CompanyType nvarchar(20) NULL,
    LegalPerson nvarchar(50) NULL,
    FoundDate datetime NULL,
    RegisteredCapital decimal(18,2) NULL,
    Address nvarchar(200) NULL,
    ContactName nvarchar(50) NULL,
    ContactJob nvarchar(50) NULL,
    ContactMobile nvarchar(50) NULL,
    ContactMail nvarchar(100) NULL,
    Telephone nvarchar(50) NULL,
    ConstructionQuality nvarchar(50) NULL,
    CompanyIntro nvarchar(2000) NULL,
    BusinessLicenseFile nvarchar(500) NULL,
    GeneralManagerFile nvarchar(500) NULL,
    ApplicationFormFile nvarchar(500) NULL,
    CompanyInfoFile nvarchar(500) NULL,
    CouncilID bigint NULL,
    EexCouncilID bigint NULL,
    DeputySecretaryID bigint NULL,
    CreateDate datetime NULL,
    ModifyDate datetime NULL,
    CompanyCategory nvarchar(100) NULL
)
GO
CREATE TABLE Register_CompanyMemberSecond (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    StatusID bigint NOT NULL,
    CType int NOT NULL,
    ManagerProjectNum int NULL,
    ManagerProjectArea decimal(18,2) NULL,
    EmployeeNum int NULL,
    Remark nvarchar(2000) NULL,
    ModifyUserID bigint NULL,
    ModifyDate datetime NULL
)
GO
CREATE TABLE Register_CompanyMember_Logs (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CompanyMemberID bigint NOT NULL,
    UserID bigint NULL,
    UserName nvarchar(50) NULL,
    Content nvarchar(1000) NULL,
    LogDate datetime NULL
)
GO
CREATE TABLE Register_CompanyMemberNewProject (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CompanyMemberID bigint NOT NULL,
    ProjectName nvarchar(200) NULL,
    PropertyType int NULL,
    buildArea decimal(18,2) NULL,
    Address nvarchar(200) NULL
)
GO
CREATE TABLE Register_CompanyMemberRecommen (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NOT NULL,
    CompanyMemberID bigint NULL,
    MemberType int NOT NULL,
    Status int NOT NULL DEFAULT 0,
    SubmitDate datetime NULL,
    QuitDate datetime NULL,
    QuitRemark nvarchar(500) NULL,
    CreateDate datetime NULL
)
GO
CREATE TABLE Register_CompanyMember_Message (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Title nvarchar(200) NULL,
    Content nvarchar(max) NULL,
    PowerType nvarchar(50) NULL,
    StartDate datetime NULL,
    ValidDays int NULL,
    FileIDs nvarchar(200) NULL,
    FileID bigint NULL
)
GO
CREATE TABLE Register_CompanyMemberFee (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NOT NULL,
    FeeYear int NOT NULL,
    Fee decimal(18,2) NULL,
    Status int NULL,
    PayDate datetime NULL
)
GO
CREATE TABLE Register_ExpressRecord (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NOT NULL,
    SendDate datetime NULL,
    Content nvarchar(500) NULL,
    ExpressCompany nvarchar(50) NULL,
    ExpressNo nvarchar(50) NULL
)
GO
CREATE TABLE Register_CompanyDeveloperInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NOT NULL,
    WebResourceActivityID bigint NULL,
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
    PublishDate datetime NULL,
    CompanyCity nvarchar(20) NULL,
    -- 年度数据采集表（物业服务企业数据采集）
    CreateUserID bigint NULL,
    CompanyProvince nvarchar(20) NULL,
    FoundDate datetime NULL,
    LinkMan nvarchar(50) NULL,
    MobilePhone nvarchar(50) NULL,
    ConstructionQuality nvarchar(20) NULL,
    CompanyRange nvarchar(20) NULL,
    Relation nvarchar(20) NULL,
    CompanyInfoFile nvarchar(200) NULL,
    SatisfiedFile nvarchar(200) NULL,
    BankFile nvarchar(200) NULL,
    LogoFile nvarchar(200) NULL,
    IsApplyGood int NULL,
    MutipleFloorArea decimal(18,2) NULL,
    HighFloorArea decimal(18,2) NULL,
    OneFloorArea decimal(18,2) NULL,
    OfficeArea decimal(18,2) NULL,
    IndustryArea decimal(18,2) NULL,
    SchoolArea decimal(18,2) NULL,
    HospitalArea decimal(18,2) NULL,
    BusinessArea decimal(18,2) NULL,
    ArenaArea decimal(18,2) NULL,
    OtherArea decimal(18,2) NULL
)
GO
CREATE TABLE System_RoleUser (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RoleID bigint NOT NULL,
    UserID bigint NOT NULL
)
GO
CREATE TABLE System_RoleRight (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RoleID bigint NOT NULL,
    ModuleCode nvarchar(20) NOT NULL,
    CanView int NULL,
    CanAdd int NULL,
    CanModify int NULL,
    CanDelete int NULL
)
GO
CREATE TABLE System_Log (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Title nvarchar(200) NULL,
    Content nvarchar(max) NULL,
    LogLevel int NULL,
    LogDate datetime NULL,
    LogType nvarchar(20) NULL,
    Message nvarchar(500) NULL,
    Detail nvarchar(max) NULL,
    UserID bigint NULL,
    CreateTime datetime NULL
)
GO
-- System_OperationLog: 操作日志（服务平台登录记 UserID 0、Summary、IP、TypeID 2）
CREATE TABLE System_OperationLog (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint NULL,
    Content nvarchar(2000) NULL,
    Summary nvarchar(2000) NULL,
    BusinessCode nvarchar(50) NULL,
    KeyName nvarchar(50) NULL,
    KeyValue bigint NULL,
    IP varchar(100) NULL,
    TypeID int NULL,
    OperatorDate datetime NULL,
    CreateTime datetime NULL DEFAULT (getdate())
)
GO
-- System_IPErrorCount: 某 IP 5 分钟内的登录错误次数
CREATE TABLE System_IPErrorCount (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    IP varchar(100) NULL,
    UpdateTime datetime NULL,
    ErrorCount int NULL
)
GO
-- System_SendMessage: 待发短信队列（SendStatus 0 待发）
CREATE TABLE System_SendMessage (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Mobile varchar(50) NULL,
    Content nvarchar(1000) NULL,
    SendType int NULL,
    MessageType nvarchar(100) NULL,
    CreateDate datetime NULL,
    SendStatus int NULL DEFAULT 0
)
GO
-- Register_WebResourceActivity: 会员对活动的报名/申报
CREATE TABLE Register_WebResourceActivity (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint NULL,
    MemberID bigint NULL,
    TypeID int NULL,
    Title nvarchar(500) NULL,
    Status int NULL DEFAULT 0,
    CreateDate datetime NULL,
    AuditRemark nvarchar(1000) NULL,
    EndAuditRemark nvarchar(1000) NULL,
    FinalTotal decimal(18,2) NULL,
    CreRank nvarchar(10) NULL
)
GO
CREATE TABLE Register_Feedback (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NOT NULL,
    FeedbackTitle nvarchar(200) NULL,
    FeedbackContent nvarchar(2000) NULL,
    ReplyContent nvarchar(2000) NULL,
    ReplyDate datetime NULL,
    CreateDate datetime NULL
)
GO
CREATE TABLE System_UserRight (
    ID int IDENTITY(1,1) PRIMARY KEY,
    UserID bigint NOT NULL,
    FunctionID nvarchar(20) NOT NULL,
    RightQuery int NULL,
    RightAdd int NULL,
    RightModify int NULL,
    RightDelete int NULL
)
GO

-- ===== Credit declaration, review and publicity: areas, streets, reviewers, declarations =====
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
    AuditRemark nvarchar(500) NULL,
    -- 年度数据采集的项目清单
    ProjectOrigin int NULL,
    ProjectFinishYear nvarchar(10) NULL,
    RewardInfoYear nvarchar(10) NULL,
    RewardInfo nvarchar(100) NULL,
    ProjectPushDate nvarchar(20) NULL,
    IfUpPropertyPrice nvarchar(10) NULL,
    UpPropertyPriceRange nvarchar(50) NULL
)
GO
-- 项目清单批量导入：校验通过的行先放在这里，完成上传时（Register_CompanyProject_CopyUpProject）转入 Register_CompanyProject
CREATE TABLE [项目清单批量导入样表] (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID int NOT NULL,
    developid bigint NOT NULL,
    Province nvarchar(20) NULL,
    City nvarchar(20) NULL,
    ProjectName nvarchar(200) NULL,
    ContractCloseDate nvarchar(20) NULL,
    DevelopName nvarchar(200) NULL,
    ProjectPerson nvarchar(50) NULL,
    CostPercent decimal(18,2) NULL,
    CostType int NULL,
    QwnersCommittee int NULL,
    RewardInfoYear nvarchar(10) NULL,
    RewardInfo nvarchar(100) NULL,
    SonProperty nvarchar(max) NULL,
    ProjectOrigin int NULL,
    ProjectFinishYear nvarchar(10) NULL,
    ProjectPushDate nvarchar(20) NULL,
    IfUpPropertyPrice nvarchar(10) NULL,
    UpPropertyPriceRange nvarchar(50) NULL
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
    ChargeItemTypeID nvarchar(20) NULL,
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
-- 诚信平台预填报（ReportingStatus：1 已上报待审核，2 审核通过，3 审核不通过；AreaCodes 经营地区，逗号分隔的省份编码）
CREATE TABLE CreditPreReporting (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CreateMemberID nvarchar(20) NOT NULL,
    CompanyName nvarchar(200) NULL,
    CreditCode nvarchar(50) NULL,
    Corporation nvarchar(50) NULL,
    Contact nvarchar(50) NULL,
    ContactPhone nvarchar(50) NULL,
    AreaCodes nvarchar(500) NULL,
    BusinessLicense nvarchar(20) NULL,
    ReportingStatus int NOT NULL DEFAULT(1),
    AuditStatus int NULL,
    AuditRemark nvarchar(500) NULL,
    CreateDate datetime NULL
)
GO
-- 信用评级记录（Status：0/1 待审核，2 审核通过，4 审核不通过）
CREATE TABLE CreditRatingRecord (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MainID bigint NOT NULL,
    MemberID nvarchar(20) NULL,
    CreditRating nvarchar(10) NULL,
    Score decimal(18,2) NULL,
    Status int NOT NULL DEFAULT(0),
    NorsalixAuditDate datetime NULL,
    CreateDate datetime NULL
)
GO

-- ===== Activities: sign-up batches, registrations, attendees, hotels, invoices =====
CREATE TABLE Register_Meeting_TrainingClass (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint NULL,
    TrainingClassName nvarchar(200) NULL,
    TrainingClassType nvarchar(50) NULL,
    Remark nvarchar(1000) NULL,
    StudyDate nvarchar(20) NULL,
    StudyDateEnd nvarchar(20) NULL,
    TrainingBeginDate datetime NULL,
    TrainingEndDate datetime NULL,
    RegisterBeginDate datetime NULL,
    RegisterEndDate datetime NULL,
    StudyPlace nvarchar(300) NULL,
    Price decimal(18,2) NULL,
    DiscountPrice decimal(18,2) NULL,
    LunchPrice decimal(18,2) NULL,
    HotelMealsPrice decimal(18,2) NULL,
    StudentCount int NULL,
    HotelCount int NULL,
    MemberType int NULL,
    CMemberType nvarchar(50) NULL,
    CompanyCategory nvarchar(100) NULL,
    CCMemberType nvarchar(50) NULL,
    Status int NULL
)
GO
CREATE TABLE Register_Meeting_MemberRegister (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RegisterID nvarchar(50) NULL,
    MemberID bigint NULL,
    ResourceID bigint NULL,
    RegisterDate datetime NULL,
    Status int NULL,
    Remark nvarchar(1000) NULL,
    ShouldBalance decimal(18,2) NULL,
    DiscountBalance decimal(18,2) NULL,
    ActuralBalance decimal(18,2) NULL,
    QRCodeImageName nvarchar(100) NULL,
    PayMode nvarchar(10) NULL,
    BuyBook nvarchar(10) NULL,
    ReceiveBookWay nvarchar(10) NULL,
    ReceiveReceiptWay nvarchar(10) NULL,
    IsHotel int NULL,
    IsMeal int NULL,
    IsVisit int NULL,
    InDate nvarchar(20) NULL,
    OutDate nvarchar(20) NULL,
    HotelID bigint NULL,
    HotelName nvarchar(200) NULL,
    DateList nvarchar(1000) NULL,
    Days int NULL,
    LunchFee nvarchar(20) NULL,
    HotelMealsFee nvarchar(20) NULL,
    BankFile nvarchar(300) NULL,
    InvoiceName nvarchar(200) NULL,
    InvoiceContent nvarchar(500) NULL,
    InvoiceInfo nvarchar(500) NULL,
    BillCredit nvarchar(100) NULL,
    BillType nvarchar(20) NULL,
    BillTaxpayer nvarchar(100) NULL,
    BillAddress nvarchar(300) NULL,
    BillMail nvarchar(100) NULL,
    BillTele nvarchar(50) NULL,
    BillReciever nvarchar(100) NULL,
    InvoiceSendType nvarchar(20) NULL,
    ContactName nvarchar(100) NULL,
    ContactPhone nvarchar(50) NULL,
    fileAttach nvarchar(300) NULL,
    fileAttachName nvarchar(300) NULL,
    specialRequirements nvarchar(1000) NULL,
    agencyId nvarchar(20) NULL,
    billHead nvarchar(200) NULL,
    billNeed nvarchar(10) NULL,
    billLinkMan nvarchar(100) NULL,
    billPhone nvarchar(50) NULL
)
GO
CREATE TABLE Register_Meeting_MemberRegisterTrainingClass (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberRegisterID bigint NULL,
    TrainingClassID bigint NULL,
    Amount int NULL,
    Price decimal(18,2) NULL,
    Balance decimal(18,2) NULL
)
GO
CREATE TABLE Register_Meeting_TrainingClassStudent (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberRegisterTrainingClassID bigint NULL,
    MemberRegisterID bigint NULL,
    MemberID bigint NULL,
    QRCodeImageName nvarchar(100) NULL,
    IsSign int NULL,
    SignDate datetime NULL
)
GO
CREATE TABLE Register_Resource_MeetDatePlaces (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TrainingClassID bigint NULL,
    HotelID bigint NULL,
    HotelName nvarchar(200) NULL,
    HotelDate nvarchar(20) NULL,
    StandRoomSum int NULL,
    SingRoomSum int NULL,
    Type int NULL,
    StateID int NULL DEFAULT 1,
    ViewState int NULL DEFAULT 1,
    OrderID int NULL DEFAULT 1,
    HasBreakfast int NULL,
    HasLunch int NULL,
    HasDinner int NULL
)
GO
CREATE TABLE Register_Meeting_HotelList (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberRegisterID bigint NULL,
    TrainingClassID bigint NULL,
    TrainingClassStudentID bigint NULL,
    HotelID bigint NULL,
    HotelDate nvarchar(20) NULL,
    StandRoom decimal(18,2) NULL,
    SingRoom decimal(18,2) NULL,
    Type int NULL,
    HasBreakfast int NULL,
    HasLunch int NULL,
    HasDinner int NULL
)
GO
CREATE TABLE Register_Invoice (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RegisterID bigint NULL,
    Kind int NULL,
    BillCompanyName nvarchar(200) NULL,
    BillTaxpayer nvarchar(100) NULL,
    BillPeopleNum int NULL,
    BillMoney decimal(18,2) NULL,
    BillAddress nvarchar(300) NULL,
    BillPhone nvarchar(50) NULL,
    BillBank nvarchar(200) NULL,
    BillMail nvarchar(100) NULL,
    BillUrl nvarchar(300) NULL,
    BillRstMark nvarchar(300) NULL,
    CreateDate datetime NULL
)
GO

-- ===== Appraisal applications (ActivityBase tables) =====
CREATE TABLE Register_AdvancedCommunity (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WebResourceActivityID bigint NULL,
    MemberID bigint NULL,
    CreateDate datetime NULL,
    ProjectName nvarchar(200) NULL,
    ProjectType nvarchar(100) NULL,
    Address nvarchar(300) NULL,
    Area nvarchar(50) NULL,
    Manager nvarchar(100) NULL,
    Telphone nvarchar(50) NULL,
    Region nvarchar(100) NULL,
    ManYi nvarchar(50) NULL,
    SenderType nvarchar(50) NULL,
    OtherSenderType nvarchar(100) NULL,
    Content ntext NULL
)
GO
CREATE TABLE Register_AdvancedGarden (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WebResourceActivityID bigint NULL,
    MemberID bigint NULL,
    CreateDate datetime NULL,
    ProjectName nvarchar(200) NULL,
    ProjectType nvarchar(100) NULL,
    Address nvarchar(300) NULL,
    Area nvarchar(50) NULL,
    Manager nvarchar(100) NULL,
    Telphone nvarchar(50) NULL,
    Region nvarchar(100) NULL,
    ManYi nvarchar(50) NULL,
    SenderType nvarchar(50) NULL,
    OtherSenderType nvarchar(100) NULL,
    Content ntext NULL
)
GO
CREATE TABLE Register_AdvancedManager (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WebResourceActivityID bigint NULL,
    MemberID bigint NULL,
    CreateDate datetime NULL,
    ProjectName nvarchar(200) NULL,
    ProjectType nvarchar(100) NULL,
    Address nvarchar(300) NULL,
    Area nvarchar(50) NULL,
    Manager nvarchar(100) NULL,
    Telphone nvarchar(50) NULL,
    Region nvarchar(100) NULL,
    ManYi nvarchar(50) NULL,
    SenderType nvarchar(50) NULL,
    OtherSenderType nvarchar(100) NULL,
    Content ntext NULL
)
GO
CREATE TABLE Register_AdvancedServicer (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WebResourceActivityID bigint NULL,
    MemberID bigint NULL,
    CreateDate datetime NULL,
    ProjectName nvarchar(200) NULL,
    ProjectType nvarchar(100) NULL,
    Address nvarchar(300) NULL,
    Area nvarchar(50) NULL,
    Manager nvarchar(100) NULL,
    Telphone nvarchar(50) NULL,
    Region nvarchar(100) NULL,
    ManYi nvarchar(50) NULL,
    SenderType nvarchar(50) NULL,
    OtherSenderType nvarchar(100) NULL,
    Content ntext NULL
)
GO
CREATE TABLE Register_IntegrityActivity (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WebResourceActivityID bigint NULL,
    MemberID bigint NULL,
    CreateDate datetime NULL,
    ProjectName nvarchar(200) NULL,
    ProjectType nvarchar(100) NULL,
    Address nvarchar(300) NULL,
    Area nvarchar(50) NULL,
    Manager nvarchar(100) NULL,
    Telphone nvarchar(50) NULL,
    Region nvarchar(100) NULL,
    ManYi nvarchar(50) NULL,
    SenderType nvarchar(50) NULL,
    OtherSenderType nvarchar(100) NULL,
    Content ntext NULL,
    applydegree nvarchar(50) NULL,
    companydegree nvarchar(20) NULL,
    ConstructionQuality nvarchar(20) NULL
)
GO
CREATE TABLE Register_ThemeActivity (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WebResourceActivityID bigint NULL,
    MemberID bigint NULL,
    CreateDate datetime NULL,
    ProjectName nvarchar(200) NULL,
    ProjectType nvarchar(100) NULL,
    Address nvarchar(300) NULL,
    Area nvarchar(50) NULL,
    Manager nvarchar(100) NULL,
    Telphone nvarchar(50) NULL,
    Region nvarchar(100) NULL,
    ManYi nvarchar(50) NULL,
    SenderType nvarchar(50) NULL,
    OtherSenderType nvarchar(100) NULL,
    Content ntext NULL
)
GO
CREATE TABLE Register_ThemeActivityItem (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ThemeActivityID bigint NULL,
    City nvarchar(50) NULL,
    AreaName nvarchar(50) NULL,
    Content nvarchar(1000) NULL,
    ContentDate nvarchar(20) NULL,
    ItemType nvarchar(50) NULL,
    Contact nvarchar(50) NULL,
    Tel nvarchar(50) NULL,
    OtherUnit nvarchar(200) NULL
)
GO
CREATE TABLE Register_IntegrityHonor (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    IntegrityID bigint NULL,
    respectname nvarchar(200) NULL,
    degree nvarchar(50) NULL,
    department nvarchar(200) NULL,
    ontime nvarchar(20) NULL
)
GO
CREATE TABLE Register_IntegrityProject (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    IntegrityID bigint NULL,
    ProjectName nvarchar(200) NULL,
    ProjectType nvarchar(100) NULL,
    Region nvarchar(100) NULL,
    Area nvarchar(50) NULL,
    Telphone nvarchar(50) NULL,
    Manager nvarchar(100) NULL,
    Respect nvarchar(200) NULL,
    Address nvarchar(300) NULL
)
GO
CREATE TABLE Register_IntegrityHistory (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NULL,
    IntegrityID bigint NULL,
    CreateDate datetime NULL
)
GO
-- 物业服务企业基本情况登记（活动类别 12），挂在会员活动申报上
CREATE TABLE Register_WebResource_PropertyServiceBasicInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WebResourceActivityID bigint NOT NULL,
    MemberID bigint NULL,
    CreateDate datetime NULL,
    CompanyName nvarchar(200) NULL,
    CorporationCode nvarchar(50) NULL,
    Corporation nvarchar(50) NULL,
    RegisterDate datetime NULL,
    RegisterCapital nvarchar(50) NULL,
    WorkAddress nvarchar(300) NULL,
    Contacts nvarchar(50) NULL,
    ContactsPhone nvarchar(50) NULL,
    IsNewService int NULL,
    IsNewBranch int NULL,
    IsCorporationChange int NULL,
    IsCompanyNameChange int NULL,
    IsWorkAddressChange int NULL,
    ContinuityNumber int NULL
)
GO
-- 物业服务企业情况登记（活动类别 13），挂在会员活动申报上
CREATE TABLE Register_WebResource_PropertyServiceInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WebResourceActivityID bigint NOT NULL,
    MemberID bigint NULL,
    CreateDate datetime NULL,
    CompanyName nvarchar(200) NULL,
    EstablishmentDate datetime NULL,
    Contacts nvarchar(50) NULL,
    ContactsJobTitle nvarchar(50) NULL,
    ContactsPhone nvarchar(50) NULL,
    EmployeeNum int NULL,
    ProjectNum int NULL,
    ServiceArea decimal(18,2) NULL,
    IsEnteringTheSystem int NULL,
    EnteringTheSystemDate datetime NULL,
    IsPartyOrganization int NULL,
    IsParticipantsCrossAppointment int NULL,
    IsTwoMembersAndOneSecretary int NULL,
    IsPartyBuildingInstructors int NULL,
    IsCitySelection int NULL,
    IsAreaCountySelection int NULL,
    ContinuityNumber int NULL
)
GO
-- 物业服务企业情况登记的项目（developId 为 Register_WebResource_PropertyServiceInfo.ID）
CREATE TABLE Register_CompanyProjectGy (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    developId bigint NOT NULL,
    CreateDate datetime NULL,
    ApartmentNum nvarchar(200) NULL,
    BuildTotalArea nvarchar(200) NULL,
    BuildingNum nvarchar(200) NULL,
    BusinessNum nvarchar(200) NULL,
    Charge_Apartment nvarchar(200) NULL,
    Charge_Business nvarchar(200) NULL,
    Charge_CaseScene nvarchar(200) NULL,
    Charge_CommercialWriting nvarchar(200) NULL,
    Charge_GardenHouse nvarchar(200) NULL,
    Charge_High nvarchar(200) NULL,
    Charge_Hospital nvarchar(200) NULL,
    Charge_Hotel nvarchar(200) NULL,
    Charge_Multilayer nvarchar(200) NULL,
    Charge_Office nvarchar(200) NULL,
    Charge_Other nvarchar(200) NULL,
    Charge_Park nvarchar(200) NULL,
    Charge_School nvarchar(200) NULL,
    Charge_Venue nvarchar(200) NULL,
    Charge_Villa nvarchar(200) NULL,
    Charge_WorkArea nvarchar(200) NULL,
    City nvarchar(200) NULL,
    CommunityName nvarchar(200) NULL,
    ConstructionDate nvarchar(200) NULL,
    ConstructionUnit nvarchar(200) NULL,
    EffectiveComplaintHandlingRate nvarchar(200) NULL,
    GardenHouseNum nvarchar(200) NULL,
    HouseDeliveryDate nvarchar(200) NULL,
    IndustryCommitteeDirector nvarchar(200) NULL,
    IndustryCommitteeName nvarchar(200) NULL,
    IndustryCommitteePhone nvarchar(200) NULL,
    IsFireFightingEquipmentPass nvarchar(200) NULL,
    IsIndustryCommittee nvarchar(200) NULL,
    IsPartyOrganization nvarchar(200) NULL,
    IsWaterSupplyOfSecondPressure nvarchar(200) NULL,
    LiftNum nvarchar(200) NULL,
    NotResidentialArea nvarchar(200) NULL,
    OtherBuildingsNum nvarchar(200) NULL,
    OwnerSatisfactionRate nvarchar(200) NULL,
    ParkingCharge_Land nvarchar(200) NULL,
    ParkingCharge_Temporary nvarchar(200) NULL,
    ParkingCharge_Underground nvarchar(200) NULL,
    Parking_ElectricBicycleChargingStationNum nvarchar(200) NULL,
    Parking_ElectricBicycleNum nvarchar(200) NULL,
    Parking_ElectricBicyclePointNum nvarchar(200) NULL,
    Parking_LandNewNum nvarchar(200) NULL,
    Parking_LandNum nvarchar(200) NULL,
    Parking_LandPlanNum nvarchar(200) NULL,
    Parking_UndergroundMachineryNum nvarchar(200) NULL,
    Parking_UndergroundNotMachineryNum nvarchar(200) NULL,
    Parking_UndergroundNum nvarchar(200) NULL,
    Party_AreaCountySelectionNum nvarchar(200) NULL,
    Party_CitySelectionNum nvarchar(200) NULL,
    Party_CommunityName nvarchar(200) NULL,
    Party_IsAreaCountySelection nvarchar(200) NULL,
    Party_IsCitySelection nvarchar(200) NULL,
    Party_IsParticipantsCrossAppointment nvarchar(200) NULL,
    Party_IsPartyBuildingInstructors nvarchar(200) NULL,
    Party_IsTwoMembersAndOneSecretary nvarchar(200) NULL,
    Party_ParticipantsNum nvarchar(200) NULL,
    Party_PartyOrganizationName nvarchar(200) NULL,
    ProjectAddress nvarchar(200) NULL,
    ProjectManager nvarchar(200) NULL,
    ProjectManagerPhone nvarchar(200) NULL,
    ProjectName nvarchar(200) NULL,
    Project_BeautifulHomeYear nvarchar(200) NULL,
    Project_DemonstrationYear nvarchar(200) NULL,
    Project_IsBeautifulHome nvarchar(200) NULL,
    Project_IsDemonstration nvarchar(200) NULL,
    Project_IsRedProperty nvarchar(200) NULL,
    Project_IsStarRating nvarchar(200) NULL,
    Project_OtherSituation nvarchar(200) NULL,
    Project_RedPropertyYear nvarchar(200) NULL,
    Project_StarRatingGrade nvarchar(200) NULL,
    Project_StarRatingYear nvarchar(200) NULL,
    PropertyServiceArea nvarchar(200) NULL,
    PropertyServiceContractYear nvarchar(200) NULL,
    PropertyType nvarchar(200) NULL,
    PropertyType2 nvarchar(200) NULL,
    Province nvarchar(200) NULL,
    ResidenceNum nvarchar(200) NULL,
    ResidentialArea nvarchar(200) NULL,
    SpecificEndDate nvarchar(200) NULL,
    SpecificStartDate nvarchar(200) NULL,
    Storey10UpNum nvarchar(200) NULL,
    Storey9DownNum nvarchar(200) NULL,
    SuperHighRiseNum nvarchar(200) NULL,
    VillaNum nvarchar(200) NULL,
    Waste_BufferArea nvarchar(200) NULL,
    Waste_BufferNum nvarchar(200) NULL,
    Waste_CleaningNum nvarchar(200) NULL,
    Waste_CollectionRoomArea nvarchar(200) NULL,
    Waste_CollectionRoomNum nvarchar(200) NULL,
    Waste_ISConfigureCleaning1_300 nvarchar(200) NULL,
    Waste_IsCollectionRoom nvarchar(200) NULL,
    Waste_IsSetBuffer nvarchar(200) NULL,
    Waste_IsTransportCompany nvarchar(200) NULL,
    Waste_ResidentialQuartersTotalNum nvarchar(200) NULL,
    Waste_TemporaryPointArea nvarchar(200) NULL,
    Waste_TemporaryPointNum nvarchar(200) NULL,
    Waste_TransportCompanyName nvarchar(200) NULL,
    status nvarchar(200) NULL
)
GO
-- 从业人员统计填报（Status 0 暂存，1 已提交）
CREATE TABLE Register_WebResourcePractitionersInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NOT NULL,
    ResourceID bigint NOT NULL,
    Status int NULL,
    InfoContactName nvarchar(50) NULL,
    JobTitle nvarchar(50) NULL,
    ContactNumber nvarchar(50) NULL,
    CompanyInfoFile nvarchar(200) NULL,
    CreateDate datetime NULL,
    UpdateUserID nvarchar(20) NULL,
    UpdateDate datetime NULL
)
GO
-- 从业人员统计明细：PeriodType 0 本期，1 上期
CREATE TABLE Register_WebResourcePractitionersInfoDetail (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    InfoID bigint NOT NULL,
    PeriodType int NOT NULL,
    EmployeeTotal decimal(18,2) NULL,
    ManagerNum decimal(18,2) NULL,
    TechnicianNum decimal(18,2) NULL,
    OperatorNum decimal(18,2) NULL,
    SecurityNum decimal(18,2) NULL,
    CleanerNum decimal(18,2) NULL,
    NewEmployeeNum decimal(18,2) NULL,
    LeaveEmployeeNum decimal(18,2) NULL,
    AverageWage decimal(18,2) NULL
)
GO
