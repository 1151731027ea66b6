-- 提交物业服务项目清单：项目状态改为 @Status，主表记下清单已提交（ProjectStatus=1）
CREATE PROCEDURE Credit_SubmitCreditInfoProject
    @MainID nvarchar(20),
    @ResourceID nvarchar(20),
    @Status int,
    @UserID nvarchar(10)
AS
BEGIN
    IF NOT EXISTS (SELECT 1 FROM CreditReportingMain WHERE ID = @MainID AND CreateMemberID = @UserID AND ReportingStatus IN (3, 4, 5))
        RETURN -1
    UPDATE CreditProject SET Status = @Status WHERE MainID = @MainID
    UPDATE CreditReportingMain SET ProjectStatus = 1 WHERE ID = @MainID
END
GO
