-- 保存培训报名：@MemberRegisterID 大于 0 时修改该报名，否则新增（该会员在该班次已有有效报名时不返回行）。
-- @MemberIDs 为学员列表：每人 "人员ID,住宿标准,班次ID,0,备注"，人与人以 § 分隔。返回报名 ID。
CREATE PROCEDURE Register_TrainingRegist
    @TrainingClassID bigint,
    @TrainingClassName nvarchar(200) = NULL,
    @MemberID bigint,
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
    @MemberIDs nvarchar(4000) = NULL,
    @RegisterCode nvarchar(100) = NULL,
    @MemberRegisterID bigint = 0,
    @BankFile nvarchar(300) = NULL,
    @ContactName nvarchar(100) = NULL,
    @ContactMobile nvarchar(100) = NULL,
    @CertificateSendType nvarchar(100) = NULL,
    @CertificateAddress nvarchar(300) = NULL,
    @InvoiceSendType nvarchar(100) = NULL,
    @InvoiceSendAddress nvarchar(300) = NULL,
    @InvoiceSendPName nvarchar(100) = NULL,
    @InvoiceSendMobile nvarchar(100) = NULL,
    @IsTemporaryStorage nvarchar(10) = NULL,
    @CerMailAddr nvarchar(300) = NULL,
    @CerMailPName nvarchar(100) = NULL,
    @CerMailMobile nvarchar(100) = NULL,
    @HotelID nvarchar(100) = NULL,
    @DateList nvarchar(4000) = NULL,
    @Cooperate nvarchar(4000) = NULL
AS
BEGIN
    DECLARE @RegID bigint, @ClassRowID bigint, @RegNo nvarchar(100)
    IF IsNull(@MemberRegisterID, 0) > 0
    BEGIN
        SET @RegID = @MemberRegisterID
        UPDATE Register_MemberRegister SET IsMeal = @IsMeal, IsHotel = @IsHotel, ShouldBalance = @ShouldBalance, HotelFee = @HotelFee, LunchFee = @lunchFee,
            RegisterFee = @RegisterFee, HotelMealsFee = @HotelMealsFee, InDate = @InDate, OutDate = @OutDate, BankFile = @BankFile, ContactName = @ContactName,
            ContactMobile = @ContactMobile, CertificateSendType = @CertificateSendType, CertificateAddress = @CertificateAddress, InvoiceSendType = @InvoiceSendType,
            InvoiceSendAddress = @InvoiceSendAddress, InvoiceSendPName = @InvoiceSendPName, InvoiceSendMobile = @InvoiceSendMobile, IsTemporaryStorage = @IsTemporaryStorage,
            CerMailAddr = @CerMailAddr, CerMailPName = @CerMailPName, CerMailMobile = @CerMailMobile, HotelID = @HotelID, DateList = @DateList, Cooperate = @Cooperate
        WHERE ID = @RegID
        DELETE FROM Register_TrainingClassStudent WHERE MemberRegisterID = @RegID
        DELETE FROM Register_MemberRegisterTrainingClass WHERE MemberRegisterID = @RegID
    END
    ELSE
    BEGIN
        IF EXISTS (SELECT 1 FROM Register_MemberRegisterTrainingClass C INNER JOIN Register_MemberRegister M ON C.MemberRegisterID = M.ID
                   WHERE M.MemberID = @MemberID AND C.TrainingClassID = @TrainingClassID AND M.Status NOT IN (2, 5))
            RETURN 0
        INSERT INTO Register_MemberRegister (RegisterID, MemberID, ResourceID, RegisterDate, Status, ShouldBalance, DiscountBalance, ActuralBalance, IsMeal, IsHotel, HotelFee,
            LunchFee, RegisterFee, HotelMealsFee, InDate, OutDate, BankFile, ContactName, ContactMobile, CertificateSendType, CertificateAddress, InvoiceSendType,
            InvoiceSendAddress, InvoiceSendPName, InvoiceSendMobile, IsTemporaryStorage, CerMailAddr, CerMailPName, CerMailMobile, HotelID, DateList, Cooperate)
        SELECT @RegisterCode, @MemberID, ResourceID, GETDATE(), 1, @ShouldBalance, 0, 0, @IsMeal, @IsHotel, @HotelFee,
            @lunchFee, @RegisterFee, @HotelMealsFee, @InDate, @OutDate, @BankFile, @ContactName, @ContactMobile, @CertificateSendType, @CertificateAddress, @InvoiceSendType,
            @InvoiceSendAddress, @InvoiceSendPName, @InvoiceSendMobile, @IsTemporaryStorage, @CerMailAddr, @CerMailPName, @CerMailMobile, @HotelID, @DateList, @Cooperate
        FROM Register_TrainingClass WHERE ID = @TrainingClassID
        SET @RegID = SCOPE_IDENTITY()
    END
    SELECT @RegNo = RegisterID FROM Register_MemberRegister WHERE ID = @RegID
    INSERT INTO Register_MemberRegisterTrainingClass (MemberRegisterID, TrainingClassID, TrainingClassName, Amount, Balance)
    VALUES (@RegID, @TrainingClassID, @TrainingClassName, @Amount, @ShouldBalance)
    SET @ClassRowID = SCOPE_IDENTITY()

    DECLARE @List nvarchar(4000), @Item nvarchar(400), @Pos int, @No int, @Person bigint, @Hotel int, @Rest nvarchar(400)
    SET @List = IsNull(@MemberIDs, '')
    SET @No = 0
    WHILE LEN(@List) > 0
    BEGIN
        SET @Pos = CHARINDEX(N'§', @List)
        IF @Pos > 0
        BEGIN
            SET @Item = SUBSTRING(@List, 1, @Pos - 1)
            SET @List = SUBSTRING(@List, @Pos + 1, 4000)
        END
        ELSE
        BEGIN
            SET @Item = @List
            SET @List = ''
        END
        IF CHARINDEX(',', @Item) > 0
        BEGIN
            SET @Person = CAST(SUBSTRING(@Item, 1, CHARINDEX(',', @Item) - 1) AS bigint)
            SET @Rest = SUBSTRING(@Item, CHARINDEX(',', @Item) + 1, 400)
            SET @Hotel = CASE WHEN CHARINDEX(',', @Rest) > 1 AND ISNUMERIC(SUBSTRING(@Rest, 1, CHARINDEX(',', @Rest) - 1)) = 1
                              THEN CAST(SUBSTRING(@Rest, 1, CHARINDEX(',', @Rest) - 1) AS int) ELSE 0 END
        END
        ELSE
        BEGIN
            SET @Person = CAST(@Item AS bigint)
            SET @Hotel = 0
        END
        SET @No = @No + 1
        INSERT INTO Register_TrainingClassStudent (MemberRegisterTrainingClassID, MemberRegisterID, MemberID, Is_Hotel, StudentNo, IsSign)
        VALUES (@ClassRowID, @RegID, @Person, @Hotel, IsNull(@RegNo, '') + '-' + RIGHT('0' + CAST(@No AS nvarchar(10)), 2), 0)
    END
    SELECT @RegID AS MemberRegisterID
END
GO
