-- 社保缴纳地列表：表 0 为法人单位（名称含 @Name）及其缴费基数上下限，表 1 为这些单位各启用险种的单位、个人比例
CREATE PROCEDURE HR_GetSocialPlaceList
    @Name nvarchar(200) = '',
    @opUserID bigint
AS
BEGIN
    SELECT A.ID, A.Name, Convert(decimal(18,2), D.LowerLimit) AS LowerLimit, Convert(decimal(18,2), D.UpperLimit) AS UpperLimit, IsNull(D.ID, 0) AS UpperLowerId
    FROM BCRM_Legal_Unit A LEFT JOIN HR_LegalUnit_UpperLowerLimit D ON D.CompanyID = A.ID
    WHERE IsNull(@Name, '') = '' OR A.Name LIKE '%' + @Name + '%'
    ORDER BY A.OrderID, A.ID

    SELECT A.ID AS PlaceID, S.ID AS InsuranceID, S.InsuranceName, IsNull(I.ID, 0) AS DetailID,
        Convert(decimal(18,2), IsNull(I.CompanyProportion, 0)) AS CompanyProportion, Convert(decimal(18,2), IsNull(I.PersonalProportion, 0)) AS PersonalProportion
    FROM BCRM_Legal_Unit A
    CROSS JOIN HR_InsuranceSet S
    LEFT JOIN HR_InsuranceDetail I ON I.PlaceID = A.ID AND I.InsuranceID = S.ID
    WHERE S.State = 1 AND (IsNull(@Name, '') = '' OR A.Name LIKE '%' + @Name + '%')
    ORDER BY A.OrderID, A.ID, S.OrderID, S.ID
END
GO
