-- 年度考评填报（@TaskID、@GUID 的暂存行）转入正式表与员工评优：按证件号码与姓名找到员工的转入，
-- 同一员工同一年度已有评优的改为新结果；返回找不到员工的暂存行（Reason 为原因），处理过的暂存行删去
CREATE PROCEDURE HR_YearEvaluationFillResult_Save
    @UserID bigint,
    @TaskID varchar(50),
    @GUID varchar(50)
AS
BEGIN
    DECLARE @Rows TABLE(TempID bigint, UserID bigint, UserName nvarchar(50), PostTitle nvarchar(50), EvaluationYear int, EvaluationID nvarchar(20), Remark nvarchar(1000))
    INSERT INTO @Rows(TempID, UserID, UserName, PostTitle, EvaluationYear, EvaluationID, Remark)
    SELECT T.ID, U.UserID, T.UserName, T.PostTitle, T.EvaluationYear, T.EvaluationID, T.Remark
    FROM HR_YearEvaluationFillTemp T LEFT JOIN System_Users U ON U.PostTitle = T.PostTitle AND U.UserName = T.UserName
    WHERE T.TaskID = @TaskID AND T.GUID = @GUID

    INSERT INTO HR_YearEvaluationFill(TaskID, GUID, UserID, UserName, PostTitle, EvaluationYear, EvaluationID, Remark, CreateUserID, CreateDate)
    SELECT @TaskID, @GUID, UserID, UserName, PostTitle, EvaluationYear, EvaluationID, Remark, @UserID, GetDate() FROM @Rows WHERE UserID IS NOT NULL

    UPDATE HR_UserEvaluation
    SET EvaluationID = (SELECT Max(R.EvaluationID) FROM @Rows R WHERE R.UserID = HR_UserEvaluation.UserID AND R.EvaluationYear = HR_UserEvaluation.EvaluationYear),
        UpdatePerson = @UserID, UpdateDateTime = GetDate()
    WHERE EXISTS(SELECT 1 FROM @Rows R WHERE R.UserID = HR_UserEvaluation.UserID AND R.EvaluationYear = HR_UserEvaluation.EvaluationYear)
    INSERT INTO HR_UserEvaluation(UserID, EvaluationID, EvaluationYear, Remark, RegisterPerson, RegisterDateTime, UpdatePerson, UpdateDateTime)
    SELECT R.UserID, R.EvaluationID, R.EvaluationYear, R.Remark, @UserID, GetDate(), @UserID, GetDate() FROM @Rows R
    WHERE R.UserID IS NOT NULL AND NOT EXISTS(SELECT 1 FROM HR_UserEvaluation E WHERE E.UserID = R.UserID AND E.EvaluationYear = R.EvaluationYear)

    DELETE FROM HR_YearEvaluationFillTemp WHERE ID IN (SELECT TempID FROM @Rows)
    SELECT TempID, UserName, PostTitle, EvaluationYear, EvaluationID, '证件号码和姓名不匹配' AS Reason FROM @Rows WHERE UserID IS NULL
END
GO
