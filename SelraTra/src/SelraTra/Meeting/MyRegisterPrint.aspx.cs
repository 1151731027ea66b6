/*
 * Prints a user's meeting registration and makes sure a QR code image exists for each student in
 * it. The user must own the training class, as decided by IsMyTrainingClass. When the print query
 * returns exactly three tables, the RegisterID comes from the first row of table 1, and each row
 * of table 2 gets a code built from RegisterID and TrainingStuID. Finally the print content from
 * GetPrintContent2 is written into litContent.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using SelraTra.Common;
using COSystemLib;
using System.IO;
using System.Text;
using System.Drawing.Imaging;
using COSystemLib.Base;
using Microsoft.JScript;

namespace SelraTra.Meeting
{
    public class MyRegisterPrint : SelraTra.Common.BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Literal litContent;

        protected void Page_Load(object sender, EventArgs e)
        {
            long ID = 0;
            // A missing or non-numeric ID leaves ID at 0, which then goes through the ownership
            // check.
            long.TryParse(Request.QueryString["ID"], out ID);

            // Copies the web user id from the session into the "UserName" session key before the
            // data library is called.
            Session["UserName"] =HttpContext. Current.Session["WEBUserID"];

            RegisterManagerLib.Meeting_MemberRegister a = new RegisterManagerLib.Meeting_MemberRegister();
            if (a.IsMyTrainingClass(ID))
            {
                DataSet ds = new RegisterManagerLib.Meeting_MemberRegister().MemberRegisterPrint(ID);


                //添加二维码
                if (ds != null && ds.Tables != null && ds.Tables.Count == 3)
                {
                    // This needs at least one row in table 1, because only the table count is
                    // checked above.
                    DataTable dt = ds.Tables[1];
                    string RegisterID = COSystemLib.Base.PublicFuction.CNullToStr(dt.Rows[0]["RegisterID"]);
                    DataTable dts = ds.Tables[2];
                    StringBuilder sb = new StringBuilder();

                    foreach (DataRow row in dts.Rows)
                    {
                        string ImageName = COSystemLib.Base.PublicFuction.CNullToStr(row["QRCodeImageName2"]);
                        string TrainingStuID = COSystemLib.Base.PublicFuction.CNullToStr(row["TrainingStuID"]);

                        // The code text is escaped, so for RegisterID 12 and TrainingStuID 34 the
                        // text "12#34" becomes "12%2334".
                        string Qcode = global::Microsoft.JScript.GlobalObject.escape(RegisterID + '#' + TrainingStuID);


                        // A row with no stored image name gets a new image and a database update.
                        // A row that has a name only gets its image rebuilt if the file is missing
                        // from disk.
                        if (string.IsNullOrEmpty(ImageName))
                        {
                            //要生成的二维码文件名
                            string path = Path.Combine(Request.PhysicalApplicationPath, "SelraTra", "Meeting", "QCodeImg");
                            if (!System.IO.Directory.Exists(path))
                            {
                                System.IO.Directory.CreateDirectory(path);
                            }
                            

                            // A GUID file name keeps each new image from overwriting another
                            // student's file.
                            string saveName = System.Guid.NewGuid().ToString() + ".jpg";
                            CreateSaveQRCode(Qcode, Path.Combine(path, saveName));

                            // The update sets QRCodeImageName even though the check above reads
                            // QRCodeImageName2. The builder is declared outside the loop, so the
                            // SQL run below holds every statement appended so far.
                            sb.AppendFormat("update Register_Meeting_TrainingClassStudent set QRCodeImageName='{0}' where id={1};", saveName, TrainingStuID);

                            string sql = sb.ToString();

                            if (!string.IsNullOrEmpty(sql))
                            {
                                COSystemLib.DataSource.Execute(sql, null);
                            }
                        }
                        else 
                        {
                            //要生成的二维码文件名
                            string path = Path.Combine(Request.PhysicalApplicationPath, "SelraTra", "Meeting", "QCodeImg");
                            if (!System.IO.Directory.Exists(path))
                            {
                                System.IO.Directory.CreateDirectory(path);
                            }
                            // An image is only rebuilt when the file is missing, so the name
                            // stored in the database is kept.
                            if (!System.IO.File.Exists(Path.Combine(path, ImageName)))
                            {
                                CreateSaveQRCode(Qcode, Path.Combine(path, ImageName));
                            }
                        }
                    }


                }


                // The print content is built whether or not the three-table check passed.
                litContent.Text = a.GetPrintContent2(ID.ToString());
            }
            else
            {
                // A user without access gets a script that shows an alert and closes the window.
                litContent.Text = "<script>alert('对不起，你没有权限访问！');window.close();</script>";
            }

        }


    }
}
