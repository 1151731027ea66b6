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
    Status int NULL DEFAULT 1,
    OrderId int NULL DEFAULT 0,
    fatherParamTypeID nvarchar(50) NULL    -- 上级参数值（如证书名称所属的证书类型）
)
GO
-- System_CodeRule: 编号规则（PublicFuction.GetRoleCode/ConfirmRoleCode），RoleTypeID 规则类型（10601501 会议报名号，10601502 培训报名号），
-- CodeRule 规则（{yyyy}{MM}{dd} 日期，{0}{1}{2} 换为 Arg0..Arg2，{N..} 流水号），SerialNo 当前流水号
CREATE TABLE System_CodeRule (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RoleTypeID bigint NOT NULL,
    RuleName nvarchar(100) NULL,
    CodeRule nvarchar(200) NULL,
    SerialNo int NULL DEFAULT 0,
    Arg0 nvarchar(50) NULL,
    Arg1 nvarchar(50) NULL,
    Arg2 nvarchar(50) NULL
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
    CreateDate datetime NULL,
    FilePath nvarchar(1000) NULL,
    FileType varchar(50) NULL,
    KindID bigint NULL,
    ResourceID bigint NULL,
    CreateTime datetime NULL DEFAULT (getdate()),
    Hits int NULL,
    OrderNo int NULL DEFAULT (0),      -- 组内位置
    SavePath nvarchar(500) NULL,       -- 存放目录（为空时在附件存放路径 2010 下）
    OSS int NULL DEFAULT (0),          -- 1 存在 OSS 文件存储
    BucketName nvarchar(100) NULL
)
GO
-- WEB_ResourceKind: 信息栏目；Parent 为上级栏目（顶级为 0），LinkUrl 为栏目外链；
-- AncestorID 为各上级栏目编号（'|' 开头，每个后跟 '|'），AncestorName 为含本栏目的名称路径（'/' 分隔），OrderStr 为上级的 OrderStr 加三位 OrderID；
-- IsLeaf 1 无下级；GroupID 为所属站点部门（空为公共），PowerUsersID 为可发布人员（逗号分隔，空为不限）
CREATE TABLE WEB_ResourceKind (
    ID bigint IDENTITY(1,1),
    KindID varchar(20) NOT NULL PRIMARY KEY,
    KindName nvarchar(100) NOT NULL,
    Parent varchar(20) NOT NULL DEFAULT ('0'),
    AncestorID varchar(200) NULL,
    AncestorName nvarchar(1000) NULL,
    OrderStr varchar(200) NULL,
    Layer int NOT NULL DEFAULT (1),
    IsLeaf int NOT NULL DEFAULT (1),
    Flag int NOT NULL DEFAULT (2),
    Status int NOT NULL DEFAULT (1),
    OrderID int NOT NULL DEFAULT (0),
    LinkUrl nvarchar(500) NULL,
    GroupID varchar(100) NULL,
    PowerUsersID varchar(2000) NULL
)
GO
-- Office_RelateUser: 信息的阅读范围；TypeID 0 所有人、1 人员、2 部门、3 角色、8 职级，CID 为对应编号；RelateID 为 WEB_Resource.ResourceID
CREATE TABLE Office_RelateUser (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RID bigint NOT NULL DEFAULT (0),
    TableName varchar(50) NOT NULL,
    RelateID bigint NOT NULL,
    TypeID int NOT NULL DEFAULT (0),
    CID varchar(50) NULL
)
GO
-- Office_ReadLog: 阅读记录；CID 为 WEB_Resource.ResourceID
CREATE TABLE Office_ReadLog (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DataTable varchar(50) NOT NULL,
    CID bigint NOT NULL,
    ReadUserID bigint NOT NULL,
    ReadDate datetime NULL DEFAULT (getdate())
)
GO
-- WEB_Resource: 信息（资讯、图片、视频）；URL 为外链，LimitDay 为自 StartDate 起显示的天数（0 不限）
-- ID 为自增主键（站点各表的 ResourceID 指向它）；ResourceID 为发布时取的信息编号（Resource.Add：最大值+1），阅读记录、阅读权限与门户新闻以它关联
CREATE TABLE WEB_Resource (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint NULL,
    CreateBy bigint NULL,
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
    agencyIds nvarchar(500) NULL,      -- 会议报名可选的备案代理商：编号与名称，逗号分隔
    agencyNames nvarchar(1000) NULL,
    FromBy nvarchar(100) NULL,
    Keywords nvarchar(200) NULL,
    Summary nvarchar(1000) NULL,
    Flag int NULL DEFAULT (1),
    DepartmentID bigint NULL,
    ViewState int NULL,
    IntegralType int NULL,
    IsShowCerMailAddr int NULL,
    CooperateList nvarchar(1000) NULL,
    CompanyLimitedNum int NULL,
    IsShowIDCard int NULL,
    ColorSize nvarchar(50) NULL,       -- 标题样式
    ViewStateRank int NULL,
    -- 办公资讯（HumanResourceLib.Recruitting.Resource）：State 1 外网 2 内网 3 内、外网；IsNew 在 NewLastDays 天内显示“新”；
    -- IsScroll 滚动（ScrollDays 天内，0 不限）；IsBar 栏目条；IsHomePic/IsMobileHomePic 首页图片新闻（图片 ImgFileID/MobileImgFileID）
    State int NULL,
    LinkUrl nvarchar(300) NULL,
    TasterBy varchar(10) NULL,
    TasterDate datetime NULL,
    PrecinctID varchar(50) NULL,       -- CRM_HouseInfo.ID
    IsNew int NULL,
    NewLastDays int NULL,
    IsScroll int NULL,
    ScrollDays int NULL,
    IsBar int NULL,
    IsHomePic int NULL,
    IsMobileHomePic int NULL,
    MobileImgFileID bigint NULL
)
GO
-- Office_Comment: 评论；TableName 为所评的表，CID 为其 ID
CREATE TABLE Office_Comment (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TableName varchar(50) NOT NULL,
    CID bigint NOT NULL,
    Content nvarchar(2000) NULL,
    CreateUserID bigint NULL,
    CreateDate datetime NULL DEFAULT (getdate())
)
GO
-- CRM_HouseInfo: 楼盘（资讯的 PrecinctID）
CREATE TABLE CRM_HouseInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    HouseName nvarchar(200) NULL
)
GO
-- Register_TrainingTerm: 培训班次所属的培训类别
CREATE TABLE Register_TrainingTerm (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TrainingClassID bigint NOT NULL,
    TrainingCategoryID bigint NOT NULL
)
GO
-- System_RoleSpecialValue: 角色的特殊授权；TypeID 70 为可发布的信息栏目（TypeValue 为逗号分隔的栏目编号）
CREATE TABLE System_RoleSpecialValue (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RoleID bigint NOT NULL,
    TypeID int NOT NULL,
    TypeValue nvarchar(2000) NULL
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
    Certificate int NULL DEFAULT 0,
    CertificateNo nvarchar(100) NULL,
    CertificateDate datetime NULL,
    MemberProperty int NULL,
    ProjectTitleYears nvarchar(20) NULL,
    JobTitleYears nvarchar(20) NULL,
    Major nvarchar(50) NULL,
    OtherMajor nvarchar(50) NULL,
    IsHotel int NULL,
    IsWMeal int NULL,
    MeetSite nvarchar(100) NULL,
    IsPM int NULL,
    PhotoIDFile nvarchar(300) NULL,
    EntName nvarchar(200) NULL,
    EntPostCode nvarchar(20) NULL,
    EntAddress nvarchar(300) NULL,
    EntPhone nvarchar(50) NULL,
    EntFax nvarchar(50) NULL,
    EntEmail nvarchar(100) NULL,
    EntOrganizationCode nvarchar(50) NULL,
    RegisterMobile nvarchar(20) NULL,
    ContactName nvarchar(50) NULL,
    ContactMobile nvarchar(50) NULL,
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
    BirthDay nvarchar(20) NULL,
    WeChatID nvarchar(200) NULL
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
    RepresentRemark nvarchar(500) NULL,
    SubmitDate datetime NULL,
    SubmitSource int NULL,
    CheckerDate datetime NULL,
    CheckerRemark nvarchar(500) NULL,
    QuitDate datetime NULL,
    QuitRemark nvarchar(500) NULL,
    CreateDate datetime NULL,
    ImportType int NULL,
    FillType int NULL,
    MemberNo nvarchar(50) NULL,        -- 会员证号
    MemberDate datetime NULL           -- 入会日期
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
    MemberNo nvarchar(50) NULL,
    DeputySecretaryID bigint NULL,
    CreateDate datetime NULL,
    ModifyDate datetime NULL,
    CompanyCategory nvarchar(100) NULL,
    GeneralManager nvarchar(50) NULL,
    ContactTelephone nvarchar(50) NULL,
    ContactAddress nvarchar(300) NULL,
    PostCode nvarchar(20) NULL,
    ManagerMail nvarchar(100) NULL,
    ManagerMobile nvarchar(50) NULL,
    ZwhName nvarchar(100) NULL,        -- 所属专业委员会
    CompanyProvince nvarchar(50) NULL,
    CompanyCity nvarchar(50) NULL,
    WebSite nvarchar(200) NULL,
    ManagerJob nvarchar(50) NULL,
    CorporationJob nvarchar(50) NULL,
    CreditType nvarchar(50) NULL,
    OtherContact nvarchar(max) NULL,
    CompanyInfo nvarchar(2000) NULL,
    OtherServerCompanyName nvarchar(200) NULL,
    SatisfiedContent nvarchar(2000) NULL,
    MutipleFloorArea decimal(18,2) NULL,
    HighFloorArea decimal(18,2) NULL,
    OneFloorArea decimal(18,2) NULL,
    OfficeArea decimal(18,2) NULL,
    IndustryArea decimal(18,2) NULL,
    SchoolArea decimal(18,2) NULL,
    HospitalArea decimal(18,2) NULL,
    BusinessArea decimal(18,2) NULL,
    ArenaArea decimal(18,2) NULL,
    OtherArea decimal(18,2) NULL,
    PartyCompanyName nvarchar(200) NULL,     -- 党建信息
    PartyCompanyNature nvarchar(50) NULL,
    HasBuiltParty bit NULL,
    PartyName nvarchar(200) NULL,
    PartyMemberNum int NULL,
    PartyMemberFloatingNum int NULL,
    PartyContactPhone nvarchar(50) NULL,
    ParentPartyName nvarchar(200) NULL,
    PartyRemark nvarchar(500) NULL,
    UpdateUserID bigint NULL,
    BankFile nvarchar(300) NULL,       -- 企业相关证明文件
    SatisfiedContentOther nvarchar(500) NULL,   -- 满意内容“其他”的说明
    ContactOtherJobTitle nvarchar(200) NULL     -- 供应商：服务的物业公司名称
)
GO
-- 会员名录：会员单位在门户公开的介绍、标志、风采图片与项目案例
CREATE TABLE Register_MemberDirectory (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NOT NULL,
    LogoType int NULL,
    LogoFileID bigint NULL,
    StyleFileID1 bigint NULL,
    StyleFileID2 bigint NULL,
    StyleFileID3 bigint NULL,
    QrCodeFileID bigint NULL,
    CompanyProfile nvarchar(4000) NULL,
    WebsiteLink nvarchar(200) NULL,
    ConcatName nvarchar(50) NULL,
    ConcatPhone nvarchar(50) NULL,
    DirectoryNum int NULL,
    DirectoryStatus int NULL DEFAULT 0, -- 1 公开
    DirectoryUpDate datetime NULL,
    CreateMemberID bigint NULL,
    UpdateMemberID bigint NULL,
    UpdateDate datetime NULL
)
GO
CREATE TABLE Register_MemberDirectoryProject (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DirectoryID bigint NOT NULL,
    Type nvarchar(20) NULL,
    ProjectName nvarchar(200) NULL,
    ProjectDescription nvarchar(2000) NULL,
    FileID bigint NULL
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
-- 单位会员资料的操作日志（MemberID 为会员账号 Register_Member.ID）
CREATE TABLE Register_CompanyMember_Logs (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NULL,
    CompanyLogs nvarchar(1000) NULL,
    CreateUserID bigint NULL,
    CreateUserName nvarchar(50) NULL,
    Remark nvarchar(500) NULL,
    CreateDate datetime NULL DEFAULT (getdate())
)
GO
CREATE TABLE Register_CompanyMemberNewProject (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CompanyMemberID bigint NOT NULL,
    ProjectName nvarchar(200) NULL,
    PropertyType int NULL,
    buildArea decimal(18,2) NULL,
    Address nvarchar(200) NULL,
    Province nvarchar(50) NULL,
    City nvarchar(50) NULL,
    Area nvarchar(50) NULL,
    ProjectManager nvarchar(50) NULL,
    ContactMobile nvarchar(50) NULL,
    CostStandard nvarchar(50) NULL,
    CostPercent nvarchar(10) NULL,
    CostType int NULL,
    QwnersCommittee int NULL,
    Remark nvarchar(500) NULL
)
GO
-- 会员批量导入的在管项目（协会会员样表，Excel 列名为列名）：完成导入后转入 Register_CompanyMemberNewProject，UserID 为单位会员ID
CREATE TABLE 协会会员批量导入项目清单样表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint NOT NULL,
    developid bigint NULL,
    项目所在省份 nvarchar(50) NULL,
    项目所在城市 nvarchar(50) NULL,
    项目名称 nvarchar(200) NULL,
    项目经理 nvarchar(50) NULL,
    联系电话 nvarchar(50) NULL,
    物业类型 int NULL,
    [上年度缴费率(%)] nvarchar(10) NULL,
    [建筑面积(万m2)] decimal(18,2) NULL,
    [物业费标准(元/m2/月)] nvarchar(50) NULL,
    收费方式 int NULL,
    业主委员会 int NULL,
    备注 nvarchar(500) NULL
)
GO
-- 会员批量导入的在管项目（成都样表）：完成导入后转入 Register_CompanyMemberNewProject，UserID 为单位会员ID
CREATE TABLE 成都协会项目批量导入样表 (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint NOT NULL,
    developid bigint NULL,
    项目所在省份 nvarchar(50) NULL,
    项目所在城市 nvarchar(50) NULL,
    项目所在区县 nvarchar(50) NULL,
    项目名称 nvarchar(200) NULL,
    物业类型 int NULL,
    联系方式 nvarchar(50) NULL,
    [建筑面积(万m2)] decimal(18,2) NULL,
    [物业费标准(元/m2/月)] nvarchar(50) NULL,
    收费方式 int NULL,
    业主委员会 int NULL
)
GO
-- 杭州会员申报的在管项目汇总（HzProjectItems）
CREATE TABLE Register_CompanyMemberHzProject (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CompanyMemberId bigint NOT NULL,
    RecommenId bigint NULL,
    ManagerProjectNum int NULL,
    ManagerProjectArea decimal(18,2) NULL,
    HouseProjectNum int NULL,
    HouseProjectArea decimal(18,2) NULL,
    PublicNum int NULL,
    PublicArea decimal(18,2) NULL,
    CreateDate datetime NULL DEFAULT (getdate())
)
GO
-- 单位会员申报的在管项目（PrireVan/QuaderioProjectItems）；PropertyType 为 1 多层住宅 … 10 其它物业
CREATE TABLE Register_CompanyMemberQuaderioProject (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CompanyMemberId bigint NOT NULL,
    ProjectName nvarchar(200) NULL,
    BuildName nvarchar(200) NULL,
    ProjectCity nvarchar(50) NULL,
    ProjectCounty nvarchar(50) NULL,
    PropertyType int NULL,
    ProjectArea decimal(18,2) NULL,
    CostStandard decimal(18,2) NULL,
    IsEarly int NULL,
    HouseholdNum int NULL,
    ElevatorNum int NULL,
    HasOwner int NULL
)
GO
-- 入会申请的业务监测统计（按在管项目的物业类型汇总个数与面积），StatusID 为会员状态记录
CREATE TABLE Register_CompanyMemberRecord (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    StatusID bigint NOT NULL,
    ManagerProjectNum int NULL,
    ManagerProjectArea decimal(18,2) NULL,
    HouseProjectNum int NULL,
    HouseProjectArea decimal(18,2) NULL,
    PublicNum int NULL,
    PublicArea decimal(18,2) NULL,
    MutipleFloorNum int NULL,
    MutipleFloorArea decimal(18,2) NULL,
    HighFloorNum int NULL,
    HighFloorArea decimal(18,2) NULL,
    OneFloorNum int NULL,
    OneFloorArea decimal(18,2) NULL,
    OfficeNum int NULL,
    OfficeArea decimal(18,2) NULL,
    BusinessNum int NULL,
    BusinessArea decimal(18,2) NULL,
    OtherNum int NULL,
    OtherArea decimal(18,2) NULL
)
GO
-- 单位会员申报的荣誉
CREATE TABLE Register_CompanyHonorRalvario (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CompanyMemberID bigint NOT NULL,
    RespectName nvarchar(200) NULL,
    Degree nvarchar(50) NULL,
    DepartName nvarchar(200) NULL,
    OnTime nvarchar(50) NULL
)
GO
-- 单位会员申报的在管项目
CREATE TABLE Register_CompanyProjectRalvario (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CompanyMemberID bigint NOT NULL,
    ProjectName nvarchar(200) NULL,
    ProjectType nvarchar(50) NULL,
    Region nvarchar(100) NULL,
    Area nvarchar(50) NULL,
    Manager nvarchar(50) NULL,
    Telphone nvarchar(50) NULL,
    Respect nvarchar(500) NULL,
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
    CreateDate datetime NULL,
    CompanyName nvarchar(200) NULL,
    ContactName nvarchar(50) NULL,
    ContactJob nvarchar(50) NULL,
    ContactMail nvarchar(100) NULL,
    ContactMobile nvarchar(50) NULL,
    Mobile nvarchar(50) NULL,
    CompanyType nvarchar(20) NULL,
    CompanyType200 nvarchar(200) NULL,
    DutyName nvarchar(50) NULL,
    Technical nvarchar(50) NULL,
    JobTitle nvarchar(20) NULL,
    JobTitleNew nvarchar(50) NULL,
    OtherJobTitle nvarchar(500) NULL,
    Political nvarchar(50) NULL,
    Sex nvarchar(10) NULL,
    Birthday nvarchar(20) NULL,
    GraduationSchool nvarchar(100) NULL,
    DutyEducation nvarchar(20) NULL,
    RecommenFile nvarchar(500) NULL,
    RecommendRemark nvarchar(1000) NULL,
    WorkDate1 nvarchar(50) NULL,
    WorkCompany1 nvarchar(200) NULL,
    WorkJob1 nvarchar(50) NULL,
    WorkDate2 nvarchar(50) NULL,
    WorkCompany2 nvarchar(200) NULL,
    WorkJob2 nvarchar(50) NULL,
    WorkDate3 nvarchar(50) NULL,
    WorkCompany3 nvarchar(200) NULL,
    WorkJob3 nvarchar(50) NULL,
    WorkDate4 nvarchar(50) NULL,
    WorkCompany4 nvarchar(200) NULL,
    WorkJob4 nvarchar(50) NULL,
    WorkDate5 nvarchar(50) NULL,
    WorkCompany5 nvarchar(200) NULL,
    WorkJob5 nvarchar(50) NULL,
    WorkDate6 nvarchar(50) NULL,
    WorkCompany6 nvarchar(200) NULL,
    WorkJob6 nvarchar(50) NULL,
    ContactTelePhone nvarchar(50) NULL,
    ContactAddress nvarchar(300) NULL,
    ConstructionQuality nvarchar(50) NULL,
    Nation nvarchar(50) NULL,
    DutyIDCard nvarchar(30) NULL,
    DutyMobile nvarchar(50) NULL,
    DutyMail nvarchar(100) NULL,
    Phone nvarchar(50) NULL,
    Fax nvarchar(50) NULL,
    DutyResume nvarchar(2000) NULL,
    JobStatus nvarchar(20) NULL,             -- 在职状态（北京）
    JobRank nvarchar(20) NULL,               -- 职级（北京）
    CheckName nvarchar(50) NULL,
    CheckDate nvarchar(20) NULL,
    YearTotalRevenue nvarchar(50) NULL,      -- 年营业收入（北京）
    PayTaxes nvarchar(50) NULL,
    CityManageArea nvarchar(50) NULL,
    OutManageArea nvarchar(50) NULL,
    LastPeopleDeputy nvarchar(100) NULL,
    NewPeopleDeputy nvarchar(100) NULL,
    LastPoliticalCommissar nvarchar(100) NULL,
    NewPoliticalCommissar nvarchar(100) NULL,
    OtherSocietyPost nvarchar(500) NULL,
    PartyName nvarchar(200) NULL,            -- 党组织名称（成都、河北推荐表）
    ExistBuildParty int NULL,                -- 是否建立党组织 1/0
    WillingPosition int NULL,                -- 意向职位 3/4/5/6
    UpdateUserID bigint NULL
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
    ExpressNo nvarchar(50) NULL,
    Title nvarchar(200) NULL,
    SendName nvarchar(50) NULL,
    ExpressDate datetime NULL,
    AcceptName nvarchar(50) NULL,
    AcceptAddress nvarchar(300) NULL,
    CreateDate datetime NULL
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
    CompanyProvince nvarchar(20) NULL,
    CompanyRange int NULL,
    ParentCompany nvarchar(200) NULL,
    EmployeeNum int NULL,
    TotalProfit decimal(18,2) NULL,
    YearTaxation decimal(18,2) NULL,
    ManagerProjectNum int NULL,
    ManagerProjectArea decimal(18,2) NULL,
    CompanyInfoScore decimal(18,2) NULL,
    EmployeeInfoScore decimal(18,2) NULL,
    ProfitInfoScore decimal(18,2) NULL,
    FirstCompanyInfoScore decimal(18,2) NULL,
    FirstEmployeeInfoScore decimal(18,2) NULL,
    FirstProfitInfoScore decimal(18,2) NULL,
    FinalCompanyInfoScore decimal(18,2) NULL,
    FinalEmployeeInfoScore decimal(18,2) NULL,
    FinalProfitInfoScore decimal(18,2) NULL,
    FirstCompanyInfoRemark nvarchar(500) NULL,
    FirstEmployeeInfoRemark nvarchar(500) NULL,
    FirstProfitInfoRemark nvarchar(500) NULL,
    FinalCompanyInfoRemark nvarchar(500) NULL,
    FinalEmployeeInfoRemark nvarchar(500) NULL,
    FinalProfitInfoRemark nvarchar(500) NULL,
    -- 年度数据采集表（物业服务企业数据采集）,
    CreateUserID bigint NULL,
    FoundDate datetime NULL,
    LinkMan nvarchar(50) NULL,
    MobilePhone nvarchar(50) NULL,
    ConstructionQuality nvarchar(20) NULL,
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
    OtherArea decimal(18,2) NULL,
    -- 浙江信用申报的企业基本信息（CreditManage，上报前须填写完整）
    PostCode nvarchar(200) NULL,
    WebSite nvarchar(200) NULL,
    CorporationBusiness nvarchar(200) NULL,
    Telephone nvarchar(200) NULL,
    CorporationMail nvarchar(200) NULL,
    GeneralManager nvarchar(200) NULL,
    ManagerBusiness nvarchar(200) NULL,
    ManagerMail nvarchar(200) NULL,
    ContactName nvarchar(200) NULL,
    ContactBusiness nvarchar(200) NULL,
    ContactMobile nvarchar(200) NULL,
    ContactMail nvarchar(200) NULL,
    MainBusiness nvarchar(500) NULL,
    FileBusinesslicense nvarchar(200) NULL,
    FileTaxproof nvarchar(200) NULL,
    Filesocialsecurity nvarchar(200) NULL,
    Origin nvarchar(200) NULL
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
    CanDelete int NULL,
    MenuID varchar(20) NULL             -- 按菜单授予的查看权（如 1040052010 看全名与身份证号）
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
    CreRank nvarchar(10) NULL,
    BeforeStatus nvarchar(10) NULL
)
GO
CREATE TABLE Register_WebResource_PropertyServiceBasicInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WebResourceActivityID bigint NOT NULL,
    MemberID bigint NOT NULL,
    ContinuityNumber int NULL,
    CreateDate datetime NULL DEFAULT (getdate()),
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
    IsWorkAddressChange int NULL
)
GO
CREATE TABLE Register_WebResource_PropertyServiceInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WebResourceActivityID bigint NOT NULL,
    MemberID bigint NOT NULL,
    ContinuityNumber int NULL,
    CreateDate datetime NULL DEFAULT (getdate()),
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
    IsAreaCountySelection int NULL
)
GO
CREATE TABLE Register_QuestionUser (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RegisterID nvarchar(50) NOT NULL,
    CodeId nvarchar(50) NOT NULL,
    CreateDate datetime NULL DEFAULT (getdate())
)
GO
CREATE TABLE Register_Feedback (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NOT NULL,
    FeedbackTitle nvarchar(200) NULL,
    FeedbackContent nvarchar(2000) NULL,
    Email nvarchar(200) NULL,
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
    AreaCode nvarchar(20) NULL,
    ID AS (UserID),
    certificateName nvarchar(50),      -- 工号,
    RecordCode nvarchar(50),
    DepartmentID bigint,
    Post nvarchar(20),
    Business nvarchar(20),
    SalaryLevel nvarchar(20),
    PostTitle nvarchar(50),            -- 证件号码,
    UserStatus nvarchar(10) DEFAULT('1'),
    userType nvarchar(20),
    isDifficulty int DEFAULT(1),
    IsSalary int DEFAULT(1),
    OrderID int DEFAULT(0),
    workDate datetime,
    OwnerGroupID nvarchar(100),
    SalaryAccountSet bigint,           -- 工资账套
    WorkClassID bigint,                -- 默认班制,
    WorkCheckRules int DEFAULT(0),     -- 0 按行政班次考勤 1 按排班班次考勤,
    IsBlackList nvarchar(1) DEFAULT('0'),
    GradeLevel nvarchar(20),
    Sex nvarchar(10),                  -- 性别（参数 6）
    Birthday datetime,                 -- 出生日期（花名册、合同、退休提醒读）
    BankType nvarchar(20),
    BankCode nvarchar(50),
    IsTrain int DEFAULT(0),            -- 是否在岗前培训中,
    TrainBeginDate datetime,
    TrainEndDate datetime,
    Children datetime,                 -- 离职日期,
    worktype nvarchar(20),
    eduLevel nvarchar(20),
    FingerCounts int DEFAULT(0),
    FaceCounts int DEFAULT(0),
    BeginWorkDate datetime,            -- 参加工作日期
    BankDeposit nvarchar(100),         -- 开户行
    LastGetDate datetime,
    Account nvarchar(100),             -- BPM 登录账号
    PostType nvarchar(20),             -- 岗位类别
    Nation nvarchar(20),               -- 民族（参数 10400502）
    married nvarchar(20),              -- 婚姻状况（参数 7）
    FertilityPlanning nvarchar(20),    -- 生育意愿（参数 10405016）
    polity nvarchar(20),               -- 政治面貌（参数 16）
    blood nvarchar(20),                -- 血型（参数 4）
    teachDutyClass nvarchar(20),       -- 职称类别（参数 17）
    constellation nvarchar(20),        -- 星座（参数 10400512）
    EmployeePicPath nvarchar(200),     -- 照片（upload/user 下的文件名）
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
    -- 年度数据采集的项目清单,
    ProjectOrigin int NULL,
    ProjectFinishYear nvarchar(10) NULL,
    RewardInfoYear nvarchar(10) NULL,
    RewardInfo nvarchar(100) NULL,
    ProjectPushDate nvarchar(20) NULL,
    IfUpPropertyPrice nvarchar(10) NULL,
    UpPropertyPriceRange nvarchar(50) NULL,
    PropAdjustYear nvarchar(10) NULL,
    PropAdjustCost nvarchar(50) NULL,
    EmployerNumber nvarchar(20) NULL,
    ServiceType nvarchar(20) NULL,
    ProjectPosition nvarchar(300) NULL
)
GO
-- 优良信息 Type=1，不良信息 Type=0
CREATE TABLE Register_NegativeInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DevelopID bigint NOT NULL,
    Type int NOT NULL,
    DetailType int NULL,
    IntegralID nvarchar(20) NULL,
    Level nvarchar(50) NULL,
    AppearDate nvarchar(20) NULL,
    CertificateNo nvarchar(100) NULL,
    Froms nvarchar(200) NULL,
    Remark nvarchar(500) NULL,
    NegativeScore decimal(18,2) NULL,
    AuditStatus int NULL,
    IntegralType nvarchar(20) NULL,
    FileID bigint NULL,
    FileUrl nvarchar(300) NULL,
    FirstAudit int NULL,
    FirstAuditScore decimal(18,2) NULL,
    SecondAudit int NULL,
    SecondAuditScore decimal(18,2) NULL,
    FinalAuditScore decimal(18,2) NULL,
    CreateID nvarchar(20) NULL,
    CreateDate datetime NULL,
    UpdateID nvarchar(20) NULL,
    UpdateDate datetime NULL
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
    CreateDate datetime NULL,
    ChargeItemTypeID nvarchar(20) NULL,
    OpDate datetime NULL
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
    SubmitDate datetime NULL,
    -- 企业人员信息
    EmployeeNum decimal(18,2) NULL,
    ManagerNum decimal(18,2) NULL,
    ProjectManagerNum decimal(18,2) NULL,
    TitledStaffNum decimal(18,2) NULL,
    -- 企业经营情况（万元）
    RegisteredCapital decimal(18,2) NULL,
    OperatingIncome decimal(18,2) NULL,
    TotalProfit decimal(18,2) NULL,
    TaxPaid decimal(18,2) NULL,
    -- 良好信用信息：业主满意度（%）、公示附件组号
    OwnerSatisfactionRate decimal(18,2) NULL,
    PublicityFile nvarchar(20) NULL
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
-- 企业基本信息（年度上报，每次上报一条；附件列为 System_File 的文件组号）
CREATE TABLE CreditBasicInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MainID bigint NOT NULL,
    CompanyName nvarchar(200) NULL,
    CorporationCode nvarchar(50) NULL,
    Corporation nvarchar(50) NULL,
    FoundDate nvarchar(20) NULL,
    RegisteredAddress nvarchar(300) NULL,
    Contact nvarchar(50) NULL,
    ContactPhone nvarchar(50) NULL,
    EvaluationApplyForJob nvarchar(100) NULL,
    CompanyOperatingYearFile nvarchar(20) NULL,
    CommunityGovernanceFile nvarchar(20) NULL,
    PartyOrganizationFile nvarchar(20) NULL
)
GO
-- 良好信用信息：主要成绩产出（WorkType 1 标准编制，2 课题研究，3 发表文章和科技创新；WorkLevel 级别）
CREATE TABLE CreditWork (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MainID bigint NOT NULL,
    WorkName nvarchar(200) NULL,
    WorkType int NULL,
    WorkLevel int NULL,
    WorkAchievement nvarchar(500) NULL,
    WorkObtainDate datetime NULL,
    WorkFile nvarchar(20) NULL
)
GO
-- 良好信用信息：所获奖励（AwardLevel 1 国家级 ... 6 市级-社会组织）
CREATE TABLE CreditAward (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MainID bigint NOT NULL,
    AwardName nvarchar(200) NULL,
    AwardParty nvarchar(200) NULL,
    AwardType nvarchar(200) NULL,
    AwardLevel int NULL,
    AwardDate datetime NULL,
    AwardFile nvarchar(20) NULL
)
GO
-- 不良信用清单（年度上报）
CREATE TABLE CreditBadCredit (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MainID bigint NOT NULL,
    BadName nvarchar(200) NULL,
    BadBehavior nvarchar(500) NULL,
    BadBehaviorType nvarchar(200) NULL,
    BadHandlingAuthority nvarchar(200) NULL,
    BadProcessingDate datetime NULL,
    BadProcessingValidityPeriod datetime NULL,
    BadDeduction decimal(18,2) NULL,
    BadFile nvarchar(20) NULL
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
    Status int NULL,
    RegisterType nvarchar(20) NULL,
    ZwhName nvarchar(500) NULL,
    HotelPrice decimal(18,2) NULL,
    TrainingEndDateContent nvarchar(200) NULL,
    RegisterEndDateContent nvarchar(200) NULL,
    QRCodeImageName nvarchar(100) NULL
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
    billPhone nvarchar(50) NULL,
    MeetPlaceID bigint NULL,
    StandRoomSum int NULL,
    SingRoomSum int NULL,
    TaxQuestion nvarchar(500) NULL,
    RegisterFee decimal(18,2) NULL,
    HotelFee decimal(18,2) NULL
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
    CreateDate datetime NULL,
    BillType int NULL,
    BillState int NULL,
    ImageFileID bigint NULL,
    BillContact nvarchar(100) NULL,
    BillCredit nvarchar(100) NULL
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
CREATE TABLE System_Department(
    DepartmentID bigint IDENTITY(1,1) PRIMARY KEY,
    DepartmentName nvarchar(100),
    ParentID bigint DEFAULT(0),
    FatherDepartmentID bigint DEFAULT(0),
    Layer int DEFAULT(1),
    AncestorID nvarchar(500),
    AncestorName nvarchar(500),
    OrderStr nvarchar(100),
    Status int DEFAULT(1),
    deptAbbreviation nvarchar(20),
    TypeID int DEFAULT(0),             -- 1、2 为核算单位（工资按它汇总）
    KindID int,                        -- 部门类别（参数 90104001 的 ParamValueID）
    ManageStyle nvarchar(20),          -- 管理方式
    OutSourceStyle nvarchar(20),       -- 外包方式
    SalaryDepartmentID bigint,         -- 工资归属部门（空为本部门）
    BelongToDepId bigint               -- 所属一级部门（空为本部门）
)
GO
-- 用户可管辖的业务类型（参数 10400501）
CREATE TABLE System_UserBusinessRight(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint NOT NULL,
    BusinessID nvarchar(20) NOT NULL
)
GO
-- 用户可管辖的部门
CREATE TABLE System_UserDepartmentRight(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint NOT NULL,
    DepartmentID bigint NOT NULL
)
GO
-- 表格列设置（导出用）
CREATE TABLE System_GridColumn(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    GridID int NOT NULL,
    ColumnCN nvarchar(100),
    ColumnEN nvarchar(100),
    OrderNo int DEFAULT(0)
)
GO
-- 工作流业务（BusinessCode 业务编码，Status 1=审批中）
CREATE TABLE WF_Business(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BusinessCode bigint,
    BusinessID bigint,
    TaskID bigint,
    Status int DEFAULT(0)
)
GO
-- 员工的业务在 BPM 中的流程（BusinessCode 1001-1007 人事业务，Status 0 审批中）
CREATE TABLE WF_BusinessUserBPM(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    BusinessCode nvarchar(20),
    TaskID bigint,
    Status int DEFAULT(0)
)
GO

-- ===== HR: performance assessment (Hr.Assess) =====
CREATE TABLE Hr_AssessSet(
    AssessID bigint IDENTITY(1,1) PRIMARY KEY,
    AssessName nvarchar(100),
    AssessCycle nvarchar(20),
    AssessType nvarchar(20),
    PostID nvarchar(500),
    PostName nvarchar(1000),
    Remark nvarchar(500)
)
GO
-- 考核项目
CREATE TABLE Hr_AssessOfSet(
    AssessListID bigint IDENTITY(1,1) PRIMARY KEY,
    AssessListName nvarchar(100),
    IsDefault int DEFAULT(0),
    Config nvarchar(1000),
    Remark nvarchar(500)
)
GO
-- 考核种类的项目树
CREATE TABLE Hr_AssessSetList(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AssessID bigint,
    AssessListID bigint,
    ListID bigint,
    FatherID nvarchar(50) DEFAULT(''),
    LayerID int DEFAULT(1),
    AssessScore decimal(18,2) DEFAULT(0),
    IsAdd int DEFAULT(0),
    Formula nvarchar(1000),
    Remark nvarchar(500)
)
GO
-- 一次考核
CREATE TABLE Hr_AssessOf(
    AssessOfID bigint IDENTITY(1,1) PRIMARY KEY,
    AssessID bigint,
    UserID bigint,
    DepartmentID bigint,
    PostID nvarchar(20),
    AssessDate datetime,
    Remark nvarchar(500)
)
GO
-- 考核得分明细
CREATE TABLE Hr_AssessOfList(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AssessOfID bigint,
    ListID nvarchar(50),
    ListName nvarchar(100),
    Account nvarchar(500),
    OwnScore decimal(18,2) DEFAULT(0),
    AssessScore decimal(18,2) DEFAULT(0),
    ListScore decimal(18,2) DEFAULT(0),
    FatherID nvarchar(50),
    SourceID nvarchar(50),
    MaxScore decimal(18,2),
    Remark nvarchar(500)
)
GO

-- ===== HR: rewards and punishments (Hr.Punishments) =====
CREATE TABLE Hr_PunishmentsType(
    PunishmentsTypeID bigint IDENTITY(1,1) PRIMARY KEY,
    PunishmentsType nvarchar(10),          -- 1 奖励 2 惩罚（参数 10405001）
    PunishmentsName nvarchar(100),
    PunishmentsDepict nvarchar(500),
    OrderID int DEFAULT(0),
    IsEnabled nvarchar(1) DEFAULT('0')
)
GO
CREATE TABLE Hr_Punishments(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PunishmentsTitle nvarchar(200),
    PunishmentsTypeID bigint,
    Depict nvarchar(max),
    PunishmentsUserID bigint,
    Deal nvarchar(max),
    PunishmentsDate datetime,
    AvisoDate datetime,
    State nvarchar(10),
    ActionUserID bigint,
    ActionDate datetime,
    PunishmentsMoney decimal(18,2) DEFAULT(0),
    FlowStatus int DEFAULT(0)
)
GO

-- ===== HR: training (Hr.Training) =====
CREATE TABLE HR_TrainingClass(
    ClassID bigint IDENTITY(1,1) PRIMARY KEY,
    ClassName nvarchar(100)
)
GO
CREATE TABLE HR_TrainingLesson(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    LessonID nvarchar(50),
    LessonName nvarchar(100),
    ClassID bigint,
    IsMust bit DEFAULT(0),
    LessonScore int DEFAULT(0),
    AttendScore int DEFAULT(0),
    ExamScore int DEFAULT(0),
    LectureScore int DEFAULT(0),
    TeacherID nvarchar(200),
    TeacherName nvarchar(200),
    Period int DEFAULT(0),
    TrainingType nvarchar(20),
    PostID nvarchar(500),
    PostName nvarchar(1000),
    DepartmentID bigint DEFAULT(0),
    Remark nvarchar(500)
)
GO
CREATE TABLE HR_TrainingLayout(
    LayoutID bigint IDENTITY(1,1) PRIMARY KEY,
    LayoutName nvarchar(100),
    LayoutYear int,
    LayoutMonth int,
    PlanMonth int,
    LessonID nvarchar(500),
    LessonName nvarchar(1000),
    DepartmentID bigint DEFAULT(0),
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate()),
    Remark nvarchar(500)
)
GO
CREATE TABLE HR_TrainingInfo(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Title nvarchar(200),
    TrainingType nvarchar(20),
    TrainingPeriod nvarchar(100),
    TrainingStartTime datetime,
    TrainingEndTime datetime,
    CreateTime datetime DEFAULT(getdate())
)
GO
-- 培训的学员及其认证结果（AuthenticationResults 参数 260000）
CREATE TABLE HR_Training_Student(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TrainingID bigint,
    UserID bigint,
    AuthenticationResults nvarchar(20)
)
GO
CREATE TABLE HR_TrainingInfo_Lesson(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    InfoID bigint,
    LessonID bigint,
    TeacherID bigint,
    CreateTime datetime DEFAULT(getdate())
)
GO
CREATE TABLE HR_Training_TeacherLesson(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    LessonID nvarchar(50),
    TeacherID bigint,
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate())
)
GO
CREATE TABLE Hr_TrainingTeacher(
    TeacherID bigint IDENTITY(1,1) PRIMARY KEY,
    TeacherName nvarchar(50),
    UserID bigint,
    IsIn int DEFAULT(1),
    IsTop int DEFAULT(0),
    TopTime datetime,                  -- 置顶时间
    LecturerLevel nvarchar(20),
    PhotoFileID bigint DEFAULT(0),
    Remark nvarchar(500)
)
GO
-- 学员对讲师的评估
CREATE TABLE Hr_TrainingTeacherAssess(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AppriseID bigint,
    TeacherID bigint,
    LessonID nvarchar(50),
    LessonScore decimal(18,2),
    AssessScore decimal(18,2),
    AssessUserID bigint,
    AssessDate datetime,
    Remark nvarchar(500)
)
GO
-- 讲师对学员的评估
CREATE TABLE Hr_TrainingUserAssess(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AppriseID bigint,
    UserID bigint,
    LessonID nvarchar(50),
    AttendCase nvarchar(50),
    LessonScore decimal(18,2),
    AttendScore decimal(18,2),
    AssessScore decimal(18,2),
    AssessUserID bigint,
    AssessDate datetime,
    Remark nvarchar(500)
)
GO
-- 主管对学员培训效果的评估
CREATE TABLE Hr_TrainingUserAssessAnti(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AppriseID bigint,
    UserID bigint,
    ChargeUserID bigint,
    AssessScore decimal(18,2),
    AssessUserID bigint,
    AssessDate datetime,
    Remark nvarchar(500)
)
GO
-- ===== Functions =====
-- 把以分隔符连起的串拆成行（F1）
CREATE FUNCTION f_splitstr(@SourceSql varchar(8000), @StrSeprate varchar(10))
RETURNS @temp TABLE(F1 varchar(100))
AS
BEGIN
    DECLARE @i int
    SET @SourceSql = RTRIM(LTRIM(@SourceSql))
    SET @i = CHARINDEX(@StrSeprate, @SourceSql)
    WHILE @i >= 1
    BEGIN
        IF @i > 1 INSERT @temp VALUES(LEFT(@SourceSql, @i - 1))
        SET @SourceSql = SUBSTRING(@SourceSql, @i + LEN(@StrSeprate), 8000)
        SET @i = CHARINDEX(@StrSeprate, @SourceSql)
    END
    IF @SourceSql <> '' INSERT @temp VALUES(@SourceSql)
    RETURN
