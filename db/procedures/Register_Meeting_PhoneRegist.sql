-- 微信报名：人员 @MemberID 报名批次 @TrainingClassID（报名号 @RegisterID）。已有有效报名时不再新增，返回原报名。
-- 返回一行：RegisterID 报名号、MemberName、Content 会议标题、RegisterDate、QRCodeImageName 人员的报到二维码图片名、MeetSite、TrainingStuID、MemberRegisterID、IsSign 是否已签到
CREATE PROCEDURE Register_Meeting_PhoneRegist
    @TrainingClassID bigint,
    @MemberID bigint,
    @RegisterID nvarchar(50)
AS
BEGIN
    DECLARE @StuID bigint, @RegID bigint, @RowID bigint, @Price decimal(18,2)
    SELECT @StuID = MAX(T.ID) FROM Register_Meeting_TrainingClassStudent T
        INNER JOIN Register_Meeting_MemberRegisterTrainingClass C ON T.MemberRegisterTrainingClassID = C.ID
        INNER JOIN Register_Meeting_MemberRegister M ON C.MemberRegisterID = M.ID
    WHERE C.TrainingClassID = @TrainingClassID AND T.MemberID = @MemberID AND M.Status NOT IN (2, 5)
    IF @StuID IS NULL
    BEGIN
        SELECT @Price = IsNull(Price, 0) FROM Register_Meeting_TrainingClass WHERE ID = @TrainingClassID
        INSERT INTO Register_Meeting_MemberRegister (RegisterID, MemberID, ResourceID, RegisterDate, Status, ShouldBalance, DiscountBalance, ActuralBalance, QRCodeImageName)
        SELECT @RegisterID, @MemberID, ResourceID, GETDATE(), 1, @Price, 0, 0, @RegisterID + '.jpg' FROM Register_Meeting_TrainingClass WHERE ID = @TrainingClassID
        SET @RegID = SCOPE_IDENTITY()
        INSERT INTO Register_Meeting_MemberRegisterTrainingClass (MemberRegisterID, TrainingClassID, Amount, Price, Balance)
        VALUES (@RegID, @TrainingClassID, 1, @Price, @Price)
        SET @RowID = SCOPE_IDENTITY()
        INSERT INTO Register_Meeting_TrainingClassStudent (MemberRegisterTrainingClassID, MemberRegisterID, MemberID, IsSign)
        VALUES (@RowID, @RegID, @MemberID, 0)
        SET @StuID = SCOPE_IDENTITY()
        UPDATE Register_Meeting_TrainingClassStudent SET QRCodeImageName = @RegisterID + '-' + CAST(@StuID AS nvarchar(20)) + '.jpg' WHERE ID = @StuID
    END
    SELECT M.RegisterID, P.MemberName, W.Title AS Content, M.RegisterDate, T.QRCodeImageName, P.MeetSite, T.ID AS TrainingStuID, M.ID AS MemberRegisterID, IsNull(T.IsSign, 0) AS IsSign
    FROM Register_Meeting_TrainingClassStudent T
    INNER JOIN Register_Meeting_MemberRegister M ON T.MemberRegisterID = M.ID
    LEFT JOIN Register_Member P ON T.MemberID = P.ID
    LEFT JOIN WEB_Resource W ON M.ResourceID = W.ID
    WHERE T.ID = @StuID
END
GO
