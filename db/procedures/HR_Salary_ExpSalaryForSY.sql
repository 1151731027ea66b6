-- 导入工资匹配员工：操作员 @UserID 暂存的每行按姓名（有证件号码时加证件号码）找员工，
-- UserState 1 不存在 2 正常 3 重名（同名多人，UserID 留空待选） 4 导入数据重复（同一人导入多行）；返回各行
CREATE PROCEDURE HR_Salary_ExpSalaryForSY
    @PayMonth varchar(20) = '',
    @DepartmentID varchar(50) = '',
    @UserID varchar(2000)
AS
BEGIN
    UPDATE HR_SalaryTotalTempForSY
    SET UserID = NULL,
        DepartmentID = CASE WHEN IsNull(@DepartmentID, '') = '' THEN DepartmentID ELSE @DepartmentID END,
        SalaryMonth = CASE WHEN IsNull(@PayMonth, '') = '' THEN SalaryMonth ELSE CONVERT(datetime, @PayMonth + '01') END,
        UserState = (SELECT CASE Count(*) WHEN 0 THEN 1 WHEN 1 THEN 2 ELSE 3 END FROM System_Users U
                     WHERE U.UserName = HR_SalaryTotalTempForSY.UserName
                       AND (IsNull(HR_SalaryTotalTempForSY.PostTitle, '') = '' OR U.PostTitle = HR_SalaryTotalTempForSY.PostTitle))
    WHERE CreateUserID = @UserID
    UPDATE HR_SalaryTotalTempForSY
    SET UserID = (SELECT Max(U.UserID) FROM System_Users U WHERE U.UserName = HR_SalaryTotalTempForSY.UserName
                    AND (IsNull(HR_SalaryTotalTempForSY.PostTitle, '') = '' OR U.PostTitle = HR_SalaryTotalTempForSY.PostTitle))
    WHERE CreateUserID = @UserID AND UserState = 2
    UPDATE HR_SalaryTotalTempForSY SET UserState = 4
    WHERE CreateUserID = @UserID AND UserID IS NOT NULL
      AND EXISTS(SELECT 1 FROM HR_SalaryTotalTempForSY B WHERE B.CreateUserID = @UserID AND B.UserID = HR_SalaryTotalTempForSY.UserID AND B.ID <> HR_SalaryTotalTempForSY.ID)
    SELECT A.*, CASE WHEN A.UserState = 1 THEN '不存在' WHEN A.UserState = 2 THEN '正常' WHEN A.UserState = 3 THEN '重名'
        WHEN A.UserState = 4 THEN '导入数据重复' END AS UserStateName
    FROM HR_SalaryTotalTempForSY A WHERE A.CreateUserID = @UserID ORDER BY A.ID
END
GO
