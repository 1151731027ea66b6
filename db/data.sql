-- Rows the jobs need (T-SQL).

-- Which association this deployment serves (SelraTra.Common.Util.RegType): 1
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10403015, 1, '1', '网站类型', 1)
GO

-- ===== Activities =====
-- Site kinds: activity registration (10600130), information collection (10600115), batches (10600152)
INSERT INTO WEB_ResourceKind (KindID, KindName, Flag) VALUES ('10600130', '活动报名', 1)
INSERT INTO WEB_ResourceKind (KindID, KindName, Flag) VALUES ('10600115', '信息采集', 1)
INSERT INTO WEB_ResourceKind (KindID, KindName, Flag) VALUES ('10600152', '报名批次', 1)
GO
-- Registration code rule 10601501: HD + date + 4-digit serial
INSERT INTO System_RoleCode (RoleCodeID, Prefix, DateFormat, SerialLength, CurrentDate, CurrentNo) VALUES ('10601501', 'HD', 'yyyyMMdd', 4, '', 0)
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

-- ===== Meetings and training =====
-- Meeting kind (10600103) and training kind (10600101)
INSERT INTO WEB_ResourceKind (KindID, KindName, Flag) VALUES ('10600103', '会议报名', 1)
INSERT INTO WEB_ResourceKind (KindID, KindName, Flag) VALUES ('10600101', '培训报名', 1)
GO
-- Attendee job titles on the association-4 forms (107020)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (107020, 1, '1', '项目经理', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (107020, 99, '99', '其他', 1)
GO
-- Training registration code rule 10601502: PX + date + 4-digit serial
INSERT INTO System_RoleCode (RoleCodeID, Prefix, DateFormat, SerialLength, CurrentDate, CurrentNo) VALUES ('10601502', 'PX', 'yyyyMMdd', 4, '', 0)
GO
-- Point kinds (10704020: ParamValueID = kind code, ParamValue = points)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10704020, 1, '5', '参加培训', 1)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10704020, 2, '3', '参加会议', 1)
GO
-- Job title list on the training forms selects its sixth entry (10400501)
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName, ParamFlag) VALUES (10400501, 5, '5', '员级', 1)
GO
