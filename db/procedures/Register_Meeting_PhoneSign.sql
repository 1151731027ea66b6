-- 现场签到：按姓名与手机签到批次 @resourceId（Register_Meeting_TrainingClass.ID）中有效报名的人员。
-- 返回一行一列 "返回码§说明§姓名"：1 签到成功，-1 未找到报名，-2 已经签到过
CREATE PROCEDURE Register_Meeting_PhoneSign
    @resourceId nvarchar(50),
    @MemberName nvarchar(100),
    @Mobile nvarchar(50)
AS
BEGIN
    DECLARE @Total int, @Unsigned int
    SELECT @Total = COUNT(*), @Unsigned = SUM(CASE WHEN IsNull(a.IsSign, 0) = 1 THEN 0 ELSE 1 END)
    FROM Register_Meeting_TrainingClassStudent a
    INNER JOIN Register_Member b ON a.MemberID = b.ID
    INNER JOIN Register_Meeting_MemberRegisterTrainingClass c ON a.MemberRegisterTrainingClassID = c.ID
    INNER JOIN Register_Meeting_MemberRegister m ON c.MemberRegisterID = m.ID
    WHERE c.TrainingClassID = CAST(@resourceId AS bigint) AND m.Status NOT IN (2, 5) AND b.MemberName = @MemberName AND b.Mobile = @Mobile
    IF IsNull(@Total, 0) = 0
    BEGIN
        SELECT N'-1§未找到您的报名信息§' AS Result
        RETURN 0
    END
    IF IsNull(@Unsigned, 0) = 0
    BEGIN
        SELECT N'-2§您已经签到§' + @MemberName AS Result
        RETURN 0
    END
    UPDATE Register_Meeting_TrainingClassStudent SET IsSign = 1, SignDate = GETDATE()
    WHERE IsNull(IsSign, 0) <> 1 AND ID IN (
        SELECT a.ID FROM Register_Meeting_TrainingClassStudent a
        INNER JOIN Register_Member b ON a.MemberID = b.ID
        INNER JOIN Register_Meeting_MemberRegisterTrainingClass c ON a.MemberRegisterTrainingClassID = c.ID
        INNER JOIN Register_Meeting_MemberRegister m ON c.MemberRegisterID = m.ID
        WHERE c.TrainingClassID = CAST(@resourceId AS bigint) AND m.Status NOT IN (2, 5) AND b.MemberName = @MemberName AND b.Mobile = @Mobile)
    SELECT N'1§签到成功§' + @MemberName AS Result
    RETURN 0
END
GO
