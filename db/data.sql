-- 系统参数：10403015 站点所服务的协会（RegType，参数号 1 须排在该类型最前），2003 证书查询按钮文字
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (10403015, '1', '1', N'协会类型')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (2003, '1', N'证书查询', N'证书查询按钮')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (10400508, '1', '1', N'部门选择只取末级部门')
GO
-- 门户信息栏目
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1005', N'首页轮播', '0', 1, 1)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1010', N'通知公告', '0', 1, 2)
-- 106030 续费会员资料：未缴本年度会费的会员不能下载其附件（SelraTra/Common/down.aspx）
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID, Flag) VALUES ('106030', N'会员资料', '0', 1, 90, 1)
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
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9010', N'设施图片', '0', 1, 90)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9050', N'设施动态', '0', 1, 91)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9070', N'设施政策', '0', 1, 92)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9080', N'设施标准', '0', 1, 93)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9090', N'设施技术', '0', 1, 94)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9100', N'设施产品', '0', 1, 95)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9110', N'设施案例', '0', 1, 96)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9120', N'设施企业', '0', 1, 97)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9130', N'设施展会', '0', 1, 98)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9140', N'设施培训', '0', 1, 99)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9150', N'设施下载', '0', 1, 100)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('108200', N'中心简介', '0', 1, 101)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('108210', N'中心要闻', '0', 1, 102)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('108220', N'中心观点', '0', 1, 103)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('108230', N'增值税专栏', '0', 1, 104)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('108240', N'图片链接', '0', 1, 105)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('108250', N'中心动态', '0', 1, 106)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('108300', N'研究报告', '0', 1, 107)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('108310', N'学术中心', '0', 1, 108)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('108320', N'政策法规', '0', 1, 109)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('108330', N'数据分析', '0', 1, 110)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('108340', N'机构增员', '0', 1, 111)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('5094', N'研究成果', '0', 1, 112)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('501055', N'相关报告', '5010', 2, 113)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('501090', N'资本市场', '5010', 2, 114)
GO
-- ===== 会员 =====
-- 10552501 会员期限（月）；105514/105513 会员类型（ParamFlag=1 可选，Status=1 显示）；10400501 职务；10400568 资质等级
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (10552501, 1, '12', '会员期限（月）', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (105514, 2, '', '会员', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (105514, 5, '', '理事', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (105514, 6, '', '常务理事', 1, 1)
-- 105511 会员级别（无母版的会员查询页），ParamValue 年会费（会费通知函）
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (105511, 2, '2000', '会员单位', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (105511, 5, '6000', '理事单位', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (105511, 6, '15000', '常务理事单位', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (105513, 2, '2000', '会员', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (105513, 5, '6000', '理事', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (105513, 6, '15000', '常务理事', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (10400501, 1, '', '总经理', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (10400501, 2, '', '副总经理', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (10400568, 1, '', '一级', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (10400568, 2, '', '二级', 1, 1)
-- 1055400501 注册类型（浙江信用申报的企业基本信息）
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (1055400501, 1, '', '有限责任公司', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (1055400501, 2, '', '股份有限公司', 1, 1)
GO
-- ===== 会员 end =====
-- ===== 会员账号 =====
-- 登录安全 901001：51 允许密码错误次数，52 密码更换周期（月，0 不要求）
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (901001, '51', '5', N'密码错误次数上限', 0)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (901001, '52', '0', N'密码更换周期(月)', 0)
-- 短信模板 10001（模板中“验证码”替换为验证码）：21 登录验证码（ParamFlag=1 时单位账号登录须短信验证），23 手机登录，24 个人注册
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10001, '21', N'您的登录码为验证码，30分钟内有效。', N'登录验证码', 0)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10001, '23', N'您的登录码为验证码，30分钟内有效。', N'手机登录验证码', 0)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10001, '24', N'您的注册码为验证码，30分钟内有效。', N'注册验证码', 0)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10001, '22', N'您的证书查询码为验证码，30分钟内有效。', N'证书查询验证码', 0)
-- 单位类型 1055400510：注册页（Register.aspx、RegisterPerson.aspx）的单位类型下拉，值记入 Register_Member.CompanyType
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (1055400510, '1', '1', N'物业服务企业')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (1055400510, '2', '2', N'开发建设单位')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (1055400510, '3', '3', N'第三方机构')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (1055400510, '4', '4', N'其他')
-- 第三方机构 1055400520：1-6 第三方机构页（ThirdParty/Default.aspx）上的说明文字，7 可见的会员类型，8 可见的单位类型（空为不显示）
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (1055400520, '7', '', N'第三方机构会员类型', 0)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (1055400520, '8', '', N'第三方机构单位类型', 0)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (1055400520, '1', '', N'第三方机构页说明1', 0)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (1055400520, '2', '', N'第三方机构页说明2', 0)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (1055400520, '3', '', N'第三方机构页说明3', 0)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (1055400520, '4', '', N'第三方机构页说明4', 0)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (1055400520, '5', '', N'第三方机构页说明5', 0)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (1055400520, '6', '', N'第三方机构页说明6', 0)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1012', N'济南横幅', '0', 1, 120)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1013', N'会员单位链接', '0', 1, 121)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1201', N'图片轮播', '0', 1, 122)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1202', N'协会要闻', '0', 1, 123)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1203', N'行业动态', '0', 1, 124)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1204', N'协会动态', '0', 1, 125)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1205', N'会员服务', '0', 1, 126)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1206', N'人才服务', '0', 1, 127)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1207', N'政策法规', '0', 1, 128)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1208', N'招标信息', '0', 1, 129)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1209', N'行业分析', '0', 1, 130)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1210', N'通知公告', '0', 1, 131)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1211', N'专栏信息', '0', 1, 132)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1214', N'下载专区', '0', 1, 133)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1215', N'常见问题', '0', 1, 134)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1216', N'广告图片', '0', 1, 135)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1021', N'协会要闻', '0', 1, 140)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1022', N'行业动态', '0', 1, 141)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1023', N'图片轮播', '0', 1, 142)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1024', N'通知公告', '0', 1, 143)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1025', N'会员服务', '0', 1, 144)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1026', N'会刊', '0', 1, 145)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1027', N'期刊', '0', 1, 146)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1028', N'广告位一', '0', 1, 147)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1029', N'广告位二', '0', 1, 148)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('1031', N'广告位三', '0', 1, 149)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('10600123', N'人才服务', '0', 1, 150)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('10600155', N'培训信息', '0', 1, 151)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('107000', N'信用建设', '0', 1, 152)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('10600122', N'专栏信息', '0', 1, 153)
GO
-- Rows the code needs (T-SQL).

