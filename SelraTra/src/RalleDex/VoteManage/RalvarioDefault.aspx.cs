using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib.Base;
using AdministrationLib.Vote;
using System.Text;
using System.Management;

namespace RalleDex.VoteManage
{
	public class RalvarioDefault : System.Web.UI.Page 
	{
        public int VoteID = 0;
        public string FigerID = "";
        AdministrationLib.Vote.Vote vBll = new AdministrationLib.Vote.Vote();
        protected void Page_Load(object sender, EventArgs e)
        {
            string action = PublicFuction.CNullToStr(Request["Action"]);

            if (VoteID == 0) VoteID = PublicFuction.CNullToInt(Request["ID"]);
            if (FigerID == "") FigerID = PublicFuction.CNullToStr(Request["FigerID"]);


            switch (action)
            {
                case "Supp"://支持投票
                    SuppClick();
                    break;
                case "Visit"://点击网址
                    VisitClick();
                    break;
                case "LoadVote":
                    LoadVote();//加载主题头部
                    break;
                case "LoadContent":
                    LoadContent();//加载投票说明
                    break;
                case "LoadItem":
                    LoadItem();//加载选项
                    break;
            }

        }

        /// <summary>
        /// 加载选项头部
        /// </summary>
        public void LoadVote()
        {
            string BodyImg = "";
            string FirstImg = "";
            string SecondFileImg = "";
            string ThirdFileImg = "";
            string ipstr = "";
            DataTable dt = vBll.GetVoteInfo(VoteID);

            if (dt != null && dt.Rows.Count > 0)
            {
                BodyImg = PublicFuction.CNullToStr(dt.Rows[0]["BackGroundColor"]).TrimStart('/');
                FirstImg = PublicFuction.CNullToStr(dt.Rows[0]["FirstURL"]).TrimStart('/');
                SecondFileImg = PublicFuction.CNullToStr(dt.Rows[0]["SecondURL"]).TrimStart('/');
                ThirdFileImg = PublicFuction.CNullToStr(dt.Rows[0]["ThirdURL"]).TrimStart('/');

                if (PublicFuction.CNullToInt(dt.Rows[0]["VoteMark"]) == 1)
                {
                    ipstr = Request.UserHostAddress;
                }

            }

            Response.Write("({\"bodyFileImg\":\"" + BodyImg + "\",\"FirstFileImg\":\"/" + FirstImg + "\",\"SecondFileImg\":\"/" + SecondFileImg + "\",\"ThirdFileImg\":\"/" + ThirdFileImg + "\",\"FigerStr\":\"" + ipstr + "\"})");

            Response.End();
        }

        public void LoadContent()
        {
            string Ctext = "";
            string Etext = "";
            string VTitle = "";
            DataTable dt = vBll.GetVoteInfo(VoteID);

            if (dt != null && dt.Rows.Count > 0)
            {
                Ctext = PublicFuction.CNullToStr(dt.Rows[0]["Content"]).Replace("§", "");
                Etext = PublicFuction.CNullToStr(dt.Rows[0]["EndContent"]).Replace("§", "");
                VTitle = PublicFuction.CNullToStr(dt.Rows[0]["Title"]).Replace("§", "");


            }

            if (VoteID < 1) Ctext = "<div class=\"error\">传入参数有误！</div>";

            Response.Write(Ctext + "§" + Etext + "§" + VTitle);
            Response.End();
        }