END
GO
-- 用户在某功能（@RightCode）下可管辖的部门：System_UserDepartmentRight 中的部门
CREATE FUNCTION F_GetUserDeparetmentRight(@RightCode varchar(50), @UserID bigint)
RETURNS @temp TABLE(DepartmentID bigint)
AS
BEGIN
    INSERT @temp(DepartmentID) SELECT DISTINCT DepartmentID FROM System_UserDepartmentRight WHERE UserID = @UserID
    RETURN
END
GO
-- 用户可管辖的部门及其上级部门，另加 0（不属任何部门的公共记录）
CREATE FUNCTION Get_UserDepartmentRightFather(@UserID bigint)
RETURNS @temp TABLE(DepartmentID bigint)
AS
BEGIN
    INSERT @temp(DepartmentID) SELECT 0
    INSERT @temp(DepartmentID) SELECT DISTINCT DepartmentID FROM System_UserDepartmentRight WHERE UserID = @UserID
    WHILE @@ROWCOUNT > 0
        INSERT @temp(DepartmentID)
        SELECT DISTINCT D.FatherDepartmentID FROM System_Department D
        WHERE D.DepartmentID IN (SELECT DepartmentID FROM @temp) AND D.FatherDepartmentID > 0
          AND D.FatherDepartmentID NOT IN (SELECT DepartmentID FROM @temp)
    RETURN
