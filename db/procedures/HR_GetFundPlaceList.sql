-- 公积金缴纳地列表：法人单位（名称含 @Name）及其公积金设置；@State 为空时全部，否则只要该状态的（未设置的算停用 0）
CREATE PROCEDURE HR_GetFundPlaceList
    @Name nvarchar(200) = '',
    @State varchar(10) = '',
    @opUserID bigint
AS
BEGIN
    SELECT A.ID, A.Name, IsNull(B.ID, 0) AS FundPlaceID, Convert(decimal(18,2), B.UpperLimit) AS UpperLimit, Convert(decimal(18,2), B.LowerLimit) AS LowerLimit,
        Convert(decimal(18,2), B.CompanyProportion) AS CompanyProportion, Convert(decimal(18,2), B.PersonalProportion) AS PersonalProportion,
        IsNull(B.State, 0) AS State, CASE IsNull(B.State, 0) WHEN 1 THEN '启用' ELSE '停用' END AS StateName,
        B.OrderID, B.UpdateDate, C.UserName, B.UpdateUserID
    FROM BCRM_Legal_Unit A
    LEFT JOIN HR_FundPlace B ON B.PlaceCode = CONVERT(varchar(50), A.ID)
    LEFT JOIN System_Users C ON C.UserID = B.UpdateUserID
    WHERE (IsNull(@Name, '') = '' OR A.Name LIKE '%' + @Name + '%')
      AND (IsNull(@State, '') = '' OR CONVERT(varchar(10), IsNull(B.State, 0)) = @State)
    ORDER BY A.OrderID, A.ID
END
GO
