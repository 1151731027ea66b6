-- 年度上报：本人的、可修改的（填报中/未通过/退回）、至少有一个项目的上报改为已上报待审核
-- 成功返回 NS_Code=100、NS_Summary='1-...'；失败 RETURN -1，@ErrMsg 为 '0-原因'
CREATE PROCEDURE Credit_SubmitCreditReportingMain
    @ErrMsg nvarchar(50) OUTPUT,
    @MainID nvarchar(20),
    @ResourceID nvarchar(20),
    @UserID nvarchar(10)
AS
BEGIN
    IF NOT EXISTS (SELECT 1 FROM CreditReportingMain WHERE ID = @MainID AND CreateMemberID = @UserID)
    BEGIN
        SET @ErrMsg = N'0-上报信息不存在'
        RETURN -1
    END
    IF NOT EXISTS (SELECT 1 FROM CreditReportingMain WHERE ID = @MainID AND ReportingStatus IN (3, 4, 5))
    BEGIN
        SET @ErrMsg = N'0-已上报，请勿重复上报'
        RETURN -1
    END
    IF NOT EXISTS (SELECT 1 FROM CreditProject WHERE MainID = @MainID)
    BEGIN
        SET @ErrMsg = N'0-请先填写物业服务项目清单'
        RETURN -1
    END
    UPDATE CreditReportingMain SET ReportingStatus = 1, SubmitDate = GETDATE() WHERE ID = @MainID
    UPDATE CreditProject SET Status = 1 WHERE MainID = @MainID
    SET @ErrMsg = N'1-上报成功，请耐心等待审核结果！'
    SELECT 100 AS NS_Code, @ErrMsg AS NS_Summary
END
GO
