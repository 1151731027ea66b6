-- Only the rows the jobs need.

-- ===== Credit declaration =====
-- 10403015/0：部署服务的协会（13 诚信平台）；2010：附件存放路径（相对站点根目录）
INSERT INTO System_ParamValue (ParamTypeID, ParamValueID, ParamValue, ParamValueName) VALUES (10403015, 0, '13', N'协会类别')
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
