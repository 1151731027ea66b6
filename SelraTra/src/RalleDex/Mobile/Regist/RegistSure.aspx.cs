/*
 * Confirmation and submission page for registering one or more people of a company for a training
 * class. The first GET copies the class id, the company name, the session's WXNC and WXID, and the
 * begin and end dates into fields. FromInit then builds the price JSON, the day count and the
 * hotel-fee flag used by the page. Action=Send submits SaveString (the people) and Savelist (the
 * costs). Save checks for an existing registration by WXID, stores each person, registers the
 * group and writes one QR code image per returned row. Both paths parse the date fields that
 * Page_Load sets first.
 */
namespace RalleDex.Mobile.Regist
{
    using COSystemLib;
    using COSystemLib.Base;
    using log4net;
    using QRCodeLib;
    using RegisterManagerLib;
    using System;
    using System.Data;
    using System.IO;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class RegistSure : Page
    {
        private RegisterManagerLib.Meeting_MemberRegister Bll = new RegisterManagerLib.Meeting_MemberRegister();
        public string ComPanyName = "";
        /// <summary>
        /// Whole days between TrainingBeginDate and TrainingEndDate; for example, an end date three
        /// days after the begin date gives 3.
        /// </summary>
        public int DateSum = 0;
        protected HtmlGenericControl txttitle;
        public string JsonData = "{}";
        /// <summary>
        /// Default price JSON. FromInit replaces it with one built from the class row, which uses
        /// RegistPrice where this default uses Price and DiscountPrice.
        /// </summary>
        public string JsonPrice = "{\"Price\":200,\"DiscountPrice\":100,\"HotelPrice\":50,\"lunchPrice\":20,\"HotelMealsPrice\":10}";
        /// <summary>
        /// Stays 1 unless the hotel-fee query returns a row.
        /// </summary>
        public int IsHotelFeeUnion = 1;
        public long ResourceId = 0L;
        public string RegisterWX = "";
        public string RegisterWXID = "";
        public string TrainingBeginDate = "";
        public string TrainingEndDate = "";
        protected HtmlInputHidden UpType;

        /// <summary>
        /// Overwrites ComPanyName with the txtComPanyName request value, which is a different key
        /// from the ComPanyName that Page_Load reads. The title comes from session. Empty or
        /// unparsable date fields make DateTime.Parse throw here.
        /// </summary>
        public void FromInit(long ID)
        {
            this.UpType.Value = PublicFuction.CNullToStr(base.Request["UpType"]);
            this.ComPanyName = PublicFunction.unescape(base.Request["txtComPanyName"]);
            this.txttitle.InnerText = PublicFunction.unescape(PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["title"]));
            this.DateSum = (DateTime.Parse(this.TrainingEndDate) - DateTime.Parse(this.TrainingBeginDate)).Days;
            DataTable table = this.Bll.CompanyMemberQuery(" and a.CompanyName='" + PublicFuction.CNullToStr(this.ComPanyName).Replace("'", "''") + "'");
            // Member type defaults to 1 when the company has no row. int.Parse throws if
            // MemberType is not numeric.
            int num = 1;
            if ((table != null) && (table.Rows.Count > 0))
            {
                num = int.Parse(table.Rows[0]["MemberType"].ToString());
            }
            DataTable trainingClass = this.Bll.TrainingClassQuery(" and ID=" + this.ResourceId);
            if ((trainingClass != null) && (trainingClass.Rows.Count > 0))
            {
                // Column values are inserted without quotes, so numeric columns become JSON
                // numbers, for example {"RegistPrice":200,"HotelPrice":50,...}.
                this.JsonPrice = "{\"RegistPrice\":" + ((num > 1) ? trainingClass.Rows[0]["Price"] : trainingClass.Rows[0]["Price"]) + ",\"HotelPrice\":" + trainingClass.Rows[0]["HotelPrice"] + ",\"lunchPrice\":" + trainingClass.Rows[0]["lunchPrice"] + ",\"HotelMealsPrice\":" + trainingClass.Rows[0]["HotelMealsPrice"] + "}";
            }
            DataTable hotelFeeUnion = this.Bll.HotelFeeUnionQuery(" and a.ID=" + this.ResourceId);
            if ((hotelFeeUnion != null) && (hotelFeeUnion.Rows.Count > 0))
            {
                this.IsHotelFeeUnion = PublicFuction.CNullToInt(hotelFeeUnion.Rows[0]["IsHotelFeeUnion"]);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!base.Page.IsPostBack)
            {
                // ID is accepted only when it is above zero.
                if (PublicFuction.CNullToInt64(base.Request["ID"]) > 0L)
                {
                    this.ResourceId = PublicFuction.CNullToInt64(base.Request["ID"]);
                }
                this.RegisterWX = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["WXNC"]);
                this.RegisterWXID = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["WXID"]);
                this.ComPanyName = PublicFunction.unescape(PublicFuction.CNullToStr(base.Request["ComPanyName"]));
                this.TrainingBeginDate = PublicFuction.CNullToStr(base.Request["TrainingBeginDate"]);
                this.TrainingEndDate = PublicFuction.CNullToStr(base.Request["TrainingEndDate"]);
                string str = (base.Request["Action"] != null) ? base.Request["Action"].ToString() : string.Empty;
                // Send runs before FromInit, so a submit never builds the price JSON. Save relies
                // on the fields assigned just above.
                if (str == "Send")
                {
                    this.Send();
                    return;
                }
                if (this.ResourceId > 0L)
                {
                    this.FromInit(this.ResourceId);
                }
            }
        }

        /// <summary>
        /// Only SaveString is required; an empty one answers Code -100 as escaped JSON. Savelist is
        /// passed on as received.
        /// </summary>
        public void Send()
        {
            string saveString = (base.Request["SaveString"] != null) ? PublicFunction.unescape(base.Request["SaveString"].ToString()) : string.Empty;
            string saveList = (base.Request["Savelist"] != null) ? PublicFunction.unescape(base.Request["Savelist"].ToString()) : string.Empty;
            ReturnCode code = new ReturnCode();
            if (string.IsNullOrEmpty(saveString))
            {
                code.Code = -100;
                code.Summary = "传入的参数不正确！";
                base.Response.Clear();
                base.Response.Write(PublicFunction.escape(PublicFunction.Code2Json(code)));
                base.Response.End();
            }
            else
            {
                base.Response.Clear();
                base.Response.Write(this.Save(saveString, saveList));
                base.Response.End();
            }
        }

        public string Save(string str, string list)
        {
            string registerCode = "";
            // A missing or non-positive UpType means a new registration, which needs a freshly
            // generated register code. A positive UpType may reuse an existing RegisterID.
            int num = PublicFuction.CNullToInt(base.Request["UpType"]);
            if (num <= 0)
            {
                // GetRoleCode returns an '&'-separated string. Its first three parts go to
                // ConfirmRoleCode, and every '&' is removed from the result.
                string[] strArray = PublicFuction.GetRoleCode("10601501").Split(new char[] { '&' });
                registerCode = PublicFuction.ConfirmRoleCode("10601501", strArray[0], strArray[1], strArray[2]).Replace("&", "");
            }
            // The duplicate check runs only for a WXID that is not null, not empty and not "***".
            if (((this.RegisterWXID != null) && (this.RegisterWXID != "***")) && (this.RegisterWXID != ""))
            {
                int registerMemberID = this.Bll.GetMemberID(" and WeChatID='" + this.RegisterWXID.Replace("'", "''") + "'");
                if (registerMemberID > 0)
                {
                    DataTable table = this.Bll.WeChatQuery(" and k.MemberID=" + registerMemberID, " and f.ID=" + this.ResourceId);
                    if ((table != null) && (table.Rows.Count > 0))
                    {
                        // For a new registration, an existing registration of this member for the
                        // class stops here. The reply is Code 0 as escaped "WXID§§json", with the
                        // nickname slot empty.
                        if (num <= 0)
                        {
                            ReturnCode code = new ReturnCode();
                            code.Code = 0;
                            code.Summary = "不允许重复报名";
                            return Microsoft.JScript.GlobalObject.escape(this.RegisterWXID + "§§" + PublicFunction.Code2Json(code));
                        }
                        // For an update, the existing RegisterID becomes the register code.
                        registerCode = PublicFuction.CNullToStr(table.Rows[0]["RegisterID"]);
                    }
                }
            }
            // Recomputed here because the Send path never runs FromInit.
            this.DateSum = (DateTime.Parse(this.TrainingEndDate) - DateTime.Parse(this.TrainingBeginDate)).Days;
            int companyMemberId = this.Bll.GetRegistMemberID(this.ComPanyName, this.RegisterWX);
            string memberIds = "";
            // SaveString lists people separated by '§', each with comma fields in this order:
            // name, sex, mobile, job title and a fifth field. Only the first person gets a
            // NickName (their own name) and the WXID; the others get empty values.
            string[] members = str.Split(new char[] { '§' });
            for (int i = 0; i < members.Length; i++)
            {
                string[] person = members[i].Split(new char[] { ',' });
                ParameterList memberParams = new ParameterList();
                memberParams.addParameter("@ComPanyName", SqlDbType.VarChar, 100, this.ComPanyName);
                memberParams.addParameter("@MemberName", SqlDbType.VarChar, 100, person[0]);
                memberParams.addParameter("@Sex", SqlDbType.VarChar, 10, person[1]);
                memberParams.addParameter("@Mobile", SqlDbType.VarChar, 20, person[2]);
                memberParams.addParameter("@JobTitle", SqlDbType.Int, 8, person[3]);
                if (i == 0)
                {
                    memberParams.addParameter("@NickName", SqlDbType.VarChar, 0xff, person[0]);
                    memberParams.addParameter("@WeChatID", SqlDbType.VarChar, 0xff, this.RegisterWXID);
                }
                else
                {
                    memberParams.addParameter("@NickName", SqlDbType.VarChar, 0xff, "");
                    memberParams.addParameter("@WeChatID", SqlDbType.VarChar, 0xff, "");
                }
                DataTable data = new DataTable();
                // The first cell of the returned table is read as the new member's id.
                DataSource.RunProc("Register_Meeting_PhoneRegistPer", memberParams, data);
                string qrCodeImage = Guid.NewGuid().ToString() + ".jpg";
                // Each entry is "index,memberId,fifthField,'guid.jpg'§". For example, two people
                // give "0,15,a,'g1.jpg'§1,16,b,'g2.jpg'" once the trailing '§' is trimmed below.
                memberIds = memberIds + i + "," + data.Rows[0][0] + "," + person[4] + ",'" + qrCodeImage + "'§";
            }
            // Savelist fields by position: amount, meal flag, hotel flag, amount due, daily hotel
            // fee, daily lunch fee, register fee and daily hotel-meals fee. The three daily fees
            // are multiplied by DateSum; for example, 50 over 3 days gives 150.
            string[] costs = list.Split(new char[] { ',' });
            ParameterList registParams = new ParameterList();
            registParams.addParameter("@TrainingClassID", SqlDbType.Int, 8, this.ResourceId);
            registParams.addParameter("@TrainingClassName", SqlDbType.VarChar, 100, PublicFunction.unescape(PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["title"])));
            registParams.addParameter("@MemberID", SqlDbType.Int, 8, companyMemberId);
            registParams.addParameter("@Amount", SqlDbType.Int, 8, costs[0]);
            registParams.addParameter("@IsMeal", SqlDbType.Int, 8, costs[1]);
            registParams.addParameter("@IsHotel", SqlDbType.Int, 8, costs[2]);
            registParams.addParameter("@ShouldBalance", SqlDbType.Decimal, 20, costs[3]);
            registParams.addParameter("@HotelFee", SqlDbType.Decimal, 20, (PublicFuction.CNullToDec(costs[4]) * ((decimal)this.DateSum)));
            registParams.addParameter("@lunchFee", SqlDbType.Decimal, 20, (PublicFuction.CNullToDec(costs[5]) * ((decimal)this.DateSum)));
            registParams.addParameter("@RegisterFee", SqlDbType.Decimal, 20, costs[6]);
            registParams.addParameter("@HotelMealsFee", SqlDbType.Decimal, 20, (PublicFuction.CNullToDec(costs[7]) * ((decimal)this.DateSum)));
            registParams.addParameter("@InDate", SqlDbType.VarChar, 20, this.TrainingBeginDate);
            registParams.addParameter("@OutDate", SqlDbType.VarChar, 20, this.TrainingEndDate);
            // Size 0x7d0 is 2000 characters for the joined member list.
            registParams.addParameter("@MemberIDs", SqlDbType.VarChar, 0x7d0, memberIds.TrimEnd(new char[] { '§' }));
            registParams.addParameter("@RegisterCode", SqlDbType.Int, 8, registerCode);
            registParams.addParameter("@UpType", SqlDbType.Int, 8, num);
            DataTable qrCodes = new DataTable();
            ReturnCode result = DataSource.RunProc("Register_Meeting_PhoneRegist", registParams, qrCodes);
            // Each returned row holds the text to encode in column 0 and the image file name in
            // column 1. Images go under SelraTra/Meeting/QCodeImg in the application's physical
            // path, and the folder is created if it is absent.
            foreach (DataRow row in qrCodes.Rows)
            {
                string codeString = row[0].ToString();
                string path = row[1].ToString();
                string dictionaryPath = Path.Combine(base.Request.PhysicalApplicationPath, "SelraTra", "Meeting", "QCodeImg");
                if (!Directory.Exists(dictionaryPath))
                {
                    Directory.CreateDirectory(dictionaryPath);
                }
                new QRCodeEncoder().EncodeAndSave(codeString, Path.Combine(dictionaryPath, path));
            }
            // The reply is escaped "WXID§nickname§json", carrying the result of the group
            // registration procedure.
            return Microsoft.JScript.GlobalObject.escape(this.RegisterWXID + "§" + this.RegisterWX + "§" + PublicFunction.Code2Json(result));
        }
    }
}