END
GO
-- 部门（@DepartmentID）及其全部下级部门
CREATE FUNCTION FN_System_Department_ChildrenAll(@DepartmentID varchar(50))
RETURNS @temp TABLE(DepartmentID bigint)
AS
BEGIN
    INSERT @temp(DepartmentID) SELECT DepartmentID FROM System_Department WHERE DepartmentID = @DepartmentID
    WHILE @@ROWCOUNT > 0
        INSERT @temp(DepartmentID)
        SELECT D.DepartmentID FROM System_Department D
        WHERE D.FatherDepartmentID IN (SELECT DepartmentID FROM @temp) AND D.DepartmentID NOT IN (SELECT DepartmentID FROM @temp)
    RETURN
END
GO

-- ===== HR: attendance (HumanResourceLib.Assess.WorkCheck) =====
-- 考勤种类（TypeID 1 按颜色显示，2 按标记显示；Units 0 次数 1 工作日 2 工时）
CREATE TABLE HR_WorkCheckType(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WorkCheckID bigint,
    WorkCheckName nvarchar(50),
    TypeID nvarchar(10),
    Mark nvarchar(10),
    color nvarchar(20),
    Units int DEFAULT(1),
    summary nvarchar(200),
    Flag int DEFAULT(1),
    IsYear int DEFAULT(0),                 -- 1 计入年假
    IsRecord int DEFAULT(0),               -- 1 迟到早退记次
    ExchangingHolidayType int DEFAULT(0),  -- 1 调休存入 2 调休使用
    OrderID int DEFAULT(0)
)
GO
-- 工资项
CREATE TABLE HR_SalarySet(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    SalaryID nvarchar(20),
    SalaryName nvarchar(50),
    IsPrint nvarchar(10),
    OrderID int DEFAULT(0),
    SalaryType nvarchar(10),
    BaseSalaryID nvarchar(20),
    Expressions nvarchar(2000),
    DisType nvarchar(10),
    IsEdit nvarchar(10),
    Status int DEFAULT(1),
    CreateUserID bigint,
    UpdateUserID bigint,
    UpdateTime datetime
)
GO
-- 工资计算临时表：工资项与考勤种类各占一列（由 HR_Salary_CreateSalaryTemp 补列）
CREATE TABLE HR_SalaryTotalTemp(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    SalaryMonth datetime,
    CAID bigint,
    PayID bigint,
    DepartmentID bigint,
    CreateUserID bigint
)
GO
CREATE TABLE HR_SalaryTotalTempForSY(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    SalaryMonth datetime,
    UserName nvarchar(50),
    PostTitle nvarchar(50),
    DepartmentID bigint,
    UserState int,
    CreateUserID bigint,
    CreateDate datetime DEFAULT(GetDate())
)
GO
-- 考勤员
CREATE TABLE HR_WorkCheckUsers(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    CreateUserID bigint,
    CreateDate datetime,
    UpdateUserID bigint,
    UpdateDate datetime
)
GO
-- 需报审考勤的部门
CREATE TABLE HR_WorkCheckDepartment(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DepartmentID bigint,
    UserID bigint,
    CanEdited int DEFAULT(1)
)
GO
-- 考勤月度报审（AuditStatus 0 未报审 1 未通过 5 待审核 6 已通过）
CREATE TABLE HR_WorkCheckAudit(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AuditMonth datetime,
    CurrAuditMonth datetime,
    DepartmentID bigint,
    TrialDepartmentID bigint,
    AuditStatus int DEFAULT(0),
    TaskID bigint,
    CreateBy bigint,
    CreateDate datetime,
    CheckUserID bigint,
    AuditBy bigint,
    AuditUserID bigint,
    AuditDate datetime,
    Remark nvarchar(500)
)
GO
CREATE TABLE HR_WorkCheckAuditList(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AuditID bigint,
    DepartmentID bigint,
    AuditMonth datetime
)
GO
-- WorkCheckAudit 类的表名（BusinessBase 的 find/findAll 读它）
CREATE VIEW WorkCheckAudit AS SELECT * FROM HR_WorkCheckAudit
GO
-- 工作日历（WorkID 日历号；WorkTypeID 为参数 10401502 的参数号：1 工作日 2 休息日 3 节假日）
CREATE TABLE HR_WorkDay(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WorkID int DEFAULT(0),
    WorkDate datetime,
    WorkDay datetime,
    WorkTypeID int,
    summary nvarchar(50),
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate())
)
GO
-- 日历的打卡时段
CREATE TABLE HR_WorkDayCheckTime(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WorkID int,
    BeginTime nvarchar(10),
    EndTime nvarchar(10),
    OnBeginTime nvarchar(10),
    OnEndTime nvarchar(10),
    OffBeginTime nvarchar(10),
    OffEndTime nvarchar(10)
)
GO
-- 岗位所用的日历
CREATE TABLE HR_WorkDayPost(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WorkID int,
    PostID int,
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate())
)
GO

-- ===== BPM database (named by System_ParamValue 100801/2; same instance) =====
CREATE TABLE BPMInstTasks(
    TaskID bigint PRIMARY KEY,
    ProcessName nvarchar(100),
    State nvarchar(20),            -- Running / Approved / Rejected / Aborted
    OwnerAccount nvarchar(50),
    CreateAt datetime DEFAULT(getdate()),
    FinishAt datetime,
    Description nvarchar(500)
)
GO
-- 流程实例的步骤
CREATE TABLE BPMInstProcSteps(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID bigint,
    StepID bigint,
    NodeName nvarchar(100)
)
GO
-- 人事变动表单（IsRun 0 未执行）与其明细（每人一行）
CREATE TABLE BPM_人事变动(
    TaskID bigint PRIMARY KEY,
    DraftUserID bigint,
    IsRun int DEFAULT(0)
)
GO
CREATE TABLE BPM_人事变动_明细(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID bigint,
    UserID bigint,
    审核状态 int DEFAULT(0)
)
GO

