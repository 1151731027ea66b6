-- 月度绩效填报（@TaskID、@GUID 的暂存行）转入正式表：按证件号码与姓名找员工，同一流程同一员工已有的改为新分数；
-- 返回找不到员工的暂存行（Reason 为原因），处理过的暂存行删去
CREATE PROCEDURE HR_SalaryMonthAssessFillResult_Save
    @UserID bigint,
    @TaskID varchar(50),
    @GUID varchar(50)
AS
BEGIN
    DECLARE @Rows TABLE(TempID bigint, UserID bigint, SalaryMonth nvarchar(20), UserName nvarchar(50), PostTitle nvarchar(50), Score decimal(18,2), Reward money, Remark nvarchar(1000))
    INSERT INTO @Rows(TempID, UserID, SalaryMonth, UserName, PostTitle, Score, Reward, Remark)
    SELECT T.ID, U.UserID, T.SalaryMonth, T.UserName, T.PostTitle, T.Score, T.Reward, T.Remark
    FROM HR_SalaryMonthAssessFillTemp T LEFT JOIN System_Users U ON U.PostTitle = T.PostTitle AND U.UserName = T.UserName
    WHERE T.GUID = @GUID

    DELETE FROM HR_SalaryMonthAssessFill WHERE TaskID = @TaskID
      AND EXISTS(SELECT 1 FROM @Rows R WHERE R.UserID = HR_SalaryMonthAssessFill.UserID)
    INSERT INTO HR_SalaryMonthAssessFill(TaskID, GUID, SalaryMonth, UserID, UserName, PostTitle, Score, Reward, Remark, CreateUserID, CreateDate)
    SELECT @TaskID, @GUID, SalaryMonth, UserID, UserName, PostTitle, Score, Reward, Remark, @UserID, GetDate() FROM @Rows WHERE UserID IS NOT NULL

    DELETE FROM HR_SalaryMonthAssessFillTemp WHERE ID IN (SELECT TempID FROM @Rows)
    SELECT TempID, UserName, PostTitle, Score, Reward, '证件号码和姓名不匹配' AS Reason FROM @Rows WHERE UserID IS NULL
END
GO
