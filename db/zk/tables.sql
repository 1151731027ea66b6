-- The ZKTeco attendance software's database (a separate database; its connection string is kept encrypted
-- in System_ParamValue 10401551/2): the tables the sync in HumanResourceLib.Assess.WorkCheck.App reads and writes.
-- Flag 0 = not yet taken over by the other side.
CREATE TABLE HR_WorkCheckArea(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AreaID nvarchar(50),
    AreaName nvarchar(100),
    FatherAreaID nvarchar(50),
    Status int,
    OperationTime datetime,
    Flag int DEFAULT(0)
)
GO
CREATE TABLE System_Department(
    DepartmentID nvarchar(50) PRIMARY KEY,
    DepartmentName nvarchar(100),
    FatherDepartmentID nvarchar(50),
    Status int,
    OperationTime datetime,
    Flag int DEFAULT(0)
)
GO
CREATE TABLE HR_WorkCheckInstallation(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    SN nvarchar(100),
    AppName nvarchar(100),
    AreaID nvarchar(50),
    Status int,
    OperationTime datetime,
    Flag int DEFAULT(0),
    fw_version nvarchar(50),
    fwFlag int DEFAULT(1)
)
GO
CREATE TABLE System_Users(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    UserCode nvarchar(50),
    UserName nvarchar(50),
    DepartmentID nvarchar(50),
    UserStatus nvarchar(10),
    OperationTime datetime,
    Flag int DEFAULT(0),
    FingerCounts int DEFAULT(0),
    FaceCounts int DEFAULT(0),
    TmFlag int DEFAULT(1)
)
GO
CREATE TABLE HR_WorkCheckUserArea(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    AreaID nvarchar(50),
    Status int,
    OperationTime datetime,
    Flag int DEFAULT(0),
    Remark nvarchar(500)
)
GO
-- 打卡记录（SN 为考勤机序列号）
CREATE TABLE HR_WorkCheckRecord(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserCode nvarchar(50),
    UserID bigint,
    CheckTime datetime,
    IP nvarchar(50),
    SN nvarchar(100),
    Flag int DEFAULT(0),
    ProcessingTime datetime
)
GO
-- 待删除指纹的员工
CREATE TABLE DEL_USERFP(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID nvarchar(50),
    FPStatus int,
    OperationTime datetime,
    Flag int DEFAULT(0)
)
GO
