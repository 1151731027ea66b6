/*
 * Handles the AJAX calls of a training-meeting registration page: saving or editing a
 * registration, deleting one, looking up a member, checking card IDs against a class, and
 * receiving an uploaded attachment. The two edit methods follow the same path. They parse the
 * posted student string into a Hashtable and save the student records first, so the resulting IDs
 * can go into the registration. They then build an '@'-keyed parameter table, run room-capacity
 * checks, pass the table to Meeting_MemberRegister, and turn the returned ReturnCode into a
 * JavaScript object string shaped like {value,text}. Most state comes from the session, chiefly
 * WEBUserID and MemberType, so every call needs a logged-in session. Messages go through
 * GlobalObject.escape, and their backslashes are then doubled so the escaped text survives inside
 * the quoted literal.
 */
using System;
using System.Text;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using AjaxPro;
using RegisterManagerLib;
using COSystemLib;
using COSystemLib.Base;
using SelraTra.Common;
using Newtonsoft.Json;
using System.IO;
using Microsoft.JScript;

namespace SelraTra.Meeting
{
    /// <summary>
    /// 网站的所有Ajax方法放一般放这
    /// </summary>
    public partial class AjaxWeb : BasePage
    {
        /// <summary>
        /// 编辑报名
        /// </summary>
        /// <param name="MemberRegisterID"></param>
        /// <param name="PayMode">报名费用： 0 待财务室确认  1 汇款  2 现场支付</param>
        /// <param name="StudentID">学员信息:多个学员通过“,”分隔，一个学员-->ID | MemberName | CardID | Sex(男1  女2) | Education | BeginWorkDate | JobTitle | OtherJobTitle | Certificate | JobTitleYears | Major | OtherMajor | WorkCompany | Address | PostCode | Email | Fax | Mobile | Phone | Is_Hotel | IsWMeal1 | IsWMeal0</param>
        /// <param name="BuyBook">购买教材 0 工作人员不发  1 工作人员发放  2 参会人购买  3 个人已购买</param>
        /// <param name="ReceiveBookWay">领取教材方式 1 现场领取  2 教材邮寄</param>
        /// <param name="ReceiveReceiptWay">领取发票发式 1 现场领取  2 发票邮寄</param>
        /// <param name="IsHotel">是否住宿 0 不需要  1 需要 2 会议统一预定 3 自己预定</param>
        /// <param name="IsMeal">是否用餐 0 不需要   1 需要</param>
        /// <param name="IsVisit">是否参观</param>
        /// <param name="InDate">入住时间</param>
        /// <param name="OutDate">离开时间</param>
        /// <param name="specialRequirements">特殊要求</param>
        /// <param name="agencyId">培训机构</param>
        /// <param name="billHead">发票抬头</param>
        /// <param name="billNeed">需要发票</param>
        /// <param name="billAddress">发票地址</param>
        /// <param name="billLinkMan">收件人</param>
        /// <param name="billPhone">收件人电话</param>
        /// <param name="fileAttach">附件名称文件名，中间通过’,’隔开。</param>
        /// <param name="LunchFee">午餐费(元)</param>
        /// <param name="HotelMealsFee">住宿期间餐费(元)</param>
        /// <param name="InvoiceName">发票开具抬头</param>
        /// <param name="InvoiceContent">发票开具内容</param>
        /// <param name="InvoiceInfo">开票信息（单位全称、纳税人识别号、邮寄地址、收件人、收件电话）</param>
        /// <returns>{value:0/1,text:"操作成功/错误原因"}</returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string TrainingClassRegisterEdit(string MemberRegisterID, int PayMode, string StudentID, string BuyBook, string ReceiveBookWay, string ReceiveReceiptWay, string IsHotel, string IsMeal, string IsVisit, string InDate, string OutDate, string specialRequirements, long agencyId, int billNeed, string billHead, string billAddress, string billLinkMan, string billPhone, string fileAttach, string fileName, string LunchFee, string HotelMealsFee, string BankValue, string InvoiceName, string InvoiceContent, string InvoiceInfo, string MeetPlaceID, string StandRoomSum, string SingRoomSum, string TaxQuestion, string contactName, string contactMobile)
        {
            // Only EvaluateException is caught here. Any other exception, such as a null session
            // value or an empty result table, leaves the method unhandled.
            try
            {
                Hashtable htStuInfo;
                // A MemberType of "1" takes the enterprise branch, where StudentID is replaced by
                // the list of student IDs that SaveMember returns. Any other type registers the
                // logged-in user. If MemberType is absent from the session, calling ToString on
                // null throws a NullReferenceException.
                if (System.Web.HttpContext.Current.Session["MemberType"].ToString().Equals("1"))//企业添加学员
                {
                    htStuInfo = PublicFunction.Str2HashTable(StudentID);
                    StudentID = SaveMember(htStuInfo);//添加学员
                }
                else
                {
                    htStuInfo = PublicFunction.Str2HashTable(StudentID);
                    // An empty or unparsable student string gives an empty table, so the profile
                    // save is skipped and the session user is still registered.
                    if (htStuInfo.Count > 0)//保存个人信息
                    {
                        Member objStuInfo = new Member();
                        // A negative Code from Edit stops the request with value 1 before any
                        // registration row is written.
                        if (objStuInfo.Edit(htStuInfo, System.Web.HttpContext.Current.Session["WEBUserID"].ToString()).Code < 0)
                        {
                            return "{value:1,text:\"" + GlobalObject.escape("报名信息保存异常").Replace("\\", "\\\\") + "\"}";
                        }
                    }
                    // For non-enterprise members the student is always the session user, whatever
                    // ID was posted.
                    StudentID = System.Web.HttpContext.Current.Session["WEBUserID"].ToString();
                }
                Meeting_MemberRegister audit = new Meeting_MemberRegister();
                Hashtable htB = new Hashtable();
                // MemberID is always the session user, even in the enterprise branch; the students
                // travel separately in @StudentID.
                htB.Add("@MemberID", System.Web.HttpContext.Current.Session["WEBUserID"].ToString());
                htB.Add("@StudentID", StudentID);
                htB.Add("@PayMode", PayMode);
                htB.Add("@MemberRegisterID", MemberRegisterID);
                htB.Add("@BuyBook", BuyBook);
                htB.Add("@ReceiveBookWay", ReceiveBookWay);
                htB.Add("@ReceiveReceiptWay", ReceiveReceiptWay);
                htB.Add("@IsHotel", IsHotel);
                htB.Add("@IsMeal", IsMeal);
                htB.Add("@IsVisit", IsVisit);
                htB.Add("@InDate", InDate);
                htB.Add("@OutDate", OutDate);
                htB.Add("@specialRequirements", specialRequirements);
                htB.Add("@agencyId", agencyId);
                htB.Add("@billHead", billHead);
                htB.Add("@billNeed", billNeed);
                htB.Add("@billAddress", billAddress);
                htB.Add("@billLinkMan", billLinkMan);
                htB.Add("@billPhone", billPhone);
                htB.Add("@fileAttach", fileAttach);
                htB.Add("@LunchFee", LunchFee);
                htB.Add("@HotelMealsFee", HotelMealsFee);
                htB.Add("@BankFile", BankValue);
                htB.Add("@InvoiceName", InvoiceName);
                htB.Add("@InvoiceContent", InvoiceContent);
                htB.Add("@InvoiceInfo", InvoiceInfo);
                htB.Add("@MeetPlaceID", MeetPlaceID);
                htB.Add("@StandRoomSum", StandRoomSum);
                htB.Add("@SingRoomSum", SingRoomSum);
                htB.Add("@TaxQuestion", TaxQuestion);
                htB.Add("@ContactName", contactName);
                htB.Add("@ContactMobile", contactMobile);
                // @fileName falls back to fileAttach when fileName is null or empty, so the two
                // parameters carry the same text in that case.
                if (string.IsNullOrEmpty(fileName))
                {
                    htB.Add("@fileName", fileAttach);
                }
                else
                {
                    htB.Add("@fileName", fileName);
                }

                #region 验证是否允许报名

                // The capacity check runs only when MeetPlaceID converts to a positive integer.
                // Free double rooms are StandRoomSum + StandSup - StandRoomSup. For example, 10 +
                // 2 - 9 = 3 free: a request for 4 gives 3 - 4 = -1 and is rejected, while a
                // request for 3 gives 0 and passes. Single rooms use the matching Sing columns the
                // same way.
                if (PublicFuction.CNullToInt(MeetPlaceID) > 0)//已选择住宿酒店，检查是否满房
                {
                    DataTable dtHotel = new Meeting_MemberRegister().GetMeetHotel(MeetPlaceID, MemberRegisterID);
                    // Only the first hotel row is used. A missing table or zero rows rejects the
                    // request with value -1 before anything is saved.
                    if (dtHotel != null && dtHotel.Rows.Count > 0)
                    {
                        DataRow drHotel = dtHotel.Rows[0];
                        if (PublicFuction.CNullToInt(StandRoomSum) > 0 && PublicFuction.CNullToInt(drHotel["StandRoomSum"]) + PublicFuction.CNullToInt(drHotel["StandSup"]) - PublicFuction.CNullToInt(drHotel["StandRoomSup"]) - PublicFuction.CNullToInt(StandRoomSum) < 0)
                            return "{value:-1,text:\"你意向的酒店剩余双人间数量不足！\"}";
                        if (PublicFuction.CNullToInt(SingRoomSum) > 0 && PublicFuction.CNullToInt(drHotel["SingRoomSum"]) + PublicFuction.CNullToInt(drHotel["SingSup"]) - PublicFuction.CNullToInt(drHotel["SingRoomSup"]) - PublicFuction.CNullToInt(SingRoomSum) < 0)
                            return "{value:-1,text:\"你意向的酒店剩余单人间数量不足！\"}";
                    }
                    else return "{value:-1,text:\"查询不到酒店信息！\"}";
                }
                #endregion

                // When RegType is 6, the contact name and mobile are also stored in the session.
                if (RegType == 6)
                {
                    System.Web.HttpContext.Current.Session["ContactName"] = contactName;
                    System.Web.HttpContext.Current.Session["ContactMobile"] = contactMobile;
                }

                DataTable dtRegisterCount = new DataTable();
                // Register fills dtRegisterCount, and the failure branches below read its first
                // row. They assume the procedure returns at least one row for those codes; with
                // zero rows, indexing Rows[0] throws.
                ReturnCode rc = audit.Register(htB, out dtRegisterCount);

                #region 添加用户失败信息处理

                // Codes are mapped as follows: -9010 names, through ErrMsg, who is already
                // registered; -1000 reports remaining hotel places; -1001 reports remaining
                // student places. Any other negative code keeps the generic message. For -1000
                // with HotelCount 50, RegisterCount 48, OldAmount 3 and Amount 7, num is 50 - 48 +
                // 3 = 5, so the text says 7 people are registering but only 5 places remain. A num
                // of 0 or less gives the "full" message instead.
                if (rc.Code < 0)
                {
                    string msg = "存储过程执行异常";
                    if (rc.Code == -9010)
                    {
                        msg = "操作失败。原因：" + dtRegisterCount.Rows[0]["ErrMsg"] + "已经报名，不能重复报名！";
                    }
                    if (rc.Code == -1000)
                    {
                        int num = PublicFuction.CNullToInt(dtRegisterCount.Rows[0]["HotelCount"]) - PublicFuction.CNullToInt(dtRegisterCount.Rows[0]["RegisterCount"]) + PublicFuction.CNullToInt(dtRegisterCount.Rows[0]["OldAmount"]);//辖区可报名数

                        //可报人数=批次的总预定数-批次的已报名数
                        //住宿人数>可报人数 ，则不可以报名
                        if (num > 0)
                            msg = "当前报名" + dtRegisterCount.Rows[0]["Amount"].ToString() + "人，住宿名额只有" + num + "个！请选择下一批！";
                        else
                            msg = "住宿名额已满！请选择下一批！";
                    }
                    if (rc.Code == -1001)
                    {
                        int num = PublicFuction.CNullToInt(dtRegisterCount.Rows[0]["StudentCount"]) - PublicFuction.CNullToInt(dtRegisterCount.Rows[0]["RegisterCount"]) + PublicFuction.CNullToInt(dtRegisterCount.Rows[0]["OldAmount"]);//辖区可报名数

                        if (num > 0)
                            msg = "当前报名" + dtRegisterCount.Rows[0]["Amount"].ToString() + "人，本批还可报名" + num + "人！请选择下一批！";
                        else
                            msg = "本批报名人数已满！请选择下一批！";
                    }
                    // The raw negative code is returned as value, so the page can tell the failure
                    // kinds apart. The success branch below always returns value 0.
                    return "{value:" + rc.Code + ",text:\"" + GlobalObject.escape(msg).Replace("\\", "\\\\") + "\"}";
                }
                else
                    return "{value:0,text:\"" + GlobalObject.escape("完成报名").Replace("\\", "\\\\") + "\"}";

                #endregion

            }
            catch (EvaluateException e)
            {
                // The exception message is escaped the same way as normal messages, and the result
                // is returned with value 1.
                return "{value:1,text:\"" + GlobalObject.escape(e.Message).Replace("\\", "\\\\") + "\"}";
            }
        }

