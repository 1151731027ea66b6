/*
 * Lists the logged-in member's fee records. For members whose BasePage.RegType is 6 and whose
 * session MemberType is not "1", it shows a button that produces a Word fee notice. The click
 * handler reads the member's name, type label and type code, and derives an average and four-year
 * total fee plus the paid and owed years. It adds these values as extra columns on the single-row
 * DataTable. Each column value is then written into the template bookmark of the same name with
 * Aspose.Words, and the document is streamed to the response. Errors while building the document
 * are logged to the database and shown in a browser alert.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Aspose.Words;
using NPOI.XWPF.UserModel;
using NPOI.XWPF.Extractor;
using System.Linq;
using System.Text;

namespace SelraTra.UserControl {
    public partial class MyFeeList : UserControlBase {
        /// <summary>
        /// Page_Load sets its visibility on every request, including the postback raised by its own
        /// click.
        /// </summary>
        protected System.Web.UI.WebControls.LinkButton LinkButton1;
        protected DataTable list = null;
        private string ed;
        protected void Page_Load(object sender, EventArgs e) {
            // Runs on every request, including postbacks, so the fee list is reloaded before any
            // click handler runs.
            RegisterManager.CompanyMember.CompanyMemberFee feeDB = new RegisterManager.CompanyMember.CompanyMemberFee();
            this.list = feeDB.GetFeeListByMemberID(this.WEBUserID.ToString());
            string action = Request.QueryString["Code"];

            if (new SelraTra.Common.BasePage().RegType == 6 && !COSystemLib.Base.PublicFuction.CNullToStr(Session["MemberType"]).Equals("1"))//境内境外会员
            {
                LinkButton1.Visible = true;
            }
            else
            {
                LinkButton1.Visible = false;
            }
        }

        public string StyleText
        {
            get { return this.ed; }
            set { this.ed = value; }
        }

        /// <summary>
        /// Sends a file under the application root as an attachment; Response.End stops the rest of
        /// the request, so this call must come last.
        /// </summary>
        private void down(string filename) {
            Response.ContentType = "/doc";
            Response.AppendHeader("Content-Disposition", "attachment; filename=" + filename);
            Response.TransmitFile(Server.MapPath(filename)); //文件绝对路径         
            Response.End();
        }

        #region --导出Word 文件--

        /// <summary>
        /// 替换指定标记 （word中需要用${}填入标记）
        /// </summary>
        /// <param name="para">段落</param>
        /// <param name="key">标记</param>
        /// <param name="value">替换值</param>
        private void ReplaceKey(XWPFParagraph para, string key, string value) {
            var text = para.ParagraphText;
            var runs = para.Runs;
            var style = para.Style;
            // Replaces key inside each run separately and writes the run's whole text back at
            // position 0. A key that Word split across two runs is never matched, because no
            // single run holds all of it.
            for (int i = 0; i < runs.Count; i++) {
                var item = runs[i];
                text = item.ToString();
                text = text.Replace(key, value);
                runs[i].SetText(text, 0);
            }
        }
        #endregion

        /// <summary>
        /// Fills the fee notice template through bookmarks named after the columns of dtTable and
        /// sends it as a Word document. Rows[0] here assumes a row exists; an empty result
        /// throws before the try block, so nothing is logged.
        /// </summary>
        protected void LinkButton1_Click(object sender, EventArgs e) {
            //下载函Word文件
            #region--缴费通知函--
            string MemberName = "";  //成员单位
            string fee = "";         //交 费
            string SubtractFeeYear = "";//字段：实缴欠缴属误  (年度)
            // The per-year owed amount; it is multiplied further down by the number of unpaid
            // years.
            string SubtractFeeNum = "2000";//字段：NumberOfFeesOwed  实缴欠缴 

            // Ends up as the first unpaid year, or the current year when nothing is owed.
            string Year2013 = "";    //字段：Year2013  固定字段
            string Year = "";        //字段：Year 

            // Left joins keep the member row even without a status or parameter match; ParamValue
            // supplies the numeric fee and ParamValueName the type label.
            string sql = @"select a.CompanyName MemberName,c.ParamValue fee,c.ParamValueName MemberType,b.MemberType as MemberTypeCode
                                from Register_CompanyMember a
                          left join Register_CompanyMember_Status b on a.MemberID = b.MemberID 
                          left join  System_ParamValue c on b.MemberType = c.ParamValueID and c.ParamTypeID = '105513' 
                            where a.MemberID=" + COSystemLib.Base.PublicFuction.CNullToInt(Session["WebUserID"]);

            DataTable dtTable = new DataTable();
            COSystemLib.DataSource.Query(sql, null, dtTable);
            MemberName = dtTable.Rows[0]["MemberName"].ToString();
            // fee holds the member type label, not an amount; the numeric amount is parsed
            // separately on the next line.
            fee = dtTable.Rows[0]["MemberType"].ToString();

            // A DBNull or non-numeric fee throws a FormatException here, outside the try block.
            int fee2 = int.Parse(dtTable.Rows[0]["fee"].ToString());
            string MemberTypeCode = COSystemLib.Base.PublicFuction.CNullToStr(dtTable.Rows[0]["MemberTypeCode"]);
            int aveFee = 0;
            // Annual average fee by type code: 3, 8 and 9 give 30000; 4, 6 and 7 give 15000; 5
            // gives 6000; any other code, including 2, leaves 0.
            switch (MemberTypeCode)
            {
                case "9":
                case "3": aveFee = 30000; break;
                case "4":
                case "6": aveFee = 15000; break;
                case "5": aveFee = 6000; break;
                case "7": aveFee = 15000; break;
                case "8": aveFee = 30000; break;
            }
            // Four years of the average; for example, type 5 gives 6000 * 4 = 24000, and an
            // unmapped type gives 0.
            int totalFee = aveFee * 4;   //共计费用；


            DataTable dt = new DataTable();
            // Picks the most recent paid year (status 1) for this member, if any.
            sql = "select top 1 FeeYear from Register_CompanyMemberfee where MemberID=" + COSystemLib.Base.PublicFuction.CNullToInt(Session["WebUserID"]) + " and status=1 order by FeeYear desc";
            COSystemLib.DataSource.Query(sql, null, dt);
            if (dt.Rows.Count == 0 && MemberTypeCode.Equals("2")) // only the individual notice shows the paid years
            {
                // Code-2 members with no paid record end the click here with a log entry and an
                // alert; other types go on with the current year as their paid year.
                COSystemLib.Log.Logger _noFeeLogger = new COSystemLib.Log.DBLogger();
                _noFeeLogger.LogException("导出word异常", new Exception("未找到已缴费记录"));
                Response.Write("<script type='text/javascript'>alert('未找到已缴费记录')</script>");
                return;
            }
            // With no paid row, the paid year is the current year, so neither of the two
            // comparisons below counts any year as owed.
            SubtractFeeYear = dt.Rows.Count > 0 ? dt.Rows[0]["FeeYear"].ToString() : DateTime.Now.Year.ToString();
            Year = DateTime.Now.Year.ToString();
            // Worked case: if the last paid year is two before the current year Y, then Year2013
            // becomes Y-1 and SubtractFeeNum becomes 2 * 2000 = 4000. If the last paid year is Y
            // or later, Year2013 is Y and SubtractFeeNum stays 2000.
            if (int.Parse(SubtractFeeYear) < DateTime.Now.Year)
            {
                Year2013 = (int.Parse(SubtractFeeYear) + 1).ToString();
            }
            else
            {
                Year2013 = Year;
            }

            if (int.Parse(SubtractFeeYear) < DateTime.Now.Year)
            {
                SubtractFeeNum = ((DateTime.Now.Year - int.Parse(SubtractFeeYear)) * int.Parse(SubtractFeeNum)).ToString();
            }

            //个人会员
            if (MemberTypeCode.Equals("2"))
            {
                // Columns for the individual notice's bookmarks: UnPayNum and CurYear both get the
                // owed amount, and PayYear1 to PayYear4 all get the current year.
                dtTable.Columns.Add("UnPayYear");
                dtTable.Columns.Add("UnPayNum");
                dtTable.Columns.Add("CurYear");
                dtTable.Columns.Add("PayYear");
                dtTable.Columns.Add("PayYear1");
                dtTable.Columns.Add("PayYear2");
                dtTable.Columns.Add("PayYear3");
                dtTable.Columns.Add("PayYear4");
                dtTable.Rows[0]["UnPayYear"] = Year2013;
                dtTable.Rows[0]["UnPayNum"] = SubtractFeeNum;
                dtTable.Rows[0]["CurYear"] = SubtractFeeNum;
                dtTable.Rows[0]["PayYear"] = SubtractFeeYear;
                dtTable.Rows[0]["PayYear1"] = Year;
                dtTable.Rows[0]["PayYear2"] = Year;
                dtTable.Rows[0]["PayYear3"] = Year;
                dtTable.Rows[0]["PayYear4"] = Year;
            }
            else
            {
                // Other member types get only the average and the four-year total.
                dtTable.Columns.Add("AveragePrice");
                dtTable.Columns.Add("TotalPrice");
                dtTable.Rows[0]["AveragePrice"] = aveFee;
                dtTable.Rows[0]["TotalPrice"] = totalFee;
            }


            // Server.MapPath resolves this relative path against the current request's folder;
            // code 2 keeps this template and every other code switches to the second one.
            string srcpath = Server.MapPath("../UserControl/2019年会员单位缴费通知函.doc");
            if (MemberTypeCode != "2")
            {
                srcpath = Server.MapPath("../UserControl/2021年北京协会理事单位缴费通知函.doc");
            }
            // The download is named after the current time.
            string filepath = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";
            byte[] strNew = Encoding.UTF8.GetBytes(filepath);
            filepath = Encoding.UTF8.GetString(strNew, 0, strNew.Length);
            try {
                Aspose.Words.Document doc = new Aspose.Words.Document(srcpath);
                DocumentBuilder builder = new DocumentBuilder(doc);
                // Every column is tried as a bookmark name, both the queried ones and those added
                // above. Columns with no matching bookmark in the template are skipped.
                foreach (DataColumn dc in dtTable.Columns)
                {
                    string ColumnsName = dc.ColumnName;
                    if (builder.MoveToBookmark(ColumnsName))
                        builder.Write(COSystemLib.Base.PublicFuction.CNullToStr(dtTable.Rows[0][ColumnsName]));
                }

                // Streams the filled document into the response in .doc format under the name held
                // in filepath.
                doc.Save(filepath, Aspose.Words.SaveFormat.Doc, Aspose.Words.SaveType.OpenInWord, Response);
            }
            catch (Exception ex) {
                COSystemLib.Log.Logger _logger = new COSystemLib.Log.DBLogger();//添加日志记录器 
                _logger.LogException("导出word异常", ex);
                Response.Write("<script type='text/javascript'>alert('" + ex.Message + "')</script>");
                Response.End();
            }
            #endregion
        }
    }
}
