/*
 * Builds a printable sign-up sheet for one activity. It first checks that the activity belongs to
 * the current member, then makes sure each student row has a QR code image on disk, and finally
 * sets the literal to the HTML from GetPrintContent2. Images are written before the content is
 * produced, so the printed markup can reference them.
 */
namespace SelraTra.Activity
{
    using System;
    using SelraTra.Common;
    using System.Data;
    using COSystemLib;
    using COSystemLib.Base;
    using System.Text;
    using Microsoft.JScript;
    using ThoughtWorks.QRCode.Codec;
    using System.IO;
    using RegisterManagerLib;

    public class MyActivitySingUpPrint : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Literal litContent;

        protected void Page_Load(object sender, EventArgs e)
        {
            // If the ID query value is missing or not a number, TryParse leaves this at 0, and 0
            // is then passed to the permission check.
            long webResourceActivityID = 0;
            long.TryParse(Request.QueryString["ID"], out webResourceActivityID);
            // Copies WEBUserID into the UserName session key before any business object is
            // created.
            Session["UserName"] = System.Web.HttpContext.Current.Session["WEBUserID"];
            Meeting_MemberRegister meetBll = new Meeting_MemberRegister();
            if (meetBll.IsMyTrainingClass(webResourceActivityID))
            {
                DataSet ds = new Meeting_MemberRegister().MemberRegisterPrint(webResourceActivityID);
                // QR generation runs only when exactly three tables come back. With any other
                // shape it is skipped, but the print content is still rendered.
                if (ds != null && ds.Tables != null && ds.Tables.Count == 3)
                {
                    DataTable dt1 = ds.Tables[1];
                    string registerID = PublicFuction.CNullToStr(dt1.Rows[0]["RegisterID"]);
                    DataTable dt2 = ds.Tables[2];
                    StringBuilder sb = new StringBuilder();
                    foreach (DataRow row in dt2.Rows)
                    {
                        string imgName = PublicFuction.CNullToStr(row["QRCodeImageName2"]);
                       string studentId =PublicFuction.CNullToStr(row["TrainingStuID"]);
                       // The QR payload is the register ID and student ID joined by '#', for
                       // example "12#345", then escaped.
                       string str = GlobalObject.escape(registerID + '#' + studentId);
                       
                        // With no stored image name, a new GUID-named JPEG is generated and its
                        // name is written to the student's row.
                        if (string.IsNullOrEmpty(imgName))
                        {
                            string path = Path.Combine(Request.PhysicalApplicationPath, "SelraTra", "Activity", "QCodeImg");
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                            string targetImgName = System.Guid.NewGuid().ToString() + ".jpg";
                            CreateSaveQRCode(str, Path.Combine(path, targetImgName));
                            sb.AppendFormat("update Register_Meeting_TrainingClassStudent set QRCodeImageName='{0}' where id={1};",
                                targetImgName, PublicFuction.CNullToInt64(studentId));
                            string sqlToken = sb.ToString();
                            if (!string.IsNullOrEmpty(sqlToken))
                            {
                                DataSource.Execute(sqlToken);
                            }
                        }
                        else
                        {
                            string path = Path.Combine(Request.PhysicalApplicationPath, "SelraTra", "Activity", "QCodeImg");
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                            // If a name is stored but the file is gone, the image is regenerated
                            // under the same name so existing references still resolve.
                            if (!File.Exists(Path.Combine(path, imgName)))
                            {
                                CreateSaveQRCode(str, Path.Combine(path, imgName));
                            }
                        }
                    }
                }
                this.litContent.Text = meetBll.GetPrintContent2(webResourceActivityID.ToString());
            }
            else
            {
                // Without permission, a script shows an alert and closes the window instead of
                // rendering content.
                this.litContent.Text = "<script>alert('对不起，你没有权限访问！');window.close();</script>";
            }
        }
    }
}
