// Stand-in for the WeChat Pay SDK demo page WXPay/demo/MakeQRCode.aspx (not in the checkout; registered for
// WXPay/demo/*, other pages there answer 404): draws the
// payment link given in ?data= as a QR code PNG, through the ThoughtWorks.QRCode stand-in.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Web;
using ThoughtWorks.QRCode.Codec;

namespace WxPayStandIn
{
    public class MakeQRCode : IHttpHandler
    {
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            string data = context.Request.QueryString["data"];
            if (!context.Request.Path.EndsWith("/MakeQRCode.aspx", System.StringComparison.OrdinalIgnoreCase))
            {
                context.Response.StatusCode = 404;
                return;
            }
            if (string.IsNullOrEmpty(data))
            {
                context.Response.StatusCode = 400;
                context.Response.Write("data is required");
                return;
            }
            QRCodeEncoder encoder = new QRCodeEncoder
            {
                QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE,
                QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M,
                QRCodeVersion = 0,
                QRCodeScale = 4,
            };
            using (Bitmap image = encoder.Encode(data, Encoding.UTF8))
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, ImageFormat.Png);
                context.Response.ContentType = "image/png";
                context.Response.BinaryWrite(ms.ToArray());
            }
        }
    }
}