        /// <summary>
        /// 加载TR列表
        /// </summary>
        public void LoadItem()
        {
            StringBuilder objStr = new StringBuilder();
            bool vb = false;
            DataTable dt = vBll.GetItemList(VoteID, FigerID);

            if (dt != null && dt.Rows.Count > 0)
            {
                DateTime start = PublicFuction.CNullToDate(dt.Rows[0]["BeginDate"]);
                DateTime end = PublicFuction.CNullToDate(dt.Rows[0]["EndDate"]);
                int IsStatus = PublicFuction.CNullToInt(dt.Rows[0]["IsStatus"]);

                if (start <= DateTime.Now && end >= DateTime.Now) vb = true;
            }



            for (int i = 0; i <= (dt.Rows.Count - 1) / 2; i++)
            {
                objStr.Append("<tr>");
                for (int j = i * 2; j <= i * 2 + 1; j++)
                {
                    if (dt.Rows.Count > j)
                    {
                        DataRow dr = dt.Rows[j];
                        string onc = " onclick=\"SuppClick(this," + dr["ID"] + ");\" ";

                        if (!vb) onc = "";

                        objStr.Append("<td>");
                        objStr.Append(" <div class=\"item\">");
                        objStr.Append("  <div class=\"img_area\">");
                        objStr.Append("   <a " + GetPageURL(dr["PageURL"], dr["ID"]) + " target=\"_blank\"  >");
                        objStr.Append("    <img  alt=\"" + dr["ItemName"] + "\" src=\"" + (PublicFuction.CNullToStr(dr["FileURL"]) == "" ? "img/Person.png" : "/" + (PublicFuction.CNullToStr(dr["FileURL"]).TrimStart('/'))) + "\" />");
                        objStr.Append("   </a>");
                        objStr.Append("  </div>");
                        objStr.Append("  <div class=\"text_area\">");
                        objStr.Append("   <h5><a " + GetPageURL(dr["PageURL"], dr["ID"]) + " target=\"_blank\">" + dr["ItemName"] + "</a></h5>");
                        objStr.Append("   <div>" + dr["SelectContent"] + "<a class=\"more\" "+GetPageURL(dr["PageURL"], dr["ID"])+"  target=\"_blank\" >…[详细]</a></div>");
                        objStr.Append("  </div>");
                        objStr.Append(" </div>");
                        objStr.Append(" <div class=\"jtem\">");
                        objStr.Append("   <div class=\"jleft\"><div class=\"" + (PublicFuction.CNullToInt(dr["IsSupp"]) > 0 ? "bSupp" : "qSupp") + "\"  " + onc + "><a>" + (PublicFuction.CNullToInt(dr["IsSupp"]) > 0 ? "取消支持" : "投票支持") + "</a></div></div>");
                        objStr.Append("   <div class=\"jright\">");
                        objStr.Append("    <div>当前票数：<span class=\"red\" id=\"Vote" + dr["ID"] + "\">" + dr["VoteCount"] + "</span></div>");
                        objStr.Append("    <div>当前人气：<span class=\"blue\" id=\"Pop" + dr["ID"] + "\">" + dr["PopCount"] + "</span></div>");
                        objStr.Append("  </div>");
                        objStr.Append(" </div>");
                        objStr.Append("</td>");
                    }
                }
                objStr.Append("</tr>");
                objStr.Append("<tr><td colspan=\"2\" height=\"25\"><img src=\"img/line.jpg\" width=\"100%\" height=\"17\"></td></tr>");

            }

            Response.Write(objStr.ToString());
            Response.End();
        }

        public string GetPageURL(object obj, object oID)
        {
            string u = PublicFuction.CNullToStr(obj);

            if (u.ToLower().Contains("www") || u.ToLower().Contains("http"))
            {
                return " href=\"" + u + "\" onclick=\"VisitClick(" + oID + ");\" ";
            }

            return "";

        }

        public void SuppClick()
        {
            int itemid = PublicFuction.CNullToInt(Request["ItemID"]);
            int type = PublicFuction.CNullToInt(Request["Type"]);

            int code1 = CheckCount(itemid);

            int code2 = 0;
            int VoteCount = 0;

            if (code1 > 0)
            {
                if (type > 0) code2 = vBll.SuppVote(VoteID, itemid, FigerID);
                else code2 = vBll.CancelVote(VoteID, itemid, FigerID);

                DataTable dt = vBll.GetVoteCount(VoteID, itemid);
                if (dt != null && dt.Rows.Count > 0)
                {
                    VoteCount = PublicFuction.CNullToInt(dt.Rows[0]["VoteCount"]);
                }
            }


            Response.Write("({code1:" + code1 + ",code2:" + code2 + ",VoteCount:" + VoteCount + "})");

            Response.End();
        }

        public void VisitClick()
        {
            int itemid = PublicFuction.CNullToInt(Request["ItemID"]);
            int type = PublicFuction.CNullToInt(Request["Type"]);

            int code = 0;


            if (type == 3)
            {
                code = vBll.VisitVote( VoteID, itemid, FigerID);
            }

            Response.Write("({code:" + code + ",PopCount:" + code + "})");

            Response.End();
        }

        public int CheckCount(int itemid)
        {

            DataTable dt = vBll.GetItemCount(VoteID, itemid, FigerID);

            if (dt != null && dt.Rows.Count > 0)
            {
                int MaxCount = PublicFuction.CNullToInt(dt.Rows[0]["MaxCount"]);
                int Num = PublicFuction.CNullToInt(dt.Rows[0]["Num"]);

                if (MaxCount <= Num) return -2;

                return 1;
            }

            return -1;
        }

        public string GetBaseBoardID()
        {
            string BIOS = "0";
            try
            {
                ManagementClass bios = new ManagementClass("Win32_baseboard");
                ManagementObjectCollection subsystem = bios.GetInstances();
                foreach (ManagementObject sub in subsystem)
                {
                    if (sub.Properties["SerialNumber"].Value != null)
                    {
                        BIOS = sub.Properties["SerialNumber"].Value.ToString();
                        break;
                    }

                }
                subsystem = null;
                bios = null;
                return BIOS;
            }
            catch
            {
                return "0";
            }
        }

        public string GetMac()
        {
            string mac = "";

            try
            {
                ManagementClass cimobject = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = cimobject.GetInstances();

                foreach (ManagementObject mo in moc)
                {
                    if ((bool)mo["IPEnabled"])
                    {
                        mac = mo["MacAddress"].ToString();
                        break;
                    }
                }

                moc = null;
                cimobject = null;

                return mac;
            }
            catch
            {
                return mac;
            }
        }
	}
}
