-- Rows the jobs need: parameters, a department, an administrator.
SET IDENTITY_INSERT System_Department ON
GO
INSERT INTO System_Department(DepartmentID,DepartmentName,ParentID,AncestorName,OrderStr,deptAbbreviation) VALUES(1,N'总部',0,N'总部','001','ZB')
GO
INSERT INTO System_Users(UserName,certificateName,DepartmentID,Post,Business,UserStatus) VALUES(N'管理员','admin',1,'1','1','1')
GO
INSERT INTO System_UserDepartmentRight(UserID,DepartmentID) VALUES(1,1)
GO
-- 奖惩类别（10405001）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10405001,1,'1',N'奖励')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10405001,2,'2',N'惩罚')
GO
-- 考核周期（10405005）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10405005,1,'1',N'月度')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10405005,2,'2',N'年度')
GO
