-- 首页（Default.aspx）各栏目信息，按位置读取，顺序不可变：
-- 0 首页轮播 1005，1 通知公告 1010，2 图片资讯 1020，3/4 最新资讯 1030（头条一条、其余），
-- 5/6 行业动态 1040（头条一条、其余），7 人才官网 1050，8 会员服务 1060，9 协会动态 1070，10 视频 1080，
-- 11 专栏信息 1090，12 期刊 1100，13 下载专区 1110，14 常见问题 1120，15 会刊 1130，16 合作单位 1140，
-- 17 广告图片 7085，18 专题 1150，19 调查 1160，20 友情链接 7040，21/22 技能匹配 1170（头条一条、其余）
-- 每栏含其下一级栏目，只取在显示期内的信息，置顶、排序号在前，新的在前
CREATE PROCEDURE Web_NewsInfo_GetTopAll
AS
BEGIN
    SET NOCOUNT ON
    SELECT TOP 5 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1005' OR B.Parent = '1005') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1010' OR B.Parent = '1010') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 5 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1020' OR B.Parent = '1020') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 1 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1030' OR B.Parent = '1030') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1030' OR B.Parent = '1030') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
        AND A.ResourceID NOT IN (SELECT TOP 1 A.ResourceID FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID WHERE (A.KindID = '1030' OR B.Parent = '1030') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay) ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 1 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1040' OR B.Parent = '1040') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1040' OR B.Parent = '1040') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
        AND A.ResourceID NOT IN (SELECT TOP 1 A.ResourceID FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID WHERE (A.KindID = '1040' OR B.Parent = '1040') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay) ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1050' OR B.Parent = '1050') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1060' OR B.Parent = '1060') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1070' OR B.Parent = '1070') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1080' OR B.Parent = '1080') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1090' OR B.Parent = '1090') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1100' OR B.Parent = '1100') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1110' OR B.Parent = '1110') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1120' OR B.Parent = '1120') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 1 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1130' OR B.Parent = '1130') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1140' OR B.Parent = '1140') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 6 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '7085' OR B.Parent = '7085') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1150' OR B.Parent = '1150') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1160' OR B.Parent = '1160') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 99 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '7040' OR B.Parent = '7040') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 1 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1170' OR B.Parent = '1170') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
    SELECT TOP 7 A.*, A.Title AS NewsTitle, A.ResourceID AS NewsID, A.KindID AS NewsClassID, A.PublicDate AS NewsDate, A.URL AS NewsOutLink, A.ImageUrl AS NewsImgUrl
    FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID
    WHERE (A.KindID = '1170' OR B.Parent = '1170') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay)
        AND A.ResourceID NOT IN (SELECT TOP 1 A.ResourceID FROM WEB_Resource A LEFT JOIN WEB_ResourceKind B ON A.KindID = B.KindID WHERE (A.KindID = '1170' OR B.Parent = '1170') AND (A.LimitDay = 0 OR DATEDIFF(d, A.StartDate, GETDATE()) <= A.LimitDay) ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC)
    ORDER BY A.TopPoint, A.OrderID, A.PublicDate DESC
END
GO
