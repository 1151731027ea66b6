-- 完成上传（成都样表）：把会员导入的项目转入申报 @developid 的项目清单，清空导入表
CREATE PROCEDURE Register_CompanyProject_CdCopyUpProject
    @UserID int,
    @developid int
AS
BEGIN
    INSERT INTO Register_CompanyProject (developId, CompanyMemberID, CreateDate, Province, City, ProjectName, ProjectPushDate, IfUpPropertyPrice,
        UpPropertyPriceRange, CostPercent, CostType, QwnersCommittee, RewardInfoYear, RewardInfo, SonProperty, ProjectOrigin)
    SELECT developid, CAST(UserID AS nvarchar(20)), GETDATE(), Province, City, ProjectName, ProjectPushDate, IfUpPropertyPrice,
        UpPropertyPriceRange, CostPercent, CostType, QwnersCommittee, RewardInfoYear, RewardInfo, SonProperty, ProjectOrigin
    FROM [项目清单批量导入样表] WHERE UserID = @UserID AND developid = @developid ORDER BY ID
    DELETE FROM [项目清单批量导入样表] WHERE UserID = @UserID AND developid = @developid
END
GO
