-- 排班的员工：操作员（@UserID）可管辖部门的在职员工（@DepartmentID 含下级部门，@UserName 模糊），带岗位、默认倒班与考勤方式；
-- @ClassID 不空时只列可上该班次的（班次限定的适用部门含下级部门、限定的岗位）
CREATE PROCEDURE HR_WorkClass_QueryUser
    @DepartmentID varchar(50) = '',
    @UserName nvarchar(50) = '',
    @ClassID varchar(20) = '',
    @UserID bigint
AS
BEGIN
    SELECT U.UserID, U.UserName, U.certificateName AS UserCode, U.DepartmentID, D.DepartmentName, D.AncestorName, U.Post AS PostID,
        P.ParamValueName AS PostName, U.Business AS BusinessID, U.WorkClassID, C.CycClassName, U.WorkCheckRules
    FROM System_Users U
    INNER JOIN System_UserDepartmentRight DR ON DR.UserID = @UserID AND DR.DepartmentID = U.DepartmentID
    LEFT JOIN System_Department D ON U.DepartmentID = D.DepartmentID
    LEFT JOIN System_ParamValue P ON P.ParamTypeID = '30' AND P.ParamValue = U.Post
    LEFT JOIN HR_CycWorkClass C ON U.WorkClassID = C.ID
    WHERE U.isDifficulty IN (1, 2)
      AND (IsNull(@DepartmentID, '') = '' OR U.DepartmentID IN (SELECT DepartmentID FROM FN_System_Department_ChildrenAll(@DepartmentID)))
      AND (IsNull(@UserName, '') = '' OR U.UserName LIKE '%' + @UserName + '%')
      AND (IsNull(@ClassID, '') = ''
           OR ((NOT EXISTS(SELECT 1 FROM HR_WorkClass_ApplyDepartment A WHERE A.ClassID = @ClassID)
                OR EXISTS(SELECT 1 FROM HR_WorkClass_ApplyDepartment A WHERE A.ClassID = @ClassID
                          AND U.DepartmentID IN (SELECT DepartmentID FROM FN_System_Department_ChildrenAll(A.DepartmentID))))
               AND (NOT EXISTS(SELECT 1 FROM HR_WorkClass_Post B WHERE B.ClassID = @ClassID)
                    OR EXISTS(SELECT 1 FROM HR_WorkClass_Post B WHERE B.ClassID = @ClassID AND B.PostID = U.Post))))
    ORDER BY D.OrderStr, U.OrderID, U.UserID
END
GO