        /// <summary>
        /// Saves each student in an enterprise submission and returns their IDs, comma-separated.
        /// Keys carry a 1-based suffix (MemberName1, CardID1, MemberName2, and so on), and the loop
        /// stops at the first index with no MemberName, so a gap in the numbering drops every later
        /// student. Each student is saved as MemberType "2" under the session user as
        /// FatherMemberID. If no save succeeds, the builder stays empty and Remove(-1, 1) throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private string SaveMember2(Hashtable ht)
        {
            int i = 1;
            StringBuilder strMemberIDs = new StringBuilder();
            while (ht["MemberName" + i] != null)
            {
                Hashtable hta = new Hashtable();
                hta.Add("MemberID", System.Web.HttpContext.Current.Session["MemberID"].ToString());
                hta.Add("FatherMemberID", System.Web.HttpContext.Current.Session["WEBUserID"].ToString());
                hta.Add("MemberType", "2");

                // A missing or non-numeric ID becomes 0.
                hta.Add("ID", PublicFuction.CNullToInt(ht["ID" + i]));

                // When no RegisterID is posted, the student's Mobile is used in its place; this
                // may itself be null.
                if (ht["RegisterID" + i] != null) hta.Add("RegisterID", ht["RegisterID" + i]);
                else hta.Add("RegisterID", ht["Mobile" + i]);

                if (ht["MemberName" + i] != null) hta.Add("MemberName", ht["MemberName" + i]);
                if (ht["CardID" + i] != null) hta.Add("CardID", ht["CardID" + i]);
                // Sex is stored as its string form, whereas Certificate below is converted to an
                // int.
                if (ht["Sex" + i] != null) hta.Add("Sex", ht["Sex" + i].ToString());
                if (ht["Education" + i] != null) hta.Add("Education", ht["Education" + i]);
                if (ht["BeginWorkDate" + i] != null) hta.Add("BeginWorkDate", ht["BeginWorkDate" + i]);
                if (ht["JobTitle" + i] != null) hta.Add("JobTitle", ht["JobTitle" + i]);
                if (ht["OtherJobTitle" + i] != null) hta.Add("OtherJobTitle", ht["OtherJobTitle" + i]);
                if (ht["Certificate" + i] != null) hta.Add("Certificate", PublicFuction.CNullToInt(ht["Certificate" + i]));
                if (ht["JobTitleYears" + i] != null) hta.Add("JobTitleYears", ht["JobTitleYears" + i]);
                if (ht["Major" + i] != null) hta.Add("Major", ht["Major" + i]);
                if (ht["OtherMajor" + i] != null) hta.Add("OtherMajor", ht["OtherMajor" + i]);
                if (ht["WorkCompany" + i] != null) hta.Add("WorkCompany", ht["WorkCompany" + i]);
                if (ht["Address" + i] != null) hta.Add("Address", ht["Address" + i]);
                if (ht["PostCode" + i] != null) hta.Add("PostCode", ht["PostCode" + i]);
                if (ht["Email" + i] != null) hta.Add("Email", ht["Email" + i]);
                if (ht["Fax" + i] != null) hta.Add("Fax", ht["Fax" + i]);
                if (ht["Mobile" + i] != null) hta.Add("Mobile", ht["Mobile" + i]);
                if (ht["Phone" + i] != null) hta.Add("Phone", ht["Phone" + i]);
                if (ht["Is_Hotel" + i] != null) hta.Add("IsHotel", ht["Is_Hotel" + i]);
                // IsWMeal1 takes precedence, and IsWMeal0 is used only when IsWMeal1 is absent.
                if (ht["IsWMeal1" + i] != null) hta.Add("IsMeal", ht["IsWMeal1" + i]);
                else if (ht["IsWMeal0" + i] != null) hta.Add("IsMeal", ht["IsWMeal0" + i]);

                // The enterprise record is queried again for every student, and the same Ent*
                // fields are copied onto each one. If the query returns no row, those fields are
                // simply left out.
                DataTable dt = new Member().Query(" And A.ID=" + System.Web.HttpContext.Current.Session["WEBUserID"].ToString());
                if (dt != null && dt.Rows.Count >= 1)
                {
                    hta.Add("EntName", dt.Rows[0]["MemberName"].ToString());
                    hta.Add("QualificationLevel", dt.Rows[0]["QualificationLevel"].ToString());
                    hta.Add("EntPostCode", dt.Rows[0]["PostCode"].ToString());
                    hta.Add("EntAddress", dt.Rows[0]["Address"].ToString());
                    hta.Add("EntPhone", dt.Rows[0]["Phone"].ToString());
                    hta.Add("EntFax", dt.Rows[0]["Fax"].ToString());
                    hta.Add("EntEmail", dt.Rows[0]["Email"].ToString());
                    hta.Add("ShengFen", dt.Rows[0]["ShengFen"].ToString());
                }


                ReturnCode rc = new ReturnCode();
                // The same parsed ID is passed to AddOrEdit both inside hta and as its second
                // argument.
                rc = new Member().AddOrEdit(hta, PublicFuction.CNullToInt(ht["ID" + i]));
                if (rc.Code >= 0)
                {
                    // The ID appended is read back from hta after AddOrEdit, not from the posted
                    // value. A failed save (negative Code) is skipped without any message, so the
                    // returned list can be shorter than the submission.
                    strMemberIDs.Append(PublicFuction.CNullToInt(hta["ID"]) + ",");
                }
                i++;
            }
            // Drops the trailing comma left by the loop, for example "5,8," becomes "5,8".
            strMemberIDs.Remove(strMemberIDs.Length - 1, 1);
            return strMemberIDs.ToString();
        }

