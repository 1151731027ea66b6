-- 黑名单分页查询（BlackList.QueryForBlack 的分页版，列与不分页版相同）：离职的内部员工（IsDifficulty=3，不含商调）与外部人员（HR_BlackList）。
-- @condition1 追加到内部员工、@condition2 追加到外部人员、@condition3 追加到合并结果（别名 dtBlack）的条件；
-- @condition4 为空时只取操作人（@UserID）有权限部门的员工，非空时取 Status=0 的部门（同不分页版）。
-- 按 @OrderStr 排序后取第 @PageIndex 页（从 1 起，每页 @PageSize 行；@PageSize<=0 时全部）。
CREATE PROCEDURE System_BlackUsers_Query
    @UserID bigint,
    @PageSize int = 20,
    @PageIndex bigint = 1,
    @condition1 nvarchar(2000) = NULL,
    @condition2 nvarchar(2000) = NULL,
    @condition3 nvarchar(2000) = NULL,
    @condition4 nvarchar(200) = NULL,
    @OrderStr nvarchar(200) = NULL
AS
BEGIN
    DECLARE @Sql nvarchar(max), @First bigint, @Last bigint
    IF IsNull(@PageIndex, 0) < 1 SET @PageIndex = 1
    SET @First = (@PageIndex - 1) * IsNull(@PageSize, 0) + 1
    SET @Last = CASE WHEN IsNull(@PageSize, 0) <= 0 THEN 9223372036854775807 ELSE @PageIndex * @PageSize END
    IF IsNull(@OrderStr, '') = '' SET @OrderStr = 'isInnerUser,dOrderStr,POrderId,fOrderID,gOrderID,OrderID,workDate'
    SET @Sql = N'SELECT * FROM (SELECT dtBlack.*, ROW_NUMBER() OVER (ORDER BY ' + @OrderStr + N') AS RowNum FROM (
 SELECT 0 AS isInnerUser, A.ID, A.UserID, A.IsDifficulty, A.UserName, A.WorkDate, A.Children, A.OrderID, A.PostTitle, cd.Summary AS Remark,
  A.IsblackList, CASE WHEN A.IsblackList = ''1'' THEN N''是'' WHEN A.IsblackList = ''0'' THEN N''否'' END AS IsblackListStr,
  A.CertificateName, D.DepartmentName, D.AncestorName, P.ParamValueName AS PostName, f.ParamValueName AS BusinessName, g.ParamValueName AS SalaryLevelName,
  CASE WHEN A.UserStatus = ''0'' THEN N''新建'' WHEN A.UserStatus = ''1'' THEN N''在用'' WHEN A.UserStatus = ''2'' THEN N''禁用'' END AS StatusName,
  CASE WHEN A.isDifficulty IN (1, 2, 3) THEN s.ParamValueName ELSE N''新进'' END AS isDifficultyName,
  D.OrderStr AS dOrderStr, P.OrderId AS POrderId, f.OrderID AS fOrderID, g.OrderID AS gOrderID,
  z.ParamValue AS fireType, z.ParamValueName AS fireTypeName, cd.DimissionReasonID, cd.DimissionReason
 FROM System_Users A
 INNER JOIN HR_ChangeDetail_View cd ON cd.UserID = A.UserID
 LEFT JOIN System_Department D ON A.DepartmentID = D.DepartmentID
 LEFT JOIN System_ParamValue P ON A.Post = P.ParamValue AND P.ParamTypeID = ''30''
 LEFT JOIN System_ParamValue f ON A.Business = f.ParamValue AND f.ParamTypeID = ''10400501''
 LEFT JOIN System_ParamValue g ON A.SalaryLevel = g.ParamValue AND g.ParamTypeID = ''27''
 LEFT JOIN System_ParamValue s ON A.isDifficulty = s.ParamValue AND s.ParamTypeID = ''31''
 LEFT JOIN System_ParamValue z ON cd.IsCancleWorkNo = z.ParamValue AND z.ParamTypeID = ''22''
 ' + CASE WHEN IsNull(@condition4, '') = ''
          THEN N'INNER JOIN System_UserDepartmentRight DR ON DR.UserID = ' + CONVERT(nvarchar(20), @UserID) + N' AND DR.DepartmentID = A.DepartmentID'
          ELSE N'INNER JOIN System_Department SD ON SD.DepartmentID = A.DepartmentID AND SD.Status IN (0)' END + N'
 WHERE A.isDifficulty = ''3'' AND NOT EXISTS (SELECT 1 FROM System_ParamValue spv WHERE spv.ParamTypeID = ''22'' AND spv.ParamValueName LIKE N''%商调%'' AND spv.ParamValue = cd.IsCancleWorkNo)
 ' + IsNull(@condition1, N'') + N'
 UNION ALL
 SELECT 1, ID, NULL, NULL, UserName, NULL, NULL, OrderID, PostTitle, Remark, NULL, N''是'', NULL,
  NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL
 FROM HR_BlackList A WHERE 1 = 1 ' + IsNull(@condition2, N'') + N'
 ) dtBlack WHERE 1 = 1 ' + IsNull(@condition3, N'') + N'
) T WHERE T.RowNum BETWEEN ' + CONVERT(nvarchar(20), @First) + N' AND ' + CONVERT(nvarchar(20), @Last) + N' ORDER BY T.RowNum'
    EXEC(@Sql)
END
GO
