-- 杭州首页（Index.aspx）各栏目信息，按位置读取：
-- 0 图片轮播 9910，1 热门资讯 9911，2 行业动态 990202，3 物业快读 990203，4 物业专题 990204，5 行业资讯 990201，
-- 6 行业法规 99020501，7 行业政策 99020502，8 业界风采 9912，9 专家专栏 9913，10 协会介绍 9914，11 视频 9915，
-- 12 焦点新闻 935，13 党建 9916，14 会员之家 9917，15 培训 9918，16 活动 9919
-- 每栏含其下一级栏目，只取在显示期内的信息，置顶、排序号在前，新的在前
CREATE PROCEDURE Web_NewsInfo_HZGetTopAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT TOP 5 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '9910' OR B.Parent = '9910') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 8 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '9911' OR B.Parent = '9911') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 8 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '990202' OR B.Parent = '990202') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 8 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '990203' OR B.Parent = '990203') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 8 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '990204' OR B.Parent = '990204') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 8 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '990201' OR B.Parent = '990201') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 8 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '99020501' OR B.Parent = '99020501') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 8 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '99020502' OR B.Parent = '99020502') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 8 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '9912' OR B.Parent = '9912') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 8 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '9913' OR B.Parent = '9913') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 1 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '9914' OR B.Parent = '9914') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 4 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '9915' OR B.Parent = '9915') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 5 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '935' OR B.Parent = '935') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 1 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '9916' OR B.Parent = '9916') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 1 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '9917' OR B.Parent = '9917') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 3 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '9918' OR B.Parent = '9918') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 3 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '9919' OR B.Parent = '9919') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
END
GO
