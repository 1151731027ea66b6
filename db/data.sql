-- Rows the jobs need: parameters, a department, an administrator.
SET IDENTITY_INSERT System_Department ON
GO
INSERT INTO System_Department(DepartmentID,DepartmentName,ParentID,FatherDepartmentID,Layer,AncestorID,AncestorName,OrderStr,deptAbbreviation) VALUES(1,N'总部',0,0,1,'1',N'总部','001','ZB')
INSERT INTO System_Department(DepartmentID,DepartmentName,ParentID,FatherDepartmentID,Layer,AncestorID,AncestorName,OrderStr,deptAbbreviation) VALUES(2,N'客服部',1,1,2,'1,2',N'总部/客服部','001002','KF')
GO
INSERT INTO System_Users(UserName,certificateName,DepartmentID,Post,Business,UserStatus) VALUES(N'管理员','admin',1,'1','1','1')
GO
INSERT INTO System_UserDepartmentRight(UserID,DepartmentID) VALUES(1,1)
INSERT INTO System_UserDepartmentRight(UserID,DepartmentID) VALUES(1,2)
GO
-- 奖惩类别（10405001）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10405001,1,'1',N'奖励')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10405001,2,'2',N'惩罚')
GO
-- 考核周期（10405005）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10405005,1,'1',N'月度')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10405005,2,'2',N'年度')
GO
-- BPM 数据库名（100801/2）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(100801,2,'BPM',N'BPM数据库')
GO
-- 岗位（30）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName,OrderId) VALUES(30,3,'3',N'客服',1)
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName,OrderId) VALUES(30,4,'4',N'文员',2)
GO
-- 日历日类型（10401502）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10401502,1,'1',N'工作日')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10401502,2,'2',N'休息日')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10401502,3,'3',N'节假日')
GO
-- 考勤月结（2024 年各月按自然月）
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202401,'2024-01-01','2024-01-31')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202402,'2024-02-01','2024-02-29')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202403,'2024-03-01','2024-03-31')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202404,'2024-04-01','2024-04-30')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202405,'2024-05-01','2024-05-31')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202406,'2024-06-01','2024-06-30')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202407,'2024-07-01','2024-07-31')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202408,'2024-08-01','2024-08-31')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202409,'2024-09-01','2024-09-30')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202410,'2024-10-01','2024-10-31')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202411,'2024-11-01','2024-11-30')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202412,'2024-12-01','2024-12-31')
GO
-- 中控考勤同步（10401551：1 是否同步，2 中控库连接串（加密），3 同步运行锁）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10401551,1,'0',N'中控考勤同步')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10401551,2,'',N'中控库连接串')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10401551,3,'0',N'同步运行中')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10401552,1,'0',N'每次同步都统计考勤')
GO
