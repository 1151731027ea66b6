/*
 * Builds a printable registration page for a training class. When the requested register ID passes
 * the ownership check, it loads that register's student rows and makes sure each row has a QR code
 * image on disk and an image name stored on the row. It then fills the literal with the print
 * content. If the check fails, the literal gets a script that alerts and closes the window.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using RegisterManagerLib;
using COSystemLib.Base;
using COSystemLib;
using QRCodeLib;
using System.IO;
namespace SelraTra.Training
{
    public partial class MyRegisterPrint : SelraTra.Common.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            long mID = 0;
            // A missing or non-numeric ID leaves mID at 0, and 0 is still passed to the ownership
            // check.
            long.TryParse(Request.QueryString["ID"], out mID);
            Session["UserName"] = HttpContext.Current.Session["WEBUserID"];
            MemberRegister obj = new MemberRegister();
            //判断是否是自己的培训班
            if (obj.IsMyTrainingClass(mID))
            {
                DataTable dt = obj.QueryByMemberRegisterID(mID.ToString());
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string imgname = PublicFuction.CNullToStr(dt.Rows[i]["QRCodeImageName"]);//二维码名称
                        string stuNo = PublicFuction.CNullToStr(dt.Rows[i]["StudentNo"]);
                        string stuId = PublicFuction.CNullToStr(dt.Rows[i]["TrainingStuID"]);//培训班学员ID
                        // The QR payload joins five columns with '#', so a row with StudentNo "A1"
                        // starts "A1#". A DBNull column adds empty text between the separators.
                        string temp = stuNo + "#" + dt.Rows[i]["WorkCompany"] + "#" + dt.Rows[i]["MemberName"] + "#" + dt.Rows[i]["CardID"] + "#" + dt.Rows[i]["Mobile"];//考号#单位#姓名#身份证#手机号

                        //二维码路径
                        string path = Path.Combine(Request.PhysicalApplicationPath, "SelraTra", "Training", "QCodeImg");
                        // A row without a name gets a new GUID-named .jpg. The name is written
                        // back to the student row so later loads reuse the same file.
                        if (string.IsNullOrEmpty(imgname))//判断是否生成过二维码，如果是就略过
                        {
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                            imgname = System.Guid.NewGuid().ToString() + ".jpg";
                            CreateSaveQRCode(temp, Path.Combine(path, imgname));
                            //1.2 保存表中
                            long stuIdValue;
                            // If the student ID does not parse, the update targets id 0.
                            long.TryParse(stuId, out stuIdValue);
                            string sqlupdate = "update Register_TrainingClassStudent set QRCodeImageName='" + imgname + "' where id=" + stuIdValue;
                            DataSource.Execute(sqlupdate, null);
                        }
                        else
                        {
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                            // A stored name with no file on disk is regenerated under that same
                            // name from the current row data.
                            if (!File.Exists(Path.Combine(path, imgname)))
                            {
                                QRCodeEncoder encoder = new QRCodeEncoder();
                                encoder.EncodeAndSave(temp, Path.Combine(path, imgname));
                            }
                        }
                    }
                }
                // This runs only after every row has been handled by the loop.
                litContent.Text = new MemberRegister().GetPrintContent2(mID.ToString());
            }
            else
            {
                litContent.Text = "<script>alert('对不起，你没有权限访问！');window.close();</script>";
            }
        }
    }
}
