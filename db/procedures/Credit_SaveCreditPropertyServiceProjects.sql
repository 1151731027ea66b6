-- 保存物业服务（顾问服务）：每个上报主表一行
CREATE PROCEDURE Credit_SaveCreditPropertyServiceProjects
    @Type int,
    @MainID nvarchar(20),
    @ResourceID nvarchar(20),
    @Status int,
    @UserID nvarchar(10),
    @ConsultantNum int,
    @ConsultantArea decimal(18,2),
    @ContractReserveNum int,
    @ContractReserveArea decimal(18,2)
AS
BEGIN
    IF NOT EXISTS (SELECT 1 FROM CreditReportingMain WHERE ID = @MainID AND CreateMemberID = @UserID AND ReportingStatus IN (3, 4, 5))
        RETURN -1
    IF EXISTS (SELECT 1 FROM CreditPropertyServiceProjects WHERE MainID = @MainID)
        UPDATE CreditPropertyServiceProjects
        SET Type = @Type, Status = @Status, UserID = @UserID, ResourceID = @ResourceID,
            ConsultantNum = @ConsultantNum, ConsultantArea = @ConsultantArea,
            ContractReserveNum = @ContractReserveNum, ContractReserveArea = @ContractReserveArea, UpdateDate = GETDATE()
        WHERE MainID = @MainID
    ELSE
        INSERT INTO CreditPropertyServiceProjects (MainID, ResourceID, Type, Status, UserID, ConsultantNum, ConsultantArea, ContractReserveNum, ContractReserveArea, UpdateDate)
        VALUES (@MainID, @ResourceID, @Type, @Status, @UserID, @ConsultantNum, @ConsultantArea, @ContractReserveNum, @ContractReserveArea, GETDATE())
END
GO
