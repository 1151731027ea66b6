-- Tables and views the code reads and writes (T-SQL). One CREATE TABLE each; GO separates batches.

-- ===== Framework: system parameters, code rules, back-office rights, files =====
CREATE TABLE System_ParamValue (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ParamTypeID bigint NOT NULL,
    ParamValueID bigint NOT NULL,
    ParamValue nvarchar(500) NULL,
    ParamValueName nvarchar(200) NULL,
    ParamFlag int NULL DEFAULT 1
)
GO
CREATE TABLE System_RoleCode (
    RoleCodeID nvarchar(20) NOT NULL PRIMARY KEY,
    Prefix nvarchar(20) NULL,
    DateFormat nvarchar(20) NULL,
    SerialLength int NULL,
    CurrentDate nvarchar(20) NULL,
    CurrentNo int NULL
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
CREATE TABLE System_File (
    FileID bigint IDENTITY(1,1) PRIMARY KEY,
    FileName nvarchar(255) NULL,
    URL nvarchar(500) NULL,
    CreateDate datetime NULL
)
GO

-- ===== Members =====
CREATE TABLE Register_Member (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RegisterID nvarchar(100) NULL,
    PassWord nvarchar(200) NULL,
    ChargePwdDate datetime NULL,
    RegisterDate datetime NULL,
    MemberID nvarchar(50) NULL,
    MainMemberID bigint NULL,
    FatherMemberID bigint NULL,
    MemberType int NULL,
    RegisterType nvarchar(50) NULL,
    MemberName nvarchar(100) NULL,
    MemberServices nvarchar(20) NULL,
    WorkDept nvarchar(50) NULL,
    IsStopMember int NULL,
    IsMember int NULL,
    CompanyInfo nvarchar(500) NULL,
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
    WorkCompany nvarchar(200) NULL,
    Address nvarchar(300) NULL,
    PostCode nvarchar(20) NULL,
    Email nvarchar(100) NULL,
    Fax nvarchar(50) NULL,
    Mobile nvarchar(50) NULL,
    Phone nvarchar(50) NULL,
    IsHotel int NULL,
    IsWMeal int NULL,
    MeetSite nvarchar(100) NULL,
    PhotoIDFile nvarchar(300) NULL,
    EntName nvarchar(200) NULL,
    QualificationLevel nvarchar(50) NULL,
    EntPostCode nvarchar(20) NULL,
    EntAddress nvarchar(300) NULL,
    EntPhone nvarchar(50) NULL,
    EntFax nvarchar(50) NULL,
    EntEmail nvarchar(100) NULL,
    ShengFen nvarchar(50) NULL,
    District nvarchar(50) NULL,
    OfficeProjectName nvarchar(100) NULL,
    OfficeProjectAddress nvarchar(200) NULL,
    HomeAddress nvarchar(200) NULL,
    TaxRegistNo nvarchar(100) NULL,
    TaxRegistBankAccount nvarchar(100) NULL,
    TaxRegistBank nvarchar(100) NULL,
    ProjectName nvarchar(2000) NULL,
    Age nvarchar(20) NULL,
    Nation nvarchar(50) NULL,
    BirthDay nvarchar(20) NULL
)
GO
CREATE TABLE Register_CompanyMember (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NULL,
    CompanyName nvarchar(200) NULL,
    CompanyType nvarchar(50) NULL,
    CompanyCategory nvarchar(100) NULL,
    Status int NULL,
    LegalPerson nvarchar(50) NULL,
    RegisterType nvarchar(20) NULL
)
GO
CREATE TABLE Register_CompanyMember_Status (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NULL,
    MemberType int NULL,
    Status int NULL
)
GO

-- ===== Activities: site information, kinds, member activity returns, registrations =====
CREATE TABLE WEB_ResourceKind (
    KindID nvarchar(20) NOT NULL PRIMARY KEY,
    KindName nvarchar(100) NULL,
    Flag int NULL
)
GO
CREATE TABLE WEB_Resource (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    KindID nvarchar(20) NULL,
    TypeID int NULL,
    Title nvarchar(300) NULL,
    Content ntext NULL,
    PublicDate datetime NULL,
    Hits int NULL,
    FileID bigint NULL,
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
    DepartmentID bigint NULL,
    ViewState int NULL,
    IntegralType int NULL,
    IsShowCerMailAddr int NULL,
    CooperateList nvarchar(1000) NULL,
    CompanyLimitedNum int NULL,
    IsShowIDCard int NULL
)
GO
CREATE TABLE Register_WebResourceActivity (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint NULL,
    MemberID bigint NULL,
    Status int NULL,
    CreateDate datetime NULL,
    AuditRemark nvarchar(1000) NULL,
    EndAuditRemark nvarchar(1000) NULL,
    FinalTotal decimal(18,2) NULL
)
GO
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
    Status int NULL,
    RegisterType nvarchar(20) NULL,
    ZwhName nvarchar(500) NULL,
    HotelPrice decimal(18,2) NULL,
    TrainingEndDateContent nvarchar(200) NULL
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
    SignDate datetime NULL,
    IsMeal int NULL,
    IsVisit int NULL,
    IsHotel int NULL
)
GO
CREATE TABLE Register_Meeting_Hotel (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TrainingClassID bigint NULL,
    HotelID bigint NULL,
    HotelName nvarchar(200) NULL,
    HotelDate nvarchar(20) NULL,
    StandRoomSum int NULL,
    SingRoomSum int NULL,
    Type int NULL
)
GO
CREATE TABLE Register_Meeting_MemberRegisterHotel (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberRegisterID bigint NULL,
    TrainingClassID bigint NULL,
    HotelID bigint NULL,
    HotelDate nvarchar(20) NULL,
    StandRoom int NULL,
    SingRoom int NULL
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
    BillType int NULL,
    BillState int NULL,
    ImageFileID bigint NULL,
    BillContact nvarchar(100) NULL,
    BillCredit nvarchar(100) NULL,
    CreateDate datetime NULL
)
GO

