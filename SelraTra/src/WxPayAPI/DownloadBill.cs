/*
 * Requests a merchant bill for a date and type through WxPayApi.DownloadBill, logs the full XML
 * result and returns it as printable text.
 */
namespace WxPayAPI
{
    public class DownloadBill
    {
        public static string Run(string bill_date, string bill_type)
        {
            Log.Info("DownloadBill", "DownloadBill is processing...");
            //构造参数对象
            WxPayData inputObj = new WxPayData();
            // bill_date and bill_type are passed on as given, unchecked.
            inputObj.SetValue("bill_date", bill_date);
            inputObj.SetValue("bill_type", bill_type);
            WxPayData result = WxPayApi.DownloadBill(inputObj,6);
            Log.Info("DownloadBill", "DownloadBill process complete, result : " + result.ToXml());
            return result.ToPrintStr();
        }
    }
}