-- ===== HR: shifts (HumanResourceLib.WorkClass) =====
-- 班次（时间为 HH:mm；OnTimeNType/OffTimeNType 0 当天 1 次日；TypeID 0 普通 1 休息）
CREATE TABLE HR_WorkClass(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ClassID nvarchar(50),
    ClassName nvarchar(50),
    ClassShortName nvarchar(20),
    OnTime1 nvarchar(10), OffTime1 nvarchar(10),
    OnTime2 nvarchar(10), OffTime2 nvarchar(10),
    OnTime3 nvarchar(10), OffTime3 nvarchar(10),
    OnTime1Type int DEFAULT(0), OffTime1Type int DEFAULT(0),
    OnTime2Type int DEFAULT(0), OffTime2Type int DEFAULT(0),
    OnTime3Type int DEFAULT(0), OffTime3Type int DEFAULT(0),
    -- 各次上下班的有效打卡时段（HH:mm）及其当天/次日
    OnTime1Begin nvarchar(10), OnTime1End nvarchar(10), OffTime1Begin nvarchar(10), OffTime1End nvarchar(10),
    OnTime2Begin nvarchar(10), OnTime2End nvarchar(10), OffTime2Begin nvarchar(10), OffTime2End nvarchar(10),
    OnTime3Begin nvarchar(10), OnTime3End nvarchar(10), OffTime3Begin nvarchar(10), OffTime3End nvarchar(10),
    OnTime1BeginType int DEFAULT(0), OnTime1EndType int DEFAULT(0), OffTime1BeginType int DEFAULT(0), OffTime1EndType int DEFAULT(0),
    OnTime2BeginType int DEFAULT(0), OnTime2EndType int DEFAULT(0), OffTime2BeginType int DEFAULT(0), OffTime2EndType int DEFAULT(0),
    OnTime3BeginType int DEFAULT(0), OnTime3EndType int DEFAULT(0), OffTime3BeginType int DEFAULT(0), OffTime3EndType int DEFAULT(0),
    Express nvarchar(500),                 -- 出勤算式
    Number decimal(18,2) DEFAULT(1),       -- 一次班计出勤天数
    LengthTime decimal(18,2) DEFAULT(0),   -- 班次时长（小时）
    CreateTime datetime DEFAULT(getdate()),
    RestTime decimal(18,2) DEFAULT(0),
    WorkHours decimal(18,2) DEFAULT(0),
    WorkCheckID bigint,
    PostID nvarchar(500),
    ApplyDepartmentID nvarchar(500),
    DepartmentID bigint DEFAULT(0),
    TypeID int DEFAULT(0),
    IsDel int DEFAULT(0),
    CreateUserID bigint,
    UpdateDate datetime,
    UpdateUserID bigint,
    Remark nvarchar(500)
)
GO
CREATE TABLE HR_WorkClass_Post(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ClassID bigint,
    PostID bigint,
    CreateUserID bigint,
    CreateDate datetime
)
GO
CREATE TABLE HR_WorkClass_ApplyDepartment(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ClassID bigint,
    DepartmentID bigint,
    CreateUserID bigint,
    CreateDate datetime
)
GO
-- 用户常用班次
CREATE TABLE HR_WorkClass_UserCommon(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ClassID bigint,
    UserID bigint,
    CreateUserID bigint,
    CreateDate datetime DEFAULT(getdate())
)
GO
-- 倒班（CycClassID 为班次 ID 依次以逗号连起，末尾带逗号）
CREATE TABLE HR_CycWorkClass(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CycClassName nvarchar(50),
    CycClassID nvarchar(1000),
    DepartmentID bigint DEFAULT(0),
    UpdateDate datetime,
    UpdateUserID bigint,
    Remark nvarchar(500)
)
GO
-- 员工每天的班次
CREATE TABLE HR_UserWorkClass(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    DepartmentID nvarchar(50),
    PostID nvarchar(50),
    BusinessID nvarchar(50),
    ClassID bigint,
    CycIndex int DEFAULT(0),
    CycWorkClassID bigint,
    WorkDate datetime,
    IsCheck int DEFAULT(0),
    UpdateUserID bigint,
    UpdateDate datetime DEFAULT(getdate())
)
GO
-- 员工月度排班说明与出勤天数
CREATE TABLE HR_WorkClassInfo(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    DepartmentID bigint,
    CheckMonth nvarchar(6),
    WorkDay decimal(18,2) DEFAULT(0),
    Remark nvarchar(500),
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate())
)
GO
-- 部门各月的定编人数
CREATE TABLE HR_WorkClassAllocation(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DepartmentID bigint,
    WorkMonth datetime,
    Number decimal(18,2) DEFAULT(0),
    CreateUserID bigint,
    CreateDate datetime DEFAULT(getdate()),
    UpdateUserID bigint,
    UpdateDate datetime
)
GO
-- 排班月度报审（AuditStatus 0 未报审 1 未通过 5 待审核 6 已通过）
CREATE TABLE HR_WorkClassAudit(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AuditMonth datetime,
    AuditDepartmentID bigint,
    AuditStatus int DEFAULT(0),
    TaskID bigint,
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate()),
    AuditUserID bigint,
    AuditTime datetime,
    Remark nvarchar(500)
)
GO
CREATE TABLE HR_WorkClassAuditList(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AuditID bigint,
    DepartmentID bigint,
    AuditMonth datetime
)
GO
-- WorkClassAudit 类的表名
CREATE VIEW WorkClassAudit AS SELECT * FROM HR_WorkClassAudit
GO

-- 考勤记录：每人每天每种考勤一行（Number 为天数或次数）
CREATE TABLE HR_WorkCheck(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    WorkCheckType bigint,
    Number decimal(18,2) DEFAULT(0),
    Reason nvarchar(1000),
    CheckDate datetime,
    CheckTime nvarchar(20),
    BeginDate datetime,
    EndDate datetime,
    trueTime decimal(18,2) DEFAULT(0),
    trueDay decimal(18,2) DEFAULT(0),
    CheckBy bigint,
    TaskID bigint,
    RecordID int DEFAULT(0),
    DepartmentID nvarchar(50),
    AuditID bigint,
    IsEdited int DEFAULT(0),
    LateTimes int DEFAULT(0),
    LeaveEarlyTimes int DEFAULT(0)
)
GO
-- 员工月度考勤汇总（CheckMonth 为 yyyyMM）
CREATE TABLE HR_WorkCheckInfo(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    CheckMonth int,
    WorkDay decimal(18,2) DEFAULT(0),
    RealDay decimal(18,2) DEFAULT(0),
    Other0 decimal(18,2) DEFAULT(0),
    Other1 decimal(18,2) DEFAULT(0),
    OrdinaryOvertime decimal(18,2) DEFAULT(0),
    NationalOvertime decimal(18,2) DEFAULT(0),
    WeekendOvertime decimal(18,2) DEFAULT(0),
    ForgetClock decimal(18,2) DEFAULT(0),
    LateTimes int DEFAULT(0),
    LeaveEarlyTimes int DEFAULT(0),
    Remark nvarchar(1000),
    CreateUserID bigint,
    DepartmentID nvarchar(50)
)
GO
-- 考勤修改日志（OperateType 1 新增 2 修改前的记录）
CREATE TABLE HR_WorkCheckLog(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    CheckDate datetime,
    Summary nvarchar(1000),
    OperatorDate datetime,
    DepartmentID bigint,
    DepartmentName nvarchar(100),
    AncestorName nvarchar(500),
    AncestorID nvarchar(500),
    WCUserID bigint,
    WCUserName nvarchar(50),
    WorkCheckTypeID bigint,
    WorkCheckName nvarchar(50),
    OperateType int,
    Number decimal(18,2),
    TaskID bigint
)
GO
-- 考勤月结（CloseMonth 为 yyyyMM，考勤月的起止日期）
CREATE TABLE HR_MonthClosing(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CloseMonth int,
    BeginDate datetime,
    EndDate datetime,
    IsClose int DEFAULT(0)
)
GO
-- 年假（YearDays 应休天数，UseDays 已休天数）
CREATE TABLE HR_WorkCheckYear(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    CheckYear int,
    YearDays decimal(18,2) DEFAULT(0),
    UseDays decimal(18,2) DEFAULT(0),
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate())
)
GO

-- ===== BPM forms of attendance (filled in BPM; TaskID is the BPM task) =====
-- 请假单
CREATE TABLE HR_BPM_WorkCheckQingjia(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID bigint,
    UserID bigint,
    BeginDate datetime,
    EndDate datetime,
    WorkCheckType bigint,                 -- 请假种类（HR_WorkCheckType.ID）
    Days decimal(18,2) DEFAULT(0),
    Reason nvarchar(1000),
    CreateTime datetime DEFAULT(getdate())
)
GO
-- 外出单
CREATE TABLE HR_BPM_WorkCheckGoOut(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID bigint,
    UserID bigint,
    BeginDate datetime,
    EndDate datetime,
    Address nvarchar(200),
    Hours decimal(18,2) DEFAULT(0),
    Reason nvarchar(1000),
    CreateTime datetime DEFAULT(getdate())
)
GO
-- 异常打卡单
CREATE TABLE HR_BPM_WorkCheckUnual(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID bigint,
    UserID bigint,
    BeginDate datetime,
    EndDate datetime,
    CheckTime nvarchar(20),              -- 应打卡时间
    Reason nvarchar(1000),
    CreateTime datetime DEFAULT(getdate())
)
GO
-- 考勤变更单
CREATE TABLE HR_BPM_WorkCheckChange(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID bigint,
    UserID bigint,
    BeginDate datetime,
    EndDate datetime,
    ChangeID bigint,                      -- 变更后的考勤种类
    Number decimal(18,2) DEFAULT(0),
    Reason nvarchar(1000),
    CreateTime datetime DEFAULT(getdate())
)
GO
-- 加班单
CREATE TABLE HR_BPM_WorkCheckOverTime(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID bigint,
    UserID bigint,
    BeginDate datetime,
    EndDate datetime,
    OverTimeType int,                     -- 1 平时 2 周末 3 节假日
    Hours decimal(18,2) DEFAULT(0),
    Reason nvarchar(1000),
    CreateTime datetime DEFAULT(getdate())
)
GO
-- 调班单
CREATE TABLE HR_BPM_WorkClassAdjust(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID bigint,
    UserID bigint,
    BeginDate datetime,
    EndDate datetime,
    OldClassID bigint,
    NewClassID bigint,
    Reason nvarchar(1000),
    CreateTime datetime DEFAULT(getdate())
)
GO

-- ===== HR: attendance machines and the ZKTeco sync (HumanResourceLib.Assess.WorkCheck.App) =====
-- 考勤机（AppCode 为设备序列号；DepartmentID 为所在区域）
CREATE TABLE HR_WorkCheckInstallation(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AppCode nvarchar(100),
    AppName nvarchar(100),
    Brands nvarchar(20),
    DataType nvarchar(20),
    IP nvarchar(50),
    DepartmentID bigint,
    ManageUserID bigint,
    Status int DEFAULT(1),
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate()),
    LastMethodTime datetime,
    LastConnTime datetime,
    SyncTime datetime,
    LastGetDate datetime,
    fw_version nvarchar(50),
    Remark nvarchar(500)
)
GO
-- App（考勤机）类的表名
CREATE VIEW HR_WorkCheckApp AS SELECT * FROM HR_WorkCheckInstallation
GO
-- 考勤机的打卡权限（TypeID 0 所有人 1 指定员工 2 指定部门；CID 为员工或部门）
CREATE TABLE HR_WorkCheckInstallationMethod(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AppID bigint,
    TypeID int,
    CID bigint DEFAULT(0),
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate())
)
GO
-- 按权限算出的可在考勤机打卡的员工（IsSync 是否已同步到中控）
CREATE TABLE HR_WorkCheckInstallationUser(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AppID bigint,
    UserID bigint,
    IsSync int DEFAULT(0),
    SyncTime datetime
)
GO
-- 打卡记录（LogID 为中控记录号）
CREATE TABLE HR_WorkCheckRecord(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserCode nvarchar(50),
    UserID bigint,
    CheckTime datetime,
    IP nvarchar(50),
    AppID bigint,
    LogID bigint,
    CreateTime datetime DEFAULT(getdate()),
    CreateUserID bigint
)
GO
-- 待传中控的数据（Flag 0 待传 1 已传）
CREATE TABLE HR_WorkCheckInstallationToZK(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    SN nvarchar(100),
    AppName nvarchar(100),
    AreaID nvarchar(50),
    Status int,
    Flag int DEFAULT(0),
    OperationTime datetime DEFAULT(getdate())
)
GO
CREATE TABLE System_UsersToZK(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    UserCode nvarchar(50),
    UserName nvarchar(50),
    DepartmentID nvarchar(50),
    UserStatus nvarchar(10),
    Flag int DEFAULT(0),
    OperationTime datetime DEFAULT(getdate())
)
GO
CREATE TABLE HR_WorkCheckUserAreaToZK(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    AreaID nvarchar(50),
    Status int DEFAULT(1),
    Flag int DEFAULT(0),
    OperationTime datetime DEFAULT(getdate())
)
GO
CREATE TABLE HR_WorkCheckAreaToZK(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AreaID nvarchar(50),
    AreaName nvarchar(100),
    FatherAreaID nvarchar(50),
    Status int DEFAULT(1),
    Flag int DEFAULT(0),
    OperationTime datetime DEFAULT(getdate()),
    LastSyncTime datetime
)
GO
-- 手机打卡的 WiFi 与位置
CREATE TABLE HR_WorkCheckWifi(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WifiName nvarchar(100),
    Mac nvarchar(50),
    DepartmentID bigint
)
GO
CREATE TABLE HR_WorkCheckLocation(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    LocationName nvarchar(100),
    Longitude decimal(18,6),
    Latitude decimal(18,6),
    Distance int,
    DepartmentID bigint
)
GO

