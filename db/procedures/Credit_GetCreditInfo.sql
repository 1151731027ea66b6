-- 取一条企业诚信申报（含会员编号 MemberID）
CREATE PROCEDURE Credit_GetCreditInfo
    @developId varchar(20),
    @type varchar(20)
AS
BEGIN
    SELECT A.*, M.RegisterID
    FROM Register_CompanyDeveloperInfo A
    LEFT JOIN Register_Member M ON M.ID = A.MemberID
    WHERE A.ID = @developId
END
GO