        /// <summary>
        /// Registers for one or more training classes, given as a comma-separated list in INCID,
        /// using fixed defaults: PayMode 1, BuyBook 2, both receive ways 1, agency 0 and blank
        /// billing. A MID below 1 means a new registration. A hotel is chosen automatically from
        /// the requested dates before ZzsRegister runs, and for new registrations SetService and
        /// GenerateCode follow.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string TrainingClassRegisterEdit2(string INCID, string MID, string StudentID, string IsHotel, string IsMeal, string IsVisit, string InDate, string OutDate, string QRCodeSaveDir, string LunchFee, string HotelMealsFee, string BankValue, string InvoiceName, string InvoiceContent, string DateList, string Days)
        {
            try
            {
                int MemberRegisterID = PublicFuction.CNullToInt(MID);
                // Commas are trimmed at both ends. The raw INCID goes into @TrainingClassID, while
                // safeIncid, which keeps only numeric entries, is used in the concatenated
                // filters.
                INCID = INCID.Trim(',');
                string safeIncid = ToSafeIdList(INCID);
                // Here the students are always saved through SaveMember2 whenever the parsed table
                // has entries, whatever the session MemberType. The returned ID list then replaces
                // StudentID.
                Hashtable htStuInfo = PublicFunction.Str2HashTable(StudentID);
                if (htStuInfo.Count > 0)//保存个人信息
                    StudentID = SaveMember2(htStuInfo);

                Meeting_MemberRegister audit = new Meeting_MemberRegister();
                Hashtable htB = new Hashtable();
                htB.Add("@TrainingClassID", INCID.Trim(','));
                htB.Add("@MemberID", System.Web.HttpContext.Current.Session["WEBUserID"].ToString());
                htB.Add("@StudentID", StudentID);
                htB.Add("@PayMode", 1);
                htB.Add("@MemberRegisterID", MID);
                if (MemberRegisterID < 1)
                {
                    // Only a new registration gets a generated RegisterID. GetRoleCode must return
                    // at least three '&'-separated parts, otherwise Code[2] throws
                    // IndexOutOfRangeException. Any '&' is removed from the confirmed code before
                    // it is stored.
                    string[] Code = PublicFuction.GetRoleCode("10601501").Split('&'); ;
                    htB.Add("@RegisterID", PublicFuction.ConfirmRoleCode("10601501", Code[0], Code[1], Code[2]).Replace("&", ""));
                }
                htB.Add("@BuyBook", 2);
                htB.Add("@ReceiveBookWay", 1);
                htB.Add("@ReceiveReceiptWay", 1);
                htB.Add("@IsHotel", IsHotel);
                htB.Add("@IsMeal", IsMeal);
                htB.Add("@IsVisit", IsVisit);
                htB.Add("@InDate", InDate);
                htB.Add("@OutDate", OutDate);
                htB.Add("@specialRequirements", "");
                htB.Add("@agencyId", "0");
                htB.Add("@billHead", "");
                htB.Add("@billNeed", "0");
                htB.Add("@billAddress", "");
                htB.Add("@billLinkMan", "");
                htB.Add("@billPhone", "");
                htB.Add("@fileAttach", "");
                htB.Add("@LunchFee", LunchFee);
                htB.Add("@HotelMealsFee", HotelMealsFee);
                htB.Add("@BankFile", BankValue);
                htB.Add("@InvoiceName", InvoiceName);
                htB.Add("@InvoiceContent", InvoiceContent);
                htB.Add("@InvoiceInfo", "");

                // DateList is a '#'-separated list of "date,doubleCount,singleCount" entries, as
                // read by the hotel search below. The procedure receives it with its quotes
                // intact, minus the trailing '#'; only the local copy at the search strips the
                // quotes.
                htB.Add("@DateList", DateList.TrimEnd('#'));
                htB.Add("@Days", PublicFuction.CNullToInt(Days));

                //****************住宿自动获取可入住的一个酒店
                Meeting_MemberRegister bll = new Meeting_MemberRegister();
                // When no hotel is chosen, the procedure receives an empty name and ID "0".
                string hotelname = "";
                string hotelid = "0";
                string cueError = "";
                // The hotel search runs only if the selected classes have date places configured.
                DataTable dtPlace = bll.GetMeetDatePlaces(" and TrainingClassID in (" + safeIncid + ")");
                //该批会议对应的酒店
                if (dtPlace != null && dtPlace.Rows.Count > 0)
                {
                    string sqlWhere = "";
                    // When editing, this registration's own bookings are excluded from the counts,
                    // so the rooms it already holds count as free.
                    if (MemberRegisterID > 0)
                        sqlWhere = " and b.MemberRegisterID not in ( " + MemberRegisterID + ")";
                    DataTable dtHotel = bll.GetHotelList(" and a.TrainingClassID in (" + safeIncid + ")", sqlWhere);
                    string foundHotelName = "";
                    string foundHotelID = "";
                    // The array has a fixed 50 slots, so more than 50 dates throws
                    // IndexOutOfRangeException. Unused slots stay null and are skipped by the arr
                    // != null test.
                    string[][] DateArray = new string[50][];
                    string[] dates = DateList.Replace("'", "").TrimEnd('#').Split('#');
                    for (int j = 0; j < dates.Length; j++)
                    {
                        DateArray[j] = dates[j].Split(',');
                    }

                    // Set once a second, different hotel also fits. The scan then stops and keeps
                    // the first hotel found.
                    bool flag = false;//酒店已预定完，跳出循环
                    foreach (DataRow dr in dtHotel.Rows)
                    {
                        if (flag)
                            break;
                        string hotelName = PublicFuction.CNullToStr(dr["HotelName"]);
                        string hotelID = PublicFuction.CNullToStr(dr["HotelID"]);
                        string hotelDate = PublicFuction.CNullToStr(dr["HotelDate"]);
                        // Double rooms are counted as beds: twice the room total minus the beds
                        // booked. For example, 10 rooms with 13 booked gives 20 - 13 = 7. Single
                        // rooms are counted as rooms, so 5 - 5 = 0.
                        decimal standSumRoom = PublicFuction.CNullToDec(dr["StandRoomSum"]) * 2 - PublicFuction.CNullToDec(dr["StandRoom"]);
                        decimal singSumRoom = PublicFuction.CNullToDec(dr["SingRoomSum"]) - PublicFuction.CNullToDec(dr["SingRoom"]);

                        foreach (string[] arr in DateArray)
                        {
                            // Dates are compared as plain strings, and every hotel row is matched
                            // against every requested date.
                            if (arr != null && hotelDate == arr[0])
                            {
                                #region 总预定数-各个酒店的已预定数>0则可以预定
                                // Both counts must cover the request (arr[1] doubles, arr[2]
                                // singles). If a different hotel has already been recorded without
                                // error, the scan stops. Otherwise this hotel is recorded and any
                                // earlier error is cleared. A matching row for the hotel already
                                // recorded changes nothing.
                                if (standSumRoom >= PublicFuction.CNullToDec(arr[1]) && singSumRoom >= PublicFuction.CNullToDec(arr[2]))
                                {
                                    //判断多个日期同一酒店,HotelID一样则自动获取，不一样则没有
                                    if (foundHotelName != hotelName && foundHotelName != "" && foundHotelID != "-1" && cueError == "")
                                    {
                                        flag = true;
                                    }
                                    else if (foundHotelName != hotelName)
                                    {
                                        foundHotelName = hotelName;
                                        foundHotelID = hotelID;
                                        cueError = "";
                                    }
                                }
                                else if (singSumRoom < PublicFuction.CNullToDec(arr[2]))
                                {
                                    foundHotelName = hotelName;
                                    foundHotelID = "-1";
                                    cueError = "标准单人间已预定完，请选择标准双人间(单)或标准双人间(合)！";
                                }
                                else if (standSumRoom < PublicFuction.CNullToDec(arr[1]) && singSumRoom > PublicFuction.CNullToDec(arr[2]))
                                {
                                    foundHotelName = hotelName;
                                    foundHotelID = "-1";
                                    cueError = "标准双人间已预定完，请选择标准单人间！";
                                }
                                else if (standSumRoom < PublicFuction.CNullToDec(arr[1]))
                                {
                                    foundHotelName = hotelName;
                                    foundHotelID = "-1";
                                    cueError = "会议酒店房间已预定完,请选择不住,由会务组统一安排备选酒店！";
                                }
                                #endregion
                            }
                        }
                    }

                    // A recorded hotel is used only when its ID is neither empty nor "-1". A
                    // pending error returns -1 before anything is saved. When no row matches any
                    // date, the defaults "" and "0" stay.
                    if (foundHotelID != "" && foundHotelID != "-1")//本批次酒店日期只有一个,已住宿日期存在的情况下
                    {
                        hotelname = foundHotelName;
                        hotelid = foundHotelID;
                    }
                    else if (cueError != "")
                    {
                        return "{value:-1,text:\"" + GlobalObject.escape(cueError).Replace("\\", "\\\\") + "\"}";
                    }
                }
                htB.Add("@HotelName", hotelname);
                htB.Add("@HotelID", hotelid);

                DataTable dtRegisterCount = new DataTable();
                ReturnCode rc = bll.ZzsRegister(htB, out dtRegisterCount);
                // This runs before the result is checked, so a new registration triggers
                // SetService even when ZzsRegister fails.
                if (MemberRegisterID < 1) SelraTra.Common.Util.SetService(1, PublicFuction.CNullToInt(WEBUserID));
                //*****************************添加用户失败信息处理 自动生成二维码

                if (rc.Code >= 0)
                {
                    // QR codes are generated only for a new registration whose procedure returned
                    // rows. They are written under the QRCodeSaveDir given by the caller.
                    if (dtRegisterCount.Rows.Count > 0 && MemberRegisterID < 1)
                    {
                        GenerateCode(dtRegisterCount, QRCodeSaveDir);
                    }
                    return "{value:0,text:\"" + GlobalObject.escape("完成报名").Replace("\\", "\\\\") + "\"}";
                }
                else
                {
                    // The failure mapping matches TrainingClassRegisterEdit. For -1001,
                    // StudentCount 30, RegisterCount 30 and OldAmount 0 give num 0, which produces
                    // the "batch full" message.
                    string msg = "存储过程执行异常";
                    if (rc.Code == -9010)
                    {
                        msg = "操作失败。原因：" + dtRegisterCount.Rows[0]["ErrMsg"] + "已经报名，不能重复报名！";
                    }
                    if (rc.Code == -1000)
                    {
                        int num = PublicFuction.CNullToInt(dtRegisterCount.Rows[0]["HotelCount"]) - PublicFuction.CNullToInt(dtRegisterCount.Rows[0]["RegisterCount"]) + PublicFuction.CNullToInt(dtRegisterCount.Rows[0]["OldAmount"]);//辖区可报名数

                        //可报人数=批次的总预定数-批次的已报名数
                        //住宿人数>可报人数 ，则不可以报名
                        if (num > 0)
                            msg = "当前报名" + dtRegisterCount.Rows[0]["Amount"].ToString() + "人，住宿名额只有" + num + "个！请选择下一批！";
                        else
                            msg = "住宿名额已满！请选择下一批！";
                    }
                    if (rc.Code == -1001)
                    {
                        int num = PublicFuction.CNullToInt(dtRegisterCount.Rows[0]["StudentCount"]) - PublicFuction.CNullToInt(dtRegisterCount.Rows[0]["RegisterCount"]) + PublicFuction.CNullToInt(dtRegisterCount.Rows[0]["OldAmount"]);//辖区可报名数

                        if (num > 0)
                            msg = "当前报名" + dtRegisterCount.Rows[0]["Amount"].ToString() + "人，本批还可报名" + num + "人！请选择下一批！";
                        else
                            msg = "本批报名人数已满！请选择下一批！";
                    }
                    return "{value:" + rc.Code + ",text:\"" + GlobalObject.escape(msg).Replace("\\", "\\\\") + "\"}";
                }
            }
            catch (EvaluateException e)
            {
                return "{value:1,text:\"" + GlobalObject.escape(e.Message).Replace("\\", "\\\\") + "\"}";
            }

        }

