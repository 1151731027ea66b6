-- 完成上传：把会员导入（[项目清单批量导入样表]）的项目转入申报 @developid 的项目清单，清空导入表
CREATE PROCEDURE Register_CompanyProject_CopyUpProject
    @UserID int,
    @developid int
AS
BEGIN
    INSERT INTO Register_CompanyProject (developId, CompanyMemberID, CreateDate, Province, City, ProjectName, ContractCloseDate, DevelopName,
        ProjectPerson, CostPercent, CostType, QwnersCommittee, RewardInfoYear, RewardInfo, SonProperty, ProjectOrigin, ProjectFinishYear)
    SELECT developid, CAST(UserID AS nvarchar(20)), GETDATE(), Province, City, ProjectName, ContractCloseDate, DevelopName,
        ProjectPerson, CostPercent, CostType, QwnersCommittee, RewardInfoYear, RewardInfo, SonProperty, ProjectOrigin, ProjectFinishYear
    FROM [项目清单批量导入样表] WHERE UserID = @UserID AND developid = @developid ORDER BY ID
    DELETE FROM [项目清单批量导入样表] WHERE UserID = @UserID AND developid = @developid
END
GO
