/*
 * Exercises the mobile and WeChat Pay side of material orders against a running site whose
 * wxpay-standin endpoint answers as the payment service. MobileOrder places an order through the
 * mobile pages and returns its ID. The payment test approves that order by SQL, takes a prepay ID
 * from the pay page, marks it paid at the endpoint, notifies the site, and checks the order, trade
 * record and downloaded bill. Other tests cover variant pages reached with a WeChat user cookie,
 * parcel pages that must hide another member's records, and the QR code page.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Xml;
using COSystemLib.Base;
using Enterprise.Tests.Site;
using Xunit;
using static Enterprise.Tests.Material.MaterialSite;

namespace Enterprise.Tests.Material
{
    /// <summary>Mobile material orders and their WeChat payment, against the WeChat Pay stand-in the site serves.</summary>
    [Collection("Site")]
    public class MaterialPaymentTests
    {
        private readonly SiteFixture _site;

        public MaterialPaymentTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>Orders a material from the mobile pages (WeChat test id, member found by mobile); returns the order ID.</summary>
        private long MobileOrder(HttpClient c, long mid, string mobile)
        {
            Get(c, "Mobile/Material/MaterialBookNorsalix.aspx?ID=" + mid);
            // The find action must report the mobile number back as the RegisterID of the member
            // it uses.
            Assert.Contains("\"RegisterID\":\"" + mobile + "\"", Post(c, "Mobile/Material/MaterialBookInfoNorsalix.aspx?ID=" + mid,
                "Action", "find", "Type", "1", "Mobile", mobile, "MemberName", "赵六", "CompanyName", "某物业"));
            // the member registered by the mobile number does not sign in on the site with that number as its password
            Assert.Contains("用户名或密码错误", Post(c, "Bll/Handler.ashx", "Code", "1", "UserName", mobile, "PassWord", mobile));
            // another phone giving the same number is not shown that member's details
            Assert.DoesNotContain(mobile, Post(NewClient(_site), "Mobile/Material/MaterialBookInfoNorsalix.aspx?ID=" + mid, "Action", "find", "Type", "1", "Mobile", mobile));
            // The PayPrice of 90.00 posted below is EachPrice 80.00 plus MailPrice 10.00 for one
            // copy.
            string book = "<Root><Items><MailType>2</MailType><MailPrice>10.00</MailPrice><PostCode>100000</PostCode><EachPrice>80.00</EachPrice><ContactName>赵六</ContactName>"
                + "<ContactMobile>" + mobile + "</ContactMobile><MailAddress>某路2号</MailAddress><Item><Book SMoth=\"\" EMoth=\"\" BookNum=\"1\" BookSum=\"1\" /></Item></Items></Root>";
            // BookID is sent empty, and the BookList XML goes through Escape twice before posting,
            // as in the member-centre order test.
            string r = Post(c, "Mobile/Material/MaterialBookInfoNorsalix.aspx?ID=" + mid, "Action", "save", "ID", mid.ToString(), "BookID", "",
                "CompanyName", "某物业", "Phone", "010", "PayDate", "", "TransName", "赵六", "TransWay", "3", "IsBill", "1", "BillTitle", "某物业",
                "BookNum", "1", "PayPrice", "90.00", "BookList", Escape(Escape(book)));
            Assert.Contains("\"status\":100", r);
            // On success the msg field holds the new order's ID as digits; if it is absent,
            // long.Parse of the empty group throws.
            return long.Parse(Regex.Match(r, "\"msg\":\"(\\d+)\"").Groups[1].Value);
        }

        [Fact]
        public void Mobile_OrderThenPayWithWeChat_PaidAtTheDiscountedPrice()
        {
            HttpClient c = NewClient(_site);
            long mid = AddMaterial(_site, "手机征订资料", 80);
            // The number is 139 plus the time to hundredths, 11 digits in all (for example
            // 13914302517 at 14:30:25.17), so each run registers a fresh number.
            long bid = MobileOrder(c, mid, "139" + DateTime.Now.ToString("HHmmssff"));
            // The encrypted order ID is URL-encoded here and compared with the page's jump
            // argument after that argument is encoded the same way.
            string enc = WebUtility.UrlEncode(PublicFuction.Encrypt(bid.ToString()));
            string list = Get(c, "Mobile/Material/MaterialBookNorsalix.aspx?ID=" + mid);
            Assert.Contains("手机征订资料", list);
            // the order's row of 我已订阅明细 opens it (_page.jump with its encrypted ID)
            Assert.Equal(enc, WebUtility.UrlEncode(PageForm.Script(list, "_page\\.jump\\('([^']+)'").Groups[1].Value));
            // Builds the detail URL from the prefix in the page's jump function plus the encoded
            // ID, as the script would, and expects the new order to show as pending review.
            Assert.Contains("待审核", Get(c, "Mobile/Material/" + PageForm.Script(list, "jump: function \\(bid\\) \\{ location.href = '([^']+)' \\+ encodeURIComponent\\(bid\\)").Groups[1].Value + enc));

            // 协会审核：待缴费，优惠 10 元
            Sql(_site, "UPDATE Register_MaterialOrderBook SET PayStatus=2, DiscountPrice=10 WHERE ID=@p0", bid);
            // With PayStatus 2 the show page must offer the pay button.
            Assert.Contains("id=\"btnPay\"", Get(c, "Mobile/Material/MaterialBookShowNorsalix.aspx?BID=" + enc));
            string pay = Get(c, "WXPay/MaterialBookShowNorsalix.aspx?BID=" + enc);
            // The prepay ID is read from the pay page's markup; an empty match fails the next
            // assertion.
            string prepay = Regex.Match(pay, "prepay_id=(wx[0-9a-f]+)").Groups[1].Value;
            Assert.NotEqual("", prepay);

            // 另一支付页（按订单号下单）：按实付金额下单，给出调起支付的参数
            Assert.Contains("\"package\":\"prepay_id=wx", Get(c, "WXPay/MaterialPayPhone.aspx?bookid=" + bid));

            // 测试自己让微信支付替身记为已付，再通知页面
            Assert.Contains("SUCCESS", Get(c, "wxpay-standin/standin/pay?prepay_id=" + prepay));
            // The site's paysuccess action runs only after the endpoint has recorded the payment,
            // and it must answer with Item1 100.
            Assert.Contains("\"Item1\":100", Post(c, "WXPay/MaterialBookShowNorsalix.aspx?Action=paysuccess&BID=" + enc));
            DataTable book = Sql(_site, "SELECT PayStatus, ActuralPrice, TradeNo FROM Register_MaterialOrderBook WHERE ID=@p0", bid);
            Assert.Equal(1, Convert.ToInt32(book.Rows[0]["PayStatus"]));
            // ActuralPrice is the PayPrice of 90 less the DiscountPrice of 10 set above, that is
            // 80.
            Assert.Equal(80m, Convert.ToDecimal(book.Rows[0]["ActuralPrice"]));
            string tradeNo = book.Rows[0]["TradeNo"].ToString();
            Assert.NotEqual("", tradeNo);
            // Exactly one Register_TradePay row with Status 1 must carry the order's TradeNo.
            Assert.Equal(1, Sql(_site, "SELECT * FROM Register_TradePay WHERE TradeNo=@p0 AND Status=1", tradeNo).Rows.Count);

            // 对账单：按实付 80 元（应缴 90 减优惠 10）收款
            UseStandIn();
            // Today's bill is fetched through WxPayAPI, whose static settings UseStandIn has just
            // pointed at the site.
            string bill = WxPayAPI.DownloadBill.Run(DateTime.Now.ToString("yyyyMMdd"), "ALL");
            // Each bill field begins with a backtick, so the trade number, and the 80.00 amount
            // followed by the material name, are matched with that prefix.
            Assert.Contains("`" + tradeNo + ",", bill);
            Assert.Contains("`80.00,`手机征订资料", bill);
        }

        [Fact]
        public void Mobile_VariantPagesShowMaterialAndParcels()
        {
            // the phone is a WeChat user whose member the parcels are mailed to
            string wxid = "o" + Guid.NewGuid().ToString("N");
            // The WeChatOAuthUser cookie makes this client a WeChat user; with redirects off, a
            // redirect arrives as a response instead of being followed.
            CookieContainer jar = new CookieContainer();
            jar.Add(new Uri(_site.BaseUrl), new Cookie("WeChatOAuthUser", wxid));
            HttpClient c = new HttpClient(new HttpClientHandler { CookieContainer = jar, AllowAutoRedirect = false }) { BaseAddress = new Uri(_site.BaseUrl) };
            // The member signs in on a separate client, and its WeChatID is then set to the
            // cookie's value so the cookie's WeChat user is that member.
            long member = Login(_site, NewClient(_site));
            Sql(_site, "UPDATE Register_Member SET WeChatID=@p0 WHERE ID=@p1", wxid, member);
            long mid = AddMaterial(_site, "手机资料变体", 60);
            Assert.Contains("手机资料变体", Get(c, "Mobile/Material/MaterialBook.aspx?ID=" + mid));
            Assert.Contains("手机资料变体", Get(c, "Mobile/Material/MaterialBookInfo.aspx?ID=" + mid));
            Assert.Contains("手机资料变体", SiteFixture.OpenSignedIn(c, "Mobile/Material/MaterialPhoneBookNorsalix.aspx?ID=" + mid + "&openid=wx-variant"));
            // A fresh client without the cookie must be redirected to PhoneAppid.aspx with the
            // return page in purl; the Location header is read straight from the response.
            using (HttpResponseMessage r = NewClient(_site).GetAsync("Mobile/Material/MaterialPhoneBook.aspx?ID=" + mid).Result)
                Assert.Contains("/Mobile/MainPhone/PhoneAppid.aspx?purl=", r.Headers.Location.ToString());
            long express = Convert.ToInt64(Sql(_site, @"INSERT INTO Register_ExpressRecord (MemberID, Title, ExpressNo, ExpressCompany, SendDate, SendName, AcceptName, AcceptAddress, Content)
                VALUES (@p0, '资料', 'YT7788', '圆通', '2026-02-01', '协会', '赵六', '某路2号', ''); SELECT SCOPE_IDENTITY()", member).Rows[0][0]);
            string detail = Get(c, "Mobile/Material/MaterialBookExpress.aspx?CType=2&IDS=" + express);
            Assert.Contains("YT7788", detail);
            Assert.Contains("2026-02-01", detail);
            // another member's parcel named beside it in the link is not shown
            long others = Convert.ToInt64(Sql(_site, @"INSERT INTO Register_ExpressRecord (MemberID, Title, ExpressNo, ExpressCompany, SendDate, SendName, AcceptName, AcceptAddress, Content)
                VALUES (@p0, '资料', 'YT9900', '圆通', '2026-02-02', '协会', '钱七', '某路9号', ''); SELECT SCOPE_IDENTITY()", Login(_site, NewClient(_site))).Rows[0][0]);
            // For both CType values 2 and 1, the two IDs go in one IDS list; each time only the
            // own parcel's number may appear, with neither the other's number nor its address.
            foreach (string type in new[] { "2", "1" })
            {
                detail = Get(c, "Mobile/Material/MaterialBookExpress.aspx?CType=" + type + "&IDS=" + express + "," + others);
                Assert.Contains("YT7788", detail);
                Assert.DoesNotContain("YT9900", detail);
                Assert.DoesNotContain("某路9号", detail);
            }
        }

        [Fact]
        public void Mobile_PhoneBookShowsTheOrdersOfTheWeChatUserSignedIn()
        {
            long member = Login(_site, NewClient(_site));
            long mid = AddMaterial(_site, "手机订阅明细", 50);
            string wxid = "o" + Guid.NewGuid().ToString("N");
            Sql(_site, "UPDATE Register_Member SET WeChatID=@p0 WHERE ID=@p1", wxid, member);
            // The order row is inserted directly, unpaid with PayStatus 0, for the member now tied
            // to wxid.
            Sql(_site, @"INSERT INTO Register_MaterialOrderBook (MaterialOrderID, MemberID, BookNum, PayPrice, DiscountPrice, PayStatus, Status, TransWay, CreateDate)
                VALUES (@p0, @p1, 1, 50, 0, 0, 0, 3, GETDATE())", mid, member);

            // Opens the phone page with the member's openid in the link; the checks below show
            // that the link alone does not decide whose orders appear.
            Func<HttpClient, string> open = client => SiteFixture.OpenSignedIn(client, "Mobile/Material/MaterialPhoneBook.aspx?ID=" + mid + "&openid=" + wxid);
            // the member's own phone (the WeChat user the sign-in service knows it as) sees the order under 我已订阅明细
            CookieContainer jar = new CookieContainer();
            jar.Add(new Uri(_site.BaseUrl), new Cookie("WeChatOAuthUser", wxid));
            HttpClient own = new HttpClient(new HttpClientHandler { CookieContainer = jar, AllowAutoRedirect = false }) { BaseAddress = new Uri(_site.BaseUrl) };
            // The first _page.jump argument is the ID the order page takes as BID; it is escaped
            // before going into the URL.
            string bid = Regex.Match(open(own), "_page.jump\\('([^']*)'").Groups[1].Value;
            // the order opens on the phone; once sent, its 查看快递信息 button leads to the order's parcel
            long parcel = Convert.ToInt64(Sql(_site, @"INSERT INTO Register_ExpressRecord (MemberID, Title, ExpressNo, ExpressCompany, SendDate, SendName, AcceptName, AcceptAddress, Content)
                VALUES (@p0, '资料', 'SF5566', '顺丰', '2026-03-01', '协会', '孙八', '某路5号', ''); SELECT SCOPE_IDENTITY()", member).Rows[0][0]);
            Sql(_site, "UPDATE Register_MaterialOrderBook SET SendStatus=1, ExpressID=@p0 WHERE MemberID=@p1", parcel.ToString(), member);
            string show = Get(own, "Mobile/Material/MaterialBookShow.aspx?ID=" + mid + "&BID=" + Uri.EscapeDataString(bid));
            Assert.Contains("查看快递信息", show);
            // The show page's hidden hidExpressID value is passed as IDS to the express page.
            Assert.Contains("SF5566", Get(own, "Mobile/Material/MaterialBookExpress.aspx?IDS=" + Regex.Match(show, "id=\"hidExpressID\"[^>]*value=\"([^\"]*)\"").Groups[1].Value));
            // another phone opening the same link signs in as its own WeChat user and sees the material only
            string html = open(NewClient(_site));
            Assert.Contains("手机订阅明细", html);
            Assert.DoesNotContain("_page.jump('", html);

            // the Norsalix variant of the page likewise
            string norsalix = "Mobile/Material/MaterialPhoneBookNorsalix.aspx?ID=" + mid + "&openid=" + wxid;
            Assert.Contains("_page.jump('", SiteFixture.OpenSignedIn(own, norsalix));
            html = SiteFixture.OpenSignedIn(NewClient(_site), norsalix);
            Assert.Contains("手机订阅明细", html);
            Assert.DoesNotContain("_page.jump('", html);
        }

        [Fact]
        public void NativePay_ShowsQrCodeForUnpaidOrder()
        {
            HttpClient c = NewClient(_site);
            long member = Login(_site, c);
            long mid = AddMaterial(_site, "扫码资料", 40);
            // The unpaid order has PayPrice 50, DiscountPrice 5 and PayStatus 2; its ID comes from
            // SCOPE_IDENTITY.
            long bid = Convert.ToInt64(Sql(_site, @"INSERT INTO Register_MaterialOrderBook (MaterialOrderID, MemberID, BookNum, PayPrice, DiscountPrice, PayStatus, Status, TransWay, CreateDate)
                VALUES (@p0, @p1, 1, 50, 5, 2, 0, 3, GETDATE()); SELECT SCOPE_IDENTITY()", mid, member).Rows[0][0]);

            // the list's pay link asks getstatus, then opens the payment page while the status is 0
            string list = Get(c, "SelraTra/Material/Default.aspx");
            Assert.Contains("ZFwindow('" + bid + "','" + mid + "')", list);
            // The getstatus path comes from the list's fetch call and is appended to Default.aspx
            // with the order ID; the answer must be exactly 0.
            Assert.Equal("0", Get(c, "SelraTra/Material/Default.aspx" + PageForm.Script(list, "fetch\\(\"(\\?method=getstatus&id=)\"").Groups[1].Value + bid));
            string pay = "SelraTra/Material/" + PageForm.Script(list, "location = \"(MaterialPayment.aspx\\?bid=)\"").Groups[1].Value + bid + "&mid=" + mid;
            // Both the WXPay page and the member-centre page reached from the list's script must
            // render the material and its QR code.
            foreach (string page in new[] { "WXPay/MaterialPayment.aspx?bid=" + bid, pay })
            {
                string html = Get(c, page);
                Assert.Contains("扫码资料", html);
                // The src attribute is HTML-decoded because entities such as &amp; in the markup
                // would otherwise reach the request.
                string src = WebUtility.HtmlDecode(Regex.Match(html, "id=\"ImagePay\" src=\"([^\"]+)\"").Groups[1].Value);
                Assert.Contains("MakeQRCode.aspx?data=weixin", src);
                // The src is resolved against the page's own URL; 0x89 is the first byte of the
                // PNG signature, so the response must be a PNG image.
                byte[] png = c.GetByteArrayAsync(new Uri(new Uri(_site.BaseUrl + page), src)).Result;
                Assert.Equal(0x89, png[0]);
            }
        }

        [Fact]
        public void DownloadBill_DayWithoutPayments_SaysNoBill()
        {
            UseStandIn();
            // No payments exist for 2000-01-01, so the bill call must report that no bill exists.
            Assert.Contains("No Bill Exist", WxPayAPI.DownloadBill.Run("20000101", "ALL"));
        }

        /// <summary>Points the pay library at the site's WeChat Pay stand-in with the site's merchant settings.</summary>
        private void UseStandIn()
        {
            XmlDocument config = new XmlDocument();
            config.Load(Path.Combine(_site.SiteDir, "web.config"));
            // Reads an appSettings value by key; if the key is missing, SelectSingleNode gives
            // null and the .Value access throws.
            Func<string, string> setting = k => config.SelectSingleNode("/configuration/appSettings/add[@key='" + k + "']/@value").Value;
            // These fields are static, so the change holds for every later WxPayAPI call in the
            // process.
            WxPayAPI.WxPayConfig.API_URL = _site.BaseUrl + "wxpay-standin/";
            WxPayAPI.WxPayConfig.APPID = setting("appidString");
            WxPayAPI.WxPayConfig.MCHID = setting("WxPayMchId");
            WxPayAPI.WxPayConfig.KEY = setting("WxPayKey");
        }
    }
}
