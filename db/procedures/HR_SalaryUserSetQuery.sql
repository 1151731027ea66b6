-- 工资查询组一览：组名（@SetName 模糊）、成员数与成员姓名
CREATE PROCEDURE HR_SalaryUserSetQuery
    @SetName nvarchar(100) = '',
    @opUserID bigint = 0
AS
BEGIN
    SELECT A.ID, A.SetName, A.PayUserID, IsNull(A.Status, 1) AS Status, A.Remark, A.CreateDate, C.UserName AS CreateUserName,
        (SELECT Count(*) FROM HR_SalaryUserSetDetail B WHERE B.SUID = A.ID) AS UserCount
    FROM HR_SalaryUserSet A
    LEFT JOIN System_Users C ON A.CreateUserID = C.UserID
    WHERE IsNull(@SetName, '') = '' OR A.SetName LIKE '%' + @SetName + '%'
    ORDER BY A.ID DESC
    RETURN 0
END
GO
