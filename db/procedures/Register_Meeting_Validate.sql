-- 报名前核对身份证号：@CardIDs（逗号分隔）中已在批次 @TrainingClassID 的有效报名里的人员（CardID、MemberName）
CREATE PROCEDURE Register_Meeting_Validate
    @TrainingClassID bigint,
    @CardIDs varchar(800)
AS
BEGIN
    SELECT b.CardID, b.MemberName
    FROM Register_Meeting_TrainingClassStudent a
    INNER JOIN Register_Member b ON a.MemberID = b.ID
    INNER JOIN Register_Meeting_MemberRegisterTrainingClass c ON a.MemberRegisterTrainingClassID = c.ID
    INNER JOIN Register_Meeting_MemberRegister m ON c.MemberRegisterID = m.ID
    WHERE c.TrainingClassID = @TrainingClassID AND m.Status NOT IN (2, 5) AND IsNull(b.CardID, '') <> ''
      AND CHARINDEX(',' + b.CardID + ',', ',' + @CardIDs + ',') > 0
END
GO
