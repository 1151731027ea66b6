-- 会员单位积分排名：按年度（@YearTerm 为空时全部）合计，ranking 为名次（积分高者在前）；@MemberName 为空时列出全部单位，否则只列名称含它的单位；分页从 1 起
CREATE PROCEDURE Register_GetIntegralTotal
    @MemberName nvarchar(100) = NULL,
    @YearTerm nvarchar(20) = NULL,
    @PageSize int = 10,
    @PageIndex int = 1
AS
BEGIN
    SELECT S.MemberID AS Memberid, MAX(C.CompanyName) AS CompanyName, SUM(S.TypeValue) AS IntegralSum
    INTO #Total
    FROM Register_CompanyScore S LEFT JOIN Register_CompanyMember C ON C.MemberID = S.MemberID
    WHERE IsNull(@YearTerm, '') = '' OR S.YearTerm = @YearTerm
    GROUP BY S.MemberID

    SELECT T.Memberid, T.CompanyName, T.IntegralSum,
        (SELECT COUNT(*) FROM #Total X WHERE X.IntegralSum > T.IntegralSum) + 1 AS ranking,
        (SELECT COUNT(*) FROM #Total X WHERE X.IntegralSum > T.IntegralSum OR (X.IntegralSum = T.IntegralSum AND X.Memberid < T.Memberid)) + 1 AS RowNo
    INTO #Ranked
    FROM #Total T
    WHERE IsNull(@MemberName, '') = '' OR T.CompanyName LIKE '%' + @MemberName + '%'

    SELECT Memberid, CompanyName, IntegralSum, ranking FROM #Ranked
    WHERE RowNo > (@PageIndex - 1) * @PageSize AND RowNo <= @PageIndex * @PageSize
    ORDER BY RowNo
END
GO
