-- 我管理的班次：操作员（@UserID）可管辖部门（含上级部门与公共班次）的班次或他建的班次（@ClassName 模糊，@IsDel 0 正常 1 停用，空为全部），
-- IsEdit 为可改（所属部门在管辖内或本人建的），UseUsers 为排过该班次的员工数
CREATE PROCEDURE HR_WorkClass_QueryMyManage
    @ClassName nvarchar(50) = '',
    @IsDel varchar(10) = '',
    @UserID bigint
AS
BEGIN
    SELECT A.*, D.DepartmentName, D.AncestorName, B.WorkCheckName, C.UserName AS CreateUserName,
        CASE WHEN EXISTS(SELECT 1 FROM System_UserDepartmentRight R WHERE R.UserID = @UserID AND R.DepartmentID = A.DepartmentID) OR A.CreateUserID = @UserID THEN 1 ELSE 0 END AS IsEdit,
        CASE WHEN IsNull(A.IsDel, 0) = 1 THEN '停用' ELSE '正常' END AS Status,
        (SELECT Count(DISTINCT W.UserID) FROM HR_UserWorkClass W WHERE W.ClassID = A.ID) AS UseUsers
    FROM HR_WorkClass A
    LEFT JOIN System_Department D ON A.DepartmentID = D.DepartmentID
    LEFT JOIN HR_WorkCheckType B ON A.WorkCheckID = B.ID
    LEFT JOIN System_Users C ON A.CreateUserID = C.UserID
    WHERE (IsNull(A.DepartmentID, 0) IN (SELECT DepartmentID FROM Get_UserDepartmentRightFather(@UserID)) OR A.CreateUserID = @UserID)
      AND (IsNull(@ClassName, '') = '' OR A.ClassName LIKE '%' + @ClassName + '%')
      AND (IsNull(@IsDel, '') = '' OR IsNull(A.IsDel, 0) = @IsDel)
    ORDER BY D.OrderStr, A.ID DESC
END
GO