-- ===== Meetings and training =====
-- 会议批次的住宿酒店与每日用餐（HotelDate 为 yyyyMMdd；OrderID 1 为每日一行的用餐设置）
CREATE TABLE Register_Resource_MeetDatePlaces (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TrainingClassID bigint NULL,
    HotelID bigint NULL,
    HotelName nvarchar(200) NULL,
    HotelDate nvarchar(20) NULL,
    OrderID int NULL,
    HasBreakfast int NULL,
    HasLunch int NULL,
    HasDinner int NULL,
    StateID int NULL,
    ViewState int NULL,
    Type int NULL
)
GO
-- 会议报名的住宿明细：每人每天一行（TrainingClassStudentID），或整条报名的（TrainingClassStudentID 为空），含是否用餐
CREATE TABLE Register_Meeting_HotelList (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TrainingClassID bigint NULL,
    MemberRegisterID bigint NULL,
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
-- 培训班次
CREATE TABLE Register_TrainingClass (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint NULL,
    TrainingClassName nvarchar(200) NULL,
    TrainingClassType nvarchar(50) NULL,
    Remark nvarchar(1000) NULL,
    StudyDate nvarchar(50) NULL,
    StudyDateEnd nvarchar(50) NULL,
    TrainingBeginDate datetime NULL,
    TrainingEndDate datetime NULL,
    RegisterBeginDate datetime NULL,
    RegisterEndDate datetime NULL,
    StudyPlace nvarchar(300) NULL,
    Price decimal(18,2) NULL,
    DiscountPrice decimal(18,2) NULL,
    LunchPrice decimal(18,2) NULL,
    HotelMealsPrice decimal(18,2) NULL,
    HotelPrice decimal(18,2) NULL,
    StudentCount int NULL,
    HotelCount int NULL,
    MemberType int NULL,
    CMemberType nvarchar(50) NULL,
    Status int NULL
)
GO
-- 培训报名
CREATE TABLE Register_MemberRegister (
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
    IsMeal int NULL,
    IsHotel int NULL,
    HotelFee decimal(18,2) NULL,
    LunchFee decimal(18,2) NULL,
    RegisterFee decimal(18,2) NULL,
    HotelMealsFee decimal(18,2) NULL,
    InDate nvarchar(20) NULL,
    OutDate nvarchar(20) NULL,
    BankFile nvarchar(300) NULL,
    ContactName nvarchar(100) NULL,
    ContactMobile nvarchar(100) NULL,
    CertificateSendType nvarchar(100) NULL,
    CertificateAddress nvarchar(300) NULL,
    InvoiceSendType nvarchar(100) NULL,
    InvoiceSendAddress nvarchar(300) NULL,
    InvoiceSendPName nvarchar(100) NULL,
    InvoiceSendMobile nvarchar(100) NULL,
    IsTemporaryStorage nvarchar(10) NULL,
    CerMailAddr nvarchar(300) NULL,
    CerMailPName nvarchar(100) NULL,
    CerMailMobile nvarchar(100) NULL,
    HotelID nvarchar(100) NULL,
    DateList nvarchar(4000) NULL,
    Cooperate nvarchar(4000) NULL,
    ThirdGroupID nvarchar(100) NULL
)
GO
CREATE TABLE Register_MemberRegisterTrainingClass (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberRegisterID bigint NULL,
    TrainingClassID bigint NULL,
    TrainingClassName nvarchar(200) NULL,
    Amount int NULL,
    Balance decimal(18,2) NULL
)
GO
-- 培训学员：StudentNo 为考号（报名号-序号），Is_Hotel 住宿标准（0 不住，1 单间，2 双人间）
CREATE TABLE Register_TrainingClassStudent (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberRegisterTrainingClassID bigint NULL,
    MemberRegisterID bigint NULL,
    MemberID bigint NULL,
    Is_Hotel int NULL,
    StudentNo nvarchar(60) NULL,
    QRCodeImageName nvarchar(100) NULL,
    IsSign int NULL
)
GO
-- 会员单位积分
CREATE TABLE Register_CompanyScore (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NULL,
    YearTerm nvarchar(20) NULL,
    TypeCode nvarchar(20) NULL,
    TypeValue decimal(18,2) NULL,
    TypeName nvarchar(300) NULL,
    CreateDate datetime NULL
)
GO
