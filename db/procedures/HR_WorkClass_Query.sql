-- 排班可用的班次：操作员（@UserID）可管辖部门（含上级部门与公共班次）未停用的班次；@DepartmentID 不空时只列适用于该部门的
-- （没限定适用部门的，或适用部门是它本身或上级部门的），UseDays 为 @BeginDate~@EndDate 内排这个班次的人天数
CREATE PROCEDURE HR_WorkClass_Query
    @BeginDate varchar(20) = '',
    @EndDate varchar(20) = '',
    @DepartmentID varchar(50) = '',
    @UserID bigint
AS
BEGIN
    SELECT A.ID, A.ClassID, A.ClassName, A.ClassShortName, A.OnTime1, A.OffTime1, A.OnTime2, A.OffTime2, A.OnTime3, A.OffTime3,
        A.OnTime1Type, A.OffTime1Type, A.OnTime2Type, A.OffTime2Type, A.OnTime3Type, A.OffTime3Type, A.TypeID, A.DepartmentID, A.WorkHours,
        (SELECT Count(*) FROM HR_UserWorkClass W WHERE W.ClassID = A.ID AND W.WorkDate >= @BeginDate AND W.WorkDate <= @EndDate) AS UseDays
    FROM HR_WorkClass A
    WHERE IsNull(A.IsDel, 0) = 0 AND IsNull(A.DepartmentID, 0) IN (SELECT DepartmentID FROM Get_UserDepartmentRightFather(@UserID))
      AND (IsNull(@DepartmentID, '') = ''
           OR NOT EXISTS(SELECT 1 FROM HR_WorkClass_ApplyDepartment AD WHERE AD.ClassID = A.ID)
           OR EXISTS(SELECT 1 FROM HR_WorkClass_ApplyDepartment AD WHERE AD.ClassID = A.ID
                     AND CONVERT(bigint, @DepartmentID) IN (SELECT DepartmentID FROM FN_System_Department_ChildrenAll(AD.DepartmentID))))
    ORDER BY A.ClassShortName, A.ID
END
GO
