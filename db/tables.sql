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
    WorkClassID bigint,                -- 默认班制
    FingerCounts int DEFAULT(0),
    FaceCounts int DEFAULT(0),
    LastGetDate datetime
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
    deptAbbreviation nvarchar(20)
)
GO
CREATE TABLE System_ParamValue(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    ParamTypeID bigint NOT NULL,
    ParamValueID bigint NOT NULL,
    ParamValue nvarchar(4000),
    ParamValueName nvarchar(200),
    OrderId int DEFAULT(0),
    CreateTime datetime DEFAULT(getdate())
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
    Summary nvarchar(max),
    OperatorDate datetime DEFAULT(getdate()),
    IP nvarchar(50),
    TypeID nvarchar(50),
    KeyName nvarchar(50),
    KeyValue bigint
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
    SalaryID bigint IDENTITY(1,1) PRIMARY KEY,
    SalaryName nvarchar(50),
    OrderID int DEFAULT(0)
)
GO
-- 工资计算临时表：工资项与考勤种类各占一列（由 HR_Salary_CreateSalaryTemp 补列）
CREATE TABLE HR_SalaryTotalTemp(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    SalaryMonth datetime
)
GO
CREATE TABLE HR_SalaryTotalTempForSY(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    UserID bigint,
    SalaryMonth datetime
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
    FinishAt datetime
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
-- 排班月度报审（AuditStatus 0 未报审 1 未通过 5 待审核 6 已通过）
CREATE TABLE HR_WorkClassAudit(
    ID bigint IDENTITY(1,1) PRIMARY KEY,
    AuditMonth datetime,
    AuditDepartmentID bigint,
    AuditStatus int DEFAULT(0),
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
