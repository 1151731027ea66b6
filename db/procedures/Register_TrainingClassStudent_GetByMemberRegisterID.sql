-- 一条培训报名的学员：人员资料（Register_Member）、住宿标准、考号与所报班次
CREATE PROCEDURE Register_TrainingClassStudent_GetByMemberRegisterID
    @MemberRegisterID bigint
AS
BEGIN
    SELECT T.ID AS TrainingStuID, T.Is_Hotel, T.StudentNo, T.QRCodeImageName, C.TrainingClassID, C.TrainingClassName, P.*
    FROM Register_TrainingClassStudent T
    LEFT JOIN Register_MemberRegisterTrainingClass C ON T.MemberRegisterTrainingClassID = C.ID
    LEFT JOIN Register_Member P ON T.MemberID = P.ID
    WHERE T.MemberRegisterID = @MemberRegisterID
    ORDER BY T.ID
END
GO
