-- 薪酬月度填报（@TaskID、@GUID 的暂存行）转入正式表：按证件号码与姓名找员工、按名称找启用的填报项；
-- 同一流程同一员工同一填报项已有的先删去；返回找不到员工或填报项的暂存行（Reason 为原因），处理过的暂存行删去
CREATE PROCEDURE HR_SalaryMonthFillResult_Save
    @UserID bigint,
    @TaskID varchar(50),
    @GUID varchar(50)
AS
BEGIN
    DECLARE @Rows TABLE(TempID bigint, UserID bigint, FillSetID bigint, SalaryMonth nvarchar(20), PayMonth nvarchar(20), UserName nvarchar(50),
        Departmentname nvarchar(200), PostTitle nvarchar(50), CertificateName nvarchar(50), FillSetName nvarchar(100), Money money, Remark nvarchar(1000))
    INSERT INTO @Rows(TempID, UserID, FillSetID, SalaryMonth, PayMonth, UserName, Departmentname, PostTitle, CertificateName, FillSetName, Money, Remark)
    SELECT T.ID, U.UserID, S.ID, T.SalaryMonth, T.PayMonth, T.UserName, T.Departmentname, T.PostTitle, U.certificateName, T.FillSetName, T.Money, T.Remark
    FROM HR_SalaryMonthFillTemp T
    LEFT JOIN System_Users U ON U.PostTitle = T.PostTitle AND U.UserName = T.UserName
    LEFT JOIN HR_SalaryMonthFillSet S ON S.FillSetName = T.FillSetName AND IsNull(S.IsDel, 0) = 0
    WHERE T.GUID = @GUID

    DELETE FROM HR_SalaryMonthFill WHERE TaskID = @TaskID
      AND EXISTS(SELECT 1 FROM @Rows R WHERE R.UserID = HR_SalaryMonthFill.UserID AND R.FillSetID = HR_SalaryMonthFill.FillSetID)
    INSERT INTO HR_SalaryMonthFill(TaskID, GUID, SalaryMonth, PayMonth, UserID, UserName, Departmentname, PostTitle, CertificateName, FillSetID, Money, Remark, CreateUserID, CreateDate)
    SELECT @TaskID, @GUID, SalaryMonth, PayMonth, UserID, UserName, Departmentname, PostTitle, CertificateName, FillSetID, Money, Remark, @UserID, GetDate()
    FROM @Rows WHERE UserID IS NOT NULL AND FillSetID IS NOT NULL

    DELETE FROM HR_SalaryMonthFillTemp WHERE ID IN (SELECT TempID FROM @Rows)
    SELECT TempID, UserName, PostTitle, FillSetName, Money,
        CASE WHEN UserID IS NULL THEN '证件号码和姓名不匹配' ELSE '填报项不存在或已停用' END AS Reason
    FROM @Rows WHERE UserID IS NULL OR FillSetID IS NULL
END
GO
