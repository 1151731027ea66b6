-- 一个会员单位的积分明细（按年度，@YearTerm 为空时全部），新记录在前；分页从 1 起
CREATE PROCEDURE Register_SearchIntegral
    @MemberID bigint,
    @PageSize int = 10,
    @PageIndex int = 1,
    @YearTerm nvarchar(20) = NULL
AS
BEGIN
    SELECT S.ID, S.MemberID, S.YearTerm, S.TypeCode, S.TypeName, S.TypeValue, S.CreateDate,
        (SELECT COUNT(*) FROM Register_CompanyScore X WHERE X.MemberID = S.MemberID AND (IsNull(@YearTerm, '') = '' OR X.YearTerm = @YearTerm)
            AND (X.CreateDate > S.CreateDate OR (X.CreateDate = S.CreateDate AND X.ID > S.ID))) + 1 AS RowNo
    INTO #Detail
    FROM Register_CompanyScore S
    WHERE S.MemberID = @MemberID AND (IsNull(@YearTerm, '') = '' OR S.YearTerm = @YearTerm)

    SELECT ID, MemberID, YearTerm, TypeCode, TypeName, TypeValue, CreateDate FROM #Detail
    WHERE RowNo > (@PageIndex - 1) * @PageSize AND RowNo <= @PageIndex * @PageSize
    ORDER BY RowNo
END
GO