        /// <summary>
        /// Keeps only the entries that parse as a long, after spaces and single quotes are trimmed,
        /// and re-renders each one from the parsed value. For example, "'12', 007,abc" becomes
        /// "12,7". Null or all-invalid input returns "0", so an "in (...)" filter still has one
        /// value.
        /// </summary>
        private string ToSafeIdList(string ids)
        {
            List<string> list = new List<string>();
            foreach (string id in (ids ?? "").Split(','))
            {
                long value;
                if (long.TryParse(id.Trim().Trim('\'', ' '), out value)) list.Add(value.ToString());
            }
            return list.Count > 0 ? string.Join(",", list.ToArray()) : "0";
        }

        /// <summary>
        /// 删除报名学员
        /// </summary>
        /// <param name="MemberRegisterID"></param>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string DelMemberRegister(long MemberRegisterID)
        {
            try
            {
                Meeting_MemberRegister obj = new Meeting_MemberRegister();
                // The ownership check runs first, and Del is called only when it passes. Otherwise
                // a -1 code with the "no permission" text is returned as value 1 carrying the
                // summary.
                ReturnCode rc = obj.IsMyTrainingClass(MemberRegisterID) ? obj.Del(MemberRegisterID) : new ReturnCode(-1, "无权操作该记录");
                if (rc.Code >= 0)
                {
                    return "{value:0,text:\"" + GlobalObject.escape("删除成功").Replace("\\", "\\\\") + "\"}";
                }
                else
                {
                    return "{value:1,text:\"" + GlobalObject.escape(rc.Summary).Replace("\\", "\\\\") + "\"}";
                }
            }
            catch (EvaluateException e)
            {
                return "{value:1,text:\"" + GlobalObject.escape(e.Message).Replace("\\", "\\\\") + "\"}";
            }
        }

