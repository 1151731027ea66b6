-- 保存报名的一张发票：@ID 大于 0 时修改，否则新增
CREATE PROCEDURE Register_Meeting_AddOrUpdInvoice
    @ID bigint,
    @BillCompanyName nvarchar(200),
    @BillTaxpayer nvarchar(100),
    @BillPeopleNum int,
    @BillMoney decimal(18,2),
    @BillAddress nvarchar(300),
    @BillPhone nvarchar(50),
    @BillBank nvarchar(200),
    @BillMail nvarchar(100),
    @kind int,
    @RegisterID bigint
AS
BEGIN
    IF @ID > 0
        UPDATE Register_Invoice SET BillCompanyName=@BillCompanyName, BillTaxpayer=@BillTaxpayer, BillPeopleNum=@BillPeopleNum, BillMoney=@BillMoney,
            BillAddress=@BillAddress, BillPhone=@BillPhone, BillBank=@BillBank, BillMail=@BillMail
        WHERE ID=@ID AND RegisterID=@RegisterID
    ELSE
        INSERT INTO Register_Invoice (RegisterID, Kind, BillCompanyName, BillTaxpayer, BillPeopleNum, BillMoney, BillAddress, BillPhone, BillBank, BillMail, CreateDate)
        VALUES (@RegisterID, @kind, @BillCompanyName, @BillTaxpayer, @BillPeopleNum, @BillMoney, @BillAddress, @BillPhone, @BillBank, @BillMail, GETDATE())
    RETURN 0
END
GO
