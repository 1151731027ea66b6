/*
 * Registers members for one or more training classes through an AJAX call, and renders the radio
 * block for a member's property. TrainingClassRegister normalizes the class ID list and saves
 * attendee records. It uses SaveMember when Session["MemberType"] is "1" and otherwise edits the
 * session user's own record. It then checks requested hotel rooms against the hotel row and hands
 * a parameter table to Meeting_MemberRegister.Register. Attendees are saved first because their
 * IDs become @StudentID, and GenerateCode runs only after a successful result, writing a QR image
 * from the returned row. Every outcome comes back as a JavaScript object literal string whose
 * value field carries the result code.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml.Linq;
using System.Text;
using COSystemLib.Base;
using RegisterManagerLib;

namespace SelraTra.Meeting
{
    public partial class AjaxWeb : Common.BasePage
    {
        /// <summary>
        /// 获取学员性质
        /// </summary>
        private string GetMemberProperty(DataRow Member, string ctrlIndex, bool disable)
        {
            #region 代码
            //是否禁用
            string strDisable = disable ? " disabled=\"disabled\" " : " ";
            // Each radio is checked only when MemberProperty is exactly "1", "2" or "3"; any other
            // value, including empty, leaves all three unchecked.
            string radio1 = Member["MemberProperty"].ToString() == "1" ? " checked=\"checked\" " : "";
            string radio2 = Member["MemberProperty"].ToString() == "2" ? " checked=\"checked\" " : "";
            string radio3 = Member["MemberProperty"].ToString() == "3" ? " checked=\"checked\" " : "";
            StringBuilder hSB = new StringBuilder();
            hSB.AppendLine("<p>学员性质</p>");
            hSB.AppendLine("<table><tr><td>");

            // ctrlIndex is appended to every name and id, so several member blocks on one page
            // form separate radio groups; with ctrlIndex "2" this radio is named MemberProperty2
            // with id MemberProperty2_1. strDisable reaches only the inputs inside the labels,
            // never the radios themselves.
            hSB.AppendLine("<input type='radio' value='1' name='MemberProperty" + ctrlIndex + "' id='MemberProperty" + ctrlIndex + "_1' onclick='SetMemberProperty(1,this)' " + radio1 + "  />");
            hSB.AppendLine("<label ID='lblMemberProperty" + ctrlIndex + "_1' for='MemberProperty" + ctrlIndex + "_1' disabled='disabled'>");
            // The Certificate value goes to GetCertificate, which parses it with Int32.Parse, so
            // the row must hold an integer string here.
            hSB.AppendLine("    所持证书<select name='Certificate' id='Certificate" + ctrlIndex + "' " + strDisable + " datatype=\"Require\"  min=\"1\" max=\"10\" msg=\"请选择持有证书\" >" + this.GetCertificate(Member["Certificate"].ToString()) + "</select><br>");
            // Free-text values are HTML-encoded because they land inside attribute values; the
            // date on the next line is formatted by CNullToDate as yyyy-MM-dd instead.
            hSB.AppendLine("    &nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;证书编号<input type=\"text\"  name=\"CertificateNo\" id=\"CertificateNo" + ctrlIndex + "\" " + strDisable + " maxlength=\"100\" class=\"SPT\" value=\"" + HttpUtility.HtmlEncode(Member["CertificateNo"].ToString()) + "\"  datatype=\"LimitB\" min=\"1\" msg=\"请输入所持证书编号\" />");
            hSB.AppendLine("    发证日期<input type=\"text\"  name=\"CertificateDate\" id=\"CertificateDate" + ctrlIndex + "\" " + strDisable + " maxlength=\"100\" class=\"UTB Wdate\"   onfocus=\"WdatePicker()\"  value=\"" + COSystemLib.Base.PublicFuction.CNullToDate(Member["CertificateDate"], "yyyy-MM-dd") + "\" style=\"width:100px\"  datatype=\"LimitB\" min=\"1\" msg=\"请输入发证日期\" />");
            hSB.AppendLine("</label><br/>");

            hSB.AppendLine("<input type='radio' value='2' name='MemberProperty" + ctrlIndex + "' id='MemberProperty" + ctrlIndex + "_2' onclick='SetMemberProperty(2,this)' " + radio2 + "/>");
            hSB.AppendLine("<label ID='lblMemberProperty" + ctrlIndex + "_2' for='MemberProperty" + ctrlIndex + "_2' disabled='disabled'>");
            hSB.AppendLine("    任职项目名称<input type=\"text\"  name='OfficeProjectName'   id='OfficeProjectName" + ctrlIndex + "' " + strDisable + "  datatype=\"LimitB\" min=\"1\" msg=\"请输入任职项目名称\" value='" + HttpUtility.HtmlEncode(Member["OfficeProjectName"].ToString()) + "' />");
            hSB.AppendLine("    任职项目地址<input type=\"text\"  name='OfficeProjectAddress' id='OfficeProjectAddress" + ctrlIndex + "' " + strDisable + "  style=\"width:250px\"   datatype=\"LimitB\" min=\"1\" msg=\"请输入任职项目地址\" value='" + HttpUtility.HtmlEncode(Member["OfficeProjectAddress"].ToString()) + "' /><br/>");
            hSB.AppendLine("    &nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;连续在岗年限<input type=\"text\"  name='ProjectTitleYears' id='ProjectTitleYears" + ctrlIndex + "' " + strDisable + "   datatype=\"Number\" min=\"0\" msg=\"连续在岗年限必须为数字\" value='" + HttpUtility.HtmlEncode(Member["ProjectTitleYears"].ToString()) + "' />");

            hSB.AppendLine("</label><br/>");
            hSB.AppendLine("<input type='radio' value='3' name='MemberProperty" + ctrlIndex + "' id='MemberProperty" + ctrlIndex + "_3' onclick='SetMemberProperty(3,this)' " + radio3 + "/>");
            // Option 3 carries no inputs of its own, so strDisable has nothing to act on here.
            hSB.AppendLine("<label ID='lblMemberProperty" + ctrlIndex + "_3' for='MemberProperty" + ctrlIndex + "_3' disabled='disabled'>本市房管系统、各区县街道办事处从事物业技术和行政管理工作的在职人员</label><br/>");

            hSB.AppendLine("</td></tr></table>");
            return hSB.ToString();
            #endregion
        }


        /// <summary>
        /// 报名
        /// </summary>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public string TrainingClassRegister(string TrainingClassID, int PayMode, 
            string StudentID, string BuyBook, string ReceiveBookWay, 
            string ReceiveReceiptWay, string IsHotel, string IsMeal, string IsVisit,string InDate,
            string OutDate, string QRCodeSaveDir,string specialRequirements, long agencyId, 
            int studentType, int billNeed, string billHead, string billAddress, 
            string billLinkMan, string billPhone, string fileAttach,string fileName,
            string LunchFee,string HotelMealsFee, string BankValue,
            string InvoiceName, string InvoiceContent, string InvoiceInfo,
            string MeetPlaceID, string StandRoomSum, string SingRoomSum, string TaxQuestion, string contactName, string contactMobile)
        {
            try
            {   
                // Each comma-separated item passes through CStrToInt and is rejoined with commas,
                // the last without one; an item whose conversion throws is skipped by the inner
                // catch.
                string[] idList = TrainingClassID.Split(',');
                string trainingClassIds = string.Empty;
                for (int i = 0; i < idList.Length; i++)
                {
                    try
                    {
                        if (i == idList.Length - 1)
                        {
                            trainingClassIds += PublicFuction.CStrToInt(idList[i]);
                        }
                        else
                        {
                            trainingClassIds += PublicFuction.CStrToInt(idList[i]) + ",";
                        }
                    }
                    catch { }
                }
                // An empty joined list ends the call with value 1 before any record is written.
                if (trainingClassIds.Length < 1)
                {
                    return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape("传入的参数有误").Replace("\\", "\\\\") + "\"}";
                }
                // Session["MemberType"] must be set. "1" means StudentID carries indexed fields
                // for several attendees, which SaveMember stores and replaces with their
                // comma-joined IDs.
                if (HttpContext.Current.Session["MemberType"].ToString().Equals("1"))
                {
                    Hashtable ht = PublicFunction.Str2HashTable(StudentID);
                    StudentID = SaveMember(ht);
                }
                else
                {
                    // For other member types the fields, if any, update the session user's own
                    // record, and that user becomes the only student; a failed Edit returns value
                    // 1.
                    Hashtable ht = PublicFunction.Str2HashTable(StudentID);

                    if (ht.Count > 0)
                    {
                        ReturnCode rc = new Member().Edit(ht, HttpContext.Current.Session["WEBUserID"].ToString());
                        if (rc.Code < 0)
                        {
                            return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape("报名信息保存异常").Replace("\\", "\\\\") + "\"}";
                        }
                    }
                    StudentID = HttpContext.Current.Session["WEBUserID"].ToString();
                }
                // Keys are the @-prefixed parameter names handed to Register; @MemberID is always
                // the session user, while @StudentID may list several IDs.
                Hashtable htRegister = new Hashtable();
                htRegister.Add("@TrainingClassID", trainingClassIds);
                htRegister.Add("@MemberID", HttpContext.Current.Session["WEBUserID"].ToString());
                htRegister.Add("@StudentID", StudentID);
                htRegister.Add("@PayMode", PayMode);
                htRegister.Add("@BuyBook", BuyBook);
                htRegister.Add("@ReceiveBookWay", ReceiveBookWay);
                htRegister.Add("@ReceiveReceiptWay", ReceiveReceiptWay);
                // GetRoleCode's result is split on '&' and needs at least three parts, otherwise
                // indexing throws and the outer catch returns value 1. ConfirmRoleCode's output
                // has its '&' characters stripped before use as @RegisterID.
                string[] role = PublicFuction.GetRoleCode("10601501").Split('&');
                htRegister.Add("@RegisterID", PublicFuction.ConfirmRoleCode("10601501", role[0], role[1], role[2]).Replace("&", ""));
                htRegister.Add("@IsHotel", IsHotel);
                htRegister.Add("@InDate", InDate);
                htRegister.Add("@OutDate", OutDate);
                htRegister.Add("@specialRequirements", specialRequirements);
                htRegister.Add("@agencyId",agencyId);
                htRegister.Add("@studentType",studentType);
                htRegister.Add("@IsMeal", IsMeal);
                htRegister.Add("@IsVisit", IsVisit);
                htRegister.Add("@billHead", billHead);
                htRegister.Add("@billNeed", billNeed);
                htRegister.Add("@billAddress", billAddress);
                htRegister.Add("@billLinkMan", billLinkMan);
                htRegister.Add("@billPhone", billPhone);
                htRegister.Add("@fileAttach", fileAttach);
                htRegister.Add("@LunchFee", LunchFee);
                htRegister.Add("@BankFile", BankValue);
                htRegister.Add("@HotelMealsFee", HotelMealsFee);
                htRegister.Add("@InvoiceName", InvoiceName);
                htRegister.Add("@InvoiceContent", InvoiceContent);
                htRegister.Add("@InvoiceInfo", InvoiceInfo);
                htRegister.Add("@MeetPlaceID", MeetPlaceID);
                htRegister.Add("@StandRoomSum", StandRoomSum);
                htRegister.Add("@SingRoomSum", SingRoomSum);
                htRegister.Add("@TaxQuestion", TaxQuestion);
                htRegister.Add("@ContactName", contactName);
                htRegister.Add("@ContactMobile", contactMobile);

                // A null or empty fileName falls back to fileAttach for @fileName.
                if (string.IsNullOrEmpty(fileName))
                {
                    htRegister.Add("@fileName", fileAttach);
                }
                else
                {
                    htRegister.Add("@fileName", fileName);
                }

                // 检测住宿意向的酒店住宿量和意向数剩余住宿量
                if (PublicFuction.CNullToInt(MeetPlaceID) > 0)
                {
                    // The hotel is looked up by MeetPlaceID; a null or empty result returns value
                    // -1 before anything is registered.
                    System.Data.DataTable dtHotel = (new Meeting_MemberRegister()).GetMeetHotel(MeetPlaceID,"");
                    if (dtHotel != null && dtHotel.Rows.Count > 0)
                    {
                        // Remaining rooms are RoomSum plus Sup minus RoomSup minus the request,
                        // and a negative remainder rejects with value -1. Example: StandRoomSum
                        // 20, StandSup 2, StandRoomSup 21 and a request of 2 give -1 and reject; a
                        // request of 1 gives 0 and passes. A request of 0 skips the check. Unlike
                        // the other replies, these texts are not escaped.
                        if (PublicFuction.CNullToInt(StandRoomSum) > 0 && PublicFuction.CNullToInt(dtHotel.Rows[0]["StandRoomSum"]) + PublicFuction.CNullToInt(dtHotel.Rows[0]["StandSup"]) - PublicFuction.CNullToInt(dtHotel.Rows[0]["StandRoomSup"]) - PublicFuction.CNullToInt(StandRoomSum) < 0) return "{value:-1,text:\"你意向的酒店剩余双人间数量不足！\"}";
                        if (PublicFuction.CNullToInt(SingRoomSum) > 0 && PublicFuction.CNullToInt(dtHotel.Rows[0]["SingRoomSum"]) + PublicFuction.CNullToInt(dtHotel.Rows[0]["SingSup"]) - PublicFuction.CNullToInt(dtHotel.Rows[0]["SingRoomSup"]) - PublicFuction.CNullToInt(SingRoomSum) < 0) return "{value:-1,text:\"你意向的酒店剩余单人间数量不足！\"}";

                    }
                    else return "{value:-1,text:\"查询不到酒店信息！\"}";
                }

                // 个人代表报名，创建人默认是单位代表
                if (RegType == 6)
                {
                    // For RegType 6 the contact fields are also kept in the session before
                    // Register runs.
                    HttpContext.Current.Session["ContactName"] = contactName;
                    HttpContext.Current.Session["ContactMobile"] = contactMobile;
                }

                DataTable dt = new DataTable();
                // The first row of dt is read as QR data on success and as ErrMsg or capacity
                // counts on failure, so those columns must come back with the matching code.
                ReturnCode rc2 = new Meeting_MemberRegister().Register(htRegister, out dt);
                // SetService runs before the result is checked, so it is called for failed
                // registrations too.
                SelraTra.Common.Util.SetService(1, PublicFuction.CNullToInt(WEBUserID));
                if (rc2.Code >= 0)
                {
                    // Only the first row feeds the QR image; an empty table skips it but still
                    // reports success.
                    if (dt.Rows.Count > 0)
                    {
                        this.GenerateCode(dt, QRCodeSaveDir);
                    }

                    return "{value:0,text:\"" + Microsoft.JScript.GlobalObject.escape("完成报名").Replace("\\", "\\\\") + "\"}";
                }
                else
                {
                    string rcMsg = "存储过程执行异常";
                    // The -9010 message falls through to the generic return at the end, since only
                    // -1000 and -1001 return early.
                    if (rc2.Code == -9010)
                    {
                        rcMsg = "操作失败。原因：" + dt.Rows[0]["ErrMsg"] + "已经报名，不能重复报名！";
                    }

                    // 加载住宿可报名数量
                    if (rc2.Code == -1000) {
                        // Places left are HotelCount minus RegisterCount plus OldAmount. Example:
                        // HotelCount 50, RegisterCount 48 and OldAmount 1 give 3; with Amount 5
                        // the message says 5 registered and only 3 places. Zero or less reports
                        // lodging as full. The raw counts are returned alongside the text for the
                        // client.
                        int num = PublicFuction.CNullToInt(dt.Rows[0]["HotelCount"]) - PublicFuction.CNullToInt(dt.Rows[0]["RegisterCount"])+PublicFuction.CNullToInt(dt.Rows[0]["OldAmount"]);
                        if (num > 0)
                        {
                            rcMsg = "当前报名" + dt.Rows[0]["Amount"].ToString() + "人，住宿名额只有" + num + "个！请选择下一批！";
                        }
                        else rcMsg = "住宿名额已满！请选择不住宿！";

                        return "{value:" + rc2.Code + ",HotelCount:" + dt.Rows[0]["HotelCount"].ToString() + ",RegisterCount:" + dt.Rows[0]["RegisterCount"].ToString() + ",Amount:" + dt.Rows[0]["Amount"].ToString() + ",OldAmount:" + dt.Rows[0]["OldAmount"].ToString() + ",text:\"" + Microsoft.JScript.GlobalObject.escape(rcMsg).Replace("\\", "\\\\") + "\"}";

                    } if (rc2.Code == -1001)
                    {
                        // Same rule for class places using StudentCount: StudentCount 30,
                        // RegisterCount 30 and OldAmount 0 give 0, so the batch is reported as
                        // full.
                        int num=PublicFuction.CNullToInt(dt.Rows[0]["StudentCount"]) - PublicFuction.CNullToInt(dt.Rows[0]["RegisterCount"]) + PublicFuction.CNullToInt(dt.Rows[0]["OldAmount"]);
                        if (num > 0)
                        {
                            rcMsg = "当前报名" + dt.Rows[0]["Amount"].ToString() + "人，本批还可报名" + num + "人！请选择下一批！";
                        }
                        else rcMsg = "本批报名人数已满！请选择下一批！";

                        return "{value:" + rc2.Code + ",StudentCount:" + dt.Rows[0]["StudentCount"].ToString() + ",RegisterCount:" + dt.Rows[0]["RegisterCount"].ToString() + ",Amount:" + dt.Rows[0]["Amount"].ToString() + ",OldAmount:" + dt.Rows[0]["OldAmount"].ToString() + ",text:\"" + Microsoft.JScript.GlobalObject.escape(rcMsg).Replace("\\", "\\\\") + "\"}";
                    }
                    // Non-negative codes never reach here, since they all return value 0 above;
                    // every other negative code is passed through as value.
                    return "{value:" + rc2.Code + ",text:\"" + Microsoft.JScript.GlobalObject.escape(rcMsg).Replace("\\", "\\\\") + "\"}";  
                }
            }
            catch (Exception aex)
            {
                // Exceptions thrown by SaveMember, such as the duplicate message, arrive here as
                // value 1 with their own text. JScript escape encodes non-ASCII text, so the
                // client has to unescape every text field.
                return "{value:1,text:\"" + Microsoft.JScript.GlobalObject.escape(aex.Message).Replace("\\", "\\\\") + "\"}";
            }
        }

        /// <summary>
        /// Writes a QR image for the first row of the registration result into QRCodeSaveDir.
        /// </summary>
        private void GenerateCode(DataTable dt, string QRCodeSaveDir)
        {
            //二维码只存放在网站目录之内
            if (!Common.Util.IsUnderFolder(HttpContext.Current.Request.PhysicalApplicationPath, QRCodeSaveDir))
            {
                // When the directory check against the application's physical path fails, nothing
                // is written and the caller still reports success.
                return;
            }
            if (!System.IO.Directory.Exists(QRCodeSaveDir))
            {
                System.IO.Directory.CreateDirectory(QRCodeSaveDir);
            }
            // Directory and file name are concatenated directly, so QRCodeSaveDir must end with a
            // path separator.
            string SavePath = QRCodeSaveDir + dt.Rows[0]["QRCodeImageName"].ToString();
            // '#' separates four fields, so any '#' inside the first three becomes '$' to keep the
            // split unambiguous; RegisterID "A#1", MemberName "Li", Content "C" and date D give
            // "A$1#Li#C#D". RegisterDate is not replaced.
            string EncodeContent = dt.Rows[0]["RegisterID"].ToString().Replace("#", "$") + "#"
                + dt.Rows[0]["MemberName"].ToString().Replace("#", "$") + "#"
                + dt.Rows[0]["Content"].ToString().Replace("#", "$") + "#"
                + dt.Rows[0]["RegisterDate"].ToString();
            // The joined text is escaped before encoding, so a reader must unescape it to recover
            // the fields.
            string QREncode = Microsoft.JScript.GlobalObject.escape(EncodeContent);
            QRCodeLib.QRCodeEncoder encoder = new QRCodeLib.QRCodeEncoder(15, 3);
            encoder.EncodeAndSave(QREncode, SavePath);
        }

        /// <summary>
        /// 保存报名信息
        /// </summary>
        /// <param name="ht"></param>
        /// <returns></returns>
        private string SaveMember(Hashtable ht)
        {
            // Walks indexed keys MemberName0, MemberName1 and so on, stopping at the first missing
            // MemberName; a gap in the indices ends the loop and later entries are ignored.
            int i = 0;
            StringBuilder studentIDBuilder = new StringBuilder();
            while (ht["MemberName" + i] != null)
            {
                Hashtable htMember = new Hashtable();
                // RegisterID and CardID are copied as given, even when null; CardID is overwritten
                // just below.
                htMember.Add("MemberName", ht["MemberName" + i]);
                htMember.Add("RegisterID", ht["RegisterID" + i]);
                htMember.Add("MemberID", HttpContext.Current.Session["MemberID"].ToString());
                htMember.Add("CardID", ht["CardID" + i]);
                // the change window (GetRegisterEdit) and MeetingInfo name a person's 身份证 RegisterID: it is kept as the CardID that the window and the 报名表 read
                string cardID = Convert.ToString(ht["CardID" + i] ?? ht["RegisterID" + i]);
                htMember["CardID"] = cardID;
                // Sex from the form wins; without it the value is derived from cardID by GetSex.
                // BirthDay is always derived from cardID.
                if (ht["Sex" + i] != null)
                {
                    htMember.Add("Sex", ht["Sex" + i].ToString());
                }
                else
                {
                    htMember.Add("Sex", GetSex(cardID));
                }
                htMember.Add("BirthDay", GetBirthDay(cardID));
                if (ht["Education" + i] != null) htMember.Add("Education", ht["Education" + i]);
                if (ht["BeginWorkDate" + i] != null) htMember.Add("BeginWorkDate", ht["BeginWorkDate" + i]);
                if (ht["JobTitle" + i] != null) htMember.Add("JobTitle", ht["JobTitle" + i]);
                if (ht["OtherJobTitle" + i] != null) htMember.Add("OtherJobTitle", ht["OtherJobTitle" + i]);
                // Optional fields are added only when present, so Edit and Add see only the keys
                // the form sent; Certificate alone is converted to an integer.
                if (ht["Certificate" + i] != null) htMember.Add("Certificate", PublicFuction.CNullToInt(ht["Certificate" + i]));
                if (ht["JobTitleYears" + i] != null) htMember.Add("JobTitleYears", ht["JobTitleYears" + i]);
                if (ht["Major" + i] != null) htMember.Add("Major", ht["Major" + i]);
                if (ht["OtherMajor" + i] != null) htMember.Add("OtherMajor", ht["OtherMajor" + i]);
                if (ht["WorkCompany" + i] != null) htMember.Add("WorkCompany", ht["WorkCompany" + i]);
                if (ht["Address" + i] != null) htMember.Add("Address", ht["Address" + i]);
                if (ht["PostCode" + i] != null) htMember.Add("PostCode", ht["PostCode" + i]);
                if (ht["Email" + i] != null) htMember.Add("Email", ht["Email" + i]);
                if (ht["Fax" + i] != null) htMember.Add("Fax", ht["Fax" + i]);
                if (ht["Mobile" + i] != null) htMember.Add("Mobile", ht["Mobile" + i]);
                if (ht["Phone" + i] != null) htMember.Add("Phone", ht["Phone" + i]);
                if (ht["CertificateNo" + i] != null) htMember.Add("CertificateNo", ht["CertificateNo" + i]);
                if (ht["CertificateDate" + i] != null) htMember.Add("CertificateDate", ht["CertificateDate" + i]);
                if (ht["OfficeProjectName" + i] != null) htMember.Add("OfficeProjectName", ht["OfficeProjectName" + i]);
                if (ht["OfficeProjectAddress" + i] != null) htMember.Add("OfficeProjectAddress", ht["OfficeProjectAddress" + i]);
                if (ht["ProjectTitleYears" + i] != null) htMember.Add("ProjectTitleYears", ht["ProjectTitleYears" + i]);
                if (ht["EntOrganizationCode" + i] != null) htMember.Add("EntOrganizationCode", ht["EntOrganizationCode" + i]);
                if (ht["MemberProperty" + i] != null) htMember.Add("MemberProperty", ht["MemberProperty" + i]);
                if (ht["IsHotel" + i] != null) htMember.Add("IsHotel", ht["IsHotel" + i]);
                if (ht["IsPM" + i] != null) htMember.Add("IsPM", ht["IsPM" + i]);
                if (ht["MeetSite" + i] != null) htMember.Add("MeetSite", ht["MeetSite" + i]);
                
                // Every attendee saved here gets MemberType "2" and the session user as
                // FatherMemberID, and takes its company fields from that user's record when the
                // query finds one.
                htMember.Add("MemberType", "2");
                htMember.Add("FatherMemberID", HttpContext.Current.Session["WEBUserID"].ToString());
                DataTable dtFatherMember =
                       new Member().Query(" And A.ID=" + HttpContext.Current.Session["WEBUserID"].ToString());
                if (dtFatherMember != null && dtFatherMember.Rows.Count >= 1)
                {
                    htMember.Add("EntName", dtFatherMember.Rows[0]["MemberName"].ToString());
                    htMember.Add("QualificationLevel", dtFatherMember.Rows[0]["QualificationLevel"].ToString());
                    htMember.Add("EntPostCode", dtFatherMember.Rows[0]["PostCode"].ToString());
                    htMember.Add("EntAddress", dtFatherMember.Rows[0]["Address"].ToString());
                    htMember.Add("EntPhone", dtFatherMember.Rows[0]["Phone"].ToString());
                    htMember.Add("EntFax", dtFatherMember.Rows[0]["Fax"].ToString());
                    htMember.Add("EntEmail", dtFatherMember.Rows[0]["Email"].ToString());
                    htMember.Add("ShengFen", dtFatherMember.Rows[0]["ShengFen"].ToString());
                }
                ReturnCode rc = new ReturnCode();
                // An ID above zero updates that existing record and reuses its ID; a failure
                // throws, stopping the loop with earlier attendees already saved.
                if (ht["ID" + i] != null && !ht["ID" + i].Equals("") && PublicFuction.CNullToInt(ht["ID" + i]) > 0)
                {
                    rc = new RegisterManagerLib.Member().Edit(htMember, PublicFuction.CNullToInt(ht["ID" + i]).ToString());
                    if (rc.Code >= 0)
                    {
                        studentIDBuilder.Append(PublicFuction.CNullToInt(ht["ID" + i]) + ",");
                    }
                    else
                    {
                        throw new Exception("报名信息保存异常");
                    }
                }
                else
                {
                    RegisterManagerLib.Member member = new Member();
                    // A RegisterID already known to ChkMember is blanked before Add, so the new
                    // record is stored without it.
                    if(htMember["RegisterID"]!=null)
                    if(member.ChkMember(htMember["RegisterID"].ToString()) > 0)
                    {
                        htMember["RegisterID"] = "";
                    }
                    rc = new Member().Add(htMember);
                    // A positive Code is the new record's ID; -10 throws the duplicate message and
                    // other negatives the generic one. A Code of 0 neither appends an ID nor
                    // throws.
                    if (rc.Code > 0)
                    {
                        studentIDBuilder.Append(rc.Code + ",");

                    }
                    else if (rc.Code == -10)
                    {
                        throw new Exception("不得重复报名！");
                    }
                    else if (rc.Code < 0)
                    {
                        throw new Exception("报名信息保存异常");
                    }
                }
                i++;
            }
            // Drops the trailing comma, so IDs 15 and 42 give "15,42". At least one MemberName0
            // entry is needed: with none the builder is empty, Remove gets a start of -1 and
            // throws, which TrainingClassRegister turns into value 1.
            studentIDBuilder.Remove(studentIDBuilder.Length - 1, 1);
            return studentIDBuilder.ToString();
        }
    }
}