        /// <summary>
        /// Looks up a member by RegisterID after passing the value through CStrToSqlStr. Exactly
        /// one match returns that row through GetJson. Zero or several matches return a placeholder
        /// with ID "0" that echoes the requested RegisterID, JavaScript-encoded. Both results are
        /// wrapped in parentheses so the caller can evaluate them as an object literal.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string GetMember(string RegisterID)
        {
            Member audit = new Member();
            DataTable dtMake = audit.Query(" And A.RegisterID='" + PublicFuction.CStrToSqlStr(RegisterID) + "'");
            if (dtMake.Rows.Count == 1)
            {
                return GetJson(dtMake.Rows[0]);
            }
            else
            {

                return "({ID:\"0\",RegisterID:\"" + HttpUtility.JavaScriptStringEncode(RegisterID) + "\"})";
            }
        }

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string ValidateCardID(long trainingClassID, string CardIDs)
        {
            // Passes the class ID as BigInt and the card list as VarChar(800) to
            // Register_Meeting_Validate. The procedure's return code is ignored, and whatever rows
            // it fills are converted to JSON.
            ParameterList ps = new ParameterList();
            ps.addParameter("@TrainingClassID", System.Data.SqlDbType.BigInt, 8, trainingClassID);
            ps.addParameter("@CardIDs", System.Data.SqlDbType.VarChar, 800, CardIDs);

            System.Data.DataTable dt = new System.Data.DataTable();
            ReturnCode returnCode = DataSource.RunProc("Register_Meeting_Validate", ps, dt);
            return PublicFunction.Data2Json(dt);

        }

