/*
 * Shows a visitor their registration for a class and lets them cancel it. Page_Load reads the
 * class ID and WeChat session values; "mload" and no action both run FromInit, and "del" runs
 * DeleRegister, which ends the request with a JSON reply. FromInit fills the class details, finds
 * the member by WeChat ID and that member's registration for the class, and fills status and fees.
 * It then builds one table block per attendee while summing hotel and meal fees through
 * GetPerHotelFee and GetPerMealFee. GetStatusName also reveals divUp for some statuses.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using COSystemLib.Base;
using RegisterManagerLib;

namespace RalleDex.Mobile.Regist
{
    public partial class RegistShow : System.Web.UI.Page
    {
        public long ResourceId = 0;
        public string RegisterWX = "";
        public string RegisterWXID = "";
        Meeting_MemberRegister Bll = new Meeting_MemberRegister();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                if (PublicFuction.CNullToInt64(Request["ID"]) > 0) ResourceId = PublicFuction.CNullToInt64(Request["ID"]);
                RegisterWX = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["WXNC"]);
                RegisterWXID = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["WXID"]);
                string Action = Request["Action"] != null ? Request["Action"].ToString() : string.Empty;
                switch (Action)
                {
                    // "mload" and the default branch behave the same, calling FromInit only for a
                    // positive ID.
                    case "mload":
                        if (ResourceId > 0) FromInit(ResourceId);
                        break;
                    case "del": DeleRegister(); break;
                    default:
                        if (ResourceId > 0) FromInit(ResourceId);
                        break;
                }
            }
        }

        private void FromInit(long ID)   //初始化
        {
            Meeting_TrainingClass ClassBll = new Meeting_TrainingClass();
            DataTable Tmp = ClassBll.Query(" and a.ID=" + ID);
            // Without a class row the page renders with empty fields and no registration lookup.
            if (Tmp.Rows.Count < 1) return;
            txttitle.InnerText = Tmp.Rows[0]["title"].ToString();
            txtTrainingClassName.InnerText = Tmp.Rows[0]["TrainingClassName"].ToString();
            txtStudyDate.InnerText = Tmp.Rows[0]["StudyDate"].ToString() + "到" + Tmp.Rows[0]["StudyDateEnd"].ToString();
            txtTrainingBeginDate.InnerText = PublicFuction.CNullToDate(Tmp.Rows[0]["TrainingBeginDate"]).ToString("yyyy-MM-dd");
            txtStudyPlace.InnerText = Tmp.Rows[0]["StudyPlace"].ToString();
            txtcontent.InnerHtml = Tmp.Rows[0]["content"].ToString();
            string strHotel = "";
            int sign = 0;
            // With no member for the session WeChat ID (0 or less), the registration section stays
            // unfilled.
            int MemberID = Bll.GetMemberID(" and WeChatID='" + RegisterWXID.Replace("'", "''") + "'");
            if (MemberID > 0)
            {
                DataTable Tmp2 = Bll.WeChatQuery(" and k.MemberID=" + MemberID, " and f.ID=" + ResourceId);
                if (Tmp2 != null && Tmp2.Rows.Count > 0)
                {
                    hidMRegisterID.Value = Tmp2.Rows[0]["ID"].ToString();
                    txtRegisterID.InnerText = Tmp2.Rows[0]["RegisterID"].ToString();  //报名单号
                    txtStatus.InnerText = GetStatusName(Tmp2.Rows[0]["Status"].ToString());    //状态
                    RegistPrice.InnerText = Tmp2.Rows[0]["RegisterFee"].ToString();
                    HotelPrice.InnerText = Tmp2.Rows[0]["HotelFee"].ToString();
                    // The first meal figure is HotelMealsFee plus lunchFee; both this and
                    // HotelPrice are replaced further down by the per-attendee sums.
                    MealPrice.InnerText = (decimal.Parse(Tmp2.Rows[0]["HotelMealsFee"].ToString()) + decimal.Parse(Tmp2.Rows[0]["lunchFee"].ToString())).ToString();
                    TotelPrice.InnerText = Tmp2.Rows[0]["ShouldBalance"].ToString();
                    ActuralBalance.InnerText = Tmp2.Rows[0]["ActuralBalance"].ToString();
                    strHotel = "<div class=\"ui-adiv\">" + PublicFuction.CNullToDate(Tmp2.Rows[0]["InDate"]).ToString("yyyy-MM-dd") + "入住—" + PublicFuction.CNullToDate(Tmp2.Rows[0]["OutDate"]).ToString("yyyy-MM-dd") + "离开，" + (Tmp2.Rows[0]["IsMeal"].ToString() == "1" ? "用餐" : "不用餐") + "</div>";

                    // Summed over all attendees and written with two decimals.
                    double HotelFeeSum = 0, MealFeeSum = 0;
                    //填充表格
                    string RegisterID = Tmp2.Rows[0]["ID"].ToString();
                    DataTable Tmp1 = Bll.GetStuInfo("  and MemberRegisterID=" + RegisterID + "  order by b.ID asc");
                    string Datahtml = "", WorkCompany = "";
                    if (Tmp1 != null && Tmp1.Rows.Count > 0)
                    {
                        for (int i = 0; i < Tmp1.Rows.Count; i++)
                        {
                            string signhtml = " ";
                            if (PublicFuction.CNullToStr(Tmp1.Rows[i]["IsSign"]) == "1")
                                signhtml = "<span style='background-color:green;color:white;'>已签到</span>";

                            // sign becomes 1 when a signed-in row's ID equals MemberID, and it
                            // then keeps the sign-in block hidden.
                            if (PublicFuction.CNullToStr(Tmp1.Rows[i]["IsSign"]) == "1" && PublicFuction.CNullToInt(Tmp1.Rows[i]["ID"]) == MemberID)
                                sign = 1;

                            Datahtml += "<tr><td colspan='3' rowspan='5'><img  src='../../SelraTra/Meeting/QCodeImg/" + HttpUtility.HtmlAttributeEncode(Tmp1.Rows[i]["QRCodeImageName"].ToString()) + "' style='height:150px;width:150px;'/></td><td>姓名:" + HttpUtility.HtmlEncode(Tmp1.Rows[i]["MemberName"].ToString()) + "</td></tr>";
                            Datahtml += "<tr><td>性别:" + HttpUtility.HtmlEncode(Tmp1.Rows[i]["Sex"].ToString()) + "</td></tr>";
                            Datahtml += "<tr><td>手机:<br/>" + HttpUtility.HtmlEncode(Tmp1.Rows[i]["Mobile"].ToString()) + "</td></tr>";
                            Datahtml += "<tr><td>住宿:" + GetHotelName(Tmp1.Rows[i]["IsHotel"].ToString()) + "</td></tr>";
                            Datahtml += "<tr><td>" + signhtml + "</td></tr>";
                            // Overwritten on every pass, so clist shows the last attendee's
                            // company.
                            WorkCompany = HttpUtility.HtmlEncode(Tmp1.Rows[i]["WorkCompany"].ToString());

                            // An attendee with IsHotel 2 at price 300 for 2 days adds 300 here.
                            HotelFeeSum += GetPerHotelFee(Tmp1.Rows[i]["IsHotel"], Tmp1.Rows[i]["HotelPrice"], Tmp1.Rows[i]["DaySum"]);
                            MealFeeSum += GetPerMealFee(Tmp1.Rows[i]["IsMeal"], Tmp1.Rows[i]["IsHotel"], Tmp1.Rows[i]["HotelMealsPrice"], Tmp1.Rows[i]["lunchPrice"], Tmp1.Rows[i]["DaySum"]);
                        }
                    }
                    clist.InnerHtml = WorkCompany + strHotel;
                    dlist.InnerHtml = Datahtml;
                    HotelPrice.InnerText = HotelFeeSum.ToString("f2");
                    MealPrice.InnerText = MealFeeSum.ToString("f2");
                    // Midnight today, so the check below compares whole days.
                    DateTime TodayDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd"));
                    // The sign-in block shows only when today is on or after TrainingBeginDate and
                    // before TrainingEndDate, the status is "3", and sign is not 1.
                    if (DateTime.Parse(Tmp.Rows[0]["TrainingBeginDate"].ToString()) <= TodayDate
                        && TodayDate < DateTime.Parse(Tmp.Rows[0]["TrainingEndDate"].ToString())
                        && Tmp2.Rows[0]["Status"].ToString() == "3"
                        && sign != 1)
                        divSingn.Visible = true;
                    else
                        divSingn.Visible = false;
                }
            }


        }

        /// <summary>
        /// Maps a status code to its label; codes "1" and "4" also make divUp visible, while an
        /// unknown code gets the "1" label without showing divUp.
        /// </summary>
        public string GetStatusName(string type)
        {
            switch (type)
            {
                case "1": divUp.Visible = true; return "待审核";
                case "2": return "已审代缴费";
                case "3": return "报名完成";
                case "4": divUp.Visible = true; return "审核未通过";
                case "5": return "已退款";
                default: return "待审核";
            }
        }
        /// <summary>
        /// "1" and "2" name a room type, and any other value, including "0", reads as not staying.
        /// </summary>
        public string GetHotelName(string type)
        {
            switch (type)
            {
                case "1": return "单间";
                case "2": return "双间";
                default: return "不住";
            }
        }

        public double ToDouble(object objValue)
        {
            try
            {
                if (objValue != null && !Convert.IsDBNull(objValue))
                    return Convert.ToDouble(objValue);
            }
            catch { return 0; }

            return 0;
        }

        /// <summary>
        /// Room cost is price × days ÷ IsHotel: 300 × 2 ÷ 2 = 300 when IsHotel is 2, and 300 × 2 ÷
        /// 1 = 600 when it is 1. An IsHotel of zero or less returns 0 and never reaches the
        /// division.
        /// </summary>
        public double GetPerHotelFee(object oIsHotel, object oHPrice, object oDaySum)
        {
            double IHotel = ToDouble(oIsHotel);
            if (IHotel > 0)
                return ToDouble(oHPrice) * ToDouble(oDaySum) / ToDouble(oIsHotel);
            else
                return 0;
        }

        /// <summary>
        /// With meals, an attendee who stays pays HotelMealsPrice per day and one who does not pays
        /// lunchPrice per day, so a lunchPrice of 50 for 3 days gives 150; without meals the fee is
        /// 0.
        /// </summary>
        public double GetPerMealFee(object oIsMeal, object oIsHotel, object oHMPrice, object oLPrice, object oDaySum)
        {
            double IMeal = ToDouble(oIsMeal);
            double IHotel = ToDouble(oIsHotel);
            if (IMeal > 0)
            {
                if (IHotel > 0)
                {
                    return ToDouble(oHMPrice) * ToDouble(oDaySum);
                }
                else
                {
                    return ToDouble(oLPrice) * ToDouble(oDaySum);
                }
            }
            else
                return 0;
        }

        /// <summary>
        /// Deletes a registration only when MRegisterID is among the registrations of the member
        /// tied to the session WeChat ID, otherwise ending with an empty body; the result code goes
        /// back as escaped JSON.
        /// </summary>
        protected void DeleRegister()
        {
            // MRegisterID must be numeric for long.Parse.
            long MRegisterID = long.Parse(PublicFuction.CNullToStr(Request["MRegisterID"]));
            int MemberID = RegisterWXID != "" ? Bll.GetMemberID(" and WeChatID='" + RegisterWXID.Replace("'", "''") + "'") : 0;
            // The empty class filter lists all of the member's registrations, so ownership is
            // checked across every class.
            DataTable Owned = MemberID > 0 ? Bll.WeChatQuery(" and k.MemberID=" + MemberID, "") : null;
            bool IsOwner = false;
            if (Owned != null)
                foreach (DataRow Row in Owned.Rows)
                    if (PublicFuction.CNullToInt64(Row["ID"]) == MRegisterID) IsOwner = true;
            if (!IsOwner)
            {
                Response.Clear();
                Response.End();
                return;
            }
            ReturnCode fromCode = Bll.Delete(MRegisterID);
            Response.Clear();
            Response.Write(PublicFunction.escape(PublicFunction.Code2Json(fromCode)));
            Response.End();
        }
    }
}