-- ===== Activities =====
-- Site kinds: activity registration (10600130), meetings (10600103), information collection (10600115), batches (10600152)
INSERT INTO WEB_ResourceKind (KindID, KindName, Flag) VALUES ('10600130', '活动报名', 1)
INSERT INTO WEB_ResourceKind (KindID, KindName, Flag) VALUES ('10600103', '会议报名', 1)
INSERT INTO WEB_ResourceKind (KindID, KindName, Flag) VALUES ('10600115', '信息采集', 1)
INSERT INTO WEB_ResourceKind (KindID, KindName, Flag) VALUES ('10600152', '报名批次', 1)
GO
-- Registration code rule 10601501 (PublicFuction.ConfirmRoleCode): HD + date + 4-digit serial
INSERT INTO System_CodeRule (RoleTypeID, RuleName, CodeRule, SerialNo) VALUES (10601501, '报名号规则', 'HD{yyyy}{MM}{dd}{NNNN}', 0)
-- Ways of receiving the books (10601501, MeetingInfo.aspx 购买教材)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10601501, 1, '1', '现场领取', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10601501, 2, '2', '教材邮寄', 1)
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
GO

-- ===== Credit declaration =====
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (2010, 1, 'SelraTra/', N'附件存放路径')
GO
INSERT INTO System_Area (AreaCode, AreaName, ParentAreaCode, Layer) VALUES ('33', N'浙江省', '0', 1)
INSERT INTO System_Area (AreaCode, AreaName, ParentAreaCode, Layer) VALUES ('3301', N'杭州市', '33', 2)
INSERT INTO System_Area (AreaCode, AreaName, ParentAreaCode, Layer) VALUES ('330106', N'西湖区', '3301', 3)
INSERT INTO Streets (StreetCode, StreetName, CountyCode) VALUES ('330106001', N'北山街道', '330106')
GO
-- 优良事实分值（一级分类 01-05）
INSERT INTO Register_TypeValue_Integral (TypeCode, ParentTypeCode, TypeName, TypeValue) VALUES ('01', '0', N'获得荣誉', 5)
INSERT INTO Register_TypeValue_Integral (TypeCode, ParentTypeCode, TypeName, TypeValue) VALUES ('02', '0', N'示范项目', 4)
INSERT INTO Register_TypeValue_Integral (TypeCode, ParentTypeCode, TypeName, TypeValue) VALUES ('03', '0', N'社会公益', 3)
INSERT INTO Register_TypeValue_Integral (TypeCode, ParentTypeCode, TypeName, TypeValue) VALUES ('04', '0', N'标准制定', 3)
INSERT INTO Register_TypeValue_Integral (TypeCode, ParentTypeCode, TypeName, TypeValue) VALUES ('05', '0', N'行业表彰', 2)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9901', N'杭州头部背景', '0', 1, 160)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9902', N'杭州栏目', '0', 1, 161)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('990201', N'行业资讯', '9902', 2, 162)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('990202', N'行业动态', '9902', 2, 163)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('990203', N'物业快读', '9902', 2, 164)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('990204', N'物业专题', '9902', 2, 165)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('990205', N'政策法规', '9902', 2, 166)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('99020501', N'行业法规', '990205', 2, 167)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('99020502', N'行业政策', '990205', 2, 168)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9906', N'杭州友情链接', '0', 1, 169)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9907', N'星级评定', '0', 1, 169)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9910', N'图片轮播', '0', 1, 170)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9911', N'热门资讯', '0', 1, 171)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9912', N'业界风采', '0', 1, 172)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9913', N'专家专栏', '0', 1, 173)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9914', N'协会介绍', '0', 1, 174)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9915', N'视频', '0', 1, 175)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('935', N'焦点新闻', '0', 1, 176)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9916', N'党建', '0', 1, 177)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9917', N'会员之家', '0', 1, 178)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9918', N'培训', '0', 1, 179)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('9919', N'活动', '0', 1, 180)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('704010', N'友情链接一', '7040', 2, 181)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('704020', N'友情链接二', '7040', 2, 182)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('704030', N'友情链接三', '7040', 2, 183)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('704040', N'友情链接四', '7040', 2, 184)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('3305', N'信用动态', '0', 1, 190)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('3310', N'信用政策', '0', 1, 191)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('3315', N'信用公示', '0', 1, 192)
INSERT INTO WEB_ResourceKind (KindID, KindName, Parent, Layer, OrderID) VALUES ('3320', N'信用知识', '0', 1, 193)
GO
-- ===== HR：部门、管理员与人事参数 =====
SET IDENTITY_INSERT System_Department ON
GO
INSERT INTO System_Department(DepartmentID,DepartmentName,ParentID,FatherDepartmentID,Layer,AncestorID,AncestorName,OrderStr,deptAbbreviation) VALUES(1,N'总部',0,0,1,'',N'总部','001','ZB')
INSERT INTO System_Department(DepartmentID,DepartmentName,ParentID,FatherDepartmentID,Layer,AncestorID,AncestorName,OrderStr,deptAbbreviation) VALUES(2,N'客服部',1,1,2,'1|',N'总部/客服部','001002','KF')
GO
INSERT INTO System_Users(UserName,certificateName,DepartmentID,Post,Business,UserStatus) VALUES(N'管理员','admin',1,'1','1','1')
GO
INSERT INTO System_UserDepartmentRight(UserID,DepartmentID) VALUES(1,1)
INSERT INTO System_UserDepartmentRight(UserID,DepartmentID) VALUES(1,2)
GO
-- 奖惩类别（10405001）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10405001,1,'1',N'奖励')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10405001,2,'2',N'惩罚')
GO
-- 考核周期（10405005）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10405005,1,'1',N'月度')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10405005,2,'2',N'年度')
GO
-- BPM 数据库名（100801/2）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(100801,2,'BPM',N'BPM数据库')
GO
-- 岗位（30）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName,OrderId) VALUES(30,3,'3',N'客服',1)
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName,OrderId) VALUES(30,4,'4',N'文员',2)
GO
-- 日历日类型（10401502）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10401502,1,'1',N'工作日')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10401502,2,'2',N'休息日')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10401502,3,'3',N'节假日')
GO
-- 考勤月结（2024 年各月按自然月）
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202401,'2024-01-01','2024-01-31')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202402,'2024-02-01','2024-02-29')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202403,'2024-03-01','2024-03-31')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202404,'2024-04-01','2024-04-30')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202405,'2024-05-01','2024-05-31')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202406,'2024-06-01','2024-06-30')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202407,'2024-07-01','2024-07-31')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202408,'2024-08-01','2024-08-31')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202409,'2024-09-01','2024-09-30')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202410,'2024-10-01','2024-10-31')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202411,'2024-11-01','2024-11-30')
INSERT INTO HR_MonthClosing(CloseMonth,BeginDate,EndDate) VALUES(202412,'2024-12-01','2024-12-31')
GO
-- 中控考勤同步（10401551：1 是否同步，2 中控库连接串（加密），3 同步运行锁）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10401551,1,'0',N'中控考勤同步')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10401551,2,'',N'中控库连接串')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10401551,3,'0',N'同步运行中')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10401552,1,'0',N'每次同步都统计考勤')
GO
-- 人事档案：是否生成档案编号（10400530），花名册排序（10400520：0 按部门 1 按员工序号）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10400530,1,'1',N'生成档案编号')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10400520,1,'0',N'花名册排序')
GO
-- 性别（6；退休提醒按名称“女”取女职工退休年龄）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(6,1,'1',N'男')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(6,2,'2',N'女')
GO
-- 学历（5）、学位（10400535）、人事手续类别（10400506）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10400535,1,'1',N'学士')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10400535,2,'2',N'硕士')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10400506,1,'1',N'档案')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10400506,2,'2',N'社保')
GO
-- 离职类别（22）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(22,1,'1',N'辞职')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(22,2,'2',N'辞退')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(22,3,'3',N'商调')
GO
-- 合同状态（10400505）、合同类别（10405011）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10400505,1,'1',N'签订')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10400505,2,'2',N'续签')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10400505,3,'3',N'解除')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10405011,1,'1',N'固定期限')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10405011,2,'2',N'无固定期限')
GO
-- 合同签订状态（10400509，合同编号模板的 {SignStatusName}）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10400509,1,'1',N'首签')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10400509,2,'2',N'续签')
GO
-- 工龄算式（10400516/1，在 System_Users 上求值）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10400516,1,'DateDiff(year,workDate,getdate())',N'工龄算式')
GO
-- 评优结果（1040051180）、考核类别（1040051140）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(1040051180,1,'1',N'优秀')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(1040051180,2,'2',N'合格')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(1040051140,1,'1',N'年度考核')
GO
-- 培训类别/认证项目（10405045）、认证结果（260000）、培训经历类别（1040051199）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10405045,1,'1',N'岗位技能')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(260000,1,'1',N'通过')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(260000,2,'2',N'未通过')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(1040051199,1,'1',N'外部培训')
GO
-- 证书类型（10405010）、证书名称（10400537，上级为类型）、证书等级（10400538）、复查的培训类型（10400540）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10405010,1,'1',N'职业资格')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName,fatherParamTypeID) VALUES(10400537,1,'1',N'物业管理师','1')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10400538,1,'1',N'中级')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10400540,1,'1',N'继续教育')
GO
-- 保险类别（10400503）、参保状态（10405008）、薪级（27）、银行（29）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10400503,1,'1',N'养老保险')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10405008,1,'1',N'参保')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10405008,2,'2',N'退保')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(27,1,'1',N'一级')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(27,2,'2',N'二级')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(29,1,'1',N'工商银行')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(29,2,'2',N'建设银行')
GO

