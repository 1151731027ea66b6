/*
 * Serves a page for editing or viewing one organisation record, which a member opens for their own
 * organisation and a back-office user (UserID session) can open by ID. OnInit decides when the
 * base page's initialisation runs. Page_Load answers the GetCitys region call on its own, hides
 * navigation for admin requests and calls InitData. InitData loads the record into row, sets
 * isGet, canSave and view, and loads the province table. The protected Get* helpers read row and
 * proTable to return HTML fragments: option lists, plain field values, and repeatable table rows
 * for service regions and main achievements stored as XML in the record. They give meaningful
 * results only after InitData has run.
 */
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI.HtmlControls;
using System.Xml.Linq;

namespace SelraTra.ThirdParty
{
    public class HzThirdParty : Common.BasePage
    {
        /// <summary>
        /// cmBll supplies the province list and every lower region list; thirdBll loads the
        /// organisation record.
        /// </summary>
        private CompanyMember cmBll = new CompanyMember();
        private CompanyThirdParty thirdBll = new CompanyThirdParty();
        /// <summary>
        /// The one record InitData accepted; it stays null when no record is found or the ownership
        /// check fails, and every Get* helper then falls back to blank defaults.
        /// </summary>
        protected DataRow row = null;
        /// <summary>
        /// Loaded by InitData on every request that is not GetCitys. GetRegionContent passes it to
        /// GetSelectProvinces, which iterates it without a null check, so it must be loaded first.
        /// </summary>
        protected DataTable proTable = null;
        protected string isback = null;
        /// <summary>
        /// "1" makes the region and achievement rows render disabled. Besides the query string,
        /// InitData forces it to "1" when the loaded record has status 1.
        /// </summary>
        protected string view = null; //1 查看页面
        protected string isAdmin = null;
        /// <summary>
        /// Stays true unless a record is loaded, in which case InitData replaces it with CanSave.
        /// </summary>
        protected bool canSave = true;
        /// <summary>
        /// Set true only by InitData, together with row, so a true value always comes with a loaded
        /// record.
        /// </summary>
        private bool isGet;
        private string id;
        protected SelraTra.UserControl.LeftMenu LeftMenu;
        /// <summary>
        /// InitData writes the loaded record's ID here; with no record it keeps its default.
        /// </summary>
        protected HtmlInputHidden hidID;
        /// <summary>
        /// The base OnInit, and with it the Init event, runs only in some cases. An admin request
        /// (isAdmin=1) without a UserID session calls it and returns. Otherwise it runs when there
        /// is no UserID session, unless method is postFile and a WEBUserID session exists. Example:
        /// method=postFile with only WEBUserID set skips it; a UserID session always skips it.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            var method = Request.QueryString["method"];
            if (Request.QueryString["isAdmin"] == "1")
            {
                if (Session["UserID"] == null)
                {
                    base.OnInit(e);
                    return;
                }
            }
            if (method != "postFile" || Session["WEBUserID"] == null)
            {
                if (Session["UserID"] == null)
                {
                    base.OnInit(e);
                }
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            view = Request.QueryString["view"];
            // Only the exact value "1" switches on admin mode; any other value or a missing
            // parameter means member mode.
            isAdmin = Request.QueryString["isAdmin"];
            var method = Request.QueryString["method"];
            // GetCitys writes only option HTML, and Response.End stops the page, so nothing below
            // runs for this call.
            if (method == "GetCitys")
            {
                // Member.AddressChange of a region select: the areas under the chosen one, as the options of the next select (dname 城市, 区县, 街道)
                Response.Write(GetSelectCity(cmBll.GetCitysHz(Request.QueryString["name"]), Request.QueryString["dname"], ""));
                Response.End();
            }
            // A member session (WEBUserID) takes precedence over a back-office session (UserID);
            // with neither, userID stays empty.
            var userID = string.Empty;
            if (Session["WEBUserID"] != null)
            {
                userID = Session["WEBUserID"].ToString();
            }
            else if (Session["UserID"] != null)
            {
                userID = Session["UserID"].ToString();
            }
            if (isAdmin == "1")
            {
                // Admin mode hides the left menu and the master page's top bar, top area and page
                // links.
                LeftMenu.Visible = false;
                ((NorsalixMasterPage)this.Master).siteTop1.Visible = false;
                ((NorsalixMasterPage)this.Master).divTop.Visible = false;
                ((NorsalixMasterPage)this.Master).pagelink.Visible = false;
            }

            if (isAdmin != "1")
            {
                // Any exception from handing the member services to the menu is swallowed, so the
                // rest of the page still loads.
                try
                {
                    LeftMenu.MemberServices = MemberServices;
                }
                catch (Exception) { }
            }

            InitData(userID);
        }
        private void InitData(string userID)
        {
            // Admin requests take the record ID from the posted form field ID instead of the query
            // string. An empty ID or "0" means the record is looked up by userID instead.
            string Id = Request.QueryString["id"];
            if (Request.QueryString["isAdmin"] == "1")
                Id = Request.Form["ID"];
            DataTable dt = !string.IsNullOrEmpty(Id) && Id != "0" ? thirdBll.GetThirdPartyByID(Id) : thirdBll.GetThirdPartyByMemberID(userID);
            // Any back-office session accepts the record, but a member only gets it when its
            // MemberID equals userID. Otherwise row stays null and the page renders as a blank
            // form.
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0 && (Session["UserID"] != null || PublicFuction.CNullToStr(dt.Rows[0]["MemberID"]) == userID))//会员只看本会员的机构信息
            {
                row = dt.Rows[0];
                // Id is read back from the row, so a lookup by member ID still puts the record's
                // own ID into the hidden field.
                Id = PublicFuction.CNullToStr(row["ID"]);
                isGet = true;
                // Must follow the row assignment, because CanSave reads row["status"] for member
                // sessions.
                canSave = CanSave;
                this.hidID.Value = Id;
                // A status of "1" locks the rows into view mode whatever the query string said.
                if (PublicFuction.CNullToStr(row["status"]) == "1")
                    view = "1";
            }
            // Loaded even when no record is found, since the blank region row still needs province
            // options.
            proTable = cmBll.GetProvincesHz();
        }
        /// <summary>
        /// 得到省份地区下拉框
        /// Add on 2014-03-08
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        protected string GetSelectProvinces(DataTable dt, string val)
        {
            string html = "";
            bool isSelect = false;
            foreach (DataRow row in dt.Rows)
            {
                // val must not be null, because Equals is called on it; callers pass "" for no
                // choice.
                isSelect = val.Equals(row["Province"].ToString());
                html += "<option value='" + row["Province"] + "'" + (isSelect ? "selected='selected'" : "") + ">" + row["Province"] + "</option>";
            }
            // The placeholder goes last and is selected only when no option above was marked
            // selected. It has no value attribute, so per HTML a form posts its text. Example: val
            // "" matches no listed province, so the placeholder is selected; a val equal to a
            // listed province selects that option instead.
            html += "<option  " + (html.IndexOf("selected") >= 0 ? "" : " selected='selected' " + "") + " >选择省份</option>";

            return html;
        }
        /// <summary>
        /// 得到城市地区下拉框集合
        /// Add on 2014-03-08
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        protected string GetSelectCity(DataTable dt, string cname, string val)
        {
            string html = "";
            bool isSelect = false;
            foreach (DataRow row in dt.Rows)
            {
                // All three lower levels (city, district, street) come from GetCitysHz and are
                // read from its City column.
                isSelect = val.Equals(row["City"].ToString());
                html += "<option value='" + row["City"] + "'" + (isSelect ? "selected='selected'" : "") + ">" + row["City"] + "</option>";
            }
            // cname only labels the placeholder, e.g. "区县" gives 选择区县. Selection follows the same
            // rule as GetSelectProvinces.
            html += "<option  " + (html.IndexOf("selected") >= 0 ? "" : " selected='selected' " + "") + " >选择" + cname + "</option>";
            return html;
        }
        /// <summary>
        /// 得到按字符串下拉框集合
        /// Add on 2014-03-08
        /// </summary>
        /// <param name="list"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        protected string GetSelectStr(List<string> list, string val)
        {
            string html = "";
            bool isSelect = false;
            foreach (string str in list)
            {
                isSelect = val.Equals(str);
                html += "<option value='" + str + "'" + (isSelect ? "selected='selected'" : "") + ">" + str + "</option>";
            }
            // The same placeholder rule with a fixed label; GetMainAchievements uses it for its
            // service-type list.
            html += "<option  " + (html.IndexOf("selected") >= 0 ? "" : " selected='selected' " + "") + " >---请选择---</option>";
            return html;
        }
        /// <summary>
        /// 获取服务区域列表
        /// </summary>
        /// <returns></returns>
        protected string GetRegionContent()
        {
            // Starts from one blank row: provinces with nothing chosen, the lower selects holding
            // only an empty-value placeholder, and the add button in the first cell.
            StringBuilder sb = new StringBuilder();
            var defaultProHtml = GetSelectProvinces(proTable, "");
            // cid names the select that receives the next level's options. This links province to
            // city to district to street through Member.AddressChange, so each lower select starts
            // empty until its parent changes.
            sb.AppendFormat(@"<tr><td style='width:50px;'><input name='BtnRegionContent' type='button' class='submit' value='增加' /></td>
                                          <td>
                                              <select id='selRegionProvince' name='RegionProvince' onchange='Member.AddressChange(this);' cid='RegionCity' notrequired ='1'>
                                                   {0}
                                              </select>
                                          </td>
                                          <td>
                                              <select id='selRegionCity' name='RegionCity' onchange='Member.AddressChange(this);' cid='RegionDistrict' dname='城市' notrequired ='1'>
                                                   <option value=''>选择城市</option>
                                              </select>
                                          </td>
                                          <td>
                                              <select id='selRegionDistrict' name='RegionDistrict' onchange='Member.AddressChange(this);' cid='RegionStreet' dname='区县' notrequired ='1'>
                                                   <option value=''>选择区县</option>
                                              </select>
                                          </td>
                                          <td>
                                              <select id='selRegionStreet' name='RegionStreet' dname='街道' notrequired ='1'>
                                                   <option value=''>选择街道</option>
                                              </select>
                                          </td>
                               </tr>", defaultProHtml);
            // Stored regions replace the blank row only when a record is loaded and its
            // RegionContent XML root has at least one child element. An empty column or a root
            // without children keeps the blank row. XElement.Parse throws on malformed text, and
            // nothing here catches it.
            if (isGet)
            {
                if (row != null)
                {
                    string regionXml = PublicFuction.CNullToStr(row["RegionContent"]);
                    if (!string.IsNullOrEmpty(regionXml))
                    {
                        XElement xe = XElement.Parse(regionXml);
                        var eles = xe.Elements();
                        if (eles != null && eles.Count() > 0)
                        {
                            sb.Clear();//清楚默认
                            int i = 0;
                            foreach (var ele in eles)
                            {
                                // Each child element holds one region as attributes. Each lower
                                // list is fetched by its parent's saved name, and a missing
                                // attribute becomes "" so nothing is chosen at that level.
                                // Example: RegionProvince=A and RegionCity=B, with no
                                // RegionDistrict, load A's cities with B selected and B's
                                // districts with the placeholder selected.
                                DataTable dtCity = cmBll.GetCitysHz(ele.Attribute("RegionProvince") == null ? "" : ele.Attribute("RegionProvince").Value);
                                DataTable dtDistrict = cmBll.GetCitysHz(ele.Attribute("RegionCity") == null ? "" : ele.Attribute("RegionCity").Value);
                                DataTable dtStreet = cmBll.GetCitysHz(ele.Attribute("RegionDistrict") == null ? "" : ele.Attribute("RegionDistrict").Value);
                                var html = GetSelectProvinces(proTable, ele.Attribute("RegionProvince") == null ? "" : ele.Attribute("RegionProvince").Value);
                                var cityHtml = GetSelectCity(dtCity, "城市", ele.Attribute("RegionCity") == null ? "" : ele.Attribute("RegionCity").Value);
                                var districtHtml = GetSelectCity(dtDistrict, "区县", ele.Attribute("RegionDistrict") == null ? "" : ele.Attribute("RegionDistrict").Value);
                                var streetHtml = GetSelectCity(dtStreet, "街道", ele.Attribute("RegionStreet") == null ? "" : ele.Attribute("RegionStreet").Value);
                                // Read-only rows disable all four selects and leave the button
                                // cell empty.
                                if (view == "1")
                                {
                                    sb.AppendFormat(@"<tr>
                                                              <td style='width:50px;'></td>
                                                              <td>
                                                                  <select id='selRegionProvince' name='RegionProvince' onchange='Member.AddressChange(this);' cid='RegionCity' notrequired ='1' disabled>
                                                                       {0}
                                                                  </select>
                                                              </td>
                                                              <td>
                                                                  <select id='selRegionCity' name='RegionCity' onchange='Member.AddressChange(this);' cid='RegionDistrict' dname='城市' notrequired ='1' disabled>
                                                                       {1}
                                                                  </select>
                                                              </td>
                                                              <td>
                                                                  <select id='selRegionDistrict' name='RegionDistrict' onchange='Member.AddressChange(this);' cid='RegionStreet' dname='区县' notrequired ='1' disabled>
                                                                       {2}
                                                                  </select>
                                                              </td>
                                                              <td>
                                                                  <select id='selRegionStreet' name='RegionStreet' dname='街道' notrequired ='1'disabled>
                                                                       {3}
                                                                  </select>
                                                              </td>
                                                    </tr>", html, cityHtml, districtHtml, streetHtml);
                                }
                                else
                                {
                                    // Editable rows put the add button on the first row only and a
                                    // delete button calling BtnDel on every later row; i counts
                                    // the rows already written.
                                    sb.AppendFormat(@"<tr>
                                                              <td style='width:50px;'>{0}</td>
                                                              <td>
                                                                  <select id='selRegionProvince' name='RegionProvince' onchange='Member.AddressChange(this);' cid='RegionCity' notrequired ='1'>
                                                                       {1}
                                                                  </select>
                                                              </td>
                                                              <td>
                                                                  <select id='selRegionCity' name='RegionCity' onchange='Member.AddressChange(this);' cid='RegionDistrict' dname='城市' notrequired ='1'>
                                                                       {2}
                                                                  </select>
                                                              </td>
                                                              <td>
                                                                  <select id='selRegionDistrict' name='RegionDistrict' onchange='Member.AddressChange(this);' cid='RegionStreet' dname='区县' notrequired ='1'>
                                                                       {3}
                                                                  </select>
                                                              </td>
                                                              <td>
                                                                  <select id='selRegionStreet' name='RegionStreet' dname='街道' notrequired ='1'>
                                                                       {4}
                                                                  </select>
                                                              </td>
                                                    </tr>", view == "1" ? "" : (i == 0 ? "<input name='BtnRegionContent' type='button' class='submit' value='增加' />" : "<input name='BtnDel' type='button' class='submit' value='删除' onclick='BtnDel(this)' />")
                                                          , html, cityHtml, districtHtml, streetHtml);
                                }
                                i++;
                            }
                        }
                    }
                }
            }
            // Returns either the single blank row or one row per stored region, never both,
            // because sb is cleared before stored rows are added.
            return sb.ToString();
        }
        /// <summary>
        /// 获取主要服务成果
        /// </summary>
        /// <returns></returns>
        protected string GetMainAchievements()
        {
            // The nine fixed service types. A saved ServiceType missing from this list matches no
            // option, so its row shows the placeholder as selected.
            List<string> list = new List<string>() { "招投标代理服务", "承接查验", "满意度调查", "信息化平台搭建", "物业服务费测算", "会务咨询服务", "综合查验评估监理", "物业专项维修资金和物业保修金申请使用", "其他" };
            StringBuilder sb = new StringBuilder();
            // The default blank achievement row with the add button, used when nothing is stored.
            sb.AppendFormat(@"<tr>
                                    <td style='width:50px;'><input name='BtnMainAchievements' type='button' class='submit' value='增加' /></td>
                                    <td><select id='selServiceType' name='ServiceType' class='NPT'>{0}</select></td>
                                    <td><input type='text' class='NPT' value='' name='ServiceProject' maxlength='50' /></td>
                                    <td><input type='text' class='NPT' value='' name='ServiceDate' maxlength='50' onfocus='WdatePicker()' placeholder='年/月/日' /></td>
                                    <td><textarea name='ServiceDescription' style='width: 130px; height: 38px;' placeholder='例：2023年12月为杭州市xx小区提供满意度调查服务'></textarea></td>
                               </tr>", GetSelectStr(list, ""));
            // Same rule as the regions: rows from the MainAchievements XML replace the default
            // only when a record is loaded and the root has child elements; each child carries its
            // four fields as attributes.
            if (isGet)
            {
                if (row != null)
                {
                    string mainXml = PublicFuction.CNullToStr(row["MainAchievements"]);
                    if (!string.IsNullOrEmpty(mainXml))
                    {
                        XElement xe = XElement.Parse(mainXml);
                        var eles = xe.Elements();
                        if (eles != null && eles.Count() > 0)
                        {
                            sb.Clear();//清楚默认
                            int i = 0;
                            foreach (var ele in eles)
                            {
                                // Project and date are HTML-encoded before they go inside value
                                // attributes. The description goes through
                                // PublicFunction.StrToHtml and becomes textarea content.
                                if (view == "1")
                                {
                                    sb.AppendFormat(@"<tr><td style='width:50px;'></td>
                                                                  <td><select id='selServiceType' name='ServiceType' class='NPT' disabled>{0}</select> </td>
                                                                  <td><input id='txtServiceProject' type='text' class='NPT' value='{1}' name='ServiceProject' disabled/></td>
                                                                  <td><input id='txtServiceDate' type='text' class='NPT' value='{2}' name='ServiceDate' maxlength='50' onfocus='WdatePicker()' placeholder='年/月/日' disabled/></td>
                                                                  <td><textarea id='txtServiceDescription' name='ServiceDescription' style='width: 130px; height: 38px;' placeholder='例：2023年12月为杭州市xx小区提供满意度调查服务' disabled>{3}</textarea></td>
                                                             </tr>", GetSelectStr(list, ele.Attribute("ServiceType") == null ? "" : ele.Attribute("ServiceType").Value),
                                                                  ele.Attribute("ServiceProject") == null ? "" : Server.HtmlEncode(ele.Attribute("ServiceProject").Value),
                                                                  ele.Attribute("ServiceDate") == null ? "" : Server.HtmlEncode(ele.Attribute("ServiceDate").Value),
                                                                  ele.Attribute("ServiceDescription") == null ? "" : PublicFunction.StrToHtml(ele.Attribute("ServiceDescription").Value));
                                }
                                else
                                {
                                    // As with regions, only the first editable row gets the add
                                    // button and later rows get a delete button.
                                    sb.AppendFormat(@"<tr><td style='width:50px;'>{0}</td>
                                                         <td><select id='selServiceType' name='ServiceType' class='NPT'>{1}</select> </td>
                                                         <td><input id='txtServiceProject' type='text' class='NPT' value='{2}' name='ServiceProject'/></td>
                                                         <td><input id='txtServiceDate' type='text' class='NPT' value='{3}' name='ServiceDate' maxlength='50' onfocus='WdatePicker()' placeholder='年/月/日'/></td>
                                                         <td><textarea id='txtServiceDescription' name='ServiceDescription' style='width: 130px; height: 38px;' placeholder='例：2023年12月为杭州市xx小区提供满意度调查服务'>{4}</textarea></td>
                                                    </tr>", view == "1" ? "" : (i == 0 ? "<input name='BtnMainAchievements' type='button' class='submit' value='增加' />" : "<input name='BtnDel' type='button' class='submit' value='删除' onclick='BtnDel(this)' />")
                                                           , GetSelectStr(list, ele.Attribute("ServiceType") == null ? "" : ele.Attribute("ServiceType").Value)
                                                           , ele.Attribute("ServiceProject") == null ? "" : Server.HtmlEncode(ele.Attribute("ServiceProject").Value)
                                                           , ele.Attribute("ServiceDate") == null ? "" : Server.HtmlEncode(ele.Attribute("ServiceDate").Value)
                                                           , ele.Attribute("ServiceDescription") == null ? "" : PublicFunction.StrToHtml(ele.Attribute("ServiceDescription").Value));
                                }
                                i++;
                            }
                        }
                    }
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Back-office sessions get the Modify flag of an Authorization built from a fixed code.
        /// Members may save only while the record's status is not "1" and WEBUserID is not null.
        /// The member branch reads row, so it is valid only after InitData has set row.
        /// </summary>
        public bool CanSave
        {
            get
            {
                if (Session["UserID"] != null)
                {
                    Authorization auth = new Authorization("105510");
                    return auth.Modify;
                }
                else
                {
                    string status = PublicFuction.CNullToStr(row["status"]);
                    return status != "1" && WEBUserID != null;
                }
            }
        }
        /// <summary>
        /// Returns "" unless a record is loaded and the column text is non-empty; otherwise
        /// PublicFuction.CNullToDateString formats the value.
        /// </summary>
        protected string GetDateValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    var tempVal = PublicFuction.CNullToStr(row[colName]);
                    if (string.IsNullOrEmpty(tempVal))
                    {
                        return "";
                    }
                    else
                    {
                        return PublicFuction.CNullToDateString(row[colName]);
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// With a loaded record, returns the column as text. Without one, only CompanyName has a
        /// fallback: the WorkCompany of the member found by the WEBUserID session. Any other
        /// column, or a member query with no rows, gives "".
        /// </summary>
        protected string GetValue(string colName)
        {
            if (isGet)
            {
                if (row != null)
                {
                    return PublicFuction.CNullToStr(row[colName]);
                }
                else
                {
                    if (colName == "CompanyName")
                    {
                        DataTable dt = new RegisterManagerLib.Member().Query(" And A.ID=" + Session["WEBUserID"]);
                        if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                        {
                            return PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]);
                        }
                    }
                }
            }
            else
            {
                if (colName == "CompanyName")
                {
                    DataTable dt = new RegisterManagerLib.Member().Query(" And A.ID=" + Session["WEBUserID"]);
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        return PublicFuction.CNullToStr(dt.Rows[0]["WorkCompany"]);
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// Returns the selected attribute for the option whose val equals the stored column text.
        /// With no record, the option with an empty val is selected, so a new form starts on its
        /// blank choice. Example: with no record, val "" gets selected="selected" and val "1" gets
        /// "".
        /// </summary>
        protected string GetSelValue(string colName, string val)
        {
            if (isGet)
            {
                if (row != null)
                {
                    var tempVal = PublicFuction.CNullToStr(row[colName]);
                    if (tempVal == val)
                        return "selected=\"selected\"";
                }
            }
            else
            {
                if (string.IsNullOrEmpty(val))
                {
                    return "selected=\"selected\"";
                }
            }
            return "";
        }
    }
}
