-- 期间内调动过部门的员工（HR_ChangeDetail 调动 TypeID=3，@BeginDate~@EndDate 生效）：调出部门也要做这段考勤，
-- 列调动前后的部门与生效日；只列操作员（@UserID）可管辖的调出或调入部门
CREATE PROCEDURE HR_WorkCheck_QueryUserChange
    @BeginDate varchar(20),
    @EndDate varchar(20),
    @DepartmentID varchar(50) = '',
    @UserID bigint
AS
BEGIN
    SELECT C.ID AS ChangeID, C.UserID, U.UserName, U.certificateName AS UserCode, C.NowDep AS DepartmentID, D1.DepartmentName,
        C.NewDep, D2.DepartmentName AS NewDepartmentName, C.ForceDate
    FROM HR_ChangeDetail C
    INNER JOIN System_Users U ON C.UserID = U.UserID
    LEFT JOIN System_Department D1 ON C.NowDep = D1.DepartmentID
    LEFT JOIN System_Department D2 ON C.NewDep = D2.DepartmentID
    WHERE C.TypeID = 3 AND C.ForceDate >= @BeginDate AND C.ForceDate <= @EndDate AND IsNull(C.NowDep, '') <> IsNull(C.NewDep, '')
      AND EXISTS(SELECT 1 FROM System_UserDepartmentRight DR WHERE DR.UserID = @UserID AND (DR.DepartmentID = C.NowDep OR DR.DepartmentID = C.NewDep))
      AND (IsNull(@DepartmentID, '') = '' OR C.NowDep = @DepartmentID OR C.NewDep = @DepartmentID)
    ORDER BY C.ForceDate, C.UserID
END
GO
