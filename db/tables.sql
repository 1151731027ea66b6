-- 每张表、视图一条 CREATE TABLE（T-SQL），以 GO 分批。

-- ===== 系统参数与日志 =====
CREATE TABLE System_ParamValue (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ParamTypeID bigint NOT NULL,
    ParamValueID varchar(50) NOT NULL,
    ParamValue nvarchar(2000) NULL,
    ParamValueName nvarchar(200) NULL,
    ParamFlag int NULL DEFAULT 0
)
GO
CREATE TABLE System_OperationLog (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint NULL,
    Summary nvarchar(2000) NULL,
    OperatorDate datetime NULL,
    IP varchar(100) NULL,
    TypeID int NULL
)
GO
CREATE TABLE System_UserFunction (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint NOT NULL,
    FunctionID varchar(50) NOT NULL,
    CanModify int NULL DEFAULT 0
)
GO
CREATE TABLE System_File (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    FileName nvarchar(500) NULL,
    FilePath nvarchar(1000) NULL,
    FileType varchar(50) NULL,
    FileSize bigint NULL,
    KindID bigint NULL,
    ResourceID bigint NULL,
    CreateDate datetime NULL
)
GO

-- ===== 会员账号（登录、注册、密码、会员首页）=====
CREATE TABLE Register_Member (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RegisterID varchar(100) NULL,
    PassWord varchar(500) NULL,
    MemberName nvarchar(200) NULL,
    MemberID bigint NULL,
    MainMemberID bigint NULL DEFAULT 0,
    MemberType int NULL DEFAULT 0,
    RegisterType varchar(50) NULL,
    CompanyType varchar(50) NULL,
    MemberServices varchar(20) NULL,
    WorkDept nvarchar(200) NULL,
    LinkMan nvarchar(100) NULL,
    Mobile varchar(50) NULL,
    Phone varchar(50) NULL,
    Fax varchar(50) NULL,
    Email varchar(200) NULL,
    Address nvarchar(500) NULL,
    PostCode varchar(20) NULL,
    ShengFen nvarchar(50) NULL,
    QualificationLevel nvarchar(50) NULL,
    CompanyInfo nvarchar(2000) NULL,
    FileLogo bigint NULL,
    IsUsing int NULL DEFAULT 1,
    IsStopMember int NULL DEFAULT 0,
    LoginError int NULL DEFAULT 0,
    ChargePwdDate datetime NULL,
    VerificationCode nvarchar(50) NULL,
    VerificationCodeUpdateTime datetime NULL,
    RegDate datetime NULL
)
GO
CREATE TABLE Register_CompanyMember_Status (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NOT NULL,
    MemberType int NULL DEFAULT 0,
    Status int NULL DEFAULT 0
)
GO
CREATE TABLE Register_CompanyMember (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NOT NULL,
    CompanyName nvarchar(200) NULL,
    MemberType int NULL,
    Status int NULL DEFAULT 0,
    CreateDate datetime NULL
)
GO
CREATE TABLE System_IPErrorCount (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    IP varchar(100) NULL,
    UpdateTime datetime NULL,
    ErrorCount int NULL
)
GO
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

-- ===== 服务平台资源（通知、活动）=====
CREATE TABLE WEB_ResourceKind (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    KindID bigint NOT NULL,
    KindName nvarchar(200) NULL,
    Flag int NULL DEFAULT 1
)
GO
CREATE TABLE WEB_Resource (
    ResourceID bigint IDENTITY(1,1) PRIMARY KEY,
    KindID bigint NULL,
    TypeID int NULL,
    Title nvarchar(500) NULL,
    Content nvarchar(max) NULL,
    PublicDate datetime NULL,
    StartDate datetime NULL,
    EndDate datetime NULL,
    Flag int NULL DEFAULT 1,
    TopPoint int NULL DEFAULT 0,
    OrderID int NULL DEFAULT 0,
    Hits int NULL DEFAULT 0
)
GO
CREATE TABLE Register_WebResourceActivity (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint NULL,
    MemberID bigint NULL,
    TypeID int NULL,
    Title nvarchar(500) NULL,
    Status int NULL DEFAULT 0,
    CreateDate datetime NULL
)
GO
