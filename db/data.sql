-- 作业所需的数据行。

-- 所属网站（10403015/0：0 为默认登录页 Login.aspx）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName,ParamFlag) VALUES(10403015,'0','0','所属客户',0)
GO
-- 登录安全：51 允许密码错误次数，52 密码更换周期（月，0 不要求）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName,ParamFlag) VALUES(901001,'51','5','密码错误次数上限',0)
GO
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName,ParamFlag) VALUES(901001,'52','0','密码更换周期(月)',0)
GO
-- 短信模板 10001：21 登录验证码（ParamFlag=1 时单位登录须短信验证），23 手机登录验证码，24 个人注册验证码
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName,ParamFlag) VALUES(10001,'21','您的登录验证码为验证码，30分钟内有效。','登录验证码',0)
GO
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName,ParamFlag) VALUES(10001,'23','您的登录验证码为验证码，30分钟内有效。','手机登录验证码',0)
GO
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName,ParamFlag) VALUES(10001,'24','您的注册验证码为验证码，30分钟内有效。','注册验证码',0)
GO
-- 单位会员类型
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName,ParamFlag) VALUES(105513,'2','2','会员',0)
GO
-- 第三方机构菜单（1055400520：7 可见的会员类型，8 可见的单位类型）
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName,ParamFlag) VALUES(1055400520,'7','','第三方机构会员类型',0)
GO
INSERT INTO System_ParamValue(ParamTypeID,ParamValueID,ParamValue,ParamValueName,ParamFlag) VALUES(1055400520,'8','','第三方机构单位类型',0)
GO
