/*
 * Shows one certificate identified by an encrypted CertID query value. Page_Load calls ImageShow
 * only on first load and only when CertID is non-empty. ImageShow decrypts the id, runs
 * Certificate_GetList and copies the first row into protected string fields. It then writes a QR
 * image of the current URL through CreateQRCode and chooses between a scanned image in TdShow, the
 * template panel and a "no image" label. The start date is spelled out in Chinese numerals by the
 * nested DateTimeEx class. Any exception inside ImageShow is caught and answered with a script
 * alert.
 */
using COSystemLib;
using COSystemLib.Ado;
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using COSystemLib.Base;

namespace RalleDex
{
	public class CertificateShow : System.Web.UI.Page
	{
		/// <summary>
		/// Receives the Image or Label that ImageShow creates in code. These are added on first
		/// load only and are not rebuilt on postback.
		/// </summary>
		protected global::System.Web.UI.HtmlControls.HtmlTableCell TdShow;
		/// <summary>
		/// myForm 控件。
		/// </summary>
		protected global::System.Web.UI.HtmlControls.HtmlForm myForm;
		/// <summary>
		/// PicShow 控件。
		/// </summary>
		protected global::System.Web.UI.HtmlControls.HtmlTable PicShow;
		/// <summary>
		/// ProjectManagement 控件。
		/// </summary>
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl ProjectManagement;


		//基本信息
	    protected string CertTemplateURL = string.Empty;
	    /// <summary>
	    /// Site-relative path of the generated QR image. If CreateQRCode fails and returns "", only
	    /// the folder path remains.
	    /// </summary>
	    protected string QRCode = string.Empty;
		protected string HeadPic = string.Empty;
		protected string Name = string.Empty;
		protected string Sex = string.Empty;
		protected string PostTitle = string.Empty;
		protected string CertType = string.Empty;
		protected string CertLevel = string.Empty;
		protected string CertNo = string.Empty;
		protected string CertValidDate = string.Empty;
		protected string CertCreateDate = string.Empty;
		protected void Page_Load(object sender, EventArgs e)
		{
			if (!IsPostBack)
			{
				if (Request.QueryString["CertID"] != null && Request.QueryString["CertID"].ToString() != "")
				{
					ImageShow();
				}
			}
		}
		private void ImageShow()
		{
			try
			{
				string a = Request.QueryString["CertID"];
				// 证书二维码中的加号解密时被转化为空格，所以做一个替换
				a = a.Replace(" ", "+");
				// The decrypted text is converted to Int64 and passed as a BigInt parameter, so
				// the id reaches the procedure as a typed value rather than as SQL text.
				long CetID = PublicFuction.CNullToInt64(COSystemLib.AES.Decrypt(a, "YOUR-32-CHARACTER-AES-KEY-HERE!!"));
				ParameterList p = new ParameterList();
				p.addParameter("@CetID", SqlDbType.BigInt, 50, CetID);
				DataTable dt = new DataTable();
				DataSource.RunProc("Certificate_GetList", p, dt);

				// When the procedure returns several rows, only the first is shown.
				if (dt != null && dt.Rows.Count > 0)
				{
					DataRow drShow = dt.Rows[0];
					string CertURL = drShow["CertURL"].ToString();
                    CertTemplateURL = drShow["CertTemplateURL"].ToString();
					HeadPic = drShow["HeadURL"].ToString();
					Name = drShow["OwnerName"].ToString();
					Sex = GetGenderByIdNumber(drShow["PostTitle"].ToString());
					PostTitle = drShow["PostTitle"].ToString();
					CertType = drShow["KindName"].ToString();
					CertLevel = drShow["CertificateLevel"].ToString();
					CertNo = drShow["CertificateNumber"].ToString();
					// Shows the raw begin and end values joined by "至", each in the default text
					// form of its column.
					CertValidDate = drShow["CertificateValidBeginDate"].ToString() + "至" + drShow["CertificateValidEndDate"].ToString();
					CertCreateDate = new DateTimeEx().Format(PublicFuction.CNullToDate(drShow["CertificateValidBeginDate"].ToString()));
					// The QR image of this page that CreateQRCode writes: named by id and certificate number.
					// For example, id 12 and "A001" give "12A001.jpg".
					QRCode = @"/Upload/Certificate/CertQRCode/" + CreateQRCode(Request.Url.AbsoluteUri, CertNo, CetID.ToString());

					// CertURL takes priority: a non-empty value shows the scanned image in TdShow
					// and hides ProjectManagement. Failing that, a non-empty template URL hides
					// PicShow, and ProjectManagement is shown only if the template path contains
					// "ProjectManagement". With neither, a label is added.
					if (CertURL.Length > 0)
					{
						Image img = new Image();
						img.ImageUrl = "/" + CertURL;

						img.Attributes.Add("alt", "点击图片可查看原图！");
						string url = "/" + CertURL;
						// The image path is placed inside a client-side ImgZoom.Show call, so
						// clicking the image opens it at full size.
						img.Attributes.Add("onclick", "ImgZoom.Show('" + url + "')");
						TdShow.Controls.Clear();
						TdShow.Controls.Add(img);
						PicShow.Visible = true;
						ProjectManagement.Visible = false;
					}
					else
					{
                        if (CertTemplateURL.Length > 0)
                        {
                            PicShow.Visible = false;
                            if (CertTemplateURL.Contains("ProjectManagement")) //--项目经理
                                ProjectManagement.Visible = true;
                        }
                        else
                        {
                            Label lblNone = new Label();
                            lblNone.Text = "没有图片！";
                            TdShow.Controls.Add(lblNone);
                        }
						
					}


					
				}
				else
				{
					// No certificate row matched; this label ends in two exclamation marks, unlike
					// the single-row "no image" label above.
					Label lblNone = new Label();
					lblNone.Text = "没有图片！！";
					TdShow.Controls.Add(lblNone);
				}
			}
			catch
			{

				// Decryption, query and control-building failures all end here with the same
				// alert. Fields assigned before the failure keep their values.
				Response.Write("<script language=javascript>alert('系统提示：图片被意外删除!');</script>");
			}
		}


