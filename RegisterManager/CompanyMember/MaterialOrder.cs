using System;
using System.Collections;
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.CompanyMember
{
    /// <summary>
    /// 资料征订（Register_MaterialOrder 资料，Register_MaterialOrderBook 会员的订单）
    /// 订单 PayStatus：0 待审核，1 已完成，2 待缴费，3 不通过；Status：0 未支付，1 已支付（在线支付）
    /// </summary>
    public class MaterialOrder
    {
        /// <summary>一种资料</summary>
        public DataTable GetMaterialByID(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_MaterialOrder Where ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>征订中的资料（截止日期未过），附本会员对每种资料的订单数 OrderCount</summary>
        public DataTable GetMaterials(string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            pl.addParameter("@Today", SqlDbType.DateTime, 8, DateTime.Today);
            DataTable dt = new DataTable();
            DataSource.Query(@"Select A.*,(Select Count(1) From Register_MaterialOrderBook B Where B.MaterialOrderID=A.ID And B.MemberID=@MemberID) OrderCount
                From Register_MaterialOrder A Where IsNull(A.Status,1)=1 And (A.LimitDate Is Null Or A.LimitDate>=@Today) Order By A.CreateDate Desc,A.ID Desc", pl, dt);
            return dt;
        }

        /// <summary>一个订单（含资料名称）</summary>
        public DataTable GetMaterialOrderBookByID(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            DataSource.Query("Select B.*,A.MaterialName,A.UnitPrice From Register_MaterialOrderBook B left join Register_MaterialOrder A on A.ID=B.MaterialOrderID Where B.ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>一个订单（支付状态 Status，会员单位名称 SCompanyName，在线支付的商户订单号 TradeNo = 1057 + 订单号）</summary>
        public DataTable GetMaterialOrderBook(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            DataSource.Query(@"Select B.*,A.MaterialName,IsNull(C.CompanyName,B.CompanyName) SCompanyName,'1057'+Right('000000'+Convert(varchar(20),B.ID),6) TradeNo
                From Register_MaterialOrderBook B
                left join Register_MaterialOrder A on A.ID=B.MaterialOrderID
                left join Register_CompanyMember C on C.MemberID=B.MemberID
                Where B.ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>会员对某种资料的订单</summary>
        public DataTable GetMaterialOrderBooks(string materialID, string memberID)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MaterialOrderID", PublicFuction.CNullToInt64(materialID));
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberID));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_MaterialOrderBook Where MaterialOrderID=@MaterialOrderID And MemberID=@MemberID Order By CreateDate Desc,ID Desc", pl, dt);
            return dt;
        }

        /// <summary>分页查询订单（B 订单，A 资料）；where 为调用方拼好的条件，分页从 0 起</summary>
        public DataTable GetOrderBookByQuery(int pageSize, int pageIndex, string where, string orderBy, out int recordCount)
        {
            string from = " From Register_MaterialOrderBook B left join Register_MaterialOrder A on A.ID=B.MaterialOrderID Where 1=1 " + where;
            DataTable dtCount = new DataTable();
            DataSource.Query("Select Count(1)" + from, dtCount);
            recordCount = dtCount.Rows.Count > 0 ? PublicFuction.CNullToInt(dtCount.Rows[0][0]) : 0;
            ParameterList pl = new ParameterList();
            pl.addParameter("@Begin", pageIndex * pageSize);
            pl.addParameter("@End", (pageIndex + 1) * pageSize);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From (Select B.*,A.MaterialName,A.MaterialTitle,ROW_NUMBER() Over (Order By " + (string.IsNullOrEmpty(orderBy) ? "B.ID Desc" : orderBy) + ") RowNum"
                + from + ") T Where RowNum>@Begin And RowNum<=@End Order By RowNum", pl, dt);
            return dt;
        }

        /// <summary>
        /// 保存订单：ID 为空新增（待审核），否则修改本会员未缴费确认（PayStatus 不是 1、2）的订单
        /// </summary>
        public ReturnCode SaveMaterialOrderBook(Hashtable ht)
        {
            string[] fields = { "MaterialOrderID", "CompanyName", "EMail", "PayDate", "TransName", "TransWay", "ContactName", "Mobile", "Phone", "IsBill", "BookNum", "PayPrice", "BookList", "BillList" };
            long id = PublicFuction.CNullToInt64(ht["ID"]);
            long memberID = PublicFuction.CNullToInt64(ht["MemberId"]);
            if (memberID <= 0) return new ReturnCode(-1, "请先登录") { Message = "请先登录" };
            if (GetMaterialByID(PublicFuction.CNullToStr(ht["MaterialOrderID"])).Rows.Count == 0)
                return new ReturnCode(-1, "资料不存在") { Message = "资料不存在" };
            ParameterList pl = new ParameterList();
            foreach (string f in fields)
            {
                string v = PublicFuction.CNullToStr(ht[f]);
                if (f == "PayDate")
                    pl.addParameter("@PayDate", SqlDbType.DateTime, 8, PublicFuction.CStrToDate(v) == DateTime.MinValue ? (object)null : PublicFuction.CStrToDate(v));
                else if (f == "MaterialOrderID" || f == "TransWay" || f == "IsBill" || f == "BookNum")
                    pl.addParameter("@" + f, PublicFuction.CNullToInt64(v));
                else if (f == "PayPrice")
                    pl.addParameter("@PayPrice", SqlDbType.Decimal, 18, PublicFuction.CStrToDec(v));
                else if (f == "BookList" || f == "BillList")
                    pl.addParameter("@" + f, string.IsNullOrEmpty(v) ? "<Root/>" : v);
                else
                    pl.addParameter("@" + f, v);
            }
            pl.addParameter("@MemberID", memberID);
            pl.addParameter("@CreateUserID", PublicFuction.CNullToInt64(ht["CreateUserID"]));
            pl.addParameter("@Now", SqlDbType.DateTime, 8, DateTime.Now);
            ReturnCode rc;
            if (id <= 0)
            {
                rc = DataSource.Execute("Insert Into Register_MaterialOrderBook (MemberID,CreateUserID,CreateDate,PayStatus,Status,DiscountPrice," + string.Join(",", fields)
                    + ") Values (@MemberID,@CreateUserID,@Now,0,0,0,@" + string.Join(",@", fields) + ")", pl);
            }
            else
            {
                pl.addParameter("@ID", id);
                rc = DataSource.Query("Update Register_MaterialOrderBook Set UpdateDate=@Now," + string.Join(",", Array.ConvertAll(fields, f => f + "=@" + f))
                    + " Where ID=@ID And MemberID=@MemberID And IsNull(PayStatus,0) Not In (1,2)\nSelect @@ROWCOUNT NS_Code", pl, new DataTable());
                if (rc.Code == 0) { rc.Code = -1; rc.Message = "订单不存在或已确认缴费，不能修改"; return rc; }
                rc.Code = ReturnCode.Success;
            }
            if (rc.Code > 0) rc.Message = "保存成功";
            else rc.Message = rc.Summary;
            return rc;
        }

        /// <summary>删除未确认缴费的订单</summary>
        public ReturnCode DelBook(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            ReturnCode rc = DataSource.Query("Delete From Register_MaterialOrderBook Where ID=@ID And IsNull(PayStatus,0) Not In (1,2)\nSelect @@ROWCOUNT NS_Code", pl, new DataTable());
            if (rc.Code > 0) { rc.Code = ReturnCode.Success; rc.Message = "删除成功"; }
            else if (rc.Code == 0) { rc.Code = -1; rc.Message = "订单已确认缴费，不能删除"; }
            else rc.Message = rc.Summary;
            return rc;
        }
    }
}
