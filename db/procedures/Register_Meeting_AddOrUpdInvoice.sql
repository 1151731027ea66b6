-- 保存报名的一张发票：@ID 大于 0 时修改，否则新增；@BillAddress、@BillPhone、@BillBank、@BillContact（发票联系人）、@BillType（1 专用发票）、@BillCredit 只有部分页面传入
CREATE PROCEDURE Register_Meeting_AddOrUpdInvoice
    @ID bigint,
    @BillCompanyName nvarchar(200),
    @BillTaxpayer nvarchar(100),
    @BillPeopleNum int,
    @BillMoney decimal(18,2),
    @BillAddress nvarchar(300) = NULL,
    @BillPhone nvarchar(50) = NULL,
    @BillBank nvarchar(200) = NULL,
    @BillMail nvarchar(100),
    @kind int,
    @RegisterID bigint,
    @BillContact nvarchar(100) = NULL,
    @BillType int = NULL,
    @BillCredit nvarchar(100) = NULL
AS
BEGIN
    IF @ID > 0
        UPDATE Register_Invoice SET BillCompanyName=@BillCompanyName, BillTaxpayer=@BillTaxpayer, BillPeopleNum=@BillPeopleNum, BillMoney=@BillMoney,
            BillAddress=IsNull(@BillAddress, BillAddress), BillPhone=IsNull(@BillPhone, BillPhone), BillBank=IsNull(@BillBank, BillBank), BillMail=@BillMail, BillContact=IsNull(@BillContact, BillContact),
            BillType=IsNull(@BillType, BillType), BillCredit=IsNull(@BillCredit, BillCredit)
        WHERE ID=@ID AND RegisterID=@RegisterID
    ELSE
        INSERT INTO Register_Invoice (RegisterID, Kind, BillCompanyName, BillTaxpayer, BillPeopleNum, BillMoney, BillAddress, BillPhone, BillBank, BillMail, BillContact, BillType, BillCredit, CreateDate)
        VALUES (@RegisterID, @kind, @BillCompanyName, @BillTaxpayer, @BillPeopleNum, @BillMoney, @BillAddress, @BillPhone, @BillBank, @BillMail, @BillContact, @BillType, @BillCredit, GETDATE())
    RETURN 0
END
GO
