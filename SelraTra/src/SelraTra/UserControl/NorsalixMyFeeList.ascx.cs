/*
 * Shows the web user's fee list and, for one kind of member, offers a button that exports a
 * payment notice as a Word document. Page_Load fills list from CompanyMemberFee on every request.
 * It shows LinkButton1 only when BasePage.RegType is 6 and the session MemberType is "2".
 * LinkButton1_Click reads the member's name, type label and annual fee, finds the latest paid
 * year, and works out the first unpaid year and the amount due. It adds these as columns to the
 * same one-row table and writes each column into the matching bookmark of a Word template with
 * Aspose.Words. The result is sent to the browser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.Security.Cryptography;
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using SelraTra.Common;
using System.Data;


namespace SelraTra.UserControl
{
    public class NorsalixMyFeeList : UserControlBase
    {
        protected LinkButton LinkButton1;
        protected System.Data.DataTable list = null;
        private string _StyleText;


        protected void Page_Load(object sender, EventArgs e)
        {
            // This also runs on postbacks, before the click handler, so list is refreshed on every
            // request.
            CompanyMemberFee cmf = new CompanyMemberFee();
            list = cmf.GetFeeListByMemberID(WEBUserID.ToString());
            var memberID = Request.QueryString["Code"];
            // Session MemberType must be present; a missing value makes ToString throw.
            if (new BasePage().RegType == 6 && Session["MemberType"].ToString() == "2")
            {
                LinkButton1.Visible = true;
            }
            else {
                LinkButton1.Visible = false;
            }
           
        }

        public string StyleText
        {
            get { return _StyleText; }
            set { _StyleText = value; }
        }
        private void down(string filename)
        {
            Response.ContentType = "/doc";
            Response.AppendHeader("Content-Disposition", "attachment; filename=" + filename);
            Response.TransmitFile(Server.MapPath(filename));
            Response.End();
        }
        private void ReplaceKey(NPOI.XWPF.UserModel.XWPFParagraph para, string key, string value)
        {
            string paraText = para.ParagraphText;
            IList<NPOI.XWPF.UserModel.XWPFRun> runs = para.Runs;
            String style = para.Style;
            for (int i = 0; i < runs.Count; i++)
            {
                NPOI.XWPF.UserModel.XWPFRun run = runs[i];
                paraText = run.ToString();
                //替换key
                paraText = paraText.Replace(key, value);
                runs[i].SetText(paraText, 0);
            }
        }   

        protected void LinkButton1_Click(object sender, EventArgs e)
        {
            string MemberName = "";
            string MemberType = "";
            string PayYear = "";
            string UnPayYear = "";
            string UnPayNum = "";
            int fee;
            string curYear = "";
            //得到会员类型和会员编号           
            #region
            string sql = @"select a.CompanyName MemberName,c.ParamValue fee,c.ParamValueName MemberType 
                                from Register_CompanyMember a
                          left join Register_CompanyMember_Status b on a.MemberID = b.MemberID 
                          left join  System_ParamValue c on b.MemberType = c.ParamValueID and c.ParamTypeID = '105511' 
                            where a.MemberID="+ PublicFuction.CNullToInt64(Session["WebUserID"]);
            
            // The query joins the member's status to a parameter row whose ParamValue is the
            // annual fee and whose name is the member type label. Rows[0] assumes the member
            // exists. A missing status or parameter row leaves fee empty, and int.Parse throws
            // before any export.
            System.Data.DataTable mt = new System.Data.DataTable();
            COSystemLib.DataSource.Query(sql, null, mt);
            MemberName = mt.Rows[0]["MemberName"].ToString();
            MemberType = mt.Rows[0]["MemberType"].ToString();
            fee = int.Parse(mt.Rows[0]["fee"].ToString());
            #endregion

            //查询最新的缴费年份
            System.Data.DataTable years = new System.Data.DataTable();
            // Takes the latest FeeYear with status 1; with no such record, no notice is exported.
            sql = "select top 1 FeeYear from Register_CompanyMemberfee where MemberID=" + PublicFuction.CNullToInt64(Session["WebUserID"]) + " and status=1 order by FeeYear desc";                           
            COSystemLib.DataSource.Query(sql, null, years);
            if (years.Rows.Count == 0)
            {
                Response.Write("<script type='text/javascript'>alert('未找到已缴费记录')</script>");
                return;
            }
            PayYear = years.Rows[0]["FeeYear"].ToString();
            curYear = DateTime.Now.Year.ToString();
            //获得缴费年限和缴费金额
            if (int.Parse(PayYear) < DateTime.Now.Year)  //不足之前的年份可以补缴
            {
                // Example: with PayYear N and the current year N+3, UnPayYear is N+1, the first
                // unpaid year. If PayYear is the current year or later, UnPayYear is the current
                // year.
                UnPayYear = (int.Parse(PayYear) + 1).ToString();
            }
            else
            {
                UnPayYear = curYear;
            }
            if (int.Parse(PayYear) < DateTime.Now.Year)//待缴
            {
                // Years behind times the annual fee: three years at a fee of 500 gives "1500".
                UnPayNum = ((DateTime.Now.Year - int.Parse(PayYear)) * fee).ToString();
            }
            else//已缴
            {
                // When nothing is outstanding, the amount is the fixed string "2000", not derived
                // from fee.
                UnPayNum = "2000";
            }            
            // Extending the query table with these columns lets a single loop fill every bookmark.
            // MemberName, fee and MemberType are also written wherever the template has bookmarks
            // of those names.
            mt.Columns.Add("UnPayYear");
            mt.Columns.Add("UnPayNum");
            mt.Columns.Add("CurYear");
            mt.Columns.Add("PayYear");
            mt.Columns.Add("PayYear1");
            mt.Columns.Add("PayYear2");
            mt.Columns.Add("PayYear3");
            mt.Columns.Add("PayYear4");
            mt.Rows[0]["UnPayYear"] = UnPayYear;
            mt.Rows[0]["UnPayNum"] = UnPayNum;
            mt.Rows[0]["CurYear"] = UnPayNum;
            mt.Rows[0]["PayYear"] = PayYear;
            mt.Rows[0]["PayYear1"] = curYear;
            mt.Rows[0]["PayYear2"] = curYear;
            mt.Rows[0]["PayYear3"] = curYear;
            mt.Rows[0]["PayYear4"] = curYear;
            //以上得到要赋值的行数据
            string fileName = Server.MapPath("../UserControl/2019年会员单位缴费通知函.doc");
            //定义导出的word文档名称
            string toFileName = DateTime.Now.ToString("yyyyMMddHHmmssss") + ".doc";
            byte[] arraryStr;
            arraryStr = Encoding.UTF8.GetBytes(toFileName);
            toFileName = Encoding.UTF8.GetString(arraryStr, 0, arraryStr.Length);
            // Any failure while loading, filling or saving the template is logged through
            // DBLogger, shown to the user as an alert with the exception message, and the response
            // is ended.
            try
            {
                //加载模板文件
                Aspose.Words.Document doc = new Aspose.Words.Document(fileName);
                // For each column, MoveToBookmark moves the builder's cursor to the bookmark of
                // that name and Write inserts the value there. Columns without a bookmark return
                // false and are skipped.
                Aspose.Words.DocumentBuilder builder = new Aspose.Words.DocumentBuilder(doc);
                //遍历要赋值的行数据，与模板中的书签进行对应赋值
                foreach (DataColumn dc in mt.Columns)
                {
                    //获得列名称
                    string columnName = dc.ColumnName;
                    //判断是否有该书签
                    if (builder.MoveToBookmark(columnName))
                        builder.Write(PublicFuction.CNullToStr(mt.Rows[0][columnName]));
                }
                //保存文件并需要下载
                doc.Save(toFileName, Aspose.Words.SaveFormat.Doc, Aspose.Words.SaveType.OpenInWord, Response);
            }
            catch (Exception er)
            {
                new COSystemLib.Log.DBLogger().LogException("导出word异常", er);
                Response.Write("<script type='text/javascript'>alert('" + er.Message + "')</script>");
                Response.End();
            }
        }
    }
}