-- ===== HR: employee records (HumanResourceLib.HumanInfo) =====
-- 员工兼职的其他部门
CREATE TABLE System_UserDepartment(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    DepartmentID bigint,
    BusinessID bigint,
    PostID bigint,
    GradeLevelID bigint,
    EngageNo nvarchar(100),
    BeginDate datetime,
    EndDate datetime,
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate())
)
GO
-- 花名册的保存查询
CREATE TABLE HR_UserRosterSearch(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    SearchName nvarchar(100),
    Condition nvarchar(max),
    CreateTime datetime DEFAULT(getdate())
)
GO
-- 学历（ChangeLevel 学历 参数 5，Degree 学位 参数 10400535，IsFirstDegree 是否最高学历）
CREATE TABLE HR_Education(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    GraduateSchool nvarchar(100),
    GraduateMajor nvarchar(100),
    GraduateDate datetime,
    ChangeLevel nvarchar(20),
    Degree nvarchar(20),
    ForeignLang nvarchar(100),
    IsFirstDegree int DEFAULT(0),
    FileID bigint,
    FileName nvarchar(200),
    RegisterPerson bigint,
    RegisterDateTime datetime
)
GO
-- 工作经历
CREATE TABLE HR_WorkExperience(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    WorkDate nvarchar(50),
    Dept nvarchar(100),
    Job nvarchar(100),
    Remark nvarchar(500),
    FireReason nvarchar(500),
    RegisterPerson bigint,
    RegisterDateTime datetime
)
GO
-- 家庭成员
CREATE TABLE HR_FamilyInfo(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    MemberName nvarchar(50),
    Relation nvarchar(20),
    Age int,
    Birthday datetime,
    WorkDep nvarchar(100),
    Phone nvarchar(50),
    Mobile nvarchar(50),
    Bank nvarchar(20),
    BankCode nvarchar(50),
    Addresss nvarchar(200),
    ZipCode nvarchar(20),
    RegisterPerson bigint,
    RegisterDateTime datetime
)
GO
-- 临时工/劳务信息
CREATE TABLE hr_FLInfo(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    FLKind nvarchar(50),
    FLDate datetime,
    FLDescription nvarchar(1000),
    RegisterPerson bigint,
    RegisterDateTime datetime
)
GO
-- 人事手续（TypeId 参数 10400506；InOrOut 1 转入 2 转出 3 终结 4 其他）
CREATE TABLE HR_ProcedureInfo(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    TypeId nvarchar(20),
    InOrOut int,
    ProcedureDate datetime,
    Remark nvarchar(1000),
    RegisterPerson bigint,
    RegisterTime datetime
)
GO
-- 轮岗
CREATE TABLE HR_JobRotation(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    DepartmentID bigint,
    PostID nvarchar(20),
    BeginDate datetime,
    EndDate datetime,
    Remark nvarchar(1000),
    CreateUserID bigint,
    CreateDate datetime,
    UpdateUserID bigint,
    UpdateDate datetime
)
GO
-- 离职申请（FireID 申请号，FireType 离职类别 参数 22，FileID 附件组）
CREATE TABLE HR_Fire(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    FireID bigint,
    Title nvarchar(200),
    UserID bigint,
    DepartmentID bigint,
    FireType nvarchar(20),
    WorkEndDate datetime,
    Remark nvarchar(1000),
    OperatorUserID bigint,
    CancleCN nvarchar(10),
    IsDifficulty nvarchar(10),
    CertificateName nvarchar(50),
    FileID bigint,
    OperationDate datetime
)
GO
-- 人事变动（TypeID：1 入职 2 调动 3 转正 4 离职 5 复职；ChangeFlag 四位标记部门/岗位/业务/薪级是否变动；IsRun 是否已生效）
CREATE TABLE HR_ChangeDetail(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TypeID int,
    Title nvarchar(200),
    UserID bigint,
    NowDep nvarchar(50), NowPost nvarchar(50), NowBusiness nvarchar(50), NowSalaryLevel nvarchar(50), NowGradeLevel nvarchar(50),
    NewDep nvarchar(50), NewPost nvarchar(50), NewBusiness nvarchar(50), NewSalaryLevel nvarchar(50), NewGradeLevel nvarchar(50),
    NowDepDate datetime,
    NewDepDate datetime,
    Summary nvarchar(1000),
    UserStatus nvarchar(10),
    IsCancleWorkNo nvarchar(20),
    WorkNo nvarchar(50),
    ForceDate datetime,
    SalaryEndDate datetime,
    OtherInfo nvarchar(1000),
    IsRun bit DEFAULT(0),
    ChangeFlag nvarchar(10),
    OperatorUser bigint,
    OperatorDate datetime,
    DimissionReasonID nvarchar(20),
    DimissionReason nvarchar(500),
    SalaryMoney decimal(18,2),         -- 离职时的工资
    LastSalaryMoney decimal(18,2)      -- 离职结算工资
)
GO
-- 每个员工最近一次离职记录
CREATE VIEW HR_ChangeDetail_View AS
SELECT A.* FROM HR_ChangeDetail A
WHERE A.TypeID = 4 AND NOT EXISTS(SELECT 1 FROM HR_ChangeDetail B WHERE B.UserID = A.UserID AND B.TypeID = 4 AND B.ID > A.ID)
GO
-- 劳动合同（ContractID 合同号；Status 参数 10400505：1 签订 2 续签 3 解除；ContractType 参数 10405011；SignStatus 参数 10400509）
CREATE TABLE HR_Contract(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ContractID bigint,
    ContractCode nvarchar(50),
    UserID bigint,
    SignStatus nvarchar(10),
    SignDate datetime,
    BeginDate datetime,
    EndDate datetime,
    ProbationDate datetime,
    ContractType nvarchar(10),
    ContractTimeType nvarchar(10),
    ContractWorkType nvarchar(10),
    IsAgreement nvarchar(10),
    Status nvarchar(10),
    BalkDate datetime,
    BalkCause nvarchar(200),           -- 解除原因
    IsSecret nvarchar(10),             -- 是否签保密条款（参数 3）
    ErrorInfo nvarchar(500),
    OperatorUserID bigint,
    RegisterDateTime datetime,
    Remark nvarchar(1000)
)
GO
-- 每个员工最近签的一份合同
CREATE VIEW HR_Contract_View AS
SELECT A.* FROM HR_Contract A
WHERE NOT EXISTS(SELECT 1 FROM HR_Contract B WHERE B.UserID = A.UserID AND (B.BeginDate > A.BeginDate OR (B.BeginDate = A.BeginDate AND B.ID > A.ID)))
GO
-- 提醒设置（WakeType：2 合同到期 7 证书归还 50 家属生日；Roles 角色ID，该角色的设置优先；TimeType：0 按提前天数 BeForeDays 1 本周 2 本月）
CREATE TABLE System_WakeSetup(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WakeType nvarchar(20),
    Roles nvarchar(50),
    BeForeDays int,
    TimeType int DEFAULT(0)
)
GO
-- 黑名单中的外部人员
CREATE TABLE HR_BlackList(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserName nvarchar(50),
    PostTitle nvarchar(50),
    OrderID int DEFAULT(0),
    Remark nvarchar(1000)
)
GO
-- 员工评优（EvaluationID 评价 参数 1040051180，Kind 类别 1040051192，KindDate 期间 1040051196）
CREATE TABLE HR_UserEvaluation(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    EvaluationID nvarchar(20),
    Kind nvarchar(20),
    KindDate nvarchar(20),
    EvaluationYear int,
    Remark nvarchar(1000),
    RegisterPerson bigint,
    RegisterDateTime datetime,
    UpdatePerson bigint,
    UpdateDateTime datetime
)
GO
-- 考核记录（AssessmentKindID 参数 1040051140）
CREATE TABLE HR_Assessment(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    AssessmentKindID nvarchar(20),
    AssessmentDate datetime,
    Score decimal(18,2),
    Remark nvarchar(1000),
    RegisterPerson bigint,
    RegisterDateTime datetime,
    UpdateUserID bigint,
    UpdateTime datetime
)
GO
-- 年度考评结果填报（BPM 表单的 TaskID 与本次填报的 GUID）：正式表与暂存表
CREATE TABLE HR_YearEvaluationFill(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID nvarchar(50),
    GUID nvarchar(50),
    UserID bigint,
    UserName nvarchar(50),
    PostTitle nvarchar(50),
    EvaluationYear int,
    EvaluationID nvarchar(20),
    Remark nvarchar(1000),
    CreateUserID bigint,
    CreateDate datetime
)
GO
CREATE TABLE HR_YearEvaluationFillTemp(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID nvarchar(50),
    GUID nvarchar(50),
    UserName nvarchar(50),
    PostTitle nvarchar(50),
    EvaluationYear int,
    EvaluationID nvarchar(20),
    Remark nvarchar(1000)
)
GO
-- 员工培训经历（Kind 参数 1040051199）
CREATE TABLE HR_UserTraining(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    DepartmentID bigint,
    DepartmentName nvarchar(100),
    PostID nvarchar(20),
    TrainingDate datetime,
    BeginDate datetime,
    EndDate datetime,
    TrainingCompany nvarchar(100),
    TrainingType nvarchar(50),
    TrainingContent nvarchar(1000),
    TrainintResult nvarchar(200),
    IsCertificate nvarchar(10),
    Kind nvarchar(20),
    Remark nvarchar(1000),
    UpdateDate datetime,
    UpdateUserID bigint
)
GO
-- 转岗培训（IsDel 1 已删）
CREATE TABLE HR_PostTrain(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    NowBusinessID nvarchar(20), NewBusinessID nvarchar(20),
    NowDep bigint, NewDep bigint,
    NowPostID nvarchar(20), NowGradeLevelID nvarchar(20),
    TrainBeginDate datetime,
    TrainEndDate datetime,
    Summary nvarchar(1000),
    GreateUserID bigint,
    CreateDate datetime,
    UpdateUserID bigint,
    UpdateDate datetime,
    IsDel int DEFAULT(0)
)
GO
-- 资格认证（AuthenticationProjectID 参数 10405045，AuthenticationResults 参数 260000）
CREATE TABLE HR_Authentication(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    AuthenticationDate datetime,
    AuthenticationProjectID nvarchar(20),
    AuthenticationPeriod nvarchar(50),
    AuthenticationResults nvarchar(20),
    EvaluationResults nvarchar(200),
    RegisterPerson bigint,
    RegisterDateTime datetime
)
GO
-- 资格证书（CertificateType 参数 10405010，CertificateName 参数 10400537（上级为类型），CertificateLevel 参数 10400538）
CREATE TABLE HR_Certificate(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    CertificateType nvarchar(20),
    CertificateName nvarchar(20),
    CertificateLevel nvarchar(20),
    CertificateNo nvarchar(100),
    TransferDate datetime,
    ValidDateStart datetime,
    ValidDate datetime,
    ByDep nvarchar(100),
    ReimburseAmount decimal(18,2),
    DeductionAmount decimal(18,2),
    TrainingRule nvarchar(500),
    ServiceTimeStart datetime,
    ServiceTimeEnd datetime,
    FileID bigint, FileName nvarchar(200),
    FileIDByContract bigint, FileNameByContract nvarchar(200),
    IsBorrowed int DEFAULT(0),
    CertiForever int DEFAULT(0),
    Remark nvarchar(1000),
    RegisterPerson bigint,
    RegisterDateTime datetime
)
GO
-- 证书借阅（IsGiveBack 是否已还）
CREATE TABLE HR_CertificateBorrow(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    OwnUserID bigint,
    CertificateNo nvarchar(100),
    BorrowUserID bigint,
    BorrowDeptNo bigint,
    BorrowDate datetime,
    ExpectGiveBackDate datetime,
    GiveBackDate datetime,
    IsGiveBack int DEFAULT(0),
    Remark nvarchar(1000)
)
GO
-- 证书复查（TrainingType 参数 10400540）
CREATE TABLE HR_CertificateReCheck(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    OwnUserID bigint,
    CertificateNo nvarchar(100),
    RecheckDate datetime,
    RecheckCycle nvarchar(50),
    NextRecheckDate datetime,
    TrainingType nvarchar(20),
    Result nvarchar(200),
    Remark nvarchar(1000),
    CreateDate datetime,
    UpdateDate datetime
)
GO
-- 员工保险（InsuranceType 参数 10400503；InsuranceInfo 参数 10405008：1 参保 2 退保 3 终止 4 转个人卡）
CREATE TABLE HR_Insurance(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    InsuranceType nvarchar(20),
    InsuranceInfo nvarchar(10),
    EndDate datetime,
    ChargeDate datetime,
    DueDate datetime,
    Money decimal(18,2) DEFAULT(0),
    OutDate datetime,
    OutInfo nvarchar(10),
    LinkID bigint,
    RegisterPerson bigint,
    RegisterTime datetime,
    Remark nvarchar(1000)
)
GO
-- 定级（PerLevel 原薪级、NowLevel 新薪级，参数 27）
CREATE TABLE HR_FixSalary(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    PerLevel nvarchar(20),
    NowLevel nvarchar(20),
    FixSalaryDate datetime,
    RegisterPerson bigint,
    RegisterDateTime datetime,
    Remark nvarchar(1000)
)
GO
-- 工资卡变动（银行 参数 29）
CREATE TABLE HR_BankChangeDetail(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    OldBankType nvarchar(20), OldBankCode nvarchar(50),
    NewBankType nvarchar(20), NewBankCode nvarchar(50),
    ChangeDate datetime,
    Remark nvarchar(500),
    ActionUserID bigint,
    ActionTime datetime DEFAULT(getdate())
)
GO
-- 业务费用分配：参与的部门，部门×业务线的费用（Amount，-1 为兼）、系数（Rated）、工资折算（Salary），费用修改日志，用户的查询业务线
CREATE TABLE HR_BusinessDepartment(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DepartmentID bigint,
    UserID bigint
)
GO
CREATE TABLE HR_BusinessDepartmentList(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DepartmentID bigint,
    BusinessID bigint,
    Amount decimal(18,2),
    Rated decimal(18,4),
    Salary decimal(18,2),
    UserID bigint
)
GO
CREATE TABLE HR_BusinessDepartmentLog(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DepartmentID bigint,
    BusinessID bigint,
    OldMoney decimal(18,2),
    NewMoney decimal(18,2),
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate())
)
GO
CREATE TABLE HR_BusinessDepartmentUserQuery(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    BusinessID nvarchar(1000),
    TypeID int
)
GO
-- 会议报名的设置（ResourceId 为 WEB_Resource.ResourceID）：温馨提示、缴费方式显示（PayModeShow 每位一个方式，1 显示）、是否加税点、
-- 报到二维码图片（WeCFileId，System_File）、可报名的会员类别（CMemberType）
CREATE TABLE Register_ReportPrintMap (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceId bigint NOT NULL,
    WarmTips nvarchar(2000) NULL,
    PayModeShow nvarchar(20) NULL,
    IsAddTax int NULL,
    WeCFileId bigint NULL,
    CMemberType nvarchar(100) NULL
)
GO
-- 会议的意向酒店（AjaxWeb 报名的“酒店意向”）：批次、酒店名与双人间（StandRoomSum）、单人间（SingRoomSum）总数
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

-- ===== Materials: subscription orders =====
-- 征订的资料（PostType 2 按邮寄方式 10570501 计邮费；Status 1 征订中）
CREATE TABLE Register_MaterialOrder (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MaterialName nvarchar(200) NOT NULL,
    MaterialTitle nvarchar(200) NULL,
    MaterialYear nvarchar(10) NULL,
    UnitPrice decimal(18,2) NULL,
    Postage decimal(18,2) NULL,
    PostType int NULL,
    Remark nvarchar(max) NULL,
    MailRemark nvarchar(1000) NULL,
    Attachment nvarchar(20) NULL,
    LimitDate datetime NULL,
    Status int NULL DEFAULT(1),
    CreateDate datetime NULL DEFAULT(getdate()),
    MailType int NULL
)
GO
-- 会员的征订订单（PayStatus：0 待审核，1 已完成，2 待缴费，3 不通过；Status：0 未支付，1 已支付；BookList/BillList 为 XML）
CREATE TABLE Register_MaterialOrderBook (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MaterialOrderID bigint NOT NULL,
    MemberID bigint NOT NULL,
    CompanyName nvarchar(200) NULL,
    EMail nvarchar(100) NULL,
    PayDate datetime NULL,
    TransName nvarchar(100) NULL,
    TransWay int NULL,
    ContactName nvarchar(50) NULL,
    Mobile nvarchar(50) NULL,
    Phone nvarchar(50) NULL,
    IsBill int NULL,
    BookNum int NULL,
    PayPrice decimal(18,2) NULL,
    DiscountPrice decimal(18,2) NULL DEFAULT(0),
    PayStatus int NULL DEFAULT(0),
    Status int NULL DEFAULT(0),
    CheckRemark nvarchar(500) NULL,
    BookList nvarchar(max) NULL,
    BillList nvarchar(max) NULL,
    CreateUserID bigint NULL,
    CreateDate datetime NULL,
    UpdateDate datetime NULL,
    BillTitle nvarchar(200) NULL,
    ActuralPrice decimal(18,2) NULL,
    MaterialType int NULL,
    MailType nvarchar(20) NULL,
    PostCode nvarchar(20) NULL,
    MailAddress nvarchar(300) NULL,
    TradeNo nvarchar(100) NULL,
    SendStatus int NULL,
    ExpressID nvarchar(200) NULL,
    IsDelete int NULL
)
GO

-- ===== Member welfare =====
-- 会员福利（WelfareType：0 礼券编码，1 文章；EndDate 之后为过期）
CREATE TABLE Register_Welfare (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WelfareTitle nvarchar(200) NOT NULL,
    WelfareType int NOT NULL DEFAULT(1),
    Introduction nvarchar(1000) NULL,
    FileUrl nvarchar(500) NULL,
    BeginDate datetime NULL,
    EndDate datetime NULL,
    Status int NULL DEFAULT(1),
    CreateDate datetime NULL DEFAULT GETDATE()
)
GO
-- 福利领取记录（列的次序为页面按位置插入的次序）
CREATE TABLE Register_WelfareGetCondition (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WelfareId bigint NOT NULL,
    MemberId bigint NOT NULL,
    CodeString nvarchar(100) NULL,
    GetTime nvarchar(20) NULL
)
GO
-- 礼券编码（MemberId 为空表示未领取）
CREATE TABLE Register_WelfareCode (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WelfareId bigint NOT NULL,
    CodeString nvarchar(100) NOT NULL,
    MemberId bigint NULL,
    GetTime datetime NULL
)
GO

-- ===== Member surveys =====
-- 调研计划、调研项（ParentID 上级项）、问题组、问题、答案
CREATE TABLE CRM_InvestPlan (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PlanName nvarchar(200) NOT NULL,
    InvestType int NULL,
    Status int NULL DEFAULT(1),
    IsAnonymous int NULL,
    InvestTarget nvarchar(200) NULL,
    InvestRemark nvarchar(max) NULL,
    CreateDate datetime NULL DEFAULT GETDATE()
)
GO
CREATE TABLE CRM_InvestItem (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    InvestID bigint NOT NULL,
    ParentID bigint NULL DEFAULT(0),
    ItemName nvarchar(200) NULL,
    OrderID int NULL,
    InvestItemName nvarchar(200) NULL,
    Layer int NULL DEFAULT 1
)
GO
CREATE TABLE CRM_InvestQuestionGroup (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    InvestItemID bigint NOT NULL,
    GroupName nvarchar(200) NULL,
    orderByID int NULL,
    QuestionGroupType int NULL DEFAULT 1,
    QuestionGroupName nvarchar(200) NULL,
    ForwardGroupID bigint NULL DEFAULT 0,
    DependenceGroupID bigint NULL DEFAULT 0
)
GO
CREATE TABLE CRM_InvestQuestion (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    QuestionGroupID bigint NOT NULL,
    QuestionName nvarchar(500) NULL,
    QuestionType int NULL,
    IsShow int NULL DEFAULT(1),
    IsMainQuestion nvarchar(1) NULL DEFAULT('1'),
    QuestionOrder nvarchar(20) NULL,
    QuestionKind int NULL,
    IsGotta int NULL DEFAULT 0,
    MinAnswerCount int NULL DEFAULT 0,
    MaxAnswerCount int NULL DEFAULT 0,
    MaxInputLength int NULL DEFAULT 200,
    ValidateExpression nvarchar(200) NULL DEFAULT ''
)
GO
CREATE TABLE CRM_InvestAnswer (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    QuestionID bigint NOT NULL,
    AnswerName nvarchar(200) NULL,
    LinkQuestionID bigint NULL,
    AnswerType int NULL DEFAULT 0,
    AnswerOrder nvarchar(20) NULL DEFAULT '',
    AnswerImage nvarchar(200) NULL DEFAULT '',
    DisplayType nvarchar(200) NULL DEFAULT '[Name]',
    AnswerSonType varchar(1) NULL DEFAULT '0',
    ParentID bigint NULL DEFAULT 0,
    IsLeaf varchar(1) NULL DEFAULT '0'
)
GO
-- 答卷（RowID 问卷填写人，一键表决记 MemberID）
CREATE TABLE CRM_InvestResult (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RowID nvarchar(20) NULL,
    QuestionID bigint NULL,
    AnswerID bigint NULL,
    AnswerValue nvarchar(500) NULL,
    AnswerString nvarchar(max) NULL,
    OpDate datetime NULL,
    TeachingEvaluationID bigint NULL,
    TrainingEvalID bigint NULL,
    MemberID nvarchar(20) NULL
)
GO
-- 会员问卷填写状态（ID 为会员号；InvestStatus 1 已填完）
CREATE TABLE CRM_InvestSwatch (
    ID bigint NOT NULL,
    InvestType int NOT NULL,
    InvestStatus int NULL DEFAULT(0)
)
GO
CREATE TABLE CRM_InvestOtherContent (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    InvestType int NOT NULL,
    OrderID int NOT NULL,
    Content nvarchar(max) NULL
)
GO

