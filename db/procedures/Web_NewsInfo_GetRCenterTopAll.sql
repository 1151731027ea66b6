-- 研究中心首页（RCenterDefault.aspx）各栏目信息，按位置读取：
-- 0 图片轮播 108210（前 5 条），1 要闻 108210（第 6 条起），2 中心动态 108250，3 中心简介 108200（取第一条的 Content），
-- 4 中心观点 108220，5 研究报告 108300，6 学术中心 108310，7 政策法规 108320，8 图片链接 108240（前两条），
-- 9 增值税专栏 108230，10 数据分析 108330，11 机构增员 108340
CREATE PROCEDURE Web_NewsInfo_GetRCenterTopAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT TOP 5 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A
    WHERE A.KindID = '108210' AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A
    WHERE A.KindID = '108210' AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
        AND A.ResourceID NOT IN (SELECT TOP 5 A.ResourceID FROM WEB_Resource A WHERE A.KindID = '108210' AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay) ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A
    WHERE A.KindID = '108250' AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 1 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A
    WHERE A.KindID = '108200' AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A
    WHERE A.KindID = '108220' AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A
    WHERE A.KindID = '108300' AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A
    WHERE A.KindID = '108310' AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A
    WHERE A.KindID = '108320' AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 2 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A
    WHERE A.KindID = '108240' AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A
    WHERE A.KindID = '108230' AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A
    WHERE A.KindID = '108330' AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A
    WHERE A.KindID = '108340' AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
END
GO