-- ===== Materials =====
-- 10570501：资料邮寄方式（参数值为邮费）
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (10570501, '1', '0', N'快递到付')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (10570501, '2', '10', N'邮寄')
GO

-- ===== Member surveys =====
-- 4010/1：一键表决所用的调研计划名称；该计划的一个问题与“同意”“不同意”两个答案
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (4010, '1', N'会员一键表决', N'一键表决调研计划')
INSERT INTO CRM_InvestPlan (PlanName, InvestType) VALUES (N'会员一键表决', 3)
GO
INSERT INTO CRM_InvestItem (InvestID, ParentID, ItemName, OrderID) SELECT ID, 0, N'表决', 1 FROM CRM_InvestPlan WHERE PlanName = N'会员一键表决'
GO
INSERT INTO CRM_InvestQuestionGroup (InvestItemID, GroupName, orderByID) SELECT I.ID, N'表决', 1 FROM CRM_InvestItem I JOIN CRM_InvestPlan P ON P.ID = I.InvestID WHERE P.PlanName = N'会员一键表决'
GO
INSERT INTO CRM_InvestQuestion (QuestionGroupID, QuestionName, QuestionType, IsShow, IsMainQuestion)
SELECT G.ID, N'是否同意本次表决事项', 1, 1, '1' FROM CRM_InvestQuestionGroup G JOIN CRM_InvestItem I ON I.ID = G.InvestItemID JOIN CRM_InvestPlan P ON P.ID = I.InvestID WHERE P.PlanName = N'会员一键表决'
GO
INSERT INTO CRM_InvestAnswer (QuestionID, AnswerName) SELECT Q.ID, N'同意' FROM CRM_InvestQuestion Q WHERE Q.QuestionName = N'是否同意本次表决事项'
INSERT INTO CRM_InvestAnswer (QuestionID, AnswerName) SELECT Q.ID, N'不同意' FROM CRM_InvestQuestion Q WHERE Q.QuestionName = N'是否同意本次表决事项'

