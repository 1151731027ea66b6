-- 微信报名，两种调用：
-- 1) 个人报名（@RegisterID）：人员 @MemberID 报名批次 @TrainingClassID（报名号 @RegisterID）。已有有效报名时不再新增，返回原报名。
--    返回一行：RegisterID 报名号、MemberName、Content 会议标题、RegisterDate、QRCodeImageName 人员的报到二维码图片名、MeetSite、TrainingStuID、MemberRegisterID、IsSign 是否已签到
-- 2) 单位报名（@MemberIDs）：单位账号 @MemberID 为多名人员报名批次 @TrainingClassID，报名号 @RegisterCode；@UpType 大于 0 时修改该报名号的报名（重写人员）。
--    @MemberIDs 为“序号,人员ID,住宿(0 不住 1 单间 2 双间),'二维码图片名'”以 § 连起；费用 @ShouldBalance、@RegisterFee、@HotelFee、@lunchFee、@HotelMealsFee。
--    返回每名人员一行：QRContent 二维码内容（报名号#姓名#会议标题#人员ID）、QRCodeImageName 图片名
CREATE PROCEDURE Register_Meeting_PhoneRegist
    @TrainingClassID bigint,
    @MemberID bigint,
    @RegisterID nvarchar(50) = NULL,
    @TrainingClassName nvarchar(200) = NULL,
    @Amount int = NULL,
    @IsMeal int = NULL,
    @IsHotel int = NULL,
    @ShouldBalance decimal(18,2) = NULL,
    @HotelFee decimal(18,2) = NULL,
    @lunchFee decimal(18,2) = NULL,
    @RegisterFee decimal(18,2) = NULL,
    @HotelMealsFee decimal(18,2) = NULL,
    @InDate nvarchar(20) = NULL,
    @OutDate nvarchar(20) = NULL,
    @MemberIDs nvarchar(2000) = NULL,
    @RegisterCode nvarchar(50) = NULL,
    @UpType int = 0
AS
BEGIN
    DECLARE @StuID bigint, @RegID bigint, @RowID bigint, @Price decimal(18,2)
    IF @MemberIDs IS NOT NULL
    BEGIN
        IF IsNull(@UpType, 0) > 0
            SELECT @RegID = MAX(ID) FROM Register_Meeting_MemberRegister WHERE RegisterID = @RegisterCode AND Status NOT IN (2, 5)
        IF @RegID IS NULL
        BEGIN
            IF IsNull(@UpType, 0) > 0 RETURN -1
            INSERT INTO Register_Meeting_MemberRegister (RegisterID, MemberID, ResourceID, RegisterDate, Status, ShouldBalance, DiscountBalance, ActuralBalance, QRCodeImageName)
            SELECT @RegisterCode, @MemberID, ResourceID, GETDATE(), 1, 0, 0, 0, @RegisterCode + '.jpg' FROM Register_Meeting_TrainingClass WHERE ID = @TrainingClassID
            SET @RegID = SCOPE_IDENTITY()
        END
        UPDATE Register_Meeting_MemberRegister SET ShouldBalance = @ShouldBalance, RegisterFee = @RegisterFee, HotelFee = @HotelFee, LunchFee = CAST(@lunchFee AS nvarchar(20)),
            HotelMealsFee = CAST(@HotelMealsFee AS nvarchar(20)), IsMeal = @IsMeal, IsHotel = @IsHotel, InDate = @InDate, OutDate = @OutDate
        WHERE ID = @RegID
        DELETE FROM Register_Meeting_TrainingClassStudent WHERE MemberRegisterID = @RegID
        DELETE FROM Register_Meeting_MemberRegisterTrainingClass WHERE MemberRegisterID = @RegID
        INSERT INTO Register_Meeting_MemberRegisterTrainingClass (MemberRegisterID, TrainingClassID, Amount, Price, Balance)
        VALUES (@RegID, @TrainingClassID, @Amount, @RegisterFee / CASE WHEN IsNull(@Amount, 0) > 0 THEN @Amount ELSE 1 END, @RegisterFee)
        SET @RowID = SCOPE_IDENTITY()
        DECLARE @Rest nvarchar(2000), @Item nvarchar(500), @i int, @PerID bigint, @PerHotel int, @Img nvarchar(200)
        SET @Rest = @MemberIDs + '§'
        WHILE CHARINDEX('§', @Rest) > 0
        BEGIN
            SET @Item = LEFT(@Rest, CHARINDEX('§', @Rest) - 1)
            SET @Rest = SUBSTRING(@Rest, CHARINDEX('§', @Rest) + 1, 2000)
            IF @Item <> ''
            BEGIN
                SET @Item = SUBSTRING(@Item, CHARINDEX(',', @Item) + 1, 500)
                SET @PerID = CAST(LEFT(@Item, CHARINDEX(',', @Item) - 1) AS bigint)
                SET @Item = SUBSTRING(@Item, CHARINDEX(',', @Item) + 1, 500)
                SET @PerHotel = CAST(LEFT(@Item, CHARINDEX(',', @Item) - 1) AS int)
                SET @Img = REPLACE(SUBSTRING(@Item, CHARINDEX(',', @Item) + 1, 500), '''', '')
                INSERT INTO Register_Meeting_TrainingClassStudent (MemberRegisterTrainingClassID, MemberRegisterID, MemberID, QRCodeImageName, IsSign, IsMeal, IsHotel)
                VALUES (@RowID, @RegID, @PerID, @Img, 0, @IsMeal, @PerHotel)
            END
        END
        SELECT M.RegisterID + '#' + IsNull(P.MemberName, '') + '#' + IsNull(W.Title, '') + '#' + CAST(T.ID AS nvarchar(20)) AS QRContent, T.QRCodeImageName
        FROM Register_Meeting_TrainingClassStudent T
        INNER JOIN Register_Meeting_MemberRegister M ON T.MemberRegisterID = M.ID
        LEFT JOIN Register_Member P ON T.MemberID = P.ID
        LEFT JOIN WEB_Resource W ON M.ResourceID = W.ID
        WHERE T.MemberRegisterID = @RegID ORDER BY T.ID
        RETURN 1
    END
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
