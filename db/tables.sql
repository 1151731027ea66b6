-- 系统参数、文件与门户资讯（栏目、信息）
-- System_ParamValue: ParamTypeID 参数类型，ParamValueID 参数号，ParamValue 值，ParamValueName 名称
CREATE TABLE System_ParamValue (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ParamTypeID bigint NOT NULL,
    ParamValueID varchar(50) NOT NULL,
    ParamValue nvarchar(500) NULL,
    ParamValueName nvarchar(200) NULL,
    ParamFlag int NULL DEFAULT (0),
    Status int NULL DEFAULT (1),
    OrderId int NULL DEFAULT (0),
    CreateTime datetime NULL DEFAULT (getdate())
)
GO
-- System_File: 上传的文件；FileID 为一组文件（一条信息的附件）的编号
CREATE TABLE System_File (
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    FileID bigint NOT NULL DEFAULT (0),
    FileName nvarchar(200) NULL,
    URL nvarchar(500) NULL,
    FilePath nvarchar(1000) NULL,
    FileType varchar(50) NULL,
    FileSize bigint NULL DEFAULT (0),
    KindID bigint NULL,
    ResourceID bigint NULL,
    CreateUserID bigint NULL DEFAULT (0),
    [datetime] datetime NULL DEFAULT (getdate()),
    CreateDate datetime NULL DEFAULT (getdate()),
    CreateTime datetime NULL DEFAULT (getdate())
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
    TypeID int NULL,
    Title nvarchar(300) NOT NULL,
    TitleStyle nvarchar(50) NULL,
    Summary nvarchar(1000) NULL,
    Content ntext NULL,
    Author nvarchar(100) NULL,
    Source nvarchar(200) NULL,
    PublicDate datetime NULL DEFAULT (getdate()),
    StartDate datetime NULL DEFAULT (getdate()),
    EndDate datetime NULL,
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
    Flag int NULL DEFAULT (1),
    CreateDate datetime NULL DEFAULT (getdate())
)
GO
