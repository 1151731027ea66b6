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
