-- 取一张证书（带类别名称），供短信验证与证书展示页
CREATE PROCEDURE Certificate_GetList
    @CetID bigint
AS
BEGIN
    SELECT C.*, K.KindName
    FROM Register_Certificate C
    LEFT JOIN Register_CertificateKind K ON K.KindId = C.CertificateType
    WHERE C.ID = @CetID
END
GO
