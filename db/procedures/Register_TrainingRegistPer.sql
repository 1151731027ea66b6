-- 保存一位培训学员（Register_Member）：按姓名在单位账号 @ComPanyName 下查找，有则修改，无则新增为该单位的人员；返回人员 ID
-- @RegisterID 为报名表填的身份证号，同时存为报名表、人员列表读取的 CardID
CREATE PROCEDURE Register_TrainingRegistPer
    @MemberName nvarchar(50) = NULL,
    @Sex nvarchar(20) = NULL,
    @RegisterID nvarchar(50) = NULL,
    @JobTitle int = NULL,
    @OtherJobTitle nvarchar(50) = NULL,
    @ComPanyName nvarchar(100) = NULL,
    @District nvarchar(50) = NULL,
    @OfficeProjectName nvarchar(100) = NULL,
    @OfficeProjectAddress nvarchar(200) = NULL,
    @Mobile nvarchar(50) = NULL,
    @Phone nvarchar(50) = NULL,
    @Email nvarchar(100) = NULL,
    @JobTitleYears int = NULL,
    @HomeAddress nvarchar(200) = NULL,
    @TaxRegistNo nvarchar(100) = NULL,
    @EntPhone nvarchar(100) = NULL,
    @TaxRegistBankAccount nvarchar(100) = NULL,
    @TaxRegistBank nvarchar(100) = NULL,
    @ProjectName nvarchar(2000) = NULL,
    @Education nvarchar(100) = NULL,
    @PhotoIDFile nvarchar(300) = NULL,
    @Age nvarchar(20) = NULL,
    @Nation nvarchar(50) = NULL,
    @Major nvarchar(100) = NULL,
    @BirthDay nvarchar(20) = NULL,
    @Address nvarchar(300) = NULL
AS
BEGIN
    DECLARE @FatherID bigint, @ID bigint, @WorkCompany nvarchar(200)
    SELECT @FatherID = ID, @WorkCompany = IsNull(EntName, MemberName) FROM Register_Member WHERE RegisterID = @ComPanyName
    IF @FatherID IS NOT NULL
        SELECT @ID = ID FROM Register_Member WHERE MemberName = @MemberName AND FatherMemberID = @FatherID
    IF @ID IS NULL
    BEGIN
        INSERT INTO Register_Member (MemberName, Sex, RegisterID, CardID, JobTitle, OtherJobTitle, WorkCompany, FatherMemberID, MemberType, RegisterDate, District, OfficeProjectName,
            OfficeProjectAddress, Mobile, Phone, Email, JobTitleYears, HomeAddress, TaxRegistNo, EntPhone, TaxRegistBankAccount, TaxRegistBank, ProjectName, Education,
            PhotoIDFile, Age, Nation, Major, BirthDay, Address)
        VALUES (@MemberName, @Sex, @RegisterID, @RegisterID, @JobTitle, @OtherJobTitle, @WorkCompany, @FatherID, 2, GETDATE(), @District, @OfficeProjectName,
            @OfficeProjectAddress, @Mobile, @Phone, @Email, @JobTitleYears, @HomeAddress, @TaxRegistNo, @EntPhone, @TaxRegistBankAccount, @TaxRegistBank, @ProjectName, @Education,
            @PhotoIDFile, @Age, @Nation, @Major, @BirthDay, @Address)
        SET @ID = SCOPE_IDENTITY()
    END
    ELSE
        UPDATE Register_Member SET Sex = @Sex, RegisterID = IsNull(@RegisterID, RegisterID), CardID = IsNull(@RegisterID, CardID), JobTitle = @JobTitle, OtherJobTitle = @OtherJobTitle, District = @District,
            OfficeProjectName = @OfficeProjectName, OfficeProjectAddress = @OfficeProjectAddress, Mobile = @Mobile, Phone = @Phone, Email = @Email, JobTitleYears = @JobTitleYears,
            HomeAddress = @HomeAddress, TaxRegistNo = @TaxRegistNo, EntPhone = @EntPhone, TaxRegistBankAccount = @TaxRegistBankAccount, TaxRegistBank = @TaxRegistBank,
            ProjectName = @ProjectName, Education = @Education, PhotoIDFile = IsNull(@PhotoIDFile, PhotoIDFile), Age = @Age, Nation = @Nation, Major = @Major,
            BirthDay = @BirthDay, Address = @Address
        WHERE ID = @ID
    SELECT @ID AS ID
END
GO
