-- 会员的福利：第一个结果集为未领取的福利（IsOutDate 1 已过期），第二个为已领取的（ID 为领取记录号）
CREATE PROCEDURE Welfare_GetMyWelfareSituation
    @userId varchar(32)
AS
BEGIN
    SELECT W.ID, W.WelfareTitle, W.WelfareType, W.Introduction,
        CASE WHEN W.EndDate IS NOT NULL AND W.EndDate < CONVERT(date, GETDATE()) THEN 1 ELSE 0 END AS IsOutDate
    FROM Register_Welfare W
    WHERE ISNULL(W.Status, 1) = 1
      AND (W.BeginDate IS NULL OR W.BeginDate <= GETDATE())
      AND NOT EXISTS (SELECT 1 FROM Register_WelfareGetCondition G WHERE G.WelfareId = W.ID AND G.MemberId = @userId)
    ORDER BY W.ID DESC

    SELECT G.ID, W.WelfareTitle, M.MemberName, G.GetTime, W.WelfareType, W.FileUrl, G.CodeString, W.Introduction
    FROM Register_WelfareGetCondition G
    JOIN Register_Welfare W ON W.ID = G.WelfareId
    LEFT JOIN Register_Member M ON M.ID = G.MemberId
    WHERE G.MemberId = @userId
    ORDER BY G.ID DESC
END
GO
