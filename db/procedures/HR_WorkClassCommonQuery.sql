-- 操作员（@opUserID）的常用班次（HR_WorkClass_UserCommon）中未停用的，@ClassName 模糊
CREATE PROCEDURE HR_WorkClassCommonQuery
    @ClassName nvarchar(50) = '',
    @opUserID bigint
AS
BEGIN
    SELECT A.*, C.CreateDate AS CommonDate, D.DepartmentName, D.AncestorName
    FROM HR_WorkClass_UserCommon C
    INNER JOIN HR_WorkClass A ON C.ClassID = A.ID
    LEFT JOIN System_Department D ON A.DepartmentID = D.DepartmentID
    WHERE C.UserID = @opUserID AND IsNull(A.IsDel, 0) = 0
      AND (IsNull(@ClassName, '') = '' OR A.ClassName LIKE '%' + @ClassName + '%')
    ORDER BY A.ClassShortName, A.ID
END
GO
