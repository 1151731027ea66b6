-- 计算申报的企业自评分：基础分（项目每个 1 分，最高 20；建筑面积每 10 万平方米 1 分，最高 20；注册资本每 100 万元 1 分，最高 10）
-- 加优良信息分（Type=1），减不良信息分（Type=0）
CREATE PROCEDURE Register_Credit_GetBasicInfoScoreByDevelopId
    @DevelopId varchar(20)
AS
BEGIN
    DECLARE @num int, @area decimal(18,2), @capital decimal(18,2), @basic decimal(18,2), @excellent decimal(18,2), @negative decimal(18,2)
    SELECT @num = ISNULL(ProjectNum, 0), @area = ISNULL(ProjectArea, 0), @capital = ISNULL(YearCapital, 0)
    FROM Register_CompanyDeveloperInfo WHERE ID = @DevelopId
    SET @basic = CASE WHEN @num > 20 THEN 20 ELSE @num END
        + CASE WHEN FLOOR(@area / 100000) > 20 THEN 20 ELSE FLOOR(@area / 100000) END
        + CASE WHEN FLOOR(@capital / 100) > 10 THEN 10 ELSE FLOOR(@capital / 100) END
    SELECT @excellent = ISNULL(SUM(NegativeScore), 0) FROM Register_NegativeInfo WHERE DevelopID = @DevelopId AND Type = 1
    SELECT @negative = ISNULL(SUM(NegativeScore), 0) FROM Register_NegativeInfo WHERE DevelopID = @DevelopId AND Type = 0
    UPDATE Register_CompanyDeveloperInfo
    SET BasicInfoScore = @basic, ExcellentScore = @excellent, NegativeScore = @negative,
        CompanyScore = @basic + @excellent - @negative
    WHERE ID = @DevelopId
END
GO
