using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Text;
using System.Data;
using COSystemLib.Base;
using COSystemLib.Ado;
using COSystemLib;
using System.IO;
using System.Text.RegularExpressions;
using System.Net.Mail;
using System.Management;
using AdministrationLib.Vote;

namespace RalleDex.VoteManage
{
    public class RalvarioDefaultPhone : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {

            // Action picks the handler; a missing or unknown value matches no case, so no handler
            // writes anything.
            string act = PublicFuction.CNullToStr(Request["Action"]);
            // VoteID and FigerID start at 0 and "" on each new page instance, so these checks
            // always read them from the ID and FigerID request values.
            if (VoteID == 0) VoteID = PublicFuction.CNullToInt(Request["ID"]);

            if (FigerID == "") FigerID = PublicFuction.CNullToStr(Request["FigerID"]);


            switch (act)
            {
                // Every handler calls Response.End, so the request stops inside the chosen case.
                case "Supp": SuppClick();
                    break;
                case "Visit": VisitClick();
                    break;
                case "LoadVote": LoadVote();
                    break;
                case "LoadContent": LoadContent();
                    break;
                case "LoadItem": LoadItem();
                    break;
            }
        }
        /// <summary>
        /// Shared by all handlers; LoadContent treats a value below 1 as invalid input.
        /// </summary>
        public int VoteID = 0;
        /// <summary>
        /// Voter mark passed to the Vote methods; CheckMark may overwrite the value taken from the
        /// request.
        /// </summary>
        public string FigerID = "";
        public string IPStr = "";

        /// <summary>
        /// One instance per page request, used by every handler for vote, item and count data.
        /// </summary>
        private Vote vBll = new Vote();

        /// <summary>
        /// Used only in LoadVote, to read the system parameter that prefixes the disk path of the
        /// first image's variant.
        /// </summary>
        private SystemParamValue pBll = new SystemParamValue();

