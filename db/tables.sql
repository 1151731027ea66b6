-- Tables and views the code reads and writes (T-SQL). GO separates batches.

-- ===== System (shared) =====
CREATE TABLE System_Users(
    UserID bigint IDENTITY(1,1) PRIMARY KEY,
    UserName nvarchar(50),
    certificateName nvarchar(50),      -- 工号
    RecordCode nvarchar(50),
    DepartmentID bigint,
    Post nvarchar(20),
    Business nvarchar(20),
    SalaryLevel nvarchar(20),
    PostTitle nvarchar(50),            -- 证件号码
    UserStatus nvarchar(10) DEFAULT('1'),
    userType nvarchar(20),
    isDifficulty int DEFAULT(1),
    IsSalary int DEFAULT(1),
    OrderID int DEFAULT(0),
    workDate datetime,
    OwnerGroupID nvarchar(100),
    FingerCounts int DEFAULT(0),
    FaceCounts int DEFAULT(0),
    LastGetDate datetime
)
GO
CREATE TABLE System_Department(
    DepartmentID bigint IDENTITY(1,1) PRIMARY KEY,
    DepartmentName nvarchar(100),
    ParentID bigint DEFAULT(0),
    AncestorName nvarchar(500),
    OrderStr nvarchar(100),
    deptAbbreviation nvarchar(20)
)
GO
CREATE TABLE System_ParamValue(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ParamTypeID bigint NOT NULL,
    ParamValueID bigint NOT NULL,
    ParamValue nvarchar(4000),
    ParamValueName nvarchar(200),
    OrderId int DEFAULT(0)
)
GO
-- 用户可管辖的部门
CREATE TABLE System_UserDepartmentRight(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint NOT NULL,
    DepartmentID bigint NOT NULL
)
GO
CREATE TABLE System_OperationLog(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    Content nvarchar(max),
    BusinessCode nvarchar(50),
    KeyName nvarchar(50),
    KeyValue bigint,
    IP nvarchar(50),
    CreateTime datetime DEFAULT(getdate())
)
GO
CREATE TABLE System_Log(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    LogType nvarchar(20),
    Message nvarchar(max),
    Detail nvarchar(max),
    UserID bigint,
    CreateTime datetime DEFAULT(getdate())
)
GO
CREATE TABLE System_File(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    FileID bigint DEFAULT(0),
    FileName nvarchar(200),
    FilePath nvarchar(500),
    CreateUserID bigint,
    CreateTime datetime DEFAULT(getdate())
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
    CreateTime datetime DEFAULT(getdate())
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
