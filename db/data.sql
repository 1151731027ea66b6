-- Rows the jobs need.

-- 网站类型（10403015/1：RegType；10403015/9：后台网站地址）
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (10403015, '9', '', '后台地址')
-- 资料邮寄方式（10570501：名称与邮费）
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (10570501, '1', '0', '快递到付')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (10570501, '2', '10', '邮寄')
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (10570501, '3', '0', '自提')
GO