        /// <summary>
        /// 加载问卷
        /// </summary>
        public void LoadVote()
        {
            string bodyFileImg = "";
            string FirstFileImg = "";
            string SecondFileImg = "";
            string ThirdFileImg = "";
            string FigerStr = "";


            // Only the first row is read; with no row every image string stays empty, yet the
            // output still adds the "/" prefix, e.g. FirstFileImg "/".
            DataTable dt = vBll.GetVoteInfo(VoteID);

            if (dt != null && dt.Rows.Count > 0)
            {
                string tpURL = PublicFuction.CNullToStr(dt.Rows[0]["BackGroundColor"]);
                // Leading slashes are stripped here and one is added back on output, so
                // "/upload/a.jpg" and "upload/a.jpg" both become "/upload/a.jpg"; the background
                // image is written without the prefix.
                bodyFileImg = tpURL.TrimStart('/');
                string tpURL1 = PublicFuction.CNullToStr(dt.Rows[0]["FirstURL"]);
                FirstFileImg = tpURL1.TrimStart('/');
                string tpURL2 = PublicFuction.CNullToStr(dt.Rows[0]["SecondURL"]);
                SecondFileImg = tpURL2.TrimStart('/');
                string tpURL3 = PublicFuction.CNullToStr(dt.Rows[0]["ThirdURL"]);
                ThirdFileImg = tpURL3.TrimStart('/');

                // With VoteMark 1 the raw client host address is sent back as FigerStr; otherwise
                // it stays empty.
                if (PublicFuction.CNullToInt(dt.Rows[0]["VoteMark"]) == 1)
                {
                    FigerStr = Request.UserHostAddress;
                }

                // Every "." becomes "M." and every "/" becomes "\", so "upload/a.jpg" is checked
                // on disk as the parameter value plus "upload\aM.jpg".
                string f1url = pBll.getParamValue("101003005", "2") + FirstFileImg.Replace(".", "M.").Replace("/", "\\");

                // The "M." variant is used only when a first image is set and that file exists;
                // otherwise the original path is kept.
                if (FirstFileImg.Length > 0 && System.IO.File.Exists(f1url))
                {
                    FirstFileImg = FirstFileImg.Replace(".", "M.");
                }

            }


            // Values are concatenated without escaping and wrapped in parentheses, so the client
            // receives "({...})" rather than bare JSON.
            Response.Write("({\"bodyFileImg\":\"" + bodyFileImg + "\",\"FirstFileImg\":\"/" + FirstFileImg + "\",\"SecondFileImg\":\"/" + SecondFileImg + "\",\"ThirdFileImg\":\"/" + ThirdFileImg + "\",\"FigerStr\":\"" + FigerStr + "\"})");
            Response.End();

        }
        /// <summary>
        /// 加载详情
        /// </summary>
        public void LoadContent()
        {
            string Content = "";
            string EndContent = "";
            string Title = "";

            DataTable dt = vBll.GetVoteInfo(VoteID);

            if (dt != null && dt.Rows.Count > 0)
            {
                // "§" is removed from each field because it separates the three fields in the
                // output, keeping the client's split at exactly three parts.
                Content = PublicFuction.CNullToStr(dt.Rows[0]["Content"]).Replace("§", "");
                EndContent = PublicFuction.CNullToStr(dt.Rows[0]["EndContent"]).Replace("§", "");
                Title = PublicFuction.CNullToStr(dt.Rows[0]["Title"]).Replace("§", "");

            }

            // A VoteID below 1 replaces Content with an error message, while EndContent and Title
            // are still sent.
            if (VoteID < 1)
                Content = "<div class=\"error\">传入参数有误！</div>";

            Response.Write(Content + "§" + EndContent + "§" + Title);
            Response.End();

        }
        public void LoadItem()
        {

            // The voter mark is resolved first so GetItemList can report, per item, whether this
            // voter already supports it (IsSupp).
            FigerID = CheckMark();

            StringBuilder sb = new StringBuilder();

            bool visitFlag = true;//可点击

            DataTable Confdt = vBll.GetItemList(VoteID, FigerID);
            if (Confdt != null && Confdt.Rows.Count > 0)
            {

                // The voting window comes from the first row only and applies to every item.
                DateTime dBegin = PublicFuction.CNullToDate(Confdt.Rows[0]["BeginDate"]);
                DateTime dEnd = PublicFuction.CNullToDate(Confdt.Rows[0]["EndDate"]);
                int IsStatus = PublicFuction.CNullToInt(Confdt.Rows[0]["IsStatus"]);

                // Outside the window, e.g. once now is past EndDate, visitFlag is false and every
                // vote button is written without its onclick handler.
                if (!(dBegin <= DateTime.Now && dEnd >= DateTime.Now)) visitFlag = false;


            }


            for (int i = 0; i < Confdt.Rows.Count; i++)
            {
                DataRow arr = Confdt.Rows[i];

                string sClass = " onclick=\"SuppClick(this," + arr["ID"] + ");\" ";

                if (!visitFlag) sClass = "";

                sb.Append("<div  class=\"Litems\">");

                sb.Append(" <div class=\"item\">");
                sb.Append("  <div class=\"img_area\">");
                sb.Append("   <a " + GetPageURL(arr["PageURL"], arr["ID"]) + " target=\"_blank\">");
                // Items with no FileURL fall back to img/Person.png; otherwise the path gets
                // exactly one leading slash.
                sb.Append("    <img  alt=\"" + arr["ItemName"] + "\" src=\"" + (PublicFuction.CNullToStr(arr["FileURL"]) == "" ? "img/Person.png" : "/" + PublicFuction.CNullToStr(arr["FileURL"]).TrimStart('/')) + "\" />");
                sb.Append("   </a>");
                sb.Append("  </div>");

                sb.Append("  <div class=\"text_area\">");

                sb.Append("   <h5><a " + GetPageURL(arr["PageURL"], arr["ID"]) + " target=\"_blank\">" + arr["ItemName"] + "</a></h5>");
                sb.Append("   <div>" + arr["SelectContent"] + "<a class=\"more\" " + GetPageURL(arr["PageURL"], arr["ID"]) + " target=\"_blank\">…[详细]</a></div>");

                sb.Append("  </div>");


                sb.Append(" </div>");
                sb.Append(" <div class=\"jtem\">");

                // IsSupp above 0 marks an item this voter already supports: class bSupp with a
                // cancel label, otherwise qSupp with a vote label.
                sb.Append("   <div class=\"jleft\"><div class=\"" + (PublicFuction.CNullToInt(arr["IsSupp"]) > 0 ? "bSupp" : "qSupp") + "\"  " + sClass + "><a>" + (PublicFuction.CNullToInt(arr["IsSupp"]) > 0 ? "取消支持" : "投票支持") + "</a></div></div>");
                sb.Append("   <div class=\"jright\">");
                // The span IDs "Vote{ID}" and "Pop{ID}" address each item's counts on the client;
                // popularity is always written as 0.
                sb.Append("    <div>当前票数：<span class=\"red\" id=\"Vote" + arr["ID"] + "\">" + arr["VoteCount"] + "</span></div>");
                sb.Append("    <div>当前人气：<span class=\"blue\" id=\"Pop" + arr["ID"] + "\">0</span></div>");
                sb.Append("  </div>");
                sb.Append(" </div>");
                sb.Append("</div>");

                sb.Append("<img src=\"img/line.jpg\" width=\"100%\" height=\"17\" />");
            }
            Response.Write(sb.ToString());
            Response.End();
        }
        public string GetPageURL(object obj, object oID)
        {
            string str = PublicFuction.CNullToStr(obj);
            if (str.ToLower().Contains("www") || str.ToLower().Contains("http"))
            {
                return " href=\"" + str + "\" onclick=\"VisitClick(" + oID + ");\" ";
            }
            else return "";


        }

