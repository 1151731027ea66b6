-- 会员的福利情况：第一个结果集为已发布、本会员未领取的福利（IsOutDate 1 已过期），
-- 第二个为本会员已领取的福利（ID 为领取记录号）
CREATE PROCEDURE Welfare_GetMyWelfareSituation
    @userId varchar(32)
AS
BEGIN
    SELECT W.ID, W.WelfareTitle, W.WelfareType, W.Introduction,
           CASE WHEN W.EndDate IS NOT NULL AND W.EndDate < GETDATE() THEN 1 ELSE 0 END IsOutDate
      FROM Register_Welfare W
     WHERE W.Status = 1
       AND NOT EXISTS (SELECT 1 FROM Register_WelfareGetCondition G WHERE G.WelfareId = W.ID AND G.MemberId = @userId)
     ORDER BY W.ID DESC

    SELECT G.ID, W.WelfareTitle, M.MemberName, CONVERT(varchar(10), G.GetTime, 120) GetTime, W.WelfareType,
           W.FileUrl, G.CodeString, W.Introduction
      FROM Register_WelfareGetCondition G
     INNER JOIN Register_Welfare W ON W.ID = G.WelfareId
      LEFT JOIN Register_Member M ON M.ID = G.MemberId
     WHERE G.MemberId = @userId
     ORDER BY G.ID DESC
END
GO
