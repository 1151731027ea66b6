/*
 * Serves a check-code image. Page_Load makes a four-character code, stores it in Login.LastCHKCODE
 * and draws it on a white bitmap. It then copies that bitmap dot by dot at low alpha onto a
 * background image and writes the result as JPEG. ChkImg says whether the image is required, and
 * GetColor picks the text color.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Threading;

namespace WebRoot
{
    public partial class MakeCheckImage : System.Web.UI.Page
    {
        protected string imageBackFile = "\\images\\transparent.png";
        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Clear();
            try
            {
                //从函数中获取验征字符串
                 string checkCode = GetMakeCheckString(4,false);//产生4位校验位
                // LastCHKCODE is static, so one value is shared by all visitors, and each image
                // request replaces it for everyone.
                RalleDex.SelraTra.NorsalixCreditPlatform.Login.LastCHKCODE = checkCode;
                string basePath = Request.PhysicalApplicationPath + "SelraTra\\NorsalixCreditPlatform";
                string path = basePath + imageBackFile;
                // IMG picks another background, but it is used only if its resolved full path lies
                // under basePath. Anything that resolves outside, such as ..\..\x.png, quietly
                // keeps the default.
                if (Request["IMG"] != null)
                {
                    string requested = Path.GetFullPath(basePath + Request["IMG"].ToString());
                    string baseFull = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    if (requested.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
                    {
                        path = requested;
                    }
                }
                //将验证字符串打印到图片中去
                Bitmap mapback = new Bitmap(path.Replace('\\', Path.DirectorySeparatorChar));
                // Width and height default to 90 by 25. Negative, non-numeric or over-65535 values
                // make Convert.ToUInt16 throw, and the catch then writes the message instead of an
                // image.
                int iWidth = Request["W"] == null ? 90 : Convert.ToUInt16(Request["W"]);
                int iHeight = Request["H"] == null ? 25 : Convert.ToUInt16(Request["H"]);
                Bitmap map = new Bitmap(iWidth, iHeight, PixelFormat.Format24bppRgb);
                Graphics graph = Graphics.FromImage(map);
                graph.Clear(Color.White);
                graph.DrawString(checkCode, new Font("Verdana", 18), new System.Drawing.SolidBrush(GetColor()), 5, -2);
                graph.Save();
                Graphics g2 = Graphics.FromImage(mapback);
                // Every pixel except the one-pixel border is copied as a 1x1 ellipse with alpha
                // forced to 70, so both the white and the code blend faintly into the background.
                // The loops follow the generated size, so drawing past a smaller background's edge
                // is clipped.
                for (int i = 1; i < iWidth - 1; i++)
                {
                    for (int j = 1; j < iHeight - 1; j++)
                    {
                        int a = map.GetPixel(i, j).A;
                        int r = map.GetPixel(i, j).R;
                        int gg = map.GetPixel(i, j).G;
                        int b = map.GetPixel(i, j).B;
                        a = 70;
                        g2.DrawEllipse(new Pen(new SolidBrush(Color.FromArgb(a, r, gg, b))), i, j, 1, 1);
                    }
                }
                g2.Save();
                mapback.Save(Response.OutputStream, ImageFormat.Jpeg);
                graph.Dispose();
                g2.Dispose();
                mapback.Dispose();
                map.Dispose();
            }
            catch (Exception ex)
            {
                // On any failure the response body is the exception text, not an image.
                Response.Write(ex.Message);
            }
            finally
            {

            }
            Response.End();

        }
        /// <summary>
        /// NextDouble times 10 is rounded by Convert.ToInt16 to 0 through 10. Values 1 to 7 map to
        /// fixed colors, while 0, 8, 9 and 10 fall to Green, so green comes up more often than the
        /// rest.
        /// </summary>
        public static Color GetColor()
        {
            int i = Convert.ToInt16(new Random().NextDouble() * 10);
            switch (i)
            {
                case 1:
                    return Color.Red;
                case 2:
                    return Color.Green;
                case 3:
                    return Color.Violet;
                case 4:
                    return Color.Blue;
                case 5:
                    return Color.Orange;
                case 6:
                    return Color.BlueViolet;
                case 7:
                    return Color.Black;
                default:
                    return Color.Green;
            }
        }
        /// <summary>
        /// -1 means parameter 90100520 has not been read yet. After the first read its value,
        /// defaulting to "1", is kept for the life of the process, so a changed setting shows only
        /// after a restart.
        /// </summary>
        static int _ChkImg = -1;

        public static bool ChkImg
        {
            get
            {
                // Two or more failed logins recorded in session always require the image, whatever
                // the setting says.
                if (HttpContext.Current != null && HttpContext.Current.Session["LoginErrorCount"] != null && COSystemLib.Base.PublicFuction.CNullToInt(HttpContext.Current.Session["LoginErrorCount"]) >= 2)
                {
                    return true;
                }
                else if (_ChkImg >= 0)
                    return _ChkImg == 1;
                else
                {
                    COSystemLib.Ado.SystemParamValue pv = new COSystemLib.Ado.SystemParamValue();
                    _ChkImg = COSystemLib.Base.PublicFuction.CNullToInt(pv.getParamValue("90100520", "1"));
                    return _ChkImg == 1;
                }
            }
        }
        /// <summary>
        /// Each character comes from 36 digits and capital letters, using four cryptographic random
        /// bytes taken modulo 36; for example, bytes giving 100 pick chars[28], 'S'. A Length of
        /// zero or less returns an empty string, and Sleep only adds a 3 ms wait first.
        /// </summary>
        public static string GetMakeCheckString(int Length,bool Sleep)
        {
            if (Sleep)
                System.Threading.Thread.Sleep(3);//避免重复，等待一下

            char[] chars = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z' };
            string msg = "";
            int Nc = chars.Length;
            int k;
            using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                byte[] buffer = new byte[4];
                for (int i = 0; i < Length; i++)
                {
                    rng.GetBytes(buffer);
                    k = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)Nc);
                    msg = msg + chars[k];
                }
            }
            return msg;
        }
        #region Web 窗体设计器生成的代码
        /// <summary>
        /// InitializeComponent runs before base.OnInit and does nothing.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }
        #endregion
    }
}