-- ===== HR: further employee-record, recruitment and salary tables =====
-- 工资项的等级标准（Express 金额或公式）与其适用范围（TypeID 为范围的列名，SID 范围内的编号）
CREATE TABLE HR_SalaryLevel(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    SalaryID nvarchar(20),
    Express nvarchar(2000),
    Department nvarchar(1000),         -- 适用部门（逗号分隔，同时逐个记入 HR_SalaryLevelList）
    Post nvarchar(1000),               -- 适用岗位
    Business nvarchar(1000),           -- 适用业务线
    SalaryLevel nvarchar(1000),        -- 适用薪级
    UserType nvarchar(1000),           -- 适用职员类型
    Remark nvarchar(500),
    -- 按岗位/用工类型/薪级区间的标准（SalaryLevel.add，PerUser 与 NewAccount 计算时读取）
    WorkType nvarchar(50),
    FromLevel int,
    ToLevel int,
    LevelMoney money DEFAULT(0),
    Summary nvarchar(500),
    UserGroup nvarchar(2000),          -- 专人专用：,UserID,UserID,
    UserGroupName nvarchar(2000)
)
GO
CREATE TABLE HR_SalaryLevelList(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    SalaryLevelID bigint,
    TypeID nvarchar(50),
    SID nvarchar(50)
)
GO
-- 工资项的扣除标准与福利标准（按工资项删除）
CREATE TABLE HR_EscapeMoney(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    SalaryID nvarchar(20),
    Money decimal(18,2),
    UsuMoney money DEFAULT(0),         -- 一般人员的上限
    PostId nvarchar(2000),             -- 按主管上限领取的名单（逗号分隔）
    MainMoney money DEFAULT(0)         -- 名单内人员的上限
)
GO
CREATE TABLE HR_Welfare(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    SalaryID nvarchar(20),
    Percents decimal(18,4),
    -- 福利标准（Welfare.add）：个人 = LevelMoney * PersonScale / 100 + FastnessMoney，公司 = LevelMoney * CompanyScale / 100
    PersonScale decimal(18,4) DEFAULT(0),
    CompanyScale decimal(18,4) DEFAULT(0),
    FastnessMoney money DEFAULT(0),
    UserGroup nvarchar(2000),
    UserGroupName nvarchar(2000),
    LevelMoney money DEFAULT(0),
    FromLevel int,
    ToLevel int
)
GO
-- 兼职部门的历史（DeleteDate 为空的是当前的）
CREATE TABLE System_UserDepartmentList(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    DepartmentID bigint,
    BusinessID bigint,
    PostID bigint,
    EngageNo nvarchar(100),
    BeginDate datetime,
    CreateDate datetime,
    DeleteDate datetime
)
GO
-- 职员类型变动（类型 参数 10405009）
CREATE TABLE HR_UserTypeChangeDetail(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    OldUserType nvarchar(20),
    NewUserType nvarchar(20),
    ActionUserID bigint,
    ActionTime datetime DEFAULT(getdate())
)
GO
-- 员工协议（ProtocolType 参数 1040051236）
CREATE TABLE HR_Protocol(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    ProtocolType nvarchar(20),
    ProtocolCode nvarchar(50),
    SignDate datetime,
    BeginDate datetime,
    EndDate datetime,
    Remark nvarchar(1000),
    CreateUserID bigint,
    CreateDate datetime,
    UpdateUserID bigint,
    UpdateDate datetime
)
GO
-- 人事月度分析（Month 为 yyyy-MM）：全公司与各部门的在职、入职、离职人数
CREATE TABLE BI_HR_Month(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    [Month] nvarchar(7),
    UserCount int DEFAULT(0),
    JoinCount int DEFAULT(0),
    FireCount int DEFAULT(0),
    TurnoverRate decimal(18,4) DEFAULT(0),
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate())
)
GO
-- BI_HR 类的表名
CREATE VIEW BI_HR AS SELECT * FROM BI_HR_Month
GO
CREATE TABLE BI_HR_MonthDepartment(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MonthID bigint,
    DepartmentID bigint,
    UserCount int DEFAULT(0),
    JoinCount int DEFAULT(0),
    FireCount int DEFAULT(0)
)
GO
-- 各业务线的招聘标准（年龄上限、学历（参数 5 的值，逗号分隔）及超标时提醒的人）
CREATE TABLE HR_UserJoinStandards(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    business nvarchar(20),
    TopAge int,
    TopAgeRemindUserID bigint,
    eduLevel nvarchar(200),
    eduLevelRemindUserID bigint,
    Remark nvarchar(500)
)
GO
-- 工资预警：参与的部门；部门×业务线的工资项预警（WarningType 0 区间 MinMoney–MaxMoney，1 指定金额，见明细）
CREATE TABLE HR_SalaryWarningDepartment(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DepartmentID bigint,
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate())
)
GO
CREATE TABLE HR_SalaryWarningSetting(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    SalaryID nvarchar(200),
    DepartmentID bigint,
    BusinessID bigint,
    WarningType int,
    MinMoney decimal(18,2),
    MaxMoney decimal(18,2),
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate())
)
GO
CREATE TABLE HR_SalaryWarningSettingList(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    SID bigint,
    [Money] decimal(18,2)
)
GO
-- ===== HR: recruitment (HumanResourceLib.Recruitting) =====
-- 招聘岗位（Status 0 启用 1 停用；GradeLevelID 适用职级，逗号分隔，逐个记入明细）
CREATE TABLE JOB_Post(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    JobPostName nvarchar(100),
    GradeLevelID nvarchar(200),
    Duty nvarchar(2000),
    Requirement nvarchar(2000),
    Status int DEFAULT(0),
    CreateUserID bigint, CreateDate datetime,
    UpdateUserID bigint, UpdateDate datetime
)
GO
CREATE TABLE JOB_PostGradeLevelDetail(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    JobPostID bigint,
    GradeLevelID bigint,
    CreateUserID bigint,
    CreateDate datetime
)
GO
-- 岗位发布（Status 0 未发布 1 已发布；CloseDate 截止日；ApplyNum 投递人数）
CREATE TABLE JOB_PostPublish(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    JobPostID bigint,
    JobPostName nvarchar(100),
    DepartmentID bigint,
    Number int,
    CloseDate datetime,
    Status int DEFAULT(0),
    PublishUserID bigint,
    PublishDate datetime,
    IsHot int DEFAULT(0),
    IsTop int DEFAULT(0),
    ApplyNum int DEFAULT(0),
    WorkPlace nvarchar(200),
    CreateUserID bigint, CreateDate datetime,
    UpdateUserID bigint, UpdateDate datetime
)
GO
-- 应聘人员（TypeID 0 自荐 1 推荐；Status 参数 1040051258；IsDel 1 已删；JobUserID 为人才库简历 WEB_JobSeeker.ID，员工自荐、推荐的为空）与跟进记录
CREATE TABLE JOB_ApplicationUser(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PostPublishID bigint,
    TypeID int DEFAULT(0),
    Name nvarchar(50),
    Sex nvarchar(10),
    EduLevel nvarchar(10),
    Mobile nvarchar(50),
    Status int,
    UserID bigint,
    JobUserID bigint,
    ShareUserID bigint,             -- 分享（推荐）该简历的人
    IsDel int DEFAULT(0),
    CreateUserID bigint, CreateDate datetime,
    UpdateUserID bigint, UpdateDate datetime
)
GO
CREATE TABLE JOB_ApplicationUserDetail(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ApplicationID bigint,
    Status int,
    Remark nvarchar(1000),
    CreateUserID bigint,
    CreateDate datetime
)
GO
-- 定时提醒消息（WakeDateTime 提醒时间）
CREATE TABLE System_TimeMessage(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ToUserID bigint,
    SendUserID bigint,
    [Content] nvarchar(2000),
    Location nvarchar(500),
    SendDateTime datetime,
    WakeDateTime datetime,
    BusinessDateTime datetime,
    IsRead int DEFAULT(0),
    Remark nvarchar(200)
)
GO
-- 工资项与导入（SY）工资名称的对照（按部门）；Temp 为编辑中的对照
CREATE TABLE HR_SalarySetCompare(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    SalaryID varchar(200),
    SalaryName nvarchar(100),
    SalaryNameSY nvarchar(100),
    DepartmentID varchar(50)
)
GO
CREATE TABLE HR_SalarySetCompareTemp(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    SalaryID varchar(200),
    SalaryName nvarchar(100),
    SalaryNameSY nvarchar(100),
    DepartmentID varchar(50)
)
GO
-- 工资账套（SalaryItems 为工资项编号以 | 分隔并首尾带 |；AccountFlag 1 为默认账套）
CREATE TABLE HR_SalaryAccountSet(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AccountName nvarchar(100),
    SalaryItems nvarchar(2000),
    AccountFlag nvarchar(1) DEFAULT('0'),
    WorkCompanyID bigint
)
GO
-- 人才库：求职者（IsLocked 锁定（LockUpdateUserID 锁定人），IsBlacklist 黑名单，IsPool 入库，CheckStatus 1 已审核，AttachmentID 附件组）
CREATE TABLE WEB_JobSeeker(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(50),
    IDType nvarchar(10),
    IDCard nvarchar(50),
    Sex nvarchar(10),
    Birthday datetime,
    Mobile nvarchar(50),
    School nvarchar(100),
    Speciality nvarchar(100),
    EduLevel nvarchar(10),
    Station nvarchar(20),
    DepartmentID bigint,
    AttachmentID bigint,
    CheckStatus int DEFAULT(1),
    ReportStatus int DEFAULT(-1),   -- -1 未发起录用（人员池“可用”列表）
    TaskID bigint,
    IsLocked int DEFAULT(0),
    LockUpdateUserID bigint,
    LockTime datetime,
    LockRemark nvarchar(1000),
    IsBlacklist int DEFAULT(0),
    BlackListCause nvarchar(1000),
    BlacklistUpdateUserID bigint,
    IsPool int DEFAULT(0),
    PoolTime datetime,
    PoolUserID bigint,
    AuditUserID bigint,
    AuditTime datetime,
    -- 简历的其他资料（参数：民族 10400502、户口性质 10400504、婚否 7、生育 10405016、政治面貌 16、血型 4、星座 10400512、职称 17、第一学历 5）
    Nation nvarchar(10),
    ResidenceType nvarchar(10),
    Married nvarchar(10),
    FertilityPlanning nvarchar(10),
    Polity nvarchar(10),
    Blood nvarchar(10),
    Constellation nvarchar(10),
    TeachDutyClass nvarchar(10),
    FirstEduLevel nvarchar(10),
    Post nvarchar(100),
    BusinessName nvarchar(100),
    Department bigint,              -- WEB 招聘投递的部门、学历（JobList）
    Degree nvarchar(10),
    LockDepartmentID bigint,
    UserID bigint,                  -- 已转为系统用户时的 UserID
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate()),
    UpdateUserID bigint,
    UpdateTime datetime
)
GO
-- 求职者的学历、培训、工作经历、证书、家庭成员（JobUserID = WEB_JobSeeker.ID）
CREATE TABLE JOB_Education(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    JobUserID bigint,
    GraduateDate nvarchar(100),
    GraduateSchool nvarchar(300),
    GraduateMajor nvarchar(200),
    EduLevel int,
    DegreeLevel int,
    IsGraduation int,
    FileID bigint,
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate())
)
GO
CREATE TABLE JOB_TrainExperience(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    JobUserID bigint,
    TrainDate nvarchar(100),
    TrainDep nvarchar(300),
    TrainName nvarchar(200),
    Certificate int,
    FileID bigint,
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate())
)
GO
CREATE TABLE JOB_WorkExperience(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    JobUserID bigint,
    WorkDate nvarchar(100),
    WorkDep nvarchar(300),
    WorkCity nvarchar(200),
    WorkJob nvarchar(200),
    WorkSalary nvarchar(200),
    FireReason nvarchar(200),
    WorkWitness nvarchar(100),
    FileID bigint,
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate())
)
GO
CREATE TABLE JOB_Certificate(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    JobUserID bigint,
    CertificateType int,            -- 参数 10405010
    CertificateLevel int,           -- 参数 10400538
    CertificateNo nvarchar(200),
    CertificateName nvarchar(300),
    ByDep nvarchar(200),
    TransferDate nvarchar(100),
    CertiForever nvarchar(100),     -- 1 永久有效
    ValidDateEnd nvarchar(100),
    CertificateFileID bigint,
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate())
)
GO
CREATE TABLE JOB_Fimaly(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    JobUserID bigint,
    MemberName nvarchar(100),
    Relation nvarchar(200),
    Age nvarchar(100),
    WorkDep nvarchar(300),
    WorkJob nvarchar(200),
    Mobile nvarchar(100),
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate())
)
GO
-- 录用（ReportStatus 0 录用中 1 已录用；按证件号取最新一条）
CREATE TABLE HR_Recruitting_Entrant(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    JobSeekerID bigint,
    IDCard nvarchar(50),
    ReportStatus int DEFAULT(0),
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate())
)
GO
-- 面试邀请（Status 参数 10401001；NextID 第一轮面试 HR_JobInterviews.ID）
CREATE TABLE HR_JobInvitations(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    JobID bigint,                   -- WEB_JobSeeker.ID
    InterviewTime datetime,
    Status int,
    Remark nvarchar(1000),
    NextID bigint,
    CreateTime datetime,
    CreateUserID bigint
)
GO
-- 面试轮次（Number 第几轮；InvitationID 上一轮：第一轮为 HR_JobInvitations.ID，以后为上一轮的 ID；Status 参数 10401002，2 为再约下一轮 NextInterviewTime；NextID 下一轮）
CREATE TABLE HR_JobInterviews(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    JobID bigint,
    InvitationID bigint,
    Number int,
    InterviewTime datetime,
    Status int,
    NextInterviewTime datetime,
    Remark nvarchar(1000),
    InvitationUserID bigint,
    NextID bigint,
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate())
)
GO
-- WEB 招聘信息（LimitDay 天内有效）
CREATE TABLE WEB_JobList(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DepartmentID bigint,
    StationID nvarchar(20),         -- 参数 30
    Amount int,
    BeginDate datetime,
    LimitDay int,
    Request nvarchar(2000),
    Summary nvarchar(max),
    Workplace nvarchar(200),
    Salary nvarchar(100),
    Education nvarchar(100),
    Age nvarchar(50),
    WorkExperience nvarchar(100),
    ComputerLevel nvarchar(100),
    LanguageRequirement nvarchar(100)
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
    HotelPrice2 decimal(18,2) NULL,     -- 单间住宿费（HotelPrice 为标间）
    StudyLink nvarchar(200) NULL,       -- 培训地点的联系方式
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

-- ===== Materials, payment, surveys: tables of the mobile and WeChat pay pages and the questionnaire =====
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

-- ===== Credit grade declaration in four steps (Credit/) =====
-- 企业基本信息（OldCreditType 原信用等级，参数 10750006；CreditType 申报类别，参数 10750004）
CREATE TABLE Register_CreditBasic (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WebResourceActivityID bigint NOT NULL,
    CompanyName nvarchar(200) NULL,
    OldCreditType int NULL,
    CreditType int NULL,
    CompanyAddress nvarchar(300) NULL,
    Corporation nvarchar(50) NULL,
    ContactName nvarchar(50) NULL,
    ContactPhone nvarchar(50) NULL,
    RegisteredCapital decimal(18,2) NULL,
    RecommenFile nvarchar(20) NULL,
    CreateDate datetime NULL
)
GO
CREATE TABLE Register_CreditProject (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WebResourceActivityID bigint NOT NULL,
    ProjectName nvarchar(200) NULL,
    ProjectAddress nvarchar(300) NULL,
    BuildialTotalArea decimal(18,2) NULL,
    ResidentialTotalArea decimal(18,2) NULL,
    ResidentialMultArea decimal(18,2) NULL,
    ResidentialHighArea decimal(18,2) NULL,
    ResidentialvillaArea decimal(18,2) NULL,
    UnResidentialTotalArea decimal(18,2) NULL,
    UnResidentialOfficeArea decimal(18,2) NULL,
    UnResidentialBusinessArea decimal(18,2) NULL,
    UnResidentialIndustryArea decimal(18,2) NULL,
    UnResidentialOtherArea decimal(18,2) NULL,
    ResidentialHouseNum int NULL,
    UnResidentialHouseNum int NULL,
    ContractStartDate nvarchar(20) NULL,
    ContractEndDate nvarchar(20) NULL,
    DegreeInfo nvarchar(500) NULL
)
GO
-- 人员（EmployeeType 1 管理人员，2 客户）
CREATE TABLE Register_CreditEmployee (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WebResourceActivityID bigint NOT NULL,
    EmployeeType int NOT NULL,
    EmployeeName nvarchar(50) NULL,
    EmployeeSex nvarchar(10) NULL,
    EmployeeDuty nvarchar(50) NULL,
    IdentityNumber nvarchar(30) NULL,
    EducationLevel nvarchar(50) NULL,
    EmployeeJob nvarchar(100) NULL,
    JobCertificate nvarchar(100) NULL,
    Remark nvarchar(500) NULL
)
GO
-- 摇一摇比赛成绩：ClassID 比赛的批次，WechatID 参赛者微信号，RankSum 摇动次数
CREATE TABLE Register_MemberRank (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ClassID bigint NULL,
    WechatID nvarchar(100) NULL,
    RankSum int NULL
)
GO
-- 公司月结（发薪期间）：SYear/SMonth 工资年月，PayCounts 当月第几次发放（参数 10402010 开启多次发放），isClose 1 已月结（锁定）
CREATE TABLE HR_CompanyAccount(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    SYear int,
    SMonth int,
    PayCounts int DEFAULT(1),
    isClose int DEFAULT(0),
    FlowStatus int DEFAULT(0),         -- -1 离职工资（离职当月另发一次）
    OpDate datetime,
    ActionUserID bigint,
    ActionDepartmentID bigint,
    Remark nvarchar(500)
)
GO
-- 部门所属的上级业务部门（有上级业务部门 FatherDepartmentID 的取它，否则取本部门）
CREATE VIEW HR_Department_View AS
    SELECT DepartmentID, CASE WHEN IsNull(FatherDepartmentID,0) > 0 THEN FatherDepartmentID ELSE DepartmentID END AS DDepartmentID
    FROM System_Department
GO
-- 工资发放前检查：一次检查（CheckID）发现的员工（本期与上期应发相差超过 Percents 的）
CREATE TABLE HR_SalaryMonthCheckLog(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CAID bigint,
    Percents decimal(18,2),
    UserCount int DEFAULT(0),
    CreateBy bigint,
    CreateDate datetime DEFAULT(getdate())
)
GO
CREATE TABLE HR_SalaryMonthCheckLogList(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CheckID bigint,
    UserID bigint,
    LastMoney money DEFAULT(0),
    ThisMoney money DEFAULT(0)
)
GO
-- 发薪人员：每期（CAID）每人一行，记下发薪时的部门、岗位、业务线、薪级、类型与账套；PayType 1 银行 2 现金，IsPay 1 发放 0 停发
CREATE TABLE HR_SalaryPayRelation(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CAID bigint,
    UserID bigint,
    SYear int,
    SMonth int,
    PayCounts int DEFAULT(1),
    DepartmentID bigint,
    PostID nvarchar(50),
    BusinessID nvarchar(50),
    SalaryLevelID nvarchar(50),
    UserType nvarchar(50),
    WorkType nvarchar(50),
    PostType nvarchar(50),
    AccountID bigint DEFAULT(0),
    PayType int DEFAULT(1),
    IsPay int DEFAULT(1),
    IsFire int DEFAULT(0),
    PayMonth varchar(10),              -- 离职工资：离职月份 yyyyMM
    Remark nvarchar(500)
)
GO
-- 工资：每人每期每个工资项一行（PayID 为 HR_SalaryPayRelation.ID）
CREATE TABLE HR_Salary(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PayID bigint,
    CAID bigint,
    UserID bigint,
    SYear int,
    SMonth int,
    PayCounts int DEFAULT(1),
    SalaryMonth varchar(6),            -- 工资月份 yyyyMM（查询按 A.SalaryMonth='yyyyMM'、Convert(DateTime,A.SalaryMonth+'01') 读取）
    PayMonth varchar(6),               -- 发放月份 yyyyMM
    SalaryID nvarchar(20),
    PersonMoney money DEFAULT(0),
    DepartmentID bigint
)
GO
CREATE INDEX HR_Salary_idx_SalaryMonth ON HR_Salary(SYear, SMonth, PayCounts)
GO
-- 银行代发盘设置：每个银行（参数 29）发放哪个工资项（一般为实发），PartSymbol 分隔符，RightLen 金额右对齐位数，SnapType 格式
CREATE TABLE HR_BankSet(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    BankType nvarchar(20),
    SalaryId nvarchar(20),
    PartSymbol nvarchar(10),
    RightLen int DEFAULT(0),
    SnapType nvarchar(20)
)
GO
-- 个人所得税税率表：BeginMoney <= 应纳税所得额 < EndMoney，税额 = 所得额 * Scale / 100 - KMoney
CREATE TABLE HR_TaxSet(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CityID bigint DEFAULT(0),
    BeginMoney money,
    EndMoney money,
    Scale decimal(18,2),
    KMoney money DEFAULT(0),
    Summary nvarchar(200)
)
GO
-- 工龄工资标准
CREATE TABLE HR_WorkLength(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    SalaryID nvarchar(20),
    BeginWorkLength int,
    EndWorkLength int,
    Money money DEFAULT(0),
    WorkMoney money DEFAULT(0)         -- 该工龄段的年工龄工资（PerUser、NewAccount 读取）
)
GO
-- 用户的个人设置（SettingName 'SalaryPersonPass'：查看本人工资的密码，明文）
CREATE TABLE System_UserSetting(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint NOT NULL,
    SettingName nvarchar(100) NOT NULL,
    SettingValue nvarchar(2000),
    CreateDate datetime DEFAULT(getdate()),
    LastDate datetime
)
GO
-- 工资操作日志：一次计算一批（GUID），Status 1 计算中 2 待修改 0 已保存；UserID 为操作人
CREATE TABLE HR_SalaryOperateLog(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    GUID varchar(50),
    UserID bigint,
    Status int DEFAULT(1),
    CAID bigint,
    Summary nvarchar(2000),
    CreateDate datetime DEFAULT(getdate()),
    SaveTime datetime
)
GO
-- 工资查询组：一组员工（PayUserID，逗号分隔）的工资，HR_SalaryUserSetDetail 中的成员可查；Status 1 启用
CREATE TABLE HR_SalaryUserSet(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    SetName nvarchar(100),
    PayUserID nvarchar(4000),
    Status int DEFAULT(1),
    Remark nvarchar(500),
    CreateUserID bigint,
    CreateDate datetime DEFAULT(getdate()),
    UpdateUserID bigint,
    UpdateDate datetime
)
GO
CREATE TABLE HR_SalaryUserSetDetail(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    SUID bigint,
    UserID bigint,
    CreateUserID bigint,
    CreateDate datetime
)
GO
-- 信用等级申报各级审核意见（StatusLevel 审核级别）
CREATE TABLE Register_WebResourceActivityCheck (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WebResourceActivityID bigint NOT NULL,
    StatusLevel int NULL,
    CheckUserID nvarchar(20) NULL,
    CheckRemark nvarchar(1000) NULL,
    CheckDate datetime NULL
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
-- 评审排名：ReviewID 为评审活动（WEB_Resource.ID），RankNum 为名次
CREATE TABLE Register_ReviewRank (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ReviewID bigint NOT NULL,
    MemberID bigint NOT NULL,
    Score decimal(18,2) NULL,
    RankNum int NULL,
    CreateDate datetime NULL
)
GO
-- 星级评定申报的荣誉：RatingType 1 住宅、2 非住宅、3 等级评定；HonorType 为荣誉表格序号
CREATE TABLE Register_WebResourceActivity_StarRating_Honor (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ResourceID bigint NOT NULL,
    MemberID bigint NOT NULL,
    RatingType int NOT NULL,
    HonorType int NOT NULL,
    HonorName nvarchar(200) NULL,
    HonorLevel nvarchar(100) NULL,
    HonorDate datetime NULL,
    HonorScore decimal(18,2) NULL,
    HonorAwardingCompany nvarchar(200) NULL,
    HonorFile bigint NULL
)
GO
-- 物业服务星级评定申报（住宅），挂在会员活动申报上；File_R_* 为附件组号（System_File.FileID）
CREATE TABLE Register_WebResourceActivity_StarRating_Residential (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WebResourceActivityID bigint NOT NULL,
    MemberID bigint NULL,
    CreateDate datetime NULL,
    CompanyName nvarchar(200) NULL,
    R_YearCapital decimal(18,2) NULL,
    R_TotalProfit decimal(18,2) NULL,
    R_ManageTotalArea decimal(18,2) NULL,
    R_ManageProjectNum decimal(18,2) NULL,
    R_ExcellentProjectNum decimal(18,2) NULL,
    R_ContractRenewalRate decimal(18,2) NULL,
    R_CityProjectHonorNum decimal(18,2) NULL,
    File_R_YearCapital bigint NULL,
    File_R_TotalProfit bigint NULL,
    File_R_ManageTotalArea bigint NULL,
    File_R_ManageProjectNum bigint NULL,
    File_R_ExcellentProjectNum bigint NULL,
    File_R_ContractRenewalRate bigint NULL,
    File_R_CityProjectHonorNum bigint NULL,
    File_R_ScoreReductionProjectAudit bigint NULL,
    File_R_ScoreReductionFalsification bigint NULL,
    File_R_ScoreReductionUnprocessed bigint NULL
)
GO
-- 物业服务星级评定申报（非住宅），挂在会员活动申报上；File_R_* 为附件组号（System_File.FileID）
CREATE TABLE Register_WebResourceActivity_StarRating_NonResidential (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WebResourceActivityID bigint NOT NULL,
    MemberID bigint NULL,
    CreateDate datetime NULL,
    CompanyName nvarchar(200) NULL,
    R_YearCapital decimal(18,2) NULL,
    R_TotalProfit decimal(18,2) NULL,
    R_ManageTotalArea decimal(18,2) NULL,
    R_ManageProjectNum decimal(18,2) NULL,
    R_ExcellentProjectNum decimal(18,2) NULL,
    R_ContractRenewalRate decimal(18,2) NULL,
    R_CityProjectHonorNum decimal(18,2) NULL,
    File_R_YearCapital bigint NULL,
    File_R_TotalProfit bigint NULL,
    File_R_ManageTotalArea bigint NULL,
    File_R_ManageProjectNum bigint NULL,
    File_R_ExcellentProjectNum bigint NULL,
    File_R_ContractRenewalRate bigint NULL,
    File_R_CityProjectHonorNum bigint NULL,
    File_R_ScoreReductionProjectAudit bigint NULL,
    File_R_ScoreReductionFalsification bigint NULL,
    File_R_ScoreReductionUnprocessed bigint NULL
)
GO
-- 物业服务星级评定申报（综合实力），挂在会员活动申报上；File_* 为附件组号（System_File.FileID）
CREATE TABLE Register_WebResourceActivity_StarRating_Comprehensive (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WebResourceActivityID bigint NOT NULL,
    MemberID bigint NULL,
    CreateDate datetime NULL,
    CompanyName nvarchar(200) NULL,
    HasBuiltParty int NULL,
    IsSoundCorporateSystem int NULL,
    IntermediateProfessionalNum int NULL,
    IsEqIntermediateProfessional int NULL,
    CollegeDegreeOrAboveProjectLeaderRate decimal(18,2) NULL,
    VocationalTrainingParticipationRate decimal(18,2) NULL,
    HzProjectManagerCertificateRate decimal(18,2) NULL,
    IsNationalIndustryCompetition int NULL,
    IsProvinceIndustryCompetition int NULL,
    IsCityIndustryCompetition int NULL,
    IsCityAdvancedPartyBuilding int NULL,
    IsAreaAdvancedPartyBuilding int NULL,
    CreditRatingTitleLevel nvarchar(50) NULL,
    NationalIndustryHonorNum int NULL,
    ProvinceIndustryHonorNum int NULL,
    CityIndustryHonorNum int NULL,
    AreaIndustryHonorNum int NULL,
    TaxCreditRating nvarchar(50) NULL,
    IsServiceManagementSystem int NULL,
    IsSatisfactionSurveySystem int NULL,
    IsPublicBenefitActivities int NULL,
    TotalTaxPayment decimal(18,2) NULL,
    IsJoiningTheAssociationOverAYear int NULL,
    ParticipateInIndustryActivitiesNum int NULL,
    File_HasBuiltParty bigint NULL,
    File_IsSoundCorporateSystem bigint NULL,
    File_IntermediateProfessionalNum bigint NULL,
    File_IsEqIntermediateProfessional bigint NULL,
    File_CollegeDegreeOrAboveProjectLeaderRate bigint NULL,
    File_VocationalTrainingParticipationRate bigint NULL,
    File_HzProjectManagerCertificateRate bigint NULL,
    File_IsNationalIndustryCompetition bigint NULL,
    File_IsProvinceIndustryCompetition bigint NULL,
    File_IsCityIndustryCompetition bigint NULL,
    File_IsCityAdvancedPartyBuilding bigint NULL,
    File_IsAreaAdvancedPartyBuilding bigint NULL,
    File_CreditRatingTitleLevel bigint NULL,
    File_NationalIndustryHonorNum bigint NULL,
    File_ProvinceIndustryHonorNum bigint NULL,
    File_CityIndustryHonorNum bigint NULL,
    File_AreaIndustryHonorNum bigint NULL,
    File_TaxCreditRating bigint NULL,
    File_IsServiceManagementSystem bigint NULL,
    File_IsSatisfactionSurveySystem bigint NULL,
    File_IsPublicBenefitActivities bigint NULL,
    File_TotalTaxPayment bigint NULL,
    File_IsJoiningTheAssociationOverAYear bigint NULL,
    File_ParticipateInIndustryActivitiesNum bigint NULL
)
GO
-- 第三方服务机构备案（会员一条；Status 1 已上报）
CREATE TABLE Register_CompanyThirdParty (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    MemberID bigint NOT NULL,
    WorkCompany nvarchar(200) NULL,
    Province nvarchar(20) NULL,
    City nvarchar(20) NULL,
    RegionContent nvarchar(max) NULL,
    MainAchievements nvarchar(max) NULL,
    ReportingFileID bigint NULL,
    Status int NULL DEFAULT 0,
    CreateDate datetime NULL,
    SubmitDate datetime NULL
)
GO
-- 第三方服务机构的业务备案
CREATE TABLE Register_CompanyThirdPartyBusiness (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ThirdPartyID bigint NOT NULL,
    MemberID bigint NOT NULL,
    WorkCompany nvarchar(200) NULL,
    EvaluateFullName nvarchar(200) NULL,
    EvaluateSatisfaction nvarchar(50) NULL,
    EvaluateDate datetime NULL,
    ReportingFileID bigint NULL,
    Status int NULL DEFAULT 0,
    CreateDate datetime NULL,
    SubmitDate datetime NULL
)
GO
-- 物业服务企业等级评定申报，挂在会员活动申报上；File_* 为附件组号，ReportingFile 为申报表盖章件
CREATE TABLE Register_WebResourceActivity_LevelAssessment (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WebResourceActivityID bigint NOT NULL,
    MemberID bigint NULL,
    CreateDate datetime NULL,
    CompanyName nvarchar(200) NULL,
    Score_Comprehensive decimal(18,2) NULL,
    Score_Business decimal(18,2) NULL,
    ReportingFile bigint NULL,
    AdministrativeSanctionNum nvarchar(100) NULL,
    BuiltPartyProjectLeaderRate nvarchar(100) NULL,
    CityIndustryCompetitionNum nvarchar(100) NULL,
    CityProjectHonorNum nvarchar(100) NULL,
    CollegeDegreeOrAboveProjectLeaderRate nvarchar(100) NULL,
    ContractRenewalRate nvarchar(100) NULL,
    ExcellentProjectNum nvarchar(100) NULL,
    FoundDate nvarchar(100) NULL,
    HasBuiltParty nvarchar(100) NULL,
    IntermediateProfessionalNum nvarchar(100) NULL,
    Is24HourHotline nvarchar(100) NULL,
    IsDualEntryAndCrossAppointment nvarchar(100) NULL,
    IsEnergySavingAndLowCarbon nvarchar(100) NULL,
    IsEqIntermediateProfessional nvarchar(100) NULL,
    IsJoiningTheAssociationOver2Year nvarchar(100) NULL,
    IsOwnerSatisfactionRateAbove85 nvarchar(100) NULL,
    IsParticipateInAssociationBrandBuilding nvarchar(100) NULL,
    IsProvideExpertsAndHireThem nvarchar(100) NULL,
    IsSignSelfDisciplineAgreement nvarchar(100) NULL,
    IsSoundCorporateSystem nvarchar(100) NULL,
    ManageProjectNum nvarchar(100) NULL,
    ManageTotalArea nvarchar(100) NULL,
    NationalIndustryCompetitionNum nvarchar(100) NULL,
    ParticipateInIndustryActivitiesNum nvarchar(100) NULL,
    ParticipateInResearchAndStudyActivitiesNum nvarchar(100) NULL,
    ParticipateInVocationalEducationAndTrainingRate nvarchar(100) NULL,
    PropertyProjectManagementProjectLeaderRate nvarchar(100) NULL,
    ProvinceIndustryCompetitionNum nvarchar(100) NULL,
    TotalProfit nvarchar(100) NULL,
    ViolationOfBiddingRegulationsNum nvarchar(100) NULL,
    YearCapital nvarchar(100) NULL,
    File_AdministrativeSanctionNum bigint NULL,
    File_BuiltPartyProjectLeaderRate bigint NULL,
    File_CityIndustryCompetitionNum bigint NULL,
    File_CityProjectHonorNum bigint NULL,
    File_CollegeDegreeOrAboveProjectLeaderRate bigint NULL,
    File_ContractRenewalRate bigint NULL,
    File_ExcellentProjectNum bigint NULL,
    File_FoundDate bigint NULL,
    File_HasBuiltParty bigint NULL,
    File_IntermediateProfessionalNum bigint NULL,
    File_Is24HourHotline bigint NULL,
    File_IsDualEntryAndCrossAppointment bigint NULL,
    File_IsEnergySavingAndLowCarbon bigint NULL,
    File_IsEqIntermediateProfessional bigint NULL,
    File_IsJoiningTheAssociationOver2Year bigint NULL,
    File_IsOwnerSatisfactionRateAbove85 bigint NULL,
    File_IsParticipateInAssociationBrandBuilding bigint NULL,
    File_IsProvideExpertsAndHireThem bigint NULL,
    File_IsSignSelfDisciplineAgreement bigint NULL,
    File_IsSoundCorporateSystem bigint NULL,
    File_ManageProjectNum bigint NULL,
    File_ManageTotalArea bigint NULL,
    File_NationalIndustryCompetitionNum bigint NULL,
    File_ParticipateInIndustryActivitiesNum bigint NULL,
    File_ParticipateInResearchAndStudyActivitiesNum bigint NULL,
    File_ParticipateInVocationalEducationAndTrainingRate bigint NULL,
    File_PropertyProjectManagementProjectLeaderRate bigint NULL,
    File_ProvinceIndustryCompetitionNum bigint NULL,
    File_TotalProfit bigint NULL,
    File_ViolationOfBiddingRegulationsNum bigint NULL,
    File_YearCapital bigint NULL
)
GO
-- 评审申报的纳税明细：每行一个纳税主体（TaxID 纳税人识别号），各税种金额与合计 TotalTax；RegisterID 为申报主表 ID
CREATE TABLE Register_CompanyBill (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    RegisterID bigint NOT NULL,
    Creator bigint NULL,
    TaxID nvarchar(50) NULL,
    CompanyName nvarchar(200) NULL,
    VAT decimal(18,2) NULL,
    BIT decimal(18,2) NULL,
    BT decimal(18,2) NULL,
    UMCT decimal(18,2) NULL,
    AEF decimal(18,2) NULL,
    LES decimal(18,2) NULL,
    PT decimal(18,2) NULL,
    ULUT decimal(18,2) NULL,
    LVAT decimal(18,2) NULL,
    VVF decimal(18,2) NULL,
    SD decimal(18,2) NULL,
    DT decimal(18,2) NULL,
    CUCF decimal(18,2) NULL,
    TotalTax decimal(18,2) NULL
)
GO
-- 证书类别（门户证书查询的类型下拉）
CREATE TABLE Register_CertificateKind (
    KindId nvarchar(20) NOT NULL PRIMARY KEY,
    KindName nvarchar(100) NOT NULL,
    OrderID int NULL DEFAULT 0
)
GO
-- 证书：持证人的培训、资格证书；PostTitle 为身份证号；VerificationCode 为查看证书时下发的短信验证码
CREATE TABLE Register_Certificate (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CertificateType nvarchar(20) NULL,
    CertificateLevel nvarchar(50) NULL,
    CertificateNumber nvarchar(50) NULL,
    OwnerCertificateNO nvarchar(50) NULL,
    bh nvarchar(50) NULL,
    OwnerName nvarchar(50) NULL,
    PostTitle nvarchar(50) NULL,
    CompanyName nvarchar(200) NULL,
    MobilePhone nvarchar(20) NULL,
    HeadURL nvarchar(500) NULL,
    CertURL nvarchar(500) NULL,
    CertTemplateURL nvarchar(500) NULL,
    CertificateValidBeginDate datetime NULL,
    CertificateValidEndDate datetime NULL,
    CertStatus int NULL DEFAULT 1,
    VerificationCode nvarchar(50) NULL,
    VerificationCodeUpdateTime datetime NULL
)
GO
-- 项目经理档案
CREATE TABLE Register_ProjectManagerArchive (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PropertyManagementCompany nvarchar(200) NULL,
    AreaForDevelopment nvarchar(100) NULL,
    ProjectName nvarchar(200) NULL,
    LocationArea nvarchar(200) NULL,
    BuiltArea nvarchar(50) NULL,
    CommunityName nvarchar(50) NULL,
    ProjectManagerName nvarchar(50) NULL,
    GenderType nvarchar(10) NULL,
    BirthDate datetime NULL,
    EducationType nvarchar(50) NULL,
    PoliticalType nvarchar(50) NULL,
    TitleOrSkillLevel nvarchar(100) NULL,
    HoldCertificate nvarchar(100) NULL,
    CardId nvarchar(50) NULL,
    PhoneNumber nvarchar(20) NULL
)
GO
-- 执业名录：执业人员；PostTitle 为身份证号，PhotoURL 为照片地址，Status 1 为公开
CREATE TABLE Register_MemberPracticing (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(50) NULL,
    EmployeeID nvarchar(50) NULL,
    PostTitle nvarchar(50) NULL,
    CompanyName nvarchar(200) NULL,
    note nvarchar(200) NULL,
    PhotoURL nvarchar(500) NULL,
    Status int NULL DEFAULT 1
)
GO
-- 执业人员的信息：InfoType 1 证书，2 培训，3 竞赛，4 荣誉，5 不良记录
CREATE TABLE Register_MemberPracticingInfo (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PractID bigint NOT NULL,
    InfoType int NOT NULL,
    InfoDate datetime NULL,
    InfoName nvarchar(200) NULL,
    InfoCompanyName nvarchar(200) NULL,
    InfoRemark nvarchar(1000) NULL,
    InfoFileID bigint NULL
)
GO
-- 公众补充的执业信息，Status 0 待审核
CREATE TABLE Register_MemberPracticingInfoTemp (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PractID bigint NOT NULL,
    InfoType int NULL,
    InfoDate datetime NULL,
    InfoName nvarchar(200) NULL,
    InfoCompanyName nvarchar(200) NULL,
    InfoRemark nvarchar(1000) NULL,
    InfoMobile nvarchar(20) NULL,
    InfoFileID bigint NULL,
    Status int NULL DEFAULT 0,
    CreateDate datetime NULL
)
GO
-- 星级评定年度
CREATE TABLE Register_MemberLevelTitle (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Title nvarchar(200) NOT NULL,
    OrderID int NULL DEFAULT 0
)
GO
-- 星级评定结果（公示）：MemberLevel 为等级名称，URL 为单位图片，Status 1 公示
CREATE TABLE Register_MemberLevel (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TitleID bigint NULL,
    MemberID bigint NULL,
    CompanyName nvarchar(200) NULL,
    MemberLevel nvarchar(50) NULL,
    EvaluateDate datetime NULL,
    CertificateNo nvarchar(50) NULL,
    URL nvarchar(500) NULL,
    CompanyInfo nvarchar(2000) NULL,
    Status int NULL DEFAULT 1
)
GO
-- 网上投票：VoteMark 投票人标识 0 页面传入 1 IP 2 Cookie；MaxCount 每人最多支持的选项数
CREATE TABLE Vote_Info (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Title nvarchar(200) NULL,
    Content nvarchar(max) NULL,
    EndContent nvarchar(max) NULL,
    BackGroundColor nvarchar(500) NULL,
    FirstURL nvarchar(500) NULL,
    SecondURL nvarchar(500) NULL,
    ThirdURL nvarchar(500) NULL,
    VoteMark int NULL DEFAULT 0,
    MaxCount int NULL DEFAULT 1,
    BeginDate datetime NULL,
    EndDate datetime NULL,
    IsStatus int NULL DEFAULT 1
)
GO
CREATE TABLE Vote_Item (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    VoteID bigint NOT NULL,
    ItemName nvarchar(200) NULL,
    FileURL nvarchar(500) NULL,
    PageURL nvarchar(500) NULL,
    SelectContent nvarchar(1000) NULL,
    PopCount int NULL DEFAULT 0,
    OrderID int NULL DEFAULT 0
)
GO
CREATE TABLE Vote_Record (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    VoteID bigint NOT NULL,
    ItemID bigint NOT NULL,
    FigerID nvarchar(100) NULL,
    CreateDate datetime NULL
)
GO
-- 公文：FileID 附件组，FileNum 附件数
CREATE TABLE Administration_Document (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Title nvarchar(200) NULL,
    FileID bigint NULL,
    FileNum int NULL DEFAULT 0
)
GO
-- 工资导入记录：每次转入工资表一行；同部门同发放月重新导入时，旧记录 IsDel=1
CREATE TABLE HR_SalaryImportLogForSy(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    DepartmentID bigint,
    UserID bigint,
    PayMonth nvarchar(20),
    UserCount int,
    FileID bigint,
    ImportDate datetime,
    IsDel int DEFAULT(0)
)
GO
-- 福利基数项目（社保、公积金等的缴费基数）；每个项目在 HR_SalaryTotalWelfare 中有一列，名为 WellName
CREATE TABLE HR_SalaryWell(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    WellName nvarchar(200),
    OrderID int DEFAULT(0),
    Status int DEFAULT(1),             -- 1 启用 0 停用
    Remark nvarchar(500)
)
GO
-- 员工的各项基数
CREATE TABLE HR_SalaryUserWell(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    WellID bigint,
    Money money DEFAULT(0)
)
GO
-- 基数调整日志（OldMoney 为空的是首次设定）；撤销只能撤最后一条
CREATE TABLE HR_SalaryUserWellLog(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    WellID bigint,
    OldMoney money,
    NewMoney money,
    CreateUserID bigint,
    CreateTime datetime DEFAULT(GetDate()),
    StartDate datetime,                -- 生效日期
    UpdateUserID bigint,
    UpdateTime datetime,
    Remark nvarchar(500),
    TaskID bigint                      -- 由流程调整时的任务号
)
GO
-- 员工基数汇总：每人一行，每个基数项目一列（列随 HR_SalaryWell 增加、改名、删除）
CREATE TABLE HR_SalaryTotalWelfare(
    UserID bigint PRIMARY KEY
)
GO
-- 操作员可维护的基数项目
CREATE TABLE HR_SalaryUserWellRight(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    WellID bigint
)
GO

-- ===== HR: salary fill-ins through BPM forms =====
-- BPM 表单主表（流程库中，与业务库同实例）：报审人、报审部门、发放年月；明细由 GUID 关联
CREATE TABLE BPM_薪酬月度填报表(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID bigint,
    GUID nvarchar(50),
    报审人Account nvarchar(100),
    报审部门ID bigint,
    发放年月 nvarchar(20),
    说明 nvarchar(1000)
)
GO
CREATE TABLE BPM_绩效月度填报表(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID bigint,
    GUID nvarchar(50),
    报审人Account nvarchar(100),
    报审部门ID bigint,
    发放年月 nvarchar(20),
    说明 nvarchar(1000)
)
GO
CREATE TABLE BPM_SalaryPartnershipIncome(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID bigint,
    GUID nvarchar(50),
    报审人Account nvarchar(100),
    报审部门ID bigint,
    收益年月 nvarchar(20),
    说明 nvarchar(1000)
)
GO
-- 薪酬批量调整明细（BPM 表单明细）：按证件号码与姓名找员工，按基数项目名称调整员工基数
CREATE TABLE BPM_薪酬批量调整_明细表(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID bigint,
    GUID nvarchar(50),
    UserName nvarchar(50),
    PostTitle nvarchar(50),
    WellName nvarchar(200),
    NewMoney money,
    StartDate datetime,
    Remark nvarchar(500)
)
GO
-- 薪酬月度填报项（如扣费项目）；IsDel 1 停用
CREATE TABLE HR_SalaryMonthFillSet(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    FillSetName nvarchar(100),
    OrderID int DEFAULT(0),
    IsDel int DEFAULT(0),
    Remark nvarchar(500),
    CreateUserID bigint,
    CreateDate datetime
)
GO
-- 薪酬月度填报明细：暂存（按 GUID 导入）与正式（流程保存后）
CREATE TABLE HR_SalaryMonthFillTemp(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID nvarchar(50),
    GUID nvarchar(50),
    SalaryMonth nvarchar(20),
    PayMonth nvarchar(20),
    UserName nvarchar(50),
    Departmentname nvarchar(200),
    PostTitle nvarchar(50),
    FillSetName nvarchar(100),
    Money money,
    Remark nvarchar(1000),
    CreateUserID bigint,
    CreateDate datetime
)
GO
CREATE TABLE HR_SalaryMonthFill(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID nvarchar(50),
    GUID nvarchar(50),
    SalaryMonth nvarchar(20),
    PayMonth nvarchar(20),
    UserID bigint,
    UserName nvarchar(50),
    Departmentname nvarchar(200),
    PostTitle nvarchar(50),
    CertificateName nvarchar(50),
    FillSetID bigint,
    Money money,
    Remark nvarchar(1000),
    CreateUserID bigint,
    CreateDate datetime
)
GO
-- 月度绩效填报：分数与奖励
CREATE TABLE HR_SalaryMonthAssessFillTemp(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID nvarchar(50),
    GUID nvarchar(50),
    SalaryMonth nvarchar(20),
    UserName nvarchar(50),
    PostTitle nvarchar(50),
    Score decimal(18,2),
    Reward money,
    Remark nvarchar(1000)
)
GO
CREATE TABLE HR_SalaryMonthAssessFill(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID nvarchar(50),
    GUID nvarchar(50),
    SalaryMonth nvarchar(20),
    UserID bigint,
    UserName nvarchar(50),
    PostTitle nvarchar(50),
    Score decimal(18,2),
    Reward money,
    Remark nvarchar(1000),
    CreateUserID bigint,
    CreateDate datetime
)
GO
-- 合伙人收益项目（树：ParentID 0 为顶级，AncestorID 为 |0|…|上级ID| ）
CREATE TABLE HR_SalaryPartnershipIncomeSet(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    IncomeSetName nvarchar(100),
    ParentID bigint DEFAULT(0),
    AncestorID nvarchar(500),
    FileID bigint,
    OrderID int DEFAULT(0),
    IsDel int DEFAULT(0),
    Remark nvarchar(500),
    CreateUserID bigint,
    CreateDate datetime
)
GO
CREATE TABLE HR_SalaryPartnershipIncomeTemp(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID nvarchar(50),
    GUID nvarchar(50),
    UserName nvarchar(50),
    PostTitle nvarchar(50),
    IncomeSetName nvarchar(100),
    Money money,
    Remark nvarchar(1000)
)
GO
CREATE TABLE HR_SalaryPartnershipIncome(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    TaskID nvarchar(50),
    GUID nvarchar(50),
    UserID bigint,
    UserName nvarchar(50),
    PostTitle nvarchar(50),
    IncomeSetID bigint,
    Money money,
    Remark nvarchar(1000),
    CreateUserID bigint,
    CreateDate datetime
)
GO
-- 补贴项目与员工补贴（StartMonth～EndMonth 期间每月发放 Money）
CREATE TABLE HR_SalarySubsidySet(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    SubsidyName nvarchar(100),
    OrderID int DEFAULT(0),
    IsDel int DEFAULT(0),
    Remark nvarchar(500),
    CreateUserID bigint,
    CreateDate datetime,
    UpdateUserID bigint,
    UpdateDate datetime
)
GO
CREATE TABLE HR_SalarySubsidyDetail(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    SubsidyID bigint,
    UserID bigint,
    Money money,
    StartMonth nvarchar(20),
    EndMonth nvarchar(20),
    Remark nvarchar(500),
    CreateUserID bigint,
    CreateDate datetime,
    UpdateUserID bigint,
    UpdateDate datetime
)
GO

-- ===== HR: social-insurance and housing-fund places =====
-- 法人单位
CREATE TABLE BCRM_Legal_Unit(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    Name nvarchar(200),
    OrderID int DEFAULT(0)
)
GO
-- 社保险种（State 1 启用）
CREATE TABLE HR_InsuranceSet(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    InsuranceName nvarchar(100),
    OrderID int DEFAULT(0),
    Remark nvarchar(500),
    State int DEFAULT(1),
    CreateUserID bigint,
    CreateDate datetime,
    UpdateUserID bigint,
    UpdateDate datetime
)
GO
-- 社保缴纳地（法人单位，PlaceID = BCRM_Legal_Unit.ID）各险种的单位、个人比例（%）
CREATE TABLE HR_InsuranceDetail(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PlaceID bigint,
    InsuranceID bigint,
    CompanyProportion decimal(18,4),
    PersonalProportion decimal(18,4),
    CreateUserID bigint,
    CreateDate datetime,
    UpdateUserID bigint,
    UpdateDate datetime
)
GO
-- 法人单位的社保缴费基数上下限
CREATE TABLE HR_LegalUnit_UpperLowerLimit(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CompanyID bigint,
    LowerLimit decimal(18,2),
    UpperLimit decimal(18,2),
    CreateUserId bigint,
    CreateTime datetime,
    UpdateUserId bigint,
    UpdateTime datetime
)
GO
-- 社保缴纳地代码
CREATE TABLE HR_InsurancePlace(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PlaceCode nvarchar(50),
    PlaceName nvarchar(200)
)
GO
-- 公积金缴纳地（PlaceCode = BCRM_Legal_Unit.ID）：基数上下限与单位、个人比例（%），State 1 启用
CREATE TABLE HR_FundPlace(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    PlaceCode nvarchar(50),
    PlaceName nvarchar(200),
    UpperLimit decimal(18,2),
    LowerLimit decimal(18,2),
    CompanyProportion decimal(18,4),
    PersonalProportion decimal(18,4),
    State int DEFAULT(1),
    OrderID int DEFAULT(0),
    CreateUserID bigint,
    CreateDate datetime,
    UpdateUserID bigint,
    UpdateDate datetime
)
GO
-- 法人单位的社保缴纳地（AreaType = HR_InsurancePlace.PlaceCode）与公积金缴纳地（fundPlace = HR_FundPlace.PlaceCode）
CREATE TABLE HR_CompanyAreaType(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    CompanyID bigint,
    AreaType nvarchar(50),
    fundPlace nvarchar(50),
    CreateUserID bigint,
    CreateTime datetime,
    UpdateUserId bigint,
    UpdateTime datetime
)
GO
