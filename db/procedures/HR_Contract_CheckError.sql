-- 检查员工（@Users 逗号分隔）的合同：未解除（Status 1、2）的合同期间相互重叠，或结束日早于开始日的，
-- 在 ErrorInfo 记下原因；有问题时返回 NS_Code -1 与第一条原因
CREATE PROCEDURE HR_Contract_CheckError
    @Users varchar(8000),
    @UserID bigint = 0
AS
BEGIN
    UPDATE HR_Contract SET ErrorInfo = NULL WHERE UserID IN (SELECT F1 FROM f_splitstr(@Users, ','))
    UPDATE HR_Contract SET ErrorInfo = '合同结束日期早于开始日期'
    WHERE UserID IN (SELECT F1 FROM f_splitstr(@Users, ',')) AND EndDate IS NOT NULL AND EndDate < BeginDate
    UPDATE HR_Contract SET ErrorInfo = '合同期间与其他合同重叠'
    WHERE UserID IN (SELECT F1 FROM f_splitstr(@Users, ',')) AND Status IN ('1', '2') AND ErrorInfo IS NULL
      AND EXISTS(SELECT 1 FROM HR_Contract B WHERE B.UserID = HR_Contract.UserID AND B.ID <> HR_Contract.ID AND B.Status IN ('1', '2')
                 AND B.BeginDate <= IsNull(HR_Contract.EndDate, '9999-12-31') AND IsNull(B.EndDate, '9999-12-31') >= HR_Contract.BeginDate)
    IF EXISTS(SELECT 1 FROM HR_Contract WHERE UserID IN (SELECT F1 FROM f_splitstr(@Users, ',')) AND ErrorInfo IS NOT NULL)
        SELECT TOP 1 -1 AS NS_Code, ErrorInfo AS NS_Summary FROM HR_Contract
        WHERE UserID IN (SELECT F1 FROM f_splitstr(@Users, ',')) AND ErrorInfo IS NOT NULL ORDER BY ID
    ELSE
        SELECT 100 AS NS_Code, '合同正常' AS NS_Summary
END
GO