-- ===== Credit grade declaration =====
-- 10750001 申报状态，10750004 申报类别，10750006 原信用等级
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (10750001, '1', '1', N'填报中')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (10750001, '2', '2', N'已提交待审核')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (10750004, '1', '1', N'初次申报')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (10750004, '2', '2', N'晋级申报')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (10750006, '0', '0', N'无')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (10750006, '1', '1', N'A级')
GO
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(5,101,'1',N'本科')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(5,102,'2',N'硕士研究生')
GO
-- 业务线（10400501，参数值 1、2；参数号避开其他部分的行）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10400501,101,'1',N'物业服务')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10400501,102,'2',N'会员服务')
GO
-- 职员类型（10405009）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10405009,1,'1',N'正式工')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10405009,2,'2',N'临时工')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(10405009,3,'3',N'劳务派遣')
GO
-- 协议类别（1040051236）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(1040051236,1,'1',N'保密协议')
GO
-- 工资项类别（26）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(26,1,'1',N'应发')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(26,2,'2',N'扣款')
GO
-- 应聘处理状态（1040051258）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(1040051258,1,'1',N'面试')
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(1040051258,2,'2',N'录用')
GO

-- ===== Meetings and training =====
-- Meeting kind (10600103) and training kind (10600101)
INSERT INTO WEB_ResourceKind (KindID, KindName, Flag) VALUES ('10600101', '培训报名', 1)
GO
-- Attendee job titles on the association-4 forms (107020)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (107020, 1, '1', '项目经理', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (107020, 99, '99', '其他', 1)
GO
-- Training registration code rule 10601502: PX + date + 4-digit serial
INSERT INTO System_CodeRule (RoleTypeID, RuleName, CodeRule, SerialNo) VALUES (10601502, '培训报名号规则', 'PX{yyyy}{MM}{dd}{NNNN}', 0)
-- Ways of receiving the receipt (10601502, MeetingInfo.aspx 收据领取)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10601502, 1, '1', '现场领取', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10601502, 2, '2', '发票邮寄', 1)
GO
-- Point kinds (10704020: ParamValueID = kind code, ParamValue = points)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10704020, 1, '5', '参加培训', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10704020, 2, '3', '参加会议', 1)
GO
-- Shake contest: the meeting batch (Register_Meeting_TrainingClass.ID) the contest runs for (107010, 1); set before a restart
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (107010, 1, '0', '摇一摇比赛批次', 1)
GO
-- Job title list on the training forms selects its sixth entry (10400501)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10400501, 5, '5', '员级', 1)
GO

-- 资料征订：后台网站地址（10403015/9，资料图片在其下），自提（10570501/3）
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (10403015, '9', '', N'后台地址')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (10570501, '3', '0', N'自提')
GO
GO
-- 10400569 专业委员会（专委会会员入会时选择）
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (10400569, 1, '1', N'白蚁防治专业委员会', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (10400569, 2, '2', N'房屋安全鉴定委员会', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (10400569, 3, '3', N'物业维修资金研究专业委员会', 1, 1)
GO
-- 2000 理事推荐、2002 常务理事推荐是否开放（参数号 1，大于 0 为开放）
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (2000, 1, '1', N'理事推荐开放', 1, 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag, Status) VALUES (2002, 1, '1', N'常务理事推荐开放', 1, 1)
GO
-- 工资项类别 3：个人所得税（以 BaseSalaryID 工资项为计税基数）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName) VALUES(26,3,'3',N'个税')
GO
-- 证书类别
INSERT INTO Register_CertificateKind (KindId, KindName, OrderID) VALUES ('010001', N'物业管理培训', 1)
INSERT INTO Register_CertificateKind (KindId, KindName, OrderID) VALUES ('020001', N'专业技术资格', 2)
GO
