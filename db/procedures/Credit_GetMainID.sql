-- 会员在某次上报活动中的年度上报主表编号，没有时新建（填报中）
CREATE PROCEDURE Credit_GetMainID
    @ResourceID nvarchar(20),
    @UserID nvarchar(20)
AS
BEGIN
    IF NOT EXISTS (SELECT 1 FROM CreditReportingMain WHERE ResourceID = @ResourceID AND CreateMemberID = @UserID)
        INSERT INTO CreditReportingMain (ResourceID, CreateMemberID, CompanyName, ReportingStatus, ProjectNum, ProjectArea, CreateDate)
        SELECT @ResourceID, @UserID, (SELECT MemberName FROM Register_Member WHERE CONVERT(nvarchar(20), ID) = @UserID), 4, 0, 0, GETDATE()
    SELECT TOP 1 ID FROM CreditReportingMain WHERE ResourceID = @ResourceID AND CreateMemberID = @UserID ORDER BY ID DESC
END
GO