        /// <summary>
        /// Builds an object literal with unquoted column names. Each value is passed through
        /// ToHtml, has its double quotes backslash-escaped, and is then unescaped, with all values
        /// kept in column order.
        /// </summary>
        private string GetJson(DataRow dr)
        {
            StringBuilder stbRow = new StringBuilder();
            for (int i = 0; i < dr.Table.Columns.Count; i++)
            {
                stbRow.Append(dr.Table.Columns[i].ColumnName + ":\"" +
                    GlobalObject.unescape(COSystemLib.Base.PublicFunction.ToHtml(dr[i].ToString()).Replace("\"", "\\\""))
                    + "\",");
            }
            stbRow.Remove(stbRow.Length - 1, 1);
            return "({" + stbRow + "})";
        }

        /// <summary>
        /// Reads the gender digit from a card ID: index 14 for 15 characters, index 16 for 18, and
        /// a fixed "1" for any other length. An odd digit gives 男 and an even one gives 女, so a
        /// digit of 4 gives 女 and any other length gives 男. A non-digit at that position makes
        /// Convert.ToInt32 throw FormatException.
        /// </summary>
        private string GetSex(string CardID)
        {
            string Result;
            if (CardID.Length == 15)
            {
                Result = CardID.Substring(14, 1);
            }
            else if (CardID.Length == 18)
                Result = CardID.Substring(16, 1);
            else
                Result = "1";
            return (System.Convert.ToInt32(Result) % 2) == 0 ? "女" : "男";
        }

