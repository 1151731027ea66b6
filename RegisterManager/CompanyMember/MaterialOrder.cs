/*
 * Reads and writes material subscriptions, which are material items (Register_MaterialOrder) and
 * the order forms members file against them (Register_MaterialOrderBook), through the shared
 * DataSource helper. Read methods join an order to its material and company rows and skip orders
 * flagged IsDelete. SaveMaterialOrderBook keeps only fields named in BookColumns and binds each
 * with a type chosen per column. It then inserts or updates depending on whether an ID came in.
 * Updates and deletes are refused once PayStatus is 1 or 2. Several queries append a caller
 * condition after a fixed filter, so it must start with " and" and use the aliases given in each
 * summary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.CompanyMember
{
    /// <summary>
    /// 资料征订：资料（Register_MaterialOrder，A）与会员的征订单（Register_MaterialOrderBook，B）。
    /// 订单 PayStatus：0 待审核，1 已完成，2 待缴费，3 不通过；1、2 时会员不能再修改、删除。
    /// Status：0 未支付，1 已支付（在线支付）。
    /// </summary>
    public class MaterialOrder
    {
        /// <summary>征订单可由会员填写的列</summary>
        private static readonly string[] BookColumns = {
            "MaterialOrderID", "MemberID", "CompanyName", "EMail", "PayDate", "TransName", "TransWay", "ContactName",
            "Mobile", "Phone", "IsBill", "BillTitle", "BookNum", "PayPrice", "PayStatus", "MaterialType",
            "BookList", "BillList", "CreateUserID" };

        /// <summary>取一种资料</summary>
        public DataTable GetMaterialByID(string id)
        {
            // The id text is converted to a number and bound as a parameter rather than placed
            // into the SQL text.
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            // If no material has this ID the table comes back with no rows, and
            // SaveMaterialOrderBook relies on that empty result to reject the order.
            DataSource.Query("Select * From Register_MaterialOrder Where ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>取一张征订单（带资料名称；ExpSum 为 ExpressID 所列的快递单数）</summary>
        public DataTable GetMaterialOrderBookByID(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            // ExpressID holds a comma-separated list of express record IDs, and both sides are
            // wrapped in commas so only whole IDs match. For example, ExpressID "3,15" becomes
            // ",3,15,", which matches "%,15,%" but not "%,5,%", so ExpSum is 2 if records 3 and 15
            // exist. Left joins keep the order even when its material or company row is missing.
            // Soft-deleted orders return no row, so callers treat them as missing.
            DataSource.Query(@"Select B.*,A.MaterialName,A.MaterialTitle,A.UnitPrice,A.Postage,A.PostType,C.CompanyName SCompanyName,
                               (Select Count(1) From Register_ExpressRecord E Where ','+B.ExpressID+',' Like '%,'+Cast(E.ID As nvarchar(20))+',%') ExpSum
                               From Register_MaterialOrderBook B
                               Left Join Register_MaterialOrder A On A.ID=B.MaterialOrderID
                               Left Join Register_CompanyMember C On C.MemberID=B.MemberID
                               Where B.ID=@ID And IsNull(B.IsDelete,0)=0", pl, dt);
            return dt;
        }

        /// <summary>取一张征订单（支付状态 Status；在线支付的商户订单号 TradeNo，未支付时为 1057 + 六位订单号）</summary>
        public DataTable GetMaterialOrderBook(string id)
        {
            // Reuses the detail query and fills TradeNo only in the returned table; nothing is
            // written back. For example, ID 42 with an empty TradeNo gives "1057000042". PadLeft
            // only pads, so an ID with more than six digits is kept whole.
            DataTable dt = GetMaterialOrderBookByID(id);
            foreach (DataRow dr in dt.Rows)
                if (PublicFuction.CNullToStr(dr["TradeNo"]) == "")
                    dr["TradeNo"] = "1057" + PublicFuction.CNullToStr(dr["ID"]).PadLeft(6, '0');
            return dt;
        }

        /// <summary>某会员对某资料的征订单</summary>
        public DataTable GetMaterialOrderBooks(string materialId, string memberId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MaterialOrderID", PublicFuction.CNullToInt64(materialId));
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberId));
            DataTable dt = new DataTable();
            // Orders by CreateDate descending, so the member's newest order for this material is
            // row 0.
            DataSource.Query(@"Select B.* From Register_MaterialOrderBook B
                               Where B.MaterialOrderID=@MaterialOrderID And B.MemberID=@MemberID And IsNull(B.IsDelete,0)=0
                               Order By B.CreateDate Desc", pl, dt);
            return dt;
        }

        /// <summary>可征订的资料（发布中、未过截止日期），带该会员对每种资料的订单数 OrderCount</summary>
        public DataTable GetMaterials(string memberId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberId));
            // The cutoff is today at midnight, so a material whose LimitDate falls on today still
            // counts as open.
            pl.addParameter("@Today", SqlDbType.DateTime, 8, DateTime.Today);
            DataTable dt = new DataTable();
            // A NULL Status counts as published. OrderCount counts only this member's orders that
            // are not deleted, so it is 0 for a member with no orders.
            DataSource.Query(@"Select A.*,(Select Count(1) From Register_MaterialOrderBook B
                                          Where B.MaterialOrderID=A.ID And B.MemberID=@MemberID And IsNull(B.IsDelete,0)=0) OrderCount
                               From Register_MaterialOrder A
                               Where IsNull(A.Status,1)=1 And (A.LimitDate Is Null Or A.LimitDate>=@Today)
                               Order By A.CreateDate Desc", pl, dt);
            return dt;
        }

        /// <summary>手机端：按条件（以 " and ..." 开头，A 为征订单，可用会员的 WeChatID）取征订单，带资料名称</summary>
        public DataTable GetMaterialInfo(string condition)
        {
            DataTable dt = new DataTable();
            // Inner joins drop orders whose material or member row no longer exists. The condition
            // follows the IsDelete filter, so it must begin with " and". It can use A (orders), B
            // (materials) or M (members, e.g. M.WeChatID).
            DataSource.Query(@"Select A.*,B.MaterialName,B.UnitPrice From Register_MaterialOrderBook A
                               Inner Join Register_MaterialOrder B On B.ID=A.MaterialOrderID
                               Inner Join Register_Member M On M.ID=A.MemberID
                               Where IsNull(A.IsDelete,0)=0 " + condition + " Order By A.CreateDate Desc", null, dt);
            return dt;
        }

        /// <summary>手机端：按条件（以 " and ..." 开头）找会员（Register_Member）</summary>
        public DataTable FindMemberInfo(string condition)
        {
            DataTable dt = new DataTable();
            // "1=1" lets the condition begin with " and"; an empty condition returns every member
            // row.
            DataSource.Query("Select * From Register_Member Where 1=1 " + condition, null, dt);
            return dt;
        }

        /// <summary>按条件（以 " and ..." 开头，B 为征订单，A 为资料）分页取征订单；pageIndex 从 0 起</summary>
        public DataTable GetOrderBookByQuery(int pageSize, int pageIndex, string condition, string orderBy, out int recordCount)
        {
            // The same FROM/WHERE text feeds both the count and the page query, so recordCount
            // describes exactly the filtered set being paged.
            string from = @" From Register_MaterialOrderBook B
                             Inner Join Register_MaterialOrder A On A.ID=B.MaterialOrderID
                             Where IsNull(B.IsDelete,0)=0 " + condition;
            DataTable dtCount = new DataTable();
            DataSource.Query("Select Count(1)" + from, null, dtCount);
            // A count query always yields one row; the guard only covers a failed query, in which
            // case recordCount is 0.
            recordCount = dtCount.Rows.Count > 0 ? PublicFuction.CNullToInt(dtCount.Rows[0][0]) : 0;
            ParameterList pl = new ParameterList();
            // Rows skipped are pageSize × pageIndex. For example, pageSize 20 and pageIndex 2 skip
            // 40 rows and return rows 41–60 of the ordered set.
            pl.addParameter("@Skip", pageSize * pageIndex);
            pl.addParameter("@Size", pageSize);
            DataTable dt = new DataTable();
            // OFFSET/FETCH needs an ORDER BY, so "B.ID Desc" is used when the caller gives none.
            // orderBy is inserted as text and may use the B and A aliases.
            DataSource.Query("Select B.*,A.MaterialName,A.MaterialTitle,A.UnitPrice" + from
                + " Order By " + (string.IsNullOrEmpty(orderBy) ? "B.ID Desc" : orderBy)
                + " Offset @Skip Rows Fetch Next @Size Rows Only", pl, dt);
            return dt;
        }

        /// <summary>
        /// 保存征订单：没有 ID 时新增（PayStatus 0），有 ID 时修改本会员未锁定（PayStatus 不为 1、2）的订单。
        /// 成功时 Message 为订单 ID。
        /// </summary>
        public ReturnCode SaveMaterialOrderBook(Hashtable columns)
        {
            // Copies the input into a case-insensitive table so keys such as "memberid" still
            // match the BookColumns names and "ID" below.
            Hashtable ht = new Hashtable(StringComparer.OrdinalIgnoreCase);
            foreach (DictionaryEntry e in columns) ht[e.Key.ToString()] = e.Value;
            // An ID that converts to 0 or less takes the insert path; a positive one takes the
            // update path.
            long id = PublicFuction.CNullToInt64(ht["ID"]);
            long memberId = PublicFuction.CNullToInt64(ht["MemberID"]);
            // The member check runs before any database work, so an anonymous call does no
            // queries.
            if (memberId <= 0)
                return new ReturnCode(-1, "未登录！") { Message = "未登录！" };
            // The material must exist even on update, so an order cannot be moved to a material
            // that is unknown.
            if (GetMaterialByID(PublicFuction.CNullToStr(ht["MaterialOrderID"])).Rows.Count == 0)
                return new ReturnCode(-1, "资料不存在！") { Message = "资料不存在！" };

            ParameterList pl = new ParameterList();
            List<string> names = new List<string>();
            // Only names in BookColumns reach the SQL, so input keys such as Status, DiscountPrice
            // or IsDelete are ignored. Columns missing from the input are left out entirely, so an
            // update keeps their stored values.
            foreach (string c in BookColumns)
            {
                // CreateUserID is skipped on update, so the original creator is kept.
                if (!ht.ContainsKey(c) || (id > 0 && c == "CreateUserID")) continue;
                object v = ht[c];
                // s is the trimmed text form, used for dates, XML lists and plain text; numeric
                // cases convert the raw value v instead.
                string s = PublicFuction.CNullToStr(v).Trim();
                switch (c)
                {
                    case "PayDate":
                        // DateTime.MinValue is the value this code treats as "no date", so an
                        // empty or unparsable PayDate is stored as NULL.
                        DateTime d = PublicFuction.CStrToDate(s);
                        pl.addParameter("@" + c, SqlDbType.DateTime, 8, d == DateTime.MinValue ? (object)DBNull.Value : d);
                        break;
                    case "BookNum": case "TransWay": case "IsBill": case "PayStatus": case "MaterialType":
                        pl.addParameter("@" + c, SqlDbType.Int, 4, PublicFuction.CNullToInt(v));
                        break;
                    case "PayPrice":
                        pl.addParameter("@" + c, SqlDbType.Decimal, 18, PublicFuction.CNullToDec(v));
                        break;
                    case "MaterialOrderID": case "MemberID": case "CreateUserID":
                        pl.addParameter("@" + c, SqlDbType.BigInt, 8, PublicFuction.CNullToInt64(v));
                        break;
                    case "BookList": case "BillList":
                        // An empty BookList or BillList is stored as "<Root/>", so these columns
                        // always hold a root element rather than an empty string.
                        pl.addParameter("@" + c, SqlDbType.NVarChar, -1, s.Length == 0 ? "<Root/>" : s);
                        break;
                    default:
                        // Remaining text columns are bound as nvarchar with size -1, which is
                        // nvarchar(max).
                        pl.addParameter("@" + c, SqlDbType.NVarChar, -1, s);
                        break;
                }
                // names is filled in the same order as the parameters, and it drives both the
                // insert column list and the update SET list.
                names.Add(c);
            }

            ReturnCode rc;
            if (id <= 0)
            {
                // New orders start at PayStatus 0 (pending review) unless the caller supplied a
                // value.
                if (!names.Contains("PayStatus"))
                {
                    pl.addParameter("@PayStatus", SqlDbType.Int, 4, 0);
                    names.Add("PayStatus");
                }
                // For example, names [MaterialOrderID, MemberID, PayStatus] produce "Insert Into
                // Register_MaterialOrderBook(MaterialOrderID,MemberID,PayStatus,Status,DiscountPrice,IsDelete,CreateDate)
                // Values(@MaterialOrderID,@MemberID,@PayStatus,0,0,0,GetDate())". Scope_Identity
                // in the same batch returns the new row's ID.
                string sql = "Insert Into Register_MaterialOrderBook(" + string.Join(",", names) + ",Status,DiscountPrice,IsDelete,CreateDate) Values(@"
                    + string.Join(",@", names) + ",0,0,0,GetDate());Select Scope_Identity() ID";
                DataTable dt = new DataTable();
                rc = DataSource.Query(sql, pl, dt);
                // If the insert fails or returns no row, id stays 0, and the failure text is
                // returned through Message below.
                if (rc.Code == ReturnCode.Success && dt.Rows.Count > 0)
                    id = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }
            else
            {
                // The lookup excludes soft-deleted orders and checks ownership. A deleted order
                // and another member's order both get the same "order not found" reply.
                DataTable old = GetMaterialOrderBookByID(id.ToString());
                if (old.Rows.Count == 0 || PublicFuction.CNullToInt64(old.Rows[0]["MemberID"]) != memberId)
                    return new ReturnCode(-1, "订单不存在！") { Message = "订单不存在！" };
                int payStatus = PublicFuction.CNullToInt(old.Rows[0]["PayStatus"]);
                // Status 1 (done) and 2 (awaiting payment) lock the order; 0 and 3 can still be
                // edited.
                if (payStatus == 1 || payStatus == 2)
                    return new ReturnCode(-1, "订单已审核，不能修改！") { Message = "订单已审核，不能修改！" };
                List<string> sets = names.ConvertAll(c => c + "=@" + c);
                pl.addParameter("@ID", SqlDbType.BigInt, 8, id);
                // UpdateDate is stamped on every successful edit, while CreateDate stays as
                // inserted.
                rc = DataSource.Execute("Update Register_MaterialOrderBook Set UpdateDate=GetDate()," + string.Join(",", sets) + " Where ID=@ID", pl);
            }
            // On success Message carries the order ID, so callers read the new or edited ID from
            // Message rather than Summary.
            if (rc.Code == ReturnCode.Success)
                rc.Message = id.ToString();
            else
                rc.Message = rc.Summary;
            return rc;
        }

        /// <summary>删除未确认缴费（PayStatus 不为 1、2）的征订单</summary>
        public ReturnCode DelBook(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            // Deletes the row and reads @@RowCount in one batch, so the row count describes that
            // delete. A NULL PayStatus counts as 0 and can be deleted. This removes the row itself
            // instead of setting IsDelete.
            ReturnCode rc = DataSource.Query(@"Delete From Register_MaterialOrderBook
                                               Where ID=@ID And IsNull(PayStatus,0) Not In (1,2);
                                               Select @@RowCount Cnt", pl, dt);
            if (rc.Code != ReturnCode.Success)
                rc.Message = rc.Summary;
            else if (dt.Rows.Count == 0 || PublicFuction.CNullToInt(dt.Rows[0][0]) == 0)
            {
                rc.Code = -1;
                rc.Message = "订单已确认缴费，不能删除！";
            }
            else
                rc.Message = "删除成功！";
            return rc;
        }

        /// <summary>开通会员的某项业务（存储过程 Register_MemberSetService）</summary>
        public bool SetService(int serviceIndex, int memberId)
        {
            ParameterList prl = new ParameterList();
            // memberId is widened to bigint and serviceIndex is bound as smallint. The result is
            // true only when the procedure's return code equals ReturnCode.Success.
            prl.addParameter("@MemberID", SqlDbType.BigInt, 8, memberId);
            prl.addParameter("@ServiceIndex", SqlDbType.SmallInt, 4, serviceIndex);
            return DataSource.RunProc("Register_MemberSetService", prl).Code == ReturnCode.Success;
        }
    }
}
