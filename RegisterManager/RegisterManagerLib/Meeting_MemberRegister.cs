/*
 * Handles sign-ups for meetings, trainings and events. A registration row
 * (Register_Meeting_MemberRegister) owns class rows, one person row per person per class,
 * hotel-night rows and invoices. TorvevioRegister is the central save: it checks class and hotel
 * capacity and repeat sign-ups, computes the amount due, writes the registration, then deletes and
 * re-inserts its class, person and hotel rows. ZzsRegister and Register both go through it, and
 * Register first normalises keys and then records a hotel intention. Most queries treat status 2
 * (cancelled) and 5 (deleted) as inactive. Many readers append caller text after "1=1" or a fixed
 * filter, so it must start with " And" and use the aliases in each summary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManagerLib
{
    /// <summary>
    /// 会议、培训、活动报名（Register_Meeting_MemberRegister），报名的批次（Register_Meeting_MemberRegisterTrainingClass）、
    /// 人员（Register_Meeting_TrainingClassStudent）、住宿（Register_Meeting_HotelList）与发票（Register_Invoice）。
    /// 报名状态：1 已报名，2 已取消，3 已确认，4 退回修改，5 已删除。
    /// </summary>
    public class Meeting_MemberRegister
    {
        /// <summary>
        /// Outside a web request, or without a session, this is null, and IsMyTrainingClass then
        /// answers false.
        /// </summary>
        private static string CurrentMemberID
        {
            get
            {
                HttpContext ctx = HttpContext.Current;
                return ctx == null || ctx.Session == null ? null : PublicFuction.CNullToStr(ctx.Session["WEBUserID"]);
            }
        }

        /// <summary>
        /// Keeps only entries that convert to a positive number. For example, "3,-1,12" becomes
        /// "3,12". The result can go straight into an IN(...) list, and an empty result tells
        /// callers there are no valid IDs, so they return early.
        /// </summary>
        private static string IdList(string ids)
        {
            return string.Join(",", (ids ?? string.Empty).Split(',').Select(x => PublicFuction.CNullToInt64(x)).Where(x => x > 0).Select(x => x.ToString()).ToArray());
        }

        /// <summary>报名的批次（带报名的应缴与各项费用），条件以别名 A 引用 Register_Meeting_MemberRegisterTrainingClass</summary>
        public DataTable QueryTrainingClass(string where)
        {
            DataTable dt = new DataTable();
            // Left joins keep class rows whose class definition or parent registration is missing.
            // The where text goes after "1=1" and must use the A, B and M aliases.
            DataSource.Query(@"Select A.*,B.ResourceID,B.TrainingClassName,B.TrainingClassType,B.Remark As TrainingClassRemark,B.StudyDate,B.StudyDateEnd,B.TrainingBeginDate,B.TrainingEndDate,
 B.StudyPlace,B.Price,B.DiscountPrice,B.LunchPrice,B.HotelMealsPrice,B.HotelPrice,B.TrainingEndDateContent,M.fileAttach,M.RegisterID,
 M.ShouldBalance,M.RegisterFee,M.HotelFee,M.LunchFee,M.HotelMealsFee
From Register_Meeting_MemberRegisterTrainingClass A Left Join Register_Meeting_TrainingClass B On A.TrainingClassID=B.ID
Left Join Register_Meeting_MemberRegister M On A.MemberRegisterID=M.ID Where 1=1 " + where + " Order By A.ID", dt);
            return dt;
        }

        /// <summary>报名的发票，kind 为发票类别（0 会议/活动）</summary>
        public DataTable QueryInvoiceByRegID(long registerId, int kind)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@RegisterID", registerId);
            pl.addParameter("@Kind", kind);
            DataTable dt = new DataTable();
            // A NULL Kind counts as 0, so meeting invoices saved without a kind are found with
            // kind 0.
            DataSource.Query("Select * From Register_Invoice Where RegisterID=@RegisterID And IsNull(Kind,0)=@Kind Order By ID", pl, dt);
            return dt;
        }

        /// <summary>一条报名，带报名会员名称（MemberName）、所报信息的设置（住宿、用餐、发票等开关、温馨提示、可选代理商与是否加税点）与所报批次（TrainingClassID）</summary>
        public DataTable GetMemberRigister(long memberRegisterId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", memberRegisterId);
            DataTable dt = new DataTable();
            // When a registration covers several classes, TrainingClassID is the smallest of their
            // IDs. IsAddTax is the largest value among the resource's print maps, or 0 when there
            // is none.
            DataSource.Query(@"Select A.*,(Select Min(C.TrainingClassID) From Register_Meeting_MemberRegisterTrainingClass C Where C.MemberRegisterID=A.ID) As TrainingClassID,(Select M.MemberName From Register_Member M Where M.ID=A.MemberID) As MemberName,W.Title,W.Content,W.KindID,W.WarmTips,W.IsShowFileAttach,W.IsShowHotel,W.HotelDateModify,W.IsHotelFeeUnion,W.IsShowMeals,W.RegPeopleNum,
 W.IsShowInvoice,W.IsShowVisit,W.IsMeetSite,W.IsInvoice,W.IsWMeal,W.agencyIds,W.agencyNames,
 (Select IsNull(Max(P.IsAddTax),0) From Register_ReportPrintMap P Where P.ResourceId=W.ResourceID) As IsAddTax
From Register_Meeting_MemberRegister A Left Join WEB_Resource W On A.ResourceID=W.ID Where A.ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>该会员在这些批次中另有几条有效报名（不计 memberRegisterId 本身与已取消、已删除的）</summary>
        public int GetHasRegister(string trainingClassIds, string memberRegisterId, string memberId)
        {
            // With no valid class IDs the method returns 0 without querying.
            string ids = IdList(trainingClassIds);
            if (ids.Length == 0) return 0;
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberId));
            pl.addParameter("@MemberRegisterID", PublicFuction.CNullToInt64(memberRegisterId));
            DataTable dt = new DataTable();
            // The registration being edited is excluded, so re-saving it does not count against
            // itself. The count is class rows, so one registration in two of the listed classes
            // counts 2.
            DataSource.Query(@"Select Count(*) From Register_Meeting_MemberRegisterTrainingClass C Inner Join Register_Meeting_MemberRegister M On C.MemberRegisterID=M.ID
Where M.MemberID=@MemberID And M.ID<>@MemberRegisterID And M.Status Not In(2,5) And C.TrainingClassID In(" + ids + ")", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
        }

        /// <summary>批次的住宿酒店与日期（Register_Resource_MeetDatePlaces），条件直接引用列</summary>
        public DataTable GetMeetDatePlaces(string where)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_Resource_MeetDatePlaces Where 1=1 " + where + " Order By HotelDate", dt);
            return dt;
        }

        /// <summary>
        /// 酒店每日的房间数（StandRoomSum 标间、SingRoomSum 单间）与已订数（StandRoom 住标间人数、SingRoom 单间数）；
        /// where 以别名 a 引用 Register_Resource_MeetDatePlaces，registerWhere 以别名 b 引用已订记录（用于不计本报名）
        /// </summary>
        public DataTable GetHotelList(string where, string registerWhere)
        {
            DataTable dt = new DataTable();
            // registerWhere goes into the ON clause of the left join. It narrows which bookings
            // are summed, e.g. to exclude this registration, without dropping days that have no
            // bookings. It must start with " And" and use alias b. Totals use Max because each
            // group is one hotel-day. Only Type 0 bookings of active registrations are summed.
            // Example: a day with StandRoomSum 10 and active bookings of 2 and 3 standard gives
            // StandRoom 5.
            DataSource.Query(@"Select a.HotelID,a.HotelName,a.HotelDate,Max(a.StandRoomSum) As StandRoomSum,Max(a.SingRoomSum) As SingRoomSum,
 IsNull(Sum(b.StandRoom),0) As StandRoom,IsNull(Sum(b.SingRoom),0) As SingRoom
From Register_Resource_MeetDatePlaces a Left Join Register_Meeting_HotelList b On a.TrainingClassID=b.TrainingClassID And a.HotelID=b.HotelID And a.HotelDate=b.HotelDate " + registerWhere + @"
 And IsNull(b.Type,0)=0 And b.MemberRegisterID In(Select ID From Register_Meeting_MemberRegister Where Status Not In(2,5))
Where 1=1 " + where + " Group By a.HotelID,a.HotelName,a.HotelDate Order By a.HotelDate", dt);
            return dt;
        }

        /// <summary>
        /// Builds a one-row table from the given values, so failure details reach the caller
        /// through the out table. Each column takes the type of its value; a null value gets a
        /// string column holding DBNull. rc is set with the given code and summary.
        /// </summary>
        private static DataTable Fail(int code, Dictionary<string, object> values, out ReturnCode rc, string summary)
        {
            DataTable dt = new DataTable();
            foreach (string k in values.Keys) dt.Columns.Add(k, values[k] == null ? typeof(string) : values[k].GetType());
            DataRow dr = dt.NewRow();
            foreach (string k in values.Keys) dr[k] = values[k] ?? (object)DBNull.Value;
            dt.Rows.Add(dr);
            rc = new ReturnCode(code, summary);
            return dt;
        }

        /// <summary>
        /// A missing key yields null instead of an entry lookup on the table.
        /// </summary>
        private static object HtValue(Hashtable ht, string key)
        {
            return ht.ContainsKey(key) ? ht[key] : null;
        }

        /// <summary>
        /// 保存活动报名（新增或修改 @MemberRegisterID）：批次 @TrainingClassID、人员 @StudentID（逗号分隔），住宿 @IsHotel/@HotelID/@DateList（"日期,标间人数,单间数#..."），
        /// 费用、发票与联系人。返回码：小于 0 为失败（-9010 人员已报名，ErrMsg 为姓名；-1001 人数已满；-1000 住宿名额已满，带 StudentCount/HotelCount、RegisterCount、OldAmount、Amount）。
        /// 成功时 dt 一行：registerid（报名 ID）、RegisterID（报名号）、MemberName、Content（活动标题）、RegisterDate、QRCodeImageName。
        /// </summary>
        public ReturnCode TorvevioRegister(Hashtable ht, out DataTable dt)
        {
            ReturnCode rc;
            // A registration ID of 0 or less means a new registration; a positive one means
            // editing.
            long regId = PublicFuction.CNullToInt64(HtValue(ht, "@MemberRegisterID"));
            long memberId = PublicFuction.CNullToInt64(HtValue(ht, "@MemberID"));
            string classIds = IdList(PublicFuction.CNullToStr(HtValue(ht, "@TrainingClassID")));
            // People are taken as distinct positive IDs, so a person listed twice counts once in
            // every capacity and price figure.
            List<long> students = PublicFuction.CNullToStr(HtValue(ht, "@StudentID")).Split(',').Select(x => PublicFuction.CNullToInt64(x)).Where(x => x > 0).Distinct().ToList();
            // Only the exact text "1" asks for a hotel.
            bool isHotel = PublicFuction.CNullToStr(HtValue(ht, "@IsHotel")) == "1";
            if (classIds.Length == 0 || students.Count == 0)
            {
                dt = Fail(-1, new Dictionary<string, object> { { "ErrMsg", "请选择报名内容并填写报名人员" } }, out rc, "请选择报名内容并填写报名人员");
                return rc;
            }
            DataTable classes = new DataTable();
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberRegisterID", regId);
            // One row per chosen class, with counts used for the capacity checks. RegisterCount is
            // people in active registrations of the class, including this one's stored people.
            // HotelRegisterCount is the same restricted to registrations with IsHotel 1. OldAmount
            // is the people this registration already has in the class, 0 for a new one.
            // OldIsHotel is its stored hotel flag.
            rc = DataSource.Query(@"Select A.*,
 (Select Count(T.ID) From Register_Meeting_MemberRegisterTrainingClass C Inner Join Register_Meeting_MemberRegister M On C.MemberRegisterID=M.ID Inner Join Register_Meeting_TrainingClassStudent T On T.MemberRegisterTrainingClassID=C.ID
   Where C.TrainingClassID=A.ID And M.Status Not In(2,5)) As RegisterCount,
 (Select Count(T.ID) From Register_Meeting_MemberRegisterTrainingClass C Inner Join Register_Meeting_MemberRegister M On C.MemberRegisterID=M.ID Inner Join Register_Meeting_TrainingClassStudent T On T.MemberRegisterTrainingClassID=C.ID
   Where C.TrainingClassID=A.ID And M.Status Not In(2,5) And IsNull(M.IsHotel,0)=1) As HotelRegisterCount,
 (Select Count(T.ID) From Register_Meeting_MemberRegisterTrainingClass C Inner Join Register_Meeting_TrainingClassStudent T On T.MemberRegisterTrainingClassID=C.ID
   Where C.TrainingClassID=A.ID And C.MemberRegisterID=@MemberRegisterID) As OldAmount,
 (Select IsNull(Max(IsHotel),0) From Register_Meeting_MemberRegister Where ID=@MemberRegisterID) As OldIsHotel
From Register_Meeting_TrainingClass A Where A.ID In(" + classIds + ")", pl, classes);
            if (rc.Code < 0) { dt = new DataTable(); return rc; }
            // None of the given class IDs exist, so nothing can be saved.
            if (classes.Rows.Count == 0)
            {
                dt = Fail(-1, new Dictionary<string, object> { { "ErrMsg", "报名内容不存在" } }, out rc, "报名内容不存在");
                return rc;
            }
            // 人数与住宿名额
            foreach (DataRow c in classes.Rows)
            {
                int studentCount = PublicFuction.CNullToInt(c["StudentCount"]);
                int registerCount = PublicFuction.CNullToInt(c["RegisterCount"]);
                int oldAmount = PublicFuction.CNullToInt(c["OldAmount"]);
                // This registration's stored people are subtracted so an edit does not count them
                // twice; StudentCount 0 means no limit. Example: StudentCount 50, RegisterCount
                // 48, OldAmount 2 and 3 people gives 48−2+3 = 49, which passes. With 5 people it
                // gives 51, and the method returns -1001 with the figures in dt.
                if (studentCount > 0 && registerCount - oldAmount + students.Count > studentCount)
                {
                    dt = Fail(-1001, new Dictionary<string, object> { { "StudentCount", studentCount }, { "RegisterCount", registerCount }, { "OldAmount", oldAmount }, { "Amount", students.Count } }, out rc, "报名人数已满");
                    return rc;
                }
                int hotelCount = PublicFuction.CNullToInt(c["HotelCount"]);
                int hotelRegister = PublicFuction.CNullToInt(c["HotelRegisterCount"]);
                // Stored people are subtracted from the hotel tally only if the stored
                // registration asked for a hotel, since only then were they counted in
                // HotelRegisterCount.
                int oldHotel = PublicFuction.CNullToInt(c["OldIsHotel"]) == 1 ? oldAmount : 0;
                // The hotel quota is checked only when this save asks for a hotel, and HotelCount
                // 0 means no limit. The arithmetic matches the class check above, and a failure
                // returns -1000.
                if (isHotel && hotelCount > 0 && hotelRegister - oldHotel + students.Count > hotelCount)
                {
                    dt = Fail(-1000, new Dictionary<string, object> { { "HotelCount", hotelCount }, { "RegisterCount", hotelRegister }, { "OldAmount", oldHotel }, { "Amount", students.Count } }, out rc, "住宿名额已满");
                    return rc;
                }
            }
            // 同一人员不能在同一批次重复报名
            DataTable dup = new DataTable();
            // Finds people already in another active registration for any chosen class. It reuses
            // pl, so @MemberRegisterID excludes the registration being edited. The person IDs are
            // all positive longs, which is why they are joined straight into IN(...).
            DataSource.Query(@"Select Distinct P.MemberName From Register_Meeting_TrainingClassStudent T Inner Join Register_Meeting_MemberRegisterTrainingClass C On T.MemberRegisterTrainingClassID=C.ID
Inner Join Register_Meeting_MemberRegister M On C.MemberRegisterID=M.ID Inner Join Register_Member P On T.MemberID=P.ID
Where C.TrainingClassID In(" + classIds + ") And M.ID<>@MemberRegisterID And M.Status Not In(2,5) And T.MemberID In(" + string.Join(",", students) + ")", pl, dup);
            if (dup.Rows.Count > 0)
            {
                // Every clashing name is joined with "、", and ErrMsg carries that list with code
                // -9010.
                string names = string.Join("、", dup.Rows.Cast<DataRow>().Select(r => PublicFuction.CNullToStr(r["MemberName"])).ToArray());
                dt = Fail(-9010, new Dictionary<string, object> { { "ErrMsg", names } }, out rc, names + "已经报名");
                return rc;
            }

            // The discount price applies when the session marks the user as a member (IsMember
            // "1") or grants HasDiscountPrice "1". Without a session the full price is used.
            bool discount = false;
            HttpContext ctx = HttpContext.Current;
            if (ctx != null && ctx.Session != null)
                discount = PublicFuction.CNullToStr(ctx.Session["IsMember"]).Trim() == "1" || PublicFuction.CNullToStr(ctx.Session["HasDiscountPrice"]) == "1";
            decimal should = 0;
            // The amount due is the per-class price times the number of people, summed over
            // classes. For example, classes priced 100 and 200 with three people give 900. Lunch
            // and hotel fees are not added here; they are stored as sent.
            foreach (DataRow c in classes.Rows)
                should += (discount ? PublicFuction.CNullToDec(c["DiscountPrice"]) : PublicFuction.CNullToDec(c["Price"])) * students.Count;

            // Each name is both a column of Register_Meeting_MemberRegister and a parameter name
            // with "@" in front. The list builds the insert columns, the insert values and the
            // update SET list, so spelling must match the table.
            string[] fields = { "BillAddress", "BillTele", "BillReciever", "InvoiceSendType", "BillMail", "PayMode", "BuyBook", "ReceiveBookWay", "ReceiveReceiptWay",
                "IsHotel", "IsMeal", "IsVisit", "InDate", "OutDate", "specialRequirements", "agencyId", "billHead", "billNeed", "billLinkMan", "billPhone", "fileAttach",
                "fileAttachName", "LunchFee", "HotelMealsFee", "BankFile", "InvoiceName", "InvoiceContent", "InvoiceInfo", "ContactName", "ContactPhone", "DateList", "Days",
                "HotelName", "HotelID", "BillCredit", "BillType", "BillTaxpayer" };
            ParameterList pr = new ParameterList();
            // Every field is bound from the input as text; a key that is absent yields null from
            // HtValue before conversion.
            foreach (string f in fields)
                pr.addParameter("@" + f, PublicFuction.CNullToStr(HtValue(ht, "@" + f)));
            pr.addParameter("@HotelID", PublicFuction.CNullToInt64(HtValue(ht, "@HotelID")));
            pr.addParameter("@Days", PublicFuction.CNullToInt(HtValue(ht, "@Days")));
            pr.addParameter("@ShouldBalance", should);
            pr.addParameter("@MemberID", memberId);
            // The registration's resource is taken from the first class row returned.
            pr.addParameter("@ResourceID", PublicFuction.CNullToInt64(classes.Rows[0]["ResourceID"]));
            string sets = string.Join(",", fields.Select(f => f + "=@" + f).ToArray());
            if (regId > 0)
            {
                pr.addParameter("@ID", regId);
                // The MemberID condition limits the update to the member's own registration.
                // ShouldBalance is recomputed on every save.
                rc = DataSource.Execute("Update Register_Meeting_MemberRegister Set " + sets + ",ShouldBalance=@ShouldBalance Where ID=@ID And MemberID=@MemberID", pr);
                if (rc.Code < 0) { dt = new DataTable(); return rc; }
            }
            else
            {
                // The registration number comes from the caller, and the QR image name is derived
                // from it, e.g. "R001" gives "R001.jpg". A new registration starts at status 1
                // with discount and paid balances 0.
                string code = PublicFuction.CNullToStr(HtValue(ht, "@RegisterID"));
                pr.addParameter("@RegisterID", code);
                pr.addParameter("@RegisterDate", SqlDbType.DateTime, 8, DateTime.Now);
                pr.addParameter("@QRCodeImageName", code + ".jpg");
                DataTable idt = new DataTable();
                rc = DataSource.Query("Insert Into Register_Meeting_MemberRegister(RegisterID,MemberID,ResourceID,RegisterDate,Status,ShouldBalance,DiscountBalance,ActuralBalance,QRCodeImageName," + string.Join(",", fields) +
                    ") Values(@RegisterID,@MemberID,@ResourceID,@RegisterDate,1,@ShouldBalance,0,0,@QRCodeImageName," + string.Join(",", fields.Select(f => "@" + f).ToArray()) + ") Select SCOPE_IDENTITY() As ID", pr, idt);
                // A failed insert returns the database code; an insert that returns no ID row is
                // reported as a generic failure with code -1.
                if (rc.Code < 0 || idt.Rows.Count == 0) { dt = new DataTable(); return rc.Code < 0 ? rc : new ReturnCode(-1, "保存报名失败"); }
                regId = PublicFuction.CNullToInt64(idt.Rows[0]["ID"]);
            }

            // 重写批次、人员与住宿
            ParameterList pd = new ParameterList();
            pd.addParameter("@MemberRegisterID", regId);
            // Child rows are rebuilt from scratch. Person rows go first, then class rows, then
            // hotel rows, so no person row is left pointing at a removed class row.
            DataSource.Execute("Delete From Register_Meeting_TrainingClassStudent Where MemberRegisterID=@MemberRegisterID", pd);
            DataSource.Execute("Delete From Register_Meeting_MemberRegisterTrainingClass Where MemberRegisterID=@MemberRegisterID", pd);
            DataSource.Execute("Delete From Register_Meeting_HotelList Where MemberRegisterID=@MemberRegisterID", pd);
            foreach (DataRow c in classes.Rows)
            {
                // The price follows the same discount rule as the amount due, so the class
                // balances add up to ShouldBalance.
                decimal price = discount ? PublicFuction.CNullToDec(c["DiscountPrice"]) : PublicFuction.CNullToDec(c["Price"]);
                ParameterList pc = new ParameterList();
                pc.addParameter("@MemberRegisterID", regId);
                pc.addParameter("@TrainingClassID", PublicFuction.CNullToInt64(c["ID"]));
                pc.addParameter("@Amount", students.Count);
                pc.addParameter("@Price", price);
                // Balance is price times the number of people, e.g. 200 × 3 = 600.
                pc.addParameter("@Balance", price * students.Count);
                DataTable cdt = new DataTable();
                DataSource.Query("Insert Into Register_Meeting_MemberRegisterTrainingClass(MemberRegisterID,TrainingClassID,Amount,Price,Balance) Values(@MemberRegisterID,@TrainingClassID,@Amount,@Price,@Balance) Select SCOPE_IDENTITY() As ID", pc, cdt);
                // If the class-row insert returns no ID, the person rows are written with class
                // row ID 0.
                long mrtcId = cdt.Rows.Count > 0 ? PublicFuction.CNullToInt64(cdt.Rows[0]["ID"]) : 0;
                // Every person gets one row per class, so 2 classes and 3 people give 6 person
                // rows.
                foreach (long s in students)
                {
                    ParameterList ps = new ParameterList();
                    ps.addParameter("@MemberRegisterTrainingClassID", mrtcId);
                    ps.addParameter("@MemberRegisterID", regId);
                    ps.addParameter("@MemberID", s);
                    DataSource.Execute("Insert Into Register_Meeting_TrainingClassStudent(MemberRegisterTrainingClassID,MemberRegisterID,MemberID,IsSign) Values(@MemberRegisterTrainingClassID,@MemberRegisterID,@MemberID,0)", ps);
                }
            }
            long hotelId = PublicFuction.CNullToInt64(HtValue(ht, "@HotelID"));
            // Single quotes are stripped from the night list before it is split.
            string dateList = PublicFuction.CNullToStr(HtValue(ht, "@DateList")).Replace("'", "");
            // Hotel nights are written only when a hotel is asked for, a hotel is chosen and the
            // night list is not empty.
            if (isHotel && hotelId > 0 && dateList.Length > 0)
            {
                DataTable hotel = GetMeetDatePlaces(" and TrainingClassID in (" + classIds + ") and HotelID=" + hotelId);
                // The nights are filed under the first chosen class that offers this hotel, or
                // under the first class when none does.
                long hotelClass = hotel.Rows.Count > 0 ? PublicFuction.CNullToInt64(hotel.Rows[0]["TrainingClassID"]) : PublicFuction.CNullToInt64(classes.Rows[0]["ID"]);
                // Entries are separated by "#" and hold "date,standard people,single rooms". An
                // entry with fewer than three parts or an empty date is skipped, which also covers
                // the empty piece left by a trailing "#".
                foreach (string day in dateList.Split('#'))
                {
                    string[] p = day.Split(',');
                    if (p.Length < 3 || p[0].Trim().Length == 0) continue;
                    ParameterList ph = new ParameterList();
                    ph.addParameter("@MemberRegisterID", regId);
                    ph.addParameter("@TrainingClassID", hotelClass);
                    ph.addParameter("@HotelID", hotelId);
                    ph.addParameter("@HotelDate", p[0].Trim());
                    ph.addParameter("@StandRoom", PublicFuction.CStrToInt(p[1]));
                    ph.addParameter("@SingRoom", PublicFuction.CStrToInt(p[2]));
                    DataSource.Execute("Insert Into Register_Meeting_HotelList(MemberRegisterID,TrainingClassID,HotelID,HotelDate,StandRoom,SingRoom) Values(@MemberRegisterID,@TrainingClassID,@HotelID,@HotelDate,@StandRoom,@SingRoom)", ph);
                }
            }

            DataTable reg = new DataTable();
            // Reads back the saved registration to build the result, joining the member name and
            // the activity title.
            DataSource.Query(@"Select A.ID As registerid,A.RegisterID,IsNull(P.MemberName,'') As MemberName,IsNull(W.Title,'') As Content,A.RegisterDate,A.QRCodeImageName
From Register_Meeting_MemberRegister A Left Join Register_Member P On A.MemberID=P.ID Left Join WEB_Resource W On A.ResourceID=W.ID Where A.ID=@MemberRegisterID", pd, reg);
            // registerid 为报名 ID，RegisterID 为报名号：两列只差大小写，按原名各取一列
            dt = new DataTable();
            dt.Columns.Add("registerid", typeof(long));
            dt.Columns.Add("RegisterID", typeof(string));
            dt.Columns.Add("MemberName", typeof(string));
            dt.Columns.Add("Content", typeof(string));
            dt.Columns.Add("RegisterDate", typeof(string));
            dt.Columns.Add("QRCodeImageName", typeof(string));
            // If the read-back finds nothing, dt keeps its columns but has no row, and the method
            // still reports success.
            if (reg.Rows.Count > 0)
            {
                DataRow r = reg.Rows[0];
                dt.Rows.Add(regId, PublicFuction.CNullToStr(r[1]), PublicFuction.CNullToStr(r[2]), PublicFuction.CNullToStr(r[3]),
                    PublicFuction.CNullToDate(r[4], "yyyy-MM-dd HH:mm:ss"), PublicFuction.CNullToStr(r[5]));
            }
            // Any early return above carries a failure code, so reaching here means the save went
            // through. Success carries an empty message.
            return new ReturnCode(ReturnCode.Success, string.Empty);
        }

        /// <summary>保存会议报名（新增或修改），参数与返回同 TorvevioRegister</summary>
        public ReturnCode ZzsRegister(Hashtable ht, out DataTable dt)
        {
            return TorvevioRegister(ht, out dt);
        }

        /// <summary>批次可选的住宿地点与日期（Register_Resource_MeetDatePlaces：StateID 1 启用，ViewState 1 显示），条件直接引用列</summary>
        public DataTable GetMeetDPlaces(string where)
        {
            DataTable dt = new DataTable();
            // The order follows OrderID, then hotel, then date.
            DataSource.Query("Select * From Register_Resource_MeetDatePlaces Where 1=1 " + where + " Order By OrderID,HotelID,HotelDate", dt);
            return dt;
        }

        /// <summary>报名订下的住宿（Register_Meeting_HotelList），条件直接引用列</summary>
        public DataTable GetMHotelList(string where)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_Meeting_HotelList Where 1=1 " + where + " Order By HotelDate", dt);
            return dt;
        }

        /// <summary>删除报名及其批次、人员、住宿与发票</summary>
        public ReturnCode Del(long memberRegisterId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", memberRegisterId);
            // One batch removes person, class and hotel rows, then the meeting invoices (Kind 0),
            // then the registration itself. Invoices of other kinds that share the RegisterID are
            // kept.
            ReturnCode rc = DataSource.Execute(@"Delete From Register_Meeting_TrainingClassStudent Where MemberRegisterID=@ID
Delete From Register_Meeting_MemberRegisterTrainingClass Where MemberRegisterID=@ID
Delete From Register_Meeting_HotelList Where MemberRegisterID=@ID
Delete From Register_Invoice Where RegisterID=@ID And IsNull(Kind,0)=0
Delete From Register_Meeting_MemberRegister Where ID=@ID", pl);
            return rc;
        }

        /// <summary>报名是否属于当前登录会员</summary>
        public bool IsMyTrainingClass(long memberRegisterId)
        {
            // Answers false when nobody is logged in or the ID is below 1, without querying.
            string member = CurrentMemberID;
            if (string.IsNullOrEmpty(member) || memberRegisterId < 1) return false;
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", memberRegisterId);
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(member));
            DataTable dt = new DataTable();
            DataSource.Query("Select ID From Register_Meeting_MemberRegister Where ID=@ID And MemberID=@MemberID", pl, dt);
            return dt.Rows.Count > 0;
        }

        /// <summary>会议发票（Kind 0）是否属于当前登录会员的报名</summary>
        public bool IsMyInvoice(long invoiceId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", invoiceId);
            DataTable dt = new DataTable();
            DataSource.Query("Select RegisterID From Register_Invoice Where ID=@ID And IsNull(Kind,0)=0", pl, dt);
            // The invoice must be a meeting invoice (Kind 0) and its RegisterID must be a
            // registration of the current member.
            return dt.Rows.Count > 0 && IsMyTrainingClass(PublicFuction.CNullToInt64(dt.Rows[0]["RegisterID"]));
        }

        /// <summary>报名的打印数据：表 0 所报批次，表 1 报名（RegisterID 报名号），表 2 人员（ID 人员的会员 ID，TrainingStuID，QRCodeImageName2 二维码图片名）</summary>
        public DataSet MemberRegisterPrint(long memberRegisterId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", memberRegisterId);
            DataSet ds = new DataSet();
            // The registration ID is a long, so it is concatenated into the where text as digits.
            DataTable t0 = QueryTrainingClass(" And A.MemberRegisterID=" + memberRegisterId);
            DataTable t1 = new DataTable();
            DataSource.Query("Select A.*,W.Title,W.KindID From Register_Meeting_MemberRegister A Left Join WEB_Resource W On A.ResourceID=W.ID Where A.ID=@ID", pl, t1);
            DataTable t2 = new DataTable();
            DataSource.Query(@"Select P.ID,T.ID As TrainingStuID,T.QRCodeImageName As QRCodeImageName2,P.MemberName,P.Mobile,P.WorkCompany,B.TrainingClassName
From Register_Meeting_TrainingClassStudent T Left Join Register_Member P On T.MemberID=P.ID
Left Join Register_Meeting_MemberRegisterTrainingClass C On T.MemberRegisterTrainingClassID=C.ID Left Join Register_Meeting_TrainingClass B On C.TrainingClassID=B.ID
Where T.MemberRegisterID=@ID Order By T.ID", pl, t2);
            // When the registration does not exist, the DataSet has no tables; GetPrintContent2
            // relies on that by checking for fewer than three.
            if (t1.Rows.Count == 0) return ds;
            ds.Tables.Add(t0);
            ds.Tables.Add(t1);
            ds.Tables.Add(t2);
            return ds;
        }

        /// <summary>报到通知的内容（HTML）：报名号、所报批次与每位人员的报到二维码（QCodeImg/图片名）</summary>
        public string GetPrintContent2(string memberRegisterId)
        {
            DataSet ds = MemberRegisterPrint(PublicFuction.CNullToInt64(memberRegisterId));
            if (ds.Tables.Count < 3) return string.Empty;
            // Table 1 has at least one row here, because MemberRegisterPrint adds tables only when
            // the registration row exists.
            DataRow reg = ds.Tables[1].Rows[0];
            StringBuilder sb = new StringBuilder();
            // Text from the database is HTML-encoded before it goes into the markup; the
            // registration time is a formatted date.
            sb.Append("<h2>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(reg["Title"])) + "</h2>");
            sb.Append("<p>报名号：" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(reg["RegisterID"])) + "　报名时间：" + PublicFuction.CNullToDate(reg["RegisterDate"], "yyyy-MM-dd HH:mm") + "</p>");
            sb.Append("<table class=\"gridlist\"><tr><th>报名内容</th><th>时间</th><th>地点</th></tr>");
            foreach (DataRow c in ds.Tables[0].Rows)
                sb.Append("<tr><td>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(c["TrainingClassName"])) + "</td><td>" + PublicFuction.CNullToStr(c["StudyDate"]) + "-" + PublicFuction.CNullToStr(c["StudyDateEnd"]) + "</td><td>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(c["StudyPlace"])) + "</td></tr>");
            sb.Append("</table><table class=\"gridlist\"><tr><th>姓名</th><th>手机</th><th>报到二维码</th></tr>");
            // 打印页生成图片后才取内容，这里重新读出图片名
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(memberRegisterId));
            DataTable st = new DataTable();
            // Person rows are read again here, ordered by their own ID, to pick up the image
            // names.
            DataSource.Query("Select T.ID,T.QRCodeImageName,P.MemberName,P.Mobile From Register_Meeting_TrainingClassStudent T Left Join Register_Member P On T.MemberID=P.ID Where T.MemberRegisterID=@ID Order By T.ID", pl, st);
            foreach (DataRow s in st.Rows)
            {
                string img = PublicFuction.CNullToStr(s["QRCodeImageName"]);
                // The image path is relative, "QCodeImg/" plus the attribute-encoded name. A
                // person without an image gets an empty cell.
                sb.Append("<tr><td>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(s["MemberName"])) + "</td><td>" + HttpUtility.HtmlEncode(PublicFuction.CNullToStr(s["Mobile"])) + "</td><td>" +
                    (img.Length > 0 ? "<img src=\"QCodeImg/" + HttpUtility.HtmlAttributeEncode(img) + "\" />" : string.Empty) + "</td></tr>");
            }
            sb.Append("</table>");
            return sb.ToString();
        }

        /// <summary>
        /// 会员的活动报名列表，条件以别名 A 引用报名、W 引用 WEB_Resource。
        /// 带 Content（活动标题）、StatusName（System_ParamValue 类型 10601505）、stuNum 人数、stuSignNum 已签到人数
        /// </summary>
        public DataTable QueryActivity(string where)
        {
            DataTable dt = new DataTable();
            // Deleted registrations (status 5) are left out. The status name is left-joined, so an
            // unmapped status gives a NULL StatusName. The where text follows the fixed filter and
            // must begin with " And".
            DataSource.Query(@"Select A.*,W.Title As Content,W.KindID,S.ParamValueName As StatusName,
 (Select Count(*) From Register_Meeting_TrainingClassStudent T Where T.MemberRegisterID=A.ID) As stuNum,
 (Select Count(*) From Register_Meeting_TrainingClassStudent T Where T.MemberRegisterID=A.ID And IsNull(T.IsSign,0)=1) As stuSignNum
From Register_Meeting_MemberRegister A Left Join WEB_Resource W On A.ResourceID=W.ID
Left Join System_ParamValue S On S.ParamTypeID=10601505 And S.ParamValueID=A.Status
Where A.Status<>5 " + where + " Order By A.RegisterDate Desc", dt);
            return dt;
        }

        /// <summary>
        /// 会员的会议报名列表（WEB_Resource 类别 10600103），条件以别名 A 引用报名。
        /// 带 Content（会议标题）、StatusName（System_ParamValue 类型 10601505）、stuNum 人数、stuSignNum 已签到人数、
        /// isOut（会议各批次均已结束为 1，否则 0）、url（报名所附的缴费凭证 BankFile）、TrainingClassID（所报批次）
        /// </summary>
        public DataTable Query(string where)
        {
            DataTable dt = new DataTable();
            // isOut compares now with the latest end date over all classes of the meeting, using
            // the start date where the end is NULL. If the meeting has no classes, Max is NULL,
            // the comparison fails and isOut is 0. Only resources of the given kind are listed.
            DataSource.Query(@"Select A.*,W.Title As Content,W.KindID,S.ParamValueName As StatusName,(Select Min(C.TrainingClassID) From Register_Meeting_MemberRegisterTrainingClass C Where C.MemberRegisterID=A.ID) As TrainingClassID,
 (Select Count(*) From Register_Meeting_TrainingClassStudent T Where T.MemberRegisterID=A.ID) As stuNum,
 (Select Count(*) From Register_Meeting_TrainingClassStudent T Where T.MemberRegisterID=A.ID And IsNull(T.IsSign,0)=1) As stuSignNum,
 Case When (Select Max(IsNull(C.StudyDateEnd,C.StudyDate)) From Register_Meeting_TrainingClass C Where C.ResourceID=A.ResourceID) < GETDATE() Then 1 Else 0 End As isOut,A.BankFile As url
From Register_Meeting_MemberRegister A Left Join WEB_Resource W On A.ResourceID=W.ID
Left Join System_ParamValue S On S.ParamTypeID=10601505 And S.ParamValueID=A.Status
Where A.Status<>5 And W.KindID='10600103' " + where + " Order By A.RegisterDate Desc", dt);
            return dt;
        }

        /// <summary>培训报名所报培训是否显示发票（WEB_Resource.IsShowInvoice），按培训报名（Register_MemberRegister）ID</summary>
        public string GetInvoiceShowState(string memberRegisterId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(memberRegisterId));
            DataTable dt = new DataTable();
            // This reads the training registration table Register_MemberRegister, not the meeting
            // table. It returns an empty string when the registration or its resource is missing.
            DataSource.Query("Select W.IsShowInvoice From Register_MemberRegister A Inner Join WEB_Resource W On A.ResourceID=W.ID Where A.ID=@ID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : string.Empty;
        }

        /// <summary>培训是否显示发票（WEB_Resource.IsShowInvoice），按培训（WEB_Resource）ID</summary>
        public string GetInvoiceShowState2(string resourceId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(resourceId));
            DataTable dt = new DataTable();
            DataSource.Query("Select IsShowInvoice From WEB_Resource Where ID=@ID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : string.Empty;
        }

        /// <summary>培训是否要上传身份证复印件（WEB_Resource.IsShowIDCard）：按培训 ID，培训 ID 无效时按培训报名 ID 取其培训</summary>
        public string GetIdShowState(string resourceId, string memberRegisterId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ResourceID", PublicFuction.CNullToInt64(resourceId));
            pl.addParameter("@RegID", PublicFuction.CNullToInt64(memberRegisterId));
            DataTable dt = new DataTable();
            // A positive resource ID is used as given. Otherwise the resource is looked up from
            // the training registration, and an empty string comes back if neither finds a row.
            DataSource.Query(@"Select IsShowIDCard From WEB_Resource Where ID=Case When @ResourceID>0 Then @ResourceID Else (Select ResourceID From Register_MemberRegister Where ID=@RegID) End", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : string.Empty;
        }

        /// <summary>
        /// 报名人员数：a 人员（Register_Meeting_TrainingClassStudent）、b 人员资料（Register_Member）、d 批次（Register_Meeting_TrainingClass），
        /// 只计有效（未取消、未删除）的报名
        /// </summary>
        public int PhoneSignSum(string where)
        {
            DataTable dt = new DataTable();
            // Inner joins mean a person row whose member, class row, class or registration is
            // missing is not counted.
            DataSource.Query(@"Select Count(*) From Register_Meeting_TrainingClassStudent a Inner Join Register_Member b On a.MemberID=b.ID
Inner Join Register_Meeting_MemberRegisterTrainingClass c On a.MemberRegisterTrainingClassID=c.ID Inner Join Register_Meeting_TrainingClass d On c.TrainingClassID=d.ID
Inner Join Register_Meeting_MemberRegister m On c.MemberRegisterID=m.ID Where m.Status Not In(2,5) " + where, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
        }

        /// <summary>现场签到（Register_Meeting_PhoneSign）：按姓名与手机签到批次 classId 的报名人员；返回码 1 签到成功，小于 0 为未报名或已签到</summary>
        public ReturnCode PhoneSign(string memberName, string mobile, long classId)
        {
            ParameterList pl = new ParameterList();
            // The class ID is passed as text under the procedure's @resourceId parameter.
            pl.addParameter("@resourceId", classId.ToString());
            pl.addParameter("@MemberName", memberName);
            pl.addParameter("@Mobile", mobile);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.RunProc("Register_Meeting_PhoneSign", pl, dt);
            // When the procedure fails and returns no rows, its own code comes back unchanged.
            if (rc.Code < 0 && dt.Rows.Count == 0) return rc;
            // The first cell holds "code§message". For example, "1§ok" gives code 1 and message
            // "ok". With no rows the fallback gives code -1 and the sign-in failure text.
            string[] r = (dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : "-1§签到失败§").Split('§');
            return new ReturnCode(PublicFuction.CNullToInt(r[0]), r.Length > 1 ? r[1] : string.Empty);
        }

        /// <summary>把微信号绑定到人员资料（Register_Member），条件直接引用列</summary>
        public ReturnCode ChangeMember(string weChatId, string where)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@WeChatID", weChatId);
            // The where text follows "1=1", so with an empty where the update applies to every row
            // of Register_Member.
            return DataSource.Execute("Update Register_Member Set WeChatID=@WeChatID Where 1=1 " + where, pl);
        }

        /// <summary>人员资料（Register_Member），条件直接引用列</summary>
        public DataTable GetMemberInfo(string where)
        {
            DataTable dt = new DataTable();
            // The newest members come first.
            DataSource.Query("Select * From Register_Member Where 1=1 " + where + " Order By ID Desc", dt);
            return dt;
        }

        /// <summary>
        /// 人员在批次中的有效报名（带报名 ID、各项费用、入住离开日期与是否用餐）：k 为人员（Register_Meeting_TrainingClassStudent），f 为批次（Register_Meeting_TrainingClass）。
        /// 带 RegisterID 报名号、MemberName、Mobile、EntName、MeetSite、QRCodeImageName（人员的报到二维码）、TrainingStuID
        /// </summary>
        public DataTable WeChatQuery(string studentWhere, string classWhere)
        {
            DataTable dt = new DataTable();
            // studentWhere and classWhere are appended one after the other, and each must begin
            // with " And". They can use aliases k, c, f, m, p and w. Only active registrations are
            // returned, newest person row first.
            DataSource.Query(@"Select m.ID As MemberRegisterID,m.ID,m.RegisterID,m.RegisterDate,m.Status,m.RegisterFee,m.HotelFee,m.HotelMealsFee,m.LunchFee,m.ShouldBalance,m.ActuralBalance,m.InDate,m.OutDate,m.IsMeal,f.TrainingClassName,w.Title,p.MemberName,p.Mobile,p.EntName,p.MeetSite,
 k.QRCodeImageName,k.ID As TrainingStuID,k.IsSign
From Register_Meeting_TrainingClassStudent k Inner Join Register_Meeting_MemberRegisterTrainingClass c On k.MemberRegisterTrainingClassID=c.ID
Inner Join Register_Meeting_TrainingClass f On c.TrainingClassID=f.ID Inner Join Register_Meeting_MemberRegister m On c.MemberRegisterID=m.ID
Left Join Register_Member p On k.MemberID=p.ID Left Join WEB_Resource w On f.ResourceID=w.ID
Where m.Status Not In(2,5) " + studentWhere + classWhere + " Order By k.ID Desc", dt);
            return dt;
        }

        /// <summary>微信号对应人员最近一条有效报名的报名号（RegisterID）与人员 ID（TrainingStuID），条件直接引用 Register_Member 的列</summary>
        public DataTable GetQrMemInfo(string where)
        {
            DataTable dt = new DataTable();
            // Top 1 with person rows in descending ID order picks the most recent active sign-up
            // of any member matched by the where text.
            DataSource.Query(@"Select Top 1 m.RegisterID,k.ID As TrainingStuID From Register_Meeting_TrainingClassStudent k
Inner Join Register_Meeting_MemberRegister m On k.MemberRegisterID=m.ID
Where m.Status Not In(2,5) And k.MemberID In(Select ID From Register_Member Where 1=1 " + where + ") Order By k.ID Desc", dt);
            return dt;
        }

        /// <summary>
        /// 微信报名：ht 带 WeChatID、TrainingClassID、RegisterID（报名号）、MemberName、Mobile、EntName、SiteType，可带 Province、City。
        /// 先保存人员（Register_Meeting_PhoneRegistPer），再报名（Register_Meeting_PhoneRegist）；dt 为报名一行（见存储过程）
        /// </summary>
        public ReturnCode mRegister(Hashtable ht, out DataTable dt)
        {
            // dt is set first so every early return hands back an empty table.
            dt = new DataTable();
            ParameterList pp = new ParameterList();
            pp.addParameter("@WeChatID", PublicFuction.CNullToStr(HtValue(ht, "WeChatID")));
            pp.addParameter("@MemberName", PublicFuction.CNullToStr(HtValue(ht, "MemberName")));
            pp.addParameter("@Mobile", PublicFuction.CNullToStr(HtValue(ht, "Mobile")));
            pp.addParameter("@EntName", PublicFuction.CNullToStr(HtValue(ht, "EntName")));
            pp.addParameter("@Province", PublicFuction.CNullToStr(HtValue(ht, "Province")));
            pp.addParameter("@City", PublicFuction.CNullToStr(HtValue(ht, "City")));
            pp.addParameter("@SiteType", PublicFuction.CNullToStr(HtValue(ht, "SiteType")));
            DataTable person = new DataTable();
            // The first procedure saves or finds the person, and the first cell of its first row
            // is taken as that person's member ID.
            ReturnCode rc = DataSource.RunProc("Register_Meeting_PhoneRegistPer", pp, person);
            if (rc.Code < 0) return rc;
            if (person.Rows.Count == 0) return new ReturnCode(-1, "保存报名人员失败");
            ParameterList pr = new ParameterList();
            pr.addParameter("@TrainingClassID", PublicFuction.CNullToInt64(HtValue(ht, "TrainingClassID")));
            // The sign-up is then made for the person returned by the first procedure, not for an
            // ID sent by the caller.
            pr.addParameter("@MemberID", PublicFuction.CNullToInt64(person.Rows[0][0]));
            pr.addParameter("@RegisterID", PublicFuction.CNullToStr(HtValue(ht, "RegisterID")));
            return DataSource.RunProc("Register_Meeting_PhoneRegist", pr, dt);
        }

        /// <summary>
        /// 会议报名（AjaxWeb 的报名与修改报名）：参数同 TorvevioRegister，键不分大小写（@billAddress 即 @BillAddress）；
        /// @fileName 记为附件名称，@ContactMobile 记为联系人电话；修改报名（@MemberRegisterID）不带 @TrainingClassID 时沿用原报的批次。
        /// 另记酒店意向 @MeetPlaceID（Register_Meeting_Hotel）与意向的双人间数 @StandRoomSum、单人间数 @SingRoomSum，及 @TaxQuestion。
        /// </summary>
        public ReturnCode Register(Hashtable ht, out DataTable dt)
        {
            // The case-insensitive copy lets "@billAddress" and "@BillAddress" reach the same
            // entry. It also leaves the caller's table unchanged by the key defaults below.
            Hashtable h = new Hashtable(ht, StringComparer.OrdinalIgnoreCase);
            long regId = PublicFuction.CNullToInt64(HtValue(h, "@MemberRegisterID"));
            // When an edit comes without classes, the stored classes are reused. The lookup also
            // filters on the caller's member ID, so another member's registration yields no
            // classes, and the save then fails asking for a class.
            if (IdList(PublicFuction.CNullToStr(HtValue(h, "@TrainingClassID"))).Length == 0 && regId > 0)
            {
                DataTable old = QueryTrainingClass(" And A.MemberRegisterID=" + regId + " And M.MemberID=" + PublicFuction.CNullToInt64(HtValue(h, "@MemberID")));
                h["@TrainingClassID"] = string.Join(",", old.Rows.Cast<DataRow>().Select(r => PublicFuction.CNullToStr(r["TrainingClassID"])).ToArray());
            }
            // The alias keys fill in only when the canonical key is absent, so an explicit
            // @fileAttachName or @ContactPhone wins.
            if (!h.ContainsKey("@fileAttachName")) h["@fileAttachName"] = HtValue(h, "@fileName");
            if (!h.ContainsKey("@ContactPhone")) h["@ContactPhone"] = HtValue(h, "@ContactMobile");
            ReturnCode rc = TorvevioRegister(h, out dt);
            if (rc.Code < 0) return rc;
            ParameterList pl = new ParameterList();
            // The registration ID comes from the result row (the "registerid" column), or from the
            // edited ID if the result has no row.
            pl.addParameter("@ID", dt.Rows.Count > 0 ? PublicFuction.CNullToInt64(dt.Rows[0]["registerid"]) : regId);
            pl.addParameter("@MeetPlaceID", PublicFuction.CNullToInt64(HtValue(h, "@MeetPlaceID")));
            pl.addParameter("@StandRoomSum", PublicFuction.CNullToInt(HtValue(h, "@StandRoomSum")));
            pl.addParameter("@SingRoomSum", PublicFuction.CNullToInt(HtValue(h, "@SingRoomSum")));
            pl.addParameter("@TaxQuestion", PublicFuction.CNullToStr(HtValue(h, "@TaxQuestion")));
            // If this extra update fails, its code replaces the save's success, although the
            // registration rows are already written.
            ReturnCode up = DataSource.Execute("Update Register_Meeting_MemberRegister Set MeetPlaceID=@MeetPlaceID,StandRoomSum=@StandRoomSum,SingRoomSum=@SingRoomSum,TaxQuestion=@TaxQuestion Where ID=@ID", pl);
            return up.Code < 0 ? up : rc;
        }

        /// <summary>
        /// Template summing one room column over the active registrations that chose hotel H. {0}
        /// is the column and {1} an extra filter, such as limiting to one registration.
        /// </summary>
        private const string BookedRooms = @"(Select IsNull(Sum(M.{0}),0) From Register_Meeting_MemberRegister M Where M.MeetPlaceID=H.ID And M.Status Not In(2,5){1})";

        /// <summary>
        /// 一家意向酒店（Register_Meeting_Hotel.ID）的房间：StandRoomSum、SingRoomSum 为总数，StandRoomSup、SingRoomSup 为各报名已订的数，
        /// StandSup、SingSup 为报名 memberRegisterId 自己已订的数（修改时可再用）
        /// </summary>
        public DataTable GetMeetHotel(string meetPlaceId, string memberRegisterId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(meetPlaceId));
            pl.addParameter("@MemberRegisterID", PublicFuction.CNullToInt64(memberRegisterId));
            DataTable dt = new DataTable();
            // Example: StandRoomSum 10, active registrations booked 3 and 4, this one 3. That
            // gives StandRoomSup 7 (booked) and StandSup 3, so an edit can still use 10 − 7 + 3 =
            // 6.
            DataSource.Query("Select H.ID,H.HotelName,IsNull(H.StandRoomSum,0) As StandRoomSum,IsNull(H.SingRoomSum,0) As SingRoomSum," +
                string.Format(BookedRooms, "StandRoomSum", "") + " As StandRoomSup," + string.Format(BookedRooms, "SingRoomSum", "") + " As SingRoomSup," +
                string.Format(BookedRooms, "StandRoomSum", " And M.ID=@MemberRegisterID") + " As StandSup," + string.Format(BookedRooms, "SingRoomSum", " And M.ID=@MemberRegisterID") + " As SingSup" +
                " From Register_Meeting_Hotel H Where H.ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>
        /// 批次（逗号分隔）各意向酒店的剩余房间：StandRoomSup、SingRoomSup 为总数减去各报名已订的数，
        /// StandSup、SingSup 为报名 memberRegisterId 自己已订的数（修改时可再用）
        /// </summary>
        public DataTable GetSupMeetHotel(string trainingClassIds, string memberRegisterId)
        {
            string ids = IdList(trainingClassIds);
            DataTable dt = new DataTable();
            if (ids.Length == 0) return dt;
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberRegisterID", PublicFuction.CNullToInt64(memberRegisterId));
            // Here StandRoomSup is what remains, e.g. 10 − 7 = 3, unlike GetMeetHotel where the
            // same column name holds the booked count. Adding StandSup gives what an edit may use.
            DataSource.Query("Select H.ID,H.HotelName,IsNull(H.StandRoomSum,0)-" + string.Format(BookedRooms, "StandRoomSum", "") + " As StandRoomSup,IsNull(H.SingRoomSum,0)-" + string.Format(BookedRooms, "SingRoomSum", "") + " As SingRoomSup," +
                string.Format(BookedRooms, "StandRoomSum", " And M.ID=@MemberRegisterID") + " As StandSup," + string.Format(BookedRooms, "SingRoomSum", " And M.ID=@MemberRegisterID") + " As SingSup" +
                " From Register_Meeting_Hotel H Where H.TrainingClassID In(" + ids + ") Order By H.ID", pl, dt);
            return dt;
        }

        /// <summary>批次（逗号分隔）所属会议的报名设置：IsShowFileAttach、IsShowHotel、IsMeetSite（WEB_Resource）与 IsAddTax（Register_ReportPrintMap）</summary>
        public DataTable GetRegister_ReportPrintMap(string trainingClassIds)
        {
            string ids = IdList(trainingClassIds);
            DataTable dt = new DataTable();
            if (ids.Length == 0) return dt;
            // Top 1 returns at most one row for the whole list of classes. IsAddTax defaults to 0
            // when there is no print map.
            DataSource.Query(@"Select Top 1 W.ID As ResourceID,W.IsShowFileAttach,W.IsShowHotel,W.IsMeetSite,IsNull(P.IsAddTax,0) As IsAddTax
From Register_Meeting_TrainingClass C Inner Join WEB_Resource W On C.ResourceID=W.ID Left Join Register_ReportPrintMap P On P.ResourceId=W.ResourceID
Where C.ID In(" + ids + ")", dt);
            return dt;
        }

        /// <summary>
        /// 一条报名的人员：人员资料（Register_Member，ID 为人员 ID）、Is_Hotel 住宿标准、IsSign、报名状态 Status、
        /// JobTitleName / JobTitleNameZzs 职务名称（参数 10400501）；报了几个批次的人员只列一次
        /// </summary>
        public DataTable QueryByMemberRegisterID(string memberRegisterId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(memberRegisterId));
            DataTable dt = new DataTable();
            // Each person is listed once, keeping their smallest person row. The job-title join
            // takes the smallest matching parameter row so duplicate parameter rows cannot repeat
            // people. Is_Hotel falls back to the member's own IsHotel when the person row has
            // none.
            DataSource.Query(@"Select P.*,T.ID As StuID,IsNull(T.IsHotel,P.IsHotel) As Is_Hotel,IsNull(T.IsSign,0) As IsSign,T.QRCodeImageName As StuQRCodeImageName,M.Status,
 J.ParamValueName As JobTitleName,J.ParamValueName As JobTitleNameZzs
From Register_Meeting_TrainingClassStudent T Inner Join Register_Member P On T.MemberID=P.ID Inner Join Register_Meeting_MemberRegister M On T.MemberRegisterID=M.ID
Left Join System_ParamValue J On J.ID=(Select Min(J2.ID) From System_ParamValue J2 Where J2.ParamTypeID=10400501 And J2.ParamValueID=P.JobTitle)
Where T.MemberRegisterID=@ID And T.ID In(Select Min(S.ID) From Register_Meeting_TrainingClassStudent S Where S.MemberRegisterID=@ID Group By S.MemberID) Order By T.ID", pl, dt);
            return dt;
        }

        /// <summary>按条件（直接引用 Register_Member 的列）取人员 ID，没有为 0</summary>
        public int GetMemberID(string where)
        {
            DataTable dt = new DataTable();
            // Max(ID) picks the newest matching member.
            DataSource.Query("Select Max(ID) From Register_Member Where 1=1 " + where, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
        }

        /// <summary>
        /// 手机报名的人员：a 报名（Register_Meeting_MemberRegister），b 人员（Register_Meeting_TrainingClassStudent），c 人员资料（ID 为人员 ID，姓名、性别、手机、职务、单位），d 批次。
        /// 带 IsHotel（0 不住，1 单间，2 双间）、IsSign、QRCodeImageName、报名的 InDate/OutDate/IsMeal、批次的 HotelPrice/lunchPrice/HotelMealsPrice 与住宿天数 DaySum
        /// </summary>
        public DataTable GetStuInfo(string where)
        {
            DataTable dt = new DataTable();
            // The class is found through the person's own class row. DaySum is the whole days
            // between InDate and OutDate, e.g. in on day 1 and out on day 4 gives 3, and missing
            // dates give 0. The where text follows the status filter and must begin with " And".
            DataSource.Query(@"Select c.ID,c.MemberName,c.Sex,c.Mobile,c.JobTitle,c.WorkCompany,c.EntName,b.IsHotel,IsNull(b.IsSign,0) As IsSign,b.QRCodeImageName,a.RegisterID As RegisterCode,a.InDate,a.OutDate,a.IsMeal,
 IsNull(d.HotelPrice,0) As HotelPrice,IsNull(d.LunchPrice,0) As lunchPrice,IsNull(d.HotelMealsPrice,0) As HotelMealsPrice,IsNull(DateDiff(day,a.InDate,a.OutDate),0) As DaySum
From Register_Meeting_TrainingClassStudent b Inner Join Register_Meeting_MemberRegister a On b.MemberRegisterID=a.ID Inner Join Register_Member c On b.MemberID=c.ID
Left Join Register_Meeting_TrainingClass d On d.ID=(Select x.TrainingClassID From Register_Meeting_MemberRegisterTrainingClass x Where x.ID=b.MemberRegisterTrainingClassID)
Where a.Status Not In(2,5) " + where, dt);
            return dt;
        }

        /// <summary>该手机号已在有效的会议报名中的人数（"0" 为未报名）；isHotel 为页面所选住宿，不参与判断</summary>
        public string CheckMoble(string mobile, string isHotel)
        {
            ParameterList pl = new ParameterList();
            // The count is person rows, so one person in two classes of an active registration
            // counts 2. isHotel takes no part.
            pl.addParameter("@Mobile", (mobile ?? string.Empty).Trim());
            DataTable dt = new DataTable();
            DataSource.Query(@"Select Count(*) From Register_Meeting_TrainingClassStudent T Inner Join Register_Meeting_MemberRegister M On T.MemberRegisterID=M.ID
Inner Join Register_Member P On T.MemberID=P.ID Where M.Status Not In(2,5) And P.Mobile=@Mobile", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToStr(dt.Rows[0][0]) : "0";
        }

        /// <summary>按手机号找人员资料（最近一条）</summary>
        public DataTable FindMemberInfo(string mobile)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Mobile", (mobile ?? string.Empty).Trim());
            DataTable dt = new DataTable();
            // The @Mobile<>'' test returns no row for an empty or blank mobile instead of matching
            // members stored with an empty mobile.
            DataSource.Query("Select Top 1 ID,MemberName,Sex,Mobile,JobTitle,WorkCompany,EntName From Register_Member Where Mobile=@Mobile And @Mobile<>'' Order By ID Desc", pl, dt);
            return dt;
        }

        /// <summary>撤销报名：只有待审核（1）与审核未通过（4）的报名可撤销，撤销后状态为已删除（5）</summary>
        public ReturnCode Delete(long memberRegisterId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", memberRegisterId);
            DataTable dt = new DataTable();
            // Only status 1 or 4 changes to 5, and @@ROWCOUNT in the same batch says whether it
            // did. A missing ID and an already-reviewed registration both get the "cannot
            // withdraw" reply.
            ReturnCode rc = DataSource.Query("Update Register_Meeting_MemberRegister Set Status=5 Where ID=@ID And Status In(1,4) Select @@ROWCOUNT", pl, dt);
            if (rc.Code < 0) return rc;
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0 ? new ReturnCode(ReturnCode.Success, "撤销成功") : new ReturnCode(-1, "报名已审核，不能撤销");
        }

        /// <summary>单位会员：a 为 Register_CompanyMember（CompanyName 等），带会员类别 MemberType（Register_CompanyMember_Status）</summary>
        public DataTable CompanyMemberQuery(string where)
        {
            DataTable dt = new DataTable();
            // Members with no matching status row get MemberType 1.
            DataSource.Query("Select a.*,IsNull(s.MemberType,1) As MemberType From Register_CompanyMember a Left Join Register_CompanyMember_Status s On a.StatusID=s.ID Where 1=1 " + where, dt);
            return dt;
        }

        /// <summary>批次的价格（Price、DiscountPrice、HotelPrice、lunchPrice、HotelMealsPrice），条件直接引用批次表的列</summary>
        public DataTable TrainingClassQuery(string where)
        {
            DataTable dt = new DataTable();
            // NULL prices come back as 0, and the column is aliased lunchPrice with a lower-case
            // l.
            DataSource.Query("Select ID,IsNull(Price,0) As Price,IsNull(DiscountPrice,0) As DiscountPrice,IsNull(HotelPrice,0) As HotelPrice,IsNull(LunchPrice,0) As lunchPrice,IsNull(HotelMealsPrice,0) As HotelMealsPrice From Register_Meeting_TrainingClass Where 1=1 " + where, dt);
            return dt;
        }

        /// <summary>批次所属会议的住宿费是否合并计（IsHotelFeeUnion），a 为批次表</summary>
        public DataTable HotelFeeUnionQuery(string where)
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select a.ID,w.IsHotelFeeUnion From Register_Meeting_TrainingClass a Left Join WEB_Resource w On a.ResourceID=w.ID Where 1=1 " + where, dt);
            return dt;
        }

        /// <summary>手机报名的报名单位账号：按单位名称找单位账号（MemberType 1），没有时新增（联系人记微信昵称）；返回其 ID</summary>
        public int GetRegistMemberID(string companyName, string nickName)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@Name", (companyName ?? string.Empty).Trim());
            pl.addParameter("@LinkMan", nickName ?? string.Empty);
            // The generated registration number is "WX" followed by the current time down to
            // milliseconds; it is used only if a new account is inserted.
            pl.addParameter("@RegisterID", "WX" + DateTime.Now.ToString("yyyyMMddHHmmssfff"));
            DataTable dt = new DataTable();
            // One batch takes the newest type-1 member whose MemberName or WorkCompany equals the
            // name. If there is none, it inserts one with the name in both columns and the
            // nickname as contact. Either way it selects the ID, so the caller gets 0 only when no
            // row comes back.
            DataSource.Query(@"Declare @ID bigint
Select @ID=Max(ID) From Register_Member Where MemberType=1 And (MemberName=@Name Or WorkCompany=@Name)
If @ID Is Null
Begin
 Insert Into Register_Member(RegisterID,MemberName,WorkCompany,LinkMan,MemberType,RegisterDate) Values(@RegisterID,@Name,@Name,@LinkMan,1,GetDate())
 Set @ID=SCOPE_IDENTITY()
End
Select @ID", pl, dt);
            return dt.Rows.Count > 0 ? PublicFuction.CNullToInt(dt.Rows[0][0]) : 0;
        }
    }
}
