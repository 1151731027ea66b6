-- 济南首页（Default_Jn.aspx）各栏目信息，按位置读取：
-- 0 图片轮播 1201，1/2 协会要闻 1202（头条一条、其余），3/4 行业动态 1203（头条一条、其余），5 协会动态 1204，
-- 6 会员服务 1205，7 人才服务 1206，8 政策法规 1207，9 招标信息 1208，10 行业分析 1209，11 通知公告 1210，
-- 12 专栏信息 1211，13 下载专区 1214，14 常见问题 1215，15 广告图片 1216
-- 每栏含其下一级栏目，只取在显示期内的信息，置顶、排序号在前，新的在前
CREATE PROCEDURE Web_NewsInfo_JnGetTopAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT TOP 5 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1201' OR B.Parent = '1201') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 1 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1202' OR B.Parent = '1202') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1202' OR B.Parent = '1202') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
        AND A.ResourceID NOT IN (SELECT TOP 1 A.ResourceID FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID WHERE (A.KindID = '1202' OR B.Parent = '1202') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay) ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 1 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1203' OR B.Parent = '1203') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1203' OR B.Parent = '1203') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
        AND A.ResourceID NOT IN (SELECT TOP 1 A.ResourceID FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID WHERE (A.KindID = '1203' OR B.Parent = '1203') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay) ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1204' OR B.Parent = '1204') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1205' OR B.Parent = '1205') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1206' OR B.Parent = '1206') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1207' OR B.Parent = '1207') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1208' OR B.Parent = '1208') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1209' OR B.Parent = '1209') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1210' OR B.Parent = '1210') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1211' OR B.Parent = '1211') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1214' OR B.Parent = '1214') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1215' OR B.Parent = '1215') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 4 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1216' OR B.Parent = '1216') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
END
GO
