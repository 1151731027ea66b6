-- 合伙人收益填报（@TaskID、@GUID 的暂存行）转入正式表：按证件号码与姓名找员工、按名称找启用的收益项目；
-- 同一流程同一员工同一项目已有的先删去；返回找不到员工或项目的暂存行（Reason 为原因），处理过的暂存行删去
CREATE PROCEDURE HR_SalaryPartnershipIncomeResult_Save
    @UserID bigint,
    @TaskID varchar(50),
    @GUID varchar(50)
AS
BEGIN
    DECLARE @Rows TABLE(TempID bigint, UserID bigint, IncomeSetID bigint, UserName nvarchar(50), PostTitle nvarchar(50), IncomeSetName nvarchar(100), Money money, Remark nvarchar(1000))
    INSERT INTO @Rows(TempID, UserID, IncomeSetID, UserName, PostTitle, IncomeSetName, Money, Remark)
    SELECT T.ID, U.UserID, S.ID, T.UserName, T.PostTitle, T.IncomeSetName, T.Money, T.Remark
    FROM HR_SalaryPartnershipIncomeTemp T
    LEFT JOIN System_Users U ON U.PostTitle = T.PostTitle AND U.UserName = T.UserName
    LEFT JOIN HR_SalaryPartnershipIncomeSet S ON S.IncomeSetName = T.IncomeSetName AND IsNull(S.IsDel, 0) = 0
    WHERE T.GUID = @GUID

    DELETE FROM HR_SalaryPartnershipIncome WHERE TaskID = @TaskID
      AND EXISTS(SELECT 1 FROM @Rows R WHERE R.UserID = HR_SalaryPartnershipIncome.UserID AND R.IncomeSetID = HR_SalaryPartnershipIncome.IncomeSetID)
    INSERT INTO HR_SalaryPartnershipIncome(TaskID, GUID, UserID, UserName, PostTitle, IncomeSetID, Money, Remark, CreateUserID, CreateDate)
    SELECT @TaskID, @GUID, UserID, UserName, PostTitle, IncomeSetID, Money, Remark, @UserID, GetDate()
    FROM @Rows WHERE UserID IS NOT NULL AND IncomeSetID IS NOT NULL

    DELETE FROM HR_SalaryPartnershipIncomeTemp WHERE ID IN (SELECT TempID FROM @Rows)
    SELECT TempID, UserName, PostTitle, IncomeSetName, Money,
        CASE WHEN UserID IS NULL THEN '证件号码和姓名不匹配' ELSE '收益项目不存在或已停用' END AS Reason
    FROM @Rows WHERE UserID IS NULL OR IncomeSetID IS NULL
END
GO
