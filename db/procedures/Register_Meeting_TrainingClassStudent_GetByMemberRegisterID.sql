-- 一条报名的人员：人员资料（Register_Member）与所报批次、会议标题
CREATE PROCEDURE Register_Meeting_TrainingClassStudent_GetByMemberRegisterID
    @MemberRegisterID bigint
AS
BEGIN
    SELECT T.ID AS TrainingStuID, T.ID AS StuID, T.MemberRegisterTrainingClassID, T.QRCodeImageName, T.IsSign, C.TrainingClassID, B.TrainingClassName, W.Title AS ResourceTitle, P.*
    FROM Register_Meeting_TrainingClassStudent T
    LEFT JOIN Register_Meeting_MemberRegisterTrainingClass C ON T.MemberRegisterTrainingClassID=C.ID
    LEFT JOIN Register_Meeting_TrainingClass B ON C.TrainingClassID=B.ID
    LEFT JOIN WEB_Resource W ON B.ResourceID=W.ID
    LEFT JOIN Register_Member P ON T.MemberID=P.ID
    WHERE T.MemberRegisterID=@MemberRegisterID
    ORDER BY T.ID
END
GO
