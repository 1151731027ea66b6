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
        public int DateSum = 0;
        protected HtmlGenericControl txttitle;
        public string JsonData = "{}";
        public string JsonPrice = "{\"Price\":200,\"DiscountPrice\":100,\"HotelPrice\":50,\"lunchPrice\":20,\"HotelMealsPrice\":10}";
        public int IsHotelFeeUnion = 1;
        public long ResourceId = 0L;
        public string RegisterWX = "";
        public string RegisterWXID = "";
        public string TrainingBeginDate = "";
        public string TrainingEndDate = "";
        protected HtmlInputHidden UpType;

        public void FromInit(long ID)
        {
            this.UpType.Value = PublicFuction.CNullToStr(base.Request["UpType"]);
            this.ComPanyName = PublicFunction.unescape(base.Request["txtComPanyName"]);
            this.txttitle.InnerText = PublicFunction.unescape(PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["title"]));
            this.DateSum = (DateTime.Parse(this.TrainingEndDate) - DateTime.Parse(this.TrainingBeginDate)).Days;
            DataTable table = this.Bll.CompanyMemberQuery(" and a.CompanyName='" + PublicFuction.CNullToStr(this.ComPanyName).Replace("'", "''") + "'");
            int num = 1;
            if ((table != null) && (table.Rows.Count > 0))
            {
                num = int.Parse(table.Rows[0]["MemberType"].ToString());
            }
            DataTable table2 = this.Bll.TrainingClassQuery(" and ID=" + this.ResourceId);
            if ((table2 != null) && (table2.Rows.Count > 0))
            {
                this.JsonPrice = "{\"RegistPrice\":" + ((num > 1) ? table2.Rows[0]["Price"] : table2.Rows[0]["Price"]) + ",\"HotelPrice\":" + table2.Rows[0]["HotelPrice"] + ",\"lunchPrice\":" + table2.Rows[0]["lunchPrice"] + ",\"HotelMealsPrice\":" + table2.Rows[0]["HotelMealsPrice"] + "}";
            }
            DataTable table3 = this.Bll.HotelFeeUnionQuery(" and a.ID=" + this.ResourceId);
            if ((table3 != null) && (table3.Rows.Count > 0))
            {
                this.IsHotelFeeUnion = PublicFuction.CNullToInt(table3.Rows[0]["IsHotelFeeUnion"]);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!base.Page.IsPostBack)
            {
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

        public void Send()
        {
            string saveString = (base.Request["SaveString"] != null) ? PublicFunction.unescape(base.Request["SaveString"].ToString()) : string.Empty;
            string str2 = (base.Request["Savelist"] != null) ? PublicFunction.unescape(base.Request["Savelist"].ToString()) : string.Empty;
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
                base.Response.Write(this.Save(saveString, str2));
                base.Response.End();
            }
        }

        public string Save(string str, string list)
        {
            string registerCode = "";
            int num = PublicFuction.CNullToInt(base.Request["UpType"]);
            if (num <= 0)
            {
                string[] strArray = PublicFuction.GetRoleCode("10601501").Split(new char[] { '&' });
                registerCode = PublicFuction.ConfirmRoleCode("10601501", strArray[0], strArray[1], strArray[2]).Replace("&", "");
            }
            if (((this.RegisterWXID != null) && (this.RegisterWXID != "***")) && (this.RegisterWXID != ""))
            {
                int registerMemberID = this.Bll.GetMemberID(" and WeChatID='" + this.RegisterWXID.Replace("'", "''") + "'");
                if (registerMemberID > 0)
                {
                    DataTable table = this.Bll.WeChatQuery(" and k.MemberID=" + registerMemberID, " and f.ID=" + this.ResourceId);
                    if ((table != null) && (table.Rows.Count > 0))
                    {
                        if (num <= 0)
                        {
                            ReturnCode code = new ReturnCode();
                            code.Code = 0;
                            code.Summary = "不允许重复报名";
                            return Microsoft.JScript.GlobalObject.escape(this.RegisterWXID + "§§" + PublicFunction.Code2Json(code));
                        }
                        registerCode = PublicFuction.CNullToStr(table.Rows[0]["RegisterID"]);
                    }
                }
            }
            this.DateSum = (DateTime.Parse(this.TrainingEndDate) - DateTime.Parse(this.TrainingBeginDate)).Days;
            int num2 = this.Bll.GetRegistMemberID(this.ComPanyName, this.RegisterWX);
            string str3 = "";
            string[] members = str.Split(new char[] { '§' });
            for (int i = 0; i < members.Length; i++)
            {
                string[] strArray3 = members[i].Split(new char[] { ',' });
                ParameterList list3 = new ParameterList();
                list3.addParameter("@ComPanyName", SqlDbType.VarChar, 100, this.ComPanyName);
                list3.addParameter("@MemberName", SqlDbType.VarChar, 100, strArray3[0]);
                list3.addParameter("@Sex", SqlDbType.VarChar, 10, strArray3[1]);
                list3.addParameter("@Mobile", SqlDbType.VarChar, 20, strArray3[2]);
                list3.addParameter("@JobTitle", SqlDbType.Int, 8, strArray3[3]);
                if (i == 0)
                {
                    list3.addParameter("@NickName", SqlDbType.VarChar, 0xff, strArray3[0]);
                    list3.addParameter("@WeChatID", SqlDbType.VarChar, 0xff, this.RegisterWXID);
                }
                else
                {
                    list3.addParameter("@NickName", SqlDbType.VarChar, 0xff, "");
                    list3.addParameter("@WeChatID", SqlDbType.VarChar, 0xff, "");
                }
                DataTable data = new DataTable();
                DataSource.RunProc("Register_Meeting_PhoneRegistPer", list3, data);
                string str5 = Guid.NewGuid().ToString() + ".jpg";
                str3 = str3 + i + "," + data.Rows[0][0] + "," + strArray3[4] + ",'" + str5 + "'§";
            }
            string[] strArray2 = list.Split(new char[] { ',' });
            ParameterList list4 = new ParameterList();
            list4.addParameter("@TrainingClassID", SqlDbType.Int, 8, this.ResourceId);
            list4.addParameter("@TrainingClassName", SqlDbType.VarChar, 100, PublicFunction.unescape(PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["title"])));
            list4.addParameter("@MemberID", SqlDbType.Int, 8, num2);
            list4.addParameter("@Amount", SqlDbType.Int, 8, strArray2[0]);
            list4.addParameter("@IsMeal", SqlDbType.Int, 8, strArray2[1]);
            list4.addParameter("@IsHotel", SqlDbType.Int, 8, strArray2[2]);
            list4.addParameter("@ShouldBalance", SqlDbType.Decimal, 20, strArray2[3]);
            list4.addParameter("@HotelFee", SqlDbType.Decimal, 20, (PublicFuction.CNullToDec(strArray2[4]) * ((decimal)this.DateSum)));
            list4.addParameter("@lunchFee", SqlDbType.Decimal, 20, (PublicFuction.CNullToDec(strArray2[5]) * ((decimal)this.DateSum)));
            list4.addParameter("@RegisterFee", SqlDbType.Decimal, 20, strArray2[6]);
            list4.addParameter("@HotelMealsFee", SqlDbType.Decimal, 20, (PublicFuction.CNullToDec(strArray2[7]) * ((decimal)this.DateSum)));
            list4.addParameter("@InDate", SqlDbType.VarChar, 20, this.TrainingBeginDate);
            list4.addParameter("@OutDate", SqlDbType.VarChar, 20, this.TrainingEndDate);
            list4.addParameter("@MemberIDs", SqlDbType.VarChar, 0x7d0, str3.TrimEnd(new char[] { '§' }));
            list4.addParameter("@RegisterCode", SqlDbType.Int, 8, registerCode);
            list4.addParameter("@UpType", SqlDbType.Int, 8, num);
            DataTable table2 = new DataTable();
            ReturnCode code2 = DataSource.RunProc("Register_Meeting_PhoneRegist", list4, table2);
            foreach (DataRow row in table2.Rows)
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
            return Microsoft.JScript.GlobalObject.escape(this.RegisterWXID + "§" + this.RegisterWX + "§" + PublicFunction.Code2Json(code2));
        }
    }
}
