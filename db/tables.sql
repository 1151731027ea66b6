-- Tables and views the code reads and writes (T-SQL). Each table once; a part adds the columns it uses.

-- ===== System, members and site information (used by the member-centre base page and login) =====
CREATE TABLE System_ParamValue (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ParamTypeID bigint NOT NULL,
    ParamValueID nvarchar(50) NOT NULL,
    ParamValue nvarchar(500) NULL,
    ParamValueName nvarchar(200) NULL
)
GO
CREATE TABLE System_File (
    FileID bigint IDENTITY(1,1) PRIMARY KEY,
    FileName nvarchar(200) NULL,
    URL nvarchar(500) NULL,
    CreateDate datetime NULL
)
GO
CREATE TABLE System_UserPower (
    ID int IDENTITY(1,1) PRIMARY KEY,
    UserID bigint NOT NULL,
    FunctionID nvarchar(20) NOT NULL,
    CanView int NULL,
    CanModify int NULL,
    CanDelete int NULL
)
GO
CREATE TABLE Register_Member (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RegisterID nvarchar(100) NULL,
    PassWord nvarchar(200) NULL,
    MemberName nvarchar(200) NULL,
    MemberID nvarchar(50) NULL,
    MainMemberID bigint NULL,
    MemberType int NULL,
    WorkDept nvarchar(100) NULL,
    MemberServices nvarchar(10) NULL,
    IsMember int NULL,
    IsStopMember int NULL,
    ZwhName nvarchar(200) NULL,
    Mobile nvarchar(50) NULL,
    Phone nvarchar(50) NULL,
    WorkCompany nvarchar(200) NULL,
    PostCode nvarchar(20) NULL,
    Address nvarchar(300) NULL,
    WeChatID nvarchar(200) NULL,
    ChargePwdDate datetime NULL,
    RegisterDate datetime NULL
)
GO
CREATE TABLE Register_CompanyMember_Status (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NOT NULL,
    MemberType int NULL,
    Status int NULL
)
GO
CREATE TABLE Register_CompanyMember (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NOT NULL,
    CompanyName nvarchar(200) NULL,
    RegisterType nvarchar(100) NULL,
    CompanyType nvarchar(50) NULL,
    CompanyInfo nvarchar(max) NULL,
    LogoFileID bigint NULL,
    ContactName nvarchar(100) NULL,
    ContactMobile nvarchar(50) NULL,
    ContactTelephone nvarchar(50) NULL,
    ContactMail nvarchar(100) NULL,
    ContactAddress nvarchar(300) NULL,
    PostCode nvarchar(20) NULL,
    Telephone nvarchar(50) NULL,
    ManagerMail nvarchar(100) NULL,
    Status int NULL
)
GO
CREATE TABLE WEB_ResourceKind (
    KindID nvarchar(20) PRIMARY KEY,
    KindName nvarchar(100) NULL,
    ParentID nvarchar(20) NULL
)
GO
CREATE TABLE WEB_Resource (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    KindID nvarchar(20) NULL,
    Title nvarchar(300) NULL,
    Content nvarchar(max) NULL,
    Hits int NULL,
    CreateDate datetime NULL
)
GO

-- ===== Materials: subscription orders, shipments, payments =====
-- 资料（PostType 2 按邮寄方式计邮费，MailType 1 每笔 / 其他 每本；Status 1 发布）
CREATE TABLE Register_MaterialOrder (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MaterialName nvarchar(200) NULL,
    MaterialTitle nvarchar(300) NULL,
    MaterialYear nvarchar(10) NULL,
    UnitPrice decimal(18,2) NULL,
    Postage decimal(18,2) NULL,
    PostType int NULL,
    MailType int NULL,
    MailRemark nvarchar(max) NULL,
    Remark nvarchar(max) NULL,
    Attachment nvarchar(50) NULL,
    LimitDate datetime NULL,
    Status int NULL,
    CreateDate datetime NULL
)
GO
-- 资料征订单（PayStatus 0 待审核 1 已完成 2 待缴费 3 不通过；TransWay 3 微信支付）
CREATE TABLE Register_MaterialOrderBook (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MaterialOrderID bigint NULL,
    MemberID bigint NULL,
    CompanyName nvarchar(200) NULL,
    EMail nvarchar(100) NULL,
    PayDate datetime NULL,
    TransName nvarchar(100) NULL,
    TransWay int NULL,
    ContactName nvarchar(100) NULL,
    Mobile nvarchar(50) NULL,
    Phone nvarchar(50) NULL,
    IsBill int NULL,
    BillTitle nvarchar(200) NULL,
    BookNum int NULL,
    PayPrice decimal(18,2) NULL,
    DiscountPrice decimal(18,2) NULL DEFAULT 0,
    ActuralPrice decimal(18,2) NULL,
    PayStatus int NULL,
    CheckRemark nvarchar(500) NULL,
    MaterialType int NULL,
    MailType nvarchar(20) NULL,
    PostCode nvarchar(20) NULL,
    MailAddress nvarchar(300) NULL,
    BookList nvarchar(max) NULL,
    BillList nvarchar(max) NULL,
    TradeNo nvarchar(100) NULL,
    SendStatus int NULL,
    ExpressID nvarchar(200) NULL,
    IsDelete int NULL,
    CreateUserID bigint NULL,
    CreateDate datetime NULL
)
GO
-- 协会给会员的寄件记录
CREATE TABLE Register_ExpressRecord (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NULL,
    Title nvarchar(300) NULL,
    ExpressNo nvarchar(100) NULL,
    ExpressCompany nvarchar(100) NULL,
    ExpressDate datetime NULL,
    SendName nvarchar(100) NULL,
    AcceptName nvarchar(100) NULL,
    AcceptAddress nvarchar(300) NULL,
    Content nvarchar(max) NULL,
    CreateDate datetime NULL
)
GO
-- 在线支付流水
CREATE TABLE Register_TradePay (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TradeNo nvarchar(100) NULL,
    TransactionNo nvarchar(100) NULL,
    GoodName nvarchar(200) NULL,
    Status int NULL,
    PayType nvarchar(50) NULL,
    CreateDate datetime NULL DEFAULT GETDATE()
)
GO
