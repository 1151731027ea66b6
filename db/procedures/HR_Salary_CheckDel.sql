-- 删除前检查工资项（@SalaryID）、考勤种类（@WorkCheckID，HR_WorkCheckType.ID，逗号分隔）或福利（@WellID）是否已被使用：
-- 每个使用处一行（Summary 说明），没有行即可删除
-- （公式按 SalaryID 引用工资项，如 Y01-[事假]*100）
CREATE PROCEDURE HR_Salary_CheckDel
    @SalaryID varchar(2000) = '',
    @WorkCheckID varchar(2000) = '',
    @WellID varchar(2000) = '',
    @UserID varchar(50) = ''
AS
BEGIN
    DECLARE @Used TABLE(ID varchar(50), Summary nvarchar(500))
    IF IsNull(@WorkCheckID, '') <> ''
    BEGIN
        INSERT INTO @Used(ID, Summary)
        SELECT CONVERT(varchar(50), T.ID), '考勤种类【' + T.WorkCheckName + '】已有' + CONVERT(varchar(20), Count(*)) + '条考勤记录'
        FROM HR_WorkCheck A INNER JOIN HR_WorkCheckType T ON A.WorkCheckType = T.ID
        WHERE T.ID IN (SELECT F1 FROM f_splitstr(@WorkCheckID, ','))
        GROUP BY T.ID, T.WorkCheckName
        INSERT INTO @Used(ID, Summary)
        SELECT CONVERT(varchar(50), T.ID), '考勤种类【' + T.WorkCheckName + '】被班次【' + W.ClassName + '】使用'
        FROM HR_WorkClass W INNER JOIN HR_WorkCheckType T ON W.WorkCheckID = T.ID
        WHERE T.ID IN (SELECT F1 FROM f_splitstr(@WorkCheckID, ','))
    END
    IF IsNull(@SalaryID, '') <> ''
    BEGIN
        INSERT INTO @Used(ID, Summary)
        SELECT S.SalaryID, '工资项【' + S.SalaryName + '】在账套【' + A.AccountName + '】中'
        FROM HR_SalarySet S INNER JOIN HR_SalaryAccountSet A ON CHARINDEX('|' + S.SalaryID + '|', A.SalaryItems) > 0
        WHERE S.SalaryID IN (SELECT F1 FROM f_splitstr(@SalaryID, ','))
        INSERT INTO @Used(ID, Summary)
        SELECT S.SalaryID, '工资项【' + S.SalaryName + '】被工资项【' + B.SalaryName + '】的公式引用'
        FROM HR_SalarySet S INNER JOIN HR_SalarySet B ON B.SalaryID <> S.SalaryID AND ' ' + IsNull(B.Expressions, '') + ' ' LIKE '%[^0-9A-Za-z_]' + S.SalaryID + '[^0-9A-Za-z_]%'
        WHERE S.SalaryID IN (SELECT F1 FROM f_splitstr(@SalaryID, ','))
    END
    IF IsNull(@WellID, '') <> ''
        INSERT INTO @Used(ID, Summary)
        SELECT CONVERT(varchar(50), W.ID), '福利标准已设置' FROM HR_Welfare W
        WHERE CONVERT(varchar(50), W.ID) IN (SELECT F1 FROM f_splitstr(@WellID, ','))
    SELECT ID, Summary FROM @Used
END
GO