        /// <summary>
        /// 支持
        /// </summary>
        public void SuppClick()
        {
            // code1 takes CheckCount's result (1 allowed, -1 no count row, -2 limit reached);
            // code2 and VoteCount stay 0 unless it is positive.
            int code1 = 0;
            int code2 = 0;
            int VoteCount = 0;

            int ItemID = PublicFuction.CNullToInt(Request["ItemID"]);
            int Type = PublicFuction.CNullToInt(Request["Type"]);

            // The voter mark must be set before CheckCount, which reads FigerID.
            FigerID = CheckMark();

            code1 = CheckCount(ItemID);


            // Adding and cancelling support both require code1 above 0.
            if (code1 > 0)
            {
                // Type above 0 adds support; 0 or below cancels it.
                if (Type > 0)
                    code2 = vBll.SuppVote(VoteID, ItemID, FigerID);
                else
                    code2 = vBll.CancelVote(VoteID, ItemID, FigerID);

                // The count is read again after the change so the client receives the current
                // total.
                DataTable dt = vBll.GetVoteCount(VoteID, ItemID);

                if (dt != null && dt.Rows.Count > 0)
                {
                    VoteCount = PublicFuction.CNullToInt(dt.Rows[0]["VoteCount"]);
                }
            }


            // For example "({code1:1,code2:1,VoteCount:12})", in the same parenthesized form as
            // LoadVote.
            Response.Write("({code1:" + code1 + ",code2:" + code2 + ",VoteCount:" + VoteCount + "})");
            Response.End();

        }


        /// <summary>
        /// 访问
        /// </summary>
        public void VisitClick()
        {
            int ItemID = PublicFuction.CNullToInt(Request["ItemID"]);
            int Type = PublicFuction.CNullToInt(Request["Type"]);

            int PopCount = 0;

            // Only Type 3 records a visit; any other value returns 0 in both fields. FigerID here
            // is the request value, since CheckMark is not called.
            if (Type == 3)
            {
                PopCount = vBll.VisitVote(VoteID, ItemID, FigerID);
            }

            Response.Write("({code:" + PopCount + ",PopCount:" + PopCount + "})");
            Response.End();

        }


        public int CheckCount(int itemid)
        {
            // One row with MaxCount and Num is expected for this vote, item and voter mark; no row
            // returns -1.
            DataTable dt = vBll.GetItemCount(VoteID, itemid, FigerID);

            if (dt != null && dt.Rows.Count > 0)
            {
                int MaxCount = PublicFuction.CNullToInt(dt.Rows[0]["MaxCount"]);
                int Num = PublicFuction.CNullToInt(dt.Rows[0]["Num"]);

                // MaxCount 3 with Num 3 gives -2, with Num 2 gives 1; MaxCount 0 gives -2 whenever
                // Num is 0 or more.
                if (MaxCount <= Num)//已经达到最大投票数
                {
                    return -2;
                }
                else
                    return 1;

            }
            else return -1;

        }


