-- 法人单位的社保、公积金缴纳地列表（单位名称含 @Name），带缴纳地名称与登记人
CREATE PROCEDURE HR_CompanyAreaTypeList
    @Name nvarchar(200) = '',
    @opUserID bigint
AS
BEGIN
    SELECT A.ID, A.CompanyID, B.Name AS CompanyName, A.AreaType AS InsurancePlaceCode, C.PlaceName AS InsurancePlaceName,
        A.fundPlace AS FundPlaceCode, D.PlaceName AS FundPlaceName, A.CreateUserID, E.UserName, A.CreateTime, A.UpdateTime
    FROM HR_CompanyAreaType A
    LEFT JOIN BCRM_Legal_Unit B ON A.CompanyID = B.ID
    LEFT JOIN HR_InsurancePlace C ON A.AreaType = C.PlaceCode
    LEFT JOIN HR_FundPlace D ON D.PlaceCode = A.fundPlace
    LEFT JOIN System_Users E ON E.UserID = A.CreateUserID
    WHERE IsNull(@Name, '') = '' OR B.Name LIKE '%' + @Name + '%'
    ORDER BY A.ID
END
GO