        /// <summary>
        /// 根据身份证获得生日
        /// </summary>
        /// <param name="CardID"></param>
        private string GetBirthDay(string CardID)
        {
            // For 15 characters, "19" is prefixed to the six characters from index 6. For 18
            // characters, the eight characters from index 6 are taken. Any other length returns
            // the fixed fallback "19000101", and a null CardID throws.
            string Result;
            if (CardID.Length == 15)
            {
                Result = "19" + CardID.Substring(6, 6);
            }
            else if (CardID.Length == 18)
                Result = CardID.Substring(6, 8);
            else
                Result = "19000101";
            return Result;
        }

        /// <summary>
        /// Gets the string's bytes in the system default encoding, converts them as if they were
        /// UTF-8 into the default encoding, and reads them back with the default encoding. Any
        /// exception is swallowed and the input is returned unchanged. It is applied to the error
        /// messages that UploadFile writes.
        /// </summary>
        private string GetUTF8FileName(string fileName)
        {
            try
            {
                byte[] temp = System.Text.Encoding.Convert(System.Text.Encoding.UTF8, System.Text.Encoding.Default, System.Text.Encoding.Default.GetBytes(fileName));
                Stream ms = new MemoryStream(temp);
                StreamReader sr = new StreamReader(ms, System.Text.Encoding.Default);
                fileName = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
            }
            catch (Exception)
            {
            }
            return fileName;
        }

