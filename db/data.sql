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
-- ===== 会员账号 end =====