        public string CheckMark()
        {
            // The request's FigerID is kept when the vote has no row or VoteMark is neither 1 nor
            // 2.
            string temp = FigerID;
            DataTable Votedt = vBll.GetVoteIndex(VoteID);

            if (Votedt!=null && Votedt.Rows.Count>0)
            {
                int markFlag = PublicFuction.CNullToInt(Votedt.Rows[0]["VoteMark"]);

                if (markFlag == 1)
                {
                    // VoteMark 1 identifies the voter by IPv4 address, so clients sharing one
                    // address share one mark.
                    temp = GetHostAddress();

                }
                else if (markFlag == 2)
                {
                    // VoteMark 2 identifies the voter by the VoteMark cookie, created on first use
                    // with a value built from the current time and an expiry of DateTime.MaxValue.
                    if (Request.Cookies["VoteMark"] != null) temp = Request.Cookies["VoteMark"].Value;
                    else
                    {
                        HttpCookie myCookie = new HttpCookie("VoteMark", DateTime.Now.ToString("yyyyMMddHHmmssss"));

                        myCookie.Expires = System.DateTime.MaxValue;

                        System.Web.HttpContext.Current.Response.AppendCookie(myCookie);

                        temp = Request.Cookies["VoteMark"].Value;
                    }
                }


            }

            return temp;

        }
        /// <summary>
        /// 获取ip
        /// </summary>
        /// <returns></returns>
        public static string GetIP()
        {
            string result = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"]).Split(',')[0].Trim();
            if (string.IsNullOrEmpty(result))
            {
                result = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
            }
            if (string.IsNullOrEmpty(result))
            {
                result = System.Web.HttpContext.Current.Request.UserHostAddress;
            }
            if (!string.IsNullOrEmpty(result) && IsIP(result))
            {
                return result;
            }
            return "127.0.0.1";
        }

        public static string GetHostAddress()
        {
            // Ignores forwarding headers and uses the connection's address, then REMOTE_ADDR.
            string result = System.Web.HttpContext.Current.Request.UserHostAddress;
            if (string.IsNullOrEmpty(result))
            {
                result = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
            }

            if (!string.IsNullOrEmpty(result) && IsIP(result))
            {
                return result;
            }
            return "127.0.0.1";

        }
        /// <summary>
        /// 是否为ip
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static bool IsIP(string ip)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(ip, @"^((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){3}(2[0-4]\d|25[0-5]|[01]?\d\d?)$");
        }




        /// <summary>
        /// 获取主板ID
        /// </summary>
        /// <returns></returns>
        public string GetBaseBoardID()
        {
            // Queries the server's own baseboard through WMI; "0" is returned when no instance has
            // a serial number or any call throws.
            string strID = "0";

            try
            {
                //系统管理类 
                ManagementClass mc = new ManagementClass("Win32_baseboard");
                //用于查询一些如系统信息的管理对象 
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    if (mo.Properties["SerialNumber"].Value != null)
                    {
                        strID = mo.Properties["SerialNumber"].Value.ToString();
                        break;
                    }
                }

                moc = null;

                mc = null;

                return strID;
            }
            catch
            {
                return "0";
            }

        }
        /// <summary>
        /// 获取Mac地址
        /// </summary>
        /// <returns></returns>
        public string GetMac()
        {
            // Returns the MAC of the server's first IP-enabled adapter, or "" when none is found
            // or the query throws.
            string strMac = "";

            try
            {

                //获取网卡硬件地址 
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");

                ManagementObjectCollection moc = mc.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    if ((bool)mo["IPEnabled"])
                    {

                        strMac = mo["MacAddress"].ToString();

                        break;

                    }
                }
                moc = null;

                mc = null;

                return strMac;

            }

            catch
            {

                return strMac;

            }


        }

    }

    
}