        /// <summary>
        /// Writes a JSON-like status for the posted fileMeetingInfo file straight into the
        /// response. The extension comes from the form field fileName1, not from the file itself,
        /// and counts only when a file is present. Only an empty extension, "doc" or "docx" is
        /// accepted, and the size limit is 20 × 1024 × 1024 = 20971520 bytes.
        /// </summary>
        private void UploadFile()
        {
            HttpPostedFile file = Request.Files["fileMeetingInfo"];//获得上传对象
            string extensionFile = Request.Form["fileName1"];
            string extension1 = file != null ? extensionFile : "";
            bool isOk = true;
            Response.Clear();
            if (extension1 != "" && extension1 != "doc" && extension1 != "docx")
            {
                Response.Write(GetUTF8FileName("{code:-1,message:'附件格式不正确！'}"));
                isOk = false;
            }
            else
            {
                int fileMaxSize = 20 * 1024 * 1024;//上限为20Ｍ
                if (file != null && file.ContentLength > fileMaxSize)
                {
                    Response.Write(GetUTF8FileName("{code:-1,message:'上传文件不允许超过10Ｍ！'}"));
                    isOk = false;
                }
            }
            try
            {
                if (isOk)
                {
                    // The stored name is built from the current time plus "_1." and the extension,
                    // and the file is saved under the application's upload folder. With no file,
                    // success is still written, with an empty fileMeetingInfo.
                    string oldfileName = DateTime.Now.ToString("yyyyMMddHHmmssss");
                    string fileMeetingInfo = "";
                    if (extension1 != "")
                    {
                        fileMeetingInfo = oldfileName + "_1." + extension1;
                        file.SaveAs(System.Web.HttpContext.Current.Request.PhysicalApplicationPath + "/SelraTra/upload/" + fileMeetingInfo);
                    }


                    Response.Write("{code:1,message:'success',fileMeetingInfo:'" + fileMeetingInfo + "' }");
                }
            }
            catch (Exception)
            {
                Response.Write(GetUTF8FileName("{code:-1,message:'附件上传失败！'}"));
            }
            finally
            {
                // The response is ended in every path, including after a validation failure, so
                // nothing else is written after this method.
                Response.End();
            }
        }

        #region 获取新表单
        /// <summary>
        /// Writes the markup returned by GetNewRegisterView for the request's "ID" value, then ends
        /// the response.
        /// </summary>
        public void getGetNewRegisterView()
        {
            Response.Write(GetNewRegisterView(Request["ID"]));
            Response.End();
        }

        #endregion
    }
}
