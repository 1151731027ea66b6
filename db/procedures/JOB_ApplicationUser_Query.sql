-- 应聘人员查询（员工自荐、推荐的，即不来自人才库 JobUserID 为空的）：只含操作人（@UserID）可管辖部门的招聘职位的，
-- 已删除的不列；@PostPublishID、@Status（0 待处理）可选。列与 JobApplicationUser.QueryUser(string) 相同。
CREATE PROCEDURE JOB_ApplicationUser_Query
    @PostPublishID bigint = NULL,
    @Status int = NULL,
    @UserID bigint = 0
AS
BEGIN
    SELECT A.*, CASE WHEN A.TypeID = 0 THEN N'自荐' WHEN A.TypeID = 1 THEN N'推荐' END AS TypeName,
        B.DepartmentID, B.JobPostName, C.DepartmentName, C.AncestorName, D.UserName AS CreateUserName,
        CASE WHEN IsNull(A.Status, 0) = 0 THEN N'待处理' ELSE E.ParamValueName END AS StatusName,
        F.ParamValueName AS SexName, G.ParamValueName AS EduLevelName, H.UserName AS RegisterName
    FROM JOB_ApplicationUser A
    LEFT JOIN JOB_PostPublish B ON A.PostPublishID = B.ID
    LEFT JOIN System_Department C ON B.DepartmentID = C.DepartmentID
    LEFT JOIN System_Users D ON A.CreateUserID = D.UserID
    LEFT JOIN System_ParamValue E ON A.Status = E.ParamValue AND E.ParamTypeID = '1040051258'
    LEFT JOIN System_ParamValue F ON A.Sex = F.ParamValue AND F.ParamTypeID = '6'
    LEFT JOIN System_ParamValue G ON A.EduLevel = G.ParamValue AND G.ParamTypeID = '5'
    LEFT JOIN System_Users H ON A.UserID = H.UserID
    INNER JOIN System_UserDepartmentRight UR ON B.DepartmentID = UR.DepartmentID AND UR.UserID = @UserID
    WHERE IsNull(A.IsDel, 0) = 0 AND IsNull(A.JobUserID, 0) = 0
      AND (@PostPublishID IS NULL OR A.PostPublishID = @PostPublishID)
      AND (@Status IS NULL OR IsNull(A.Status, 0) = @Status)
    ORDER BY A.ID
    RETURN 0
END
GO
