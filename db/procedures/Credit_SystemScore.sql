-- 系统评分：项目每个 2 分（最高 20），建筑面积每 10 万平方米 1 分（最高 20），
-- 每个进行服务信息公示、实行垃圾分类、成立党组织的项目各 1 分，获荣誉的项目 2 分，顾问服务与合同储备项目每个 1 分（最高 10）
CREATE PROCEDURE Credit_SystemScore
    @ErrMsg nvarchar(50) OUTPUT,
    @MainID nvarchar(20),
    @ResourceID nvarchar(20),
    @UserID nvarchar(10)
AS
BEGIN
    DECLARE @num int, @area decimal(18,2), @items int, @service int, @score decimal(18,2)
    SELECT @num = ISNULL(ProjectNum, 0), @area = ISNULL(ProjectArea, 0) FROM CreditReportingMain WHERE ID = @MainID
    SELECT @items = ISNULL(SUM(CASE WHEN IsInformationDisclosure = '2' THEN 1 ELSE 0 END
                            + CASE WHEN IsrefuseClassification = '2' THEN 1 ELSE 0 END
                            + CASE WHEN IsPartyOrganization = '2' THEN 1 ELSE 0 END
                            + CASE WHEN Honor IN ('2', '3') THEN 2 ELSE 0 END), 0)
    FROM CreditProject WHERE MainID = @MainID
    SELECT @service = ISNULL(SUM(ISNULL(ConsultantNum, 0) + ISNULL(ContractReserveNum, 0)), 0) FROM CreditPropertyServiceProjects WHERE MainID = @MainID
    SET @score = CASE WHEN @num * 2 > 20 THEN 20 ELSE @num * 2 END
        + CASE WHEN FLOOR(@area / 100000) > 20 THEN 20 ELSE FLOOR(@area / 100000) END
        + @items
        + CASE WHEN @service > 10 THEN 10 ELSE @service END
    UPDATE CreditReportingMain SET SystemScore = @score WHERE ID = @MainID
END
GO