		/// <summary>
		/// 生成二维码
		/// </summary>
		/// <returns></returns>
		private string CreateQRCode(string url, string CertNo, string CertID)
		{
			// Writes a QR image of url into Upload/Certificate/CertQRCode under the site root,
			// creating the folder if needed. Returns the file name, or "" on any failure.
			try
			{
				// MapPath turns the virtual folder into a physical path; the trailing "/" lets the
				// file name be appended directly.
				string imgDir = Server.MapPath("~/Upload/Certificate/CertQRCode") + "/";

				System.IO.DirectoryInfo DInfo = new System.IO.DirectoryInfo(imgDir);
				if (!DInfo.Exists)
				{
					DInfo.Create();
				}
				DInfo = null;
				string strPic = string.Empty;
				QRCodeLib.QRCodeEncoder qrcode = new QRCodeLib.QRCodeEncoder();

				// The disk file and the returned name use the same naming (id followed by
				// certificate number), so the path built by the caller points at this file.
				strPic = imgDir + string.Format("{0}.jpg", CertID + CertNo);
				qrcode.EncodeAndSave(url, strPic);
				imgDir = null;
				return string.Format("{0}.jpg", CertID + CertNo);
			}
			catch (Exception)
			{
				return "";
			}
		}


		/// <summary>
		/// 根据身份证号返回性别
		/// </summary>
		/// <param name="idNumber">身份证号</param>
		/// <returns>返回性别</returns>
		public string GetGenderByIdNumber(string idNumber)
		{
			// Only 18-character input is examined; shorter or longer input, null and "" all return
			// "". The 17th character (index 16) decides the result: for example 3 gives 男 and 4
			// gives 女. A non-digit there makes int.Parse throw.
			if (string.IsNullOrEmpty(idNumber) || idNumber.Length != 18)
				return "";
			int i = int.Parse(idNumber.Substring(16, 1));
			return ((i % 2 == 0)) ? "女" : "男";
		}

		protected override void OnInit(EventArgs e)
		{
			// InitializeComponent runs before base.OnInit, so anything it wires up is in place
			// when the Init handlers fire.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
		}


		#region
		/// <summary>
		/// 对日期进行格式化的类
		/// </summary>
		public class DateTimeEx
		{
			// 保存十及以内数字的中文叫法，0预留。
			private string[] chinese = { "〇", "一", "二", "三", "四", "五", "六", "七", "八", "九" };
			/// <summary>
			/// Placed between tens and units in two-digit numbers, and used alone for ten.
			/// </summary>
			private string seperator = "十";
			private string[] ydm = new string[] { "年", "月", "日" };

			/// <summary>
			/// 将日期类型格式化为日期中文形式
			/// </summary>
			/// <param name="date">日期</param>
			/// <returns>中文形式的日期</returns>
			public string Format(DateTime date)
			{
				// Year, month and day are converted separately. The four-digit year is read digit
				// by digit, so 2008 becomes "二〇〇八". Month and day follow the two-digit rules, so
				// 12 becomes "十二" and 5 becomes "五". The results are joined with 年, 月 and 日.
				string result = String.Empty;
				bool flag = false;
				string year, month, day;
				year = date.Year.ToString();
				month = date.Month.ToString();
				day = date.Day.ToString();
				result = Num2Chinese(year);
				result += "年" + Num2Chinese(month);
				result += "月" + Num2Chinese(day) + "日";
				return result;
			}

			/// <summary>
			/// Two-digit rules: "10" gives "十"; "1x" gives 十 plus the digit ("12" becomes "十二");
			/// "x0" gives the digit plus 十 ("20" becomes "二十"); anything else gives digit, 十, digit
			/// ("31" becomes "三十一"). All other lengths fall through to Num2Char.
			/// </summary>
			private string Num2Chinese(string s)
			{
				if (s.Length == 2)
				{
					if (s[0].Equals('1'))
					{
						if (s[1].Equals('0'))
						{
							return seperator;
						}
						else
							return seperator + chinese[int.Parse(s[1].ToString())];
					}
					else if (s[1].Equals('0'))
					{
						return chinese[int.Parse(s[0].ToString())] + seperator;
					}
					else
						return chinese[int.Parse(s[0].ToString())] + seperator + chinese[int.Parse(s[1].ToString())];
				}
				else
					return Num2Char(s);
			}

			/// <summary>
			/// Maps each character through the digit table, so "2008" becomes "二〇〇八" and "5"
			/// becomes "五". A non-digit character makes int.Parse throw.
			/// </summary>
			private string Num2Char(string s)
			{
				int length = s.Length;
				string res = string.Empty;
				for (int i = 0; i < length; i++)
				{
					res += chinese[int.Parse(s[i].ToString())];
				}
				return res;
			}
		}
		#endregion
	}
}
