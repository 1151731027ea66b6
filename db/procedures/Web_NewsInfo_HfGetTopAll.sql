-- 合肥首页（HfMember/Default.aspx）各栏目信息，按位置读取：
-- 0 协会要闻 1021，1 行业动态 1022，2 图片轮播 1023，3 通知公告 1024，4 会员服务 1025，5 会刊 1026，6 期刊 1027，
-- 7/8/9 广告位一、二、三 1028、1029、1031
-- 每栏含其下一级栏目，只取在显示期内的信息，置顶、排序号在前，新的在前
CREATE PROCEDURE Web_NewsInfo_HfGetTopAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1021' OR B.Parent = '1021') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1022' OR B.Parent = '1022') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 5 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1023' OR B.Parent = '1023') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1024' OR B.Parent = '1024') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1025' OR B.Parent = '1025') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 1 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1026' OR B.Parent = '1026') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1027' OR B.Parent = '1027') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 2 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1028' OR B.Parent = '1028') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 2 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1029' OR B.Parent = '1029') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 2 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1031' OR B.Parent = '1031') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
END
GO
