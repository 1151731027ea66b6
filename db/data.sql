-- 系统参数：10403015 站点所服务的协会（RegType，参数号 1 须排在该类型最前），2003 证书查询按钮文字
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (10403015, '1', '1', N'协会类型')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (2003, '1', N'证书查询', N'证书查询按钮')
GO
-- 门户信息栏目
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1005', N'首页轮播', '0', 1, 1)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1010', N'通知公告', '0', 1, 2)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1020', N'图片资讯', '0', 1, 3)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1030', N'最新资讯', '0', 1, 4)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1040', N'行业动态', '0', 1, 5)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1050', N'人才官网', '0', 1, 6)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1060', N'会员服务', '0', 1, 7)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1070', N'协会动态', '0', 1, 8)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1080', N'视频', '0', 1, 9)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1090', N'专栏信息', '0', 1, 10)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1100', N'期刊', '0', 1, 11)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1110', N'下载专区', '0', 1, 12)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1120', N'常见问题', '0', 1, 13)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1130', N'会刊', '0', 1, 14)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1140', N'合作单位', '0', 1, 15)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1150', N'专题', '0', 1, 16)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1160', N'调查', '0', 1, 17)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1170', N'技能匹配', '0', 1, 18)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('2010', N'协会声音', '0', 1, 20)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('2060', N'系统公告', '0', 1, 21)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('2070', N'会员风采', '0', 1, 22)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('2080', N'地方活动', '0', 1, 23)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('5010', N'政策法规', '0', 1, 30)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('501050', N'政策首页', '5010', 2, 31)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('5030', N'工作动态', '0', 1, 32)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('503010', N'工作动态', '5030', 2, 33)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('5091', N'会员简介', '0', 1, 34)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('5095', N'会员单位', '0', 1, 35)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('80', N'标准规范', '0', 1, 40)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('81', N'行业报告', '0', 1, 41)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('90', N'培训信息', '0', 1, 42)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('91', N'继教园地', '0', 1, 43)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('7030', N'合作伙伴', '0', 1, 50)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('7040', N'友情链接', '0', 1, 51)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('7085', N'广告图片', '0', 1, 52)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('100001', N'专家库', '0', 1, 60)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('10600125', N'服务指南', '0', 1, 61)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('108000', N'协会资讯', '0', 1, 70)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('107001', N'信用动态', '0', 1, 71)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('107002', N'信用政策', '0', 1, 72)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('107003', N'信用公示', '0', 1, 73)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('107004', N'信用知识', '0', 1, 74)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('109005', N'协会动态', '0', 1, 80)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('109006', N'通知公告', '0', 1, 81)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('108011', N'学习园地', '108000', 2, 82)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('108021', N'题库练习', '108000', 2, 83)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('108031', N'考试信息', '108000', 2, 84)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('108041', N'学分查询', '108000', 2, 85)
GO
-- ===== 会员 =====
-- 10552501 会员期限（月）；105514/105513 会员类型（ParamFlag=1 可选，Status=1 显示）；10400501 职务；10400568 资质等级
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (10552501, 1, '12', '会员期限（月）', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (105514, 2, '', '会员', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (105514, 5, '', '理事', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (105514, 6, '', '常务理事', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (105513, 2, '2000', '会员', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (105513, 5, '6000', '理事', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (105513, 6, '15000', '常务理事', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (10400501, 1, '', '总经理', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (10400501, 2, '', '副总经理', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (10400568, 1, '', '一级', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (10400568, 2, '', '二级', 1, 1)
GO
-- ===== 会员 end =====
-- ===== 会员账号 =====
-- 登录安全 901001：51 允许密码错误次数，52 密码更换周期（月，0 不要求）
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (901001, '51', '5', N'密码错误次数上限', 0)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (901001, '52', '0', N'密码更换周期(月)', 0)
-- 短信模板 10001（模板中“验证码”替换为验证码）：21 登录验证码（ParamFlag=1 时单位账号登录须短信验证），23 手机登录，24 个人注册
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10001, '21', N'您的登录验证码为验证码，30分钟内有效。', N'登录验证码', 0)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10001, '23', N'您的登录验证码为验证码，30分钟内有效。', N'手机登录验证码', 0)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10001, '24', N'您的注册验证码为验证码，30分钟内有效。', N'注册验证码', 0)
-- 第三方机构菜单 1055400520：7 可见的会员类型，8 可见的单位类型（空为不显示）
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (1055400520, '7', '', N'第三方机构会员类型', 0)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (1055400520, '8', '', N'第三方机构单位类型', 0)
GO
-- Rows the jobs need (T-SQL).

-- Which association this deployment serves (SelraTra.Common.Util.RegType): 1
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10403015, 1, '1', '网站类型', 1)
GO

-- ===== Activities =====
-- Site kinds: activity registration (10600130), meetings (10600103), information collection (10600115), batches (10600152)
INSERT INTO WEB_ResourceKind (KindID, KindName, Flag) VALUES ('10600130', '活动报名', 1)
INSERT INTO WEB_ResourceKind (KindID, KindName, Flag) VALUES ('10600103', '会议报名', 1)
INSERT INTO WEB_ResourceKind (KindID, KindName, Flag) VALUES ('10600115', '信息采集', 1)
INSERT INTO WEB_ResourceKind (KindID, KindName, Flag) VALUES ('10600152', '报名批次', 1)
GO
-- Registration code rule 10601501 (PublicFuction.ConfirmRoleCode): HD + date + 4-digit serial; 2 holds the serial
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10601501, 1, 'HD{yyyy}{MM}{dd}{NNNN}', '报名号规则', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10601501, 2, '0', '报名号流水', 1)
GO
-- Registration status names (10601505)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10601505, 1, '1', '已报名', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10601505, 2, '2', '已取消', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10601505, 3, '3', '已确认', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10601505, 4, '4', '退回修改', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10601505, 5, '5', '已删除', 1)
GO
-- Attendee form lists: education (5), major (10400562), job title (10400501)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (5, 1, '本科', '本科', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (5, 2, '大专', '大专', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (5, 6, '其他', '其他', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10400562, 1, '物业管理', '物业管理', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10400562, 99, '其他', '其他', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10400501, 1, '初级', '初级', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10400501, 2, '中级', '中级', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10400501, 3, '高级', '高级', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10400501, 4, '正高级', '正高级', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10400501, 99, '其他', '其他', 1)
GO
-- Member type names (105513)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (105513, 1, '1', '非会员', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (105513, 2, '2', '会员', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (105513, 5, '5', '理事', 1)
GO

-- ===== Credit declaration =====
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (2010, 1, 'SelraTra/', N'附件存放路径')
GO
INSERT INTO System_Area (AreaCode, AreaName, ParentAreaCode, Layer) VALUES ('330000', N'浙江省', '0', 1)
INSERT INTO System_Area (AreaCode, AreaName, ParentAreaCode, Layer) VALUES ('330100', N'杭州市', '330000', 2)
INSERT INTO System_Area (AreaCode, AreaName, ParentAreaCode, Layer) VALUES ('330106', N'西湖区', '330100', 3)
INSERT INTO Streets (StreetCode, StreetName, CountyCode) VALUES ('330106001', N'北山街道', '330106')
GO
-- 优良事实分值（一级分类 01-05）
INSERT INTO Register_TypeValue_Integral (TypeCode, ParentTypeCode, TypeName, TypeValue) VALUES ('01', '0', N'获得荣誉', 5)
INSERT INTO Register_TypeValue_Integral (TypeCode, ParentTypeCode, TypeName, TypeValue) VALUES ('02', '0', N'示范项目', 4)
INSERT INTO Register_TypeValue_Integral (TypeCode, ParentTypeCode, TypeName, TypeValue) VALUES ('03', '0', N'社会公益', 3)
INSERT INTO Register_TypeValue_Integral (TypeCode, ParentTypeCode, TypeName, TypeValue) VALUES ('04', '0', N'标准制定', 3)
INSERT INTO Register_TypeValue_Integral (TypeCode, ParentTypeCode, TypeName, TypeValue) VALUES ('05', '0', N'行业表彰', 2)
GO
