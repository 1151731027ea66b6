using Xunit;

namespace Enterprise.Tests.Material
{
    /// <summary>WxPayAPI.DownloadBill.Run, the statement download the site offers callers, over the WeChat Pay stand-in.</summary>
    public class WeChatBillDownloadTests
    {
        [Fact]
        public void Run_ListsOnlyTradesMarkedPaid()
        {
            Assert.Contains("No Bill Exist", WxPayAPI.DownloadBill.Run("20240301", "REFUND"));

            WxPayAPI.WxPayApi.MarkPaid("1057000042", 8000);
            string bill = WxPayAPI.DownloadBill.Run("20240301", "ALL");
            Assert.Contains("`1057000042,`80.00,`SUCCESS", bill);
        }
    }
}
