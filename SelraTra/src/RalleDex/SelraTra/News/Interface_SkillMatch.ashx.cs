/*
 * Answers AJAX news requests with JSON text, and the Action parameter picks one of two sources: a
 * paged query through Web_NewsInfo or a per-kind list built by ChinaAssociation. Every reply goes
 * through ResponseData, which clears anything already buffered before writing. Any exception that
 * escapes a branch becomes a ReturnCode with Code -100 and the exception message.
 */
using System;
using System.Web;
using System.Web.SessionState;
using COSystemLib.Base;
using HumanResourceLib.Association;
using System.Data;
using RalleDex.Bll;
using Newtonsoft.Json;
using NewSee.Sales;

namespace RalleDex.SelraTra.News
{
    public class Interface_SkillMatch : IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// These are captured from HttpContext.Current when the handler is constructed. IsReusable
        /// returns false, so each request gets a new instance and these fields always belong to the
        /// current request.
        /// </summary>
        private HttpRequest Request = HttpContext.Current.Request;
        private HttpResponse Response = HttpContext.Current.Response;


        public void ProcessRequest(HttpContext context)
        {
            try
            {
                string action = HttpContext.Current.Request["Action"] != null
                                    ? HttpContext.Current.Request["Action"].ToString()
                                    : string.Empty;
                // An Action that matches neither case writes nothing, leaving the response empty.
                switch (action)
                {
                    case "GetNewsList":
                        GetNewsList();
                        break;
                    case "GetNewsListByKindId":
                        GetNewsInfo() ;
                        break;

                }
              
            }
            catch (Exception ex)
            {
                ReturnCode rc = new ReturnCode();
                rc.Code = -100;
                rc.Summary = ex.Message;
                ResponseData(PublicFunction.Code2Json(rc));
            }
        }

        /// <summary>
        /// 获取新闻信息列表
        /// </summary>
        private void GetNewsList()
        {
            NewSee.Sales.SalesProcess.ReturnMsg[] result = new NewSee.Sales.SalesProcess.ReturnMsg[1];
            int kindId = PublicFuction.CNullToInt(Request["KindId"]);
            int pageSize = PublicFuction.CNullToInt(Request["PageSize"]);
            int pageIndex = PublicFuction.CNullToInt(Request["PageIndex"]);
            // Clients send a 1-based page number, while GetByQuery takes a 0-based index, so
            // PageIndex=1 becomes 0.
            pageIndex = pageIndex - 1;

            int recordCount;

            string where = " and A.KindId="+kindId;
            
            NewSee.Sales.SalesProcess.ReturnMsg singleResult = new NewSee.Sales.SalesProcess.ReturnMsg();
            try
            {
                // Rows are ordered newest PublicDate first; ties are ordered by TopPoint and then
                // OrderID ascending, with nulls sorted as 0.
                DataTable data = new Web_NewsInfo().GetByQuery(pageSize, pageIndex, where, 
                    " a.PublicDate desc,ISNULL(a.TopPoint,0) asc,ISNULL(a.OrderID,0) asc", out recordCount);

                foreach (DataRow dr in data.Rows)
                {
                    // Rewrites each NewsDate cell in place as yyyy-MM-dd text, which drops the
                    // time; a value DateTime.Parse cannot read throws and lands in the catch
                    // below.
                    dr["NewsDate"] = DateTime.Parse(dr["NewsDate"].ToString()).ToString("yyyy-MM-dd") ;
                }
                NewsResult returnData = new NewsResult();
                returnData.RecordList = new DataTable();
                returnData.RecordList = data;

                returnData.RecordCount = recordCount;



                singleResult.Code = 1;
                singleResult.Result = returnData;
              

            }
            catch (Exception ex)
            {
                // On failure Code is never set to 1 and Result stays unset, so clients must check
                // Code before reading Result.
                singleResult.Msg = ex.Message;
            }
                 
            // The reply is always a one-element JSON array wrapping the ReturnMsg, whether the
            // query succeeded or not.
            result[0] = singleResult;
            ResponseData(Newtonsoft.Json.JsonConvert.SerializeObject(result));
        }

        /// <summary>
        /// 根据类别获取新闻列表
        /// </summary>
        public void GetNewsInfo()
        {
            string Id = Request["KindId"];
            ChinaAssociation ca = new ChinaAssociation();

            // The KindId text is passed through without conversion, and the returned string is
            // written out as-is.
            string strJson = ca.GetNewsListByKindId(Id);
            ResponseData(strJson);
        }

        

        #region 私有方法
        private void ResponseData(string data)
        {
            var context = HttpContext.Current;
            context.Response.Clear();
            context.Response.Write(data);
        }


        #endregion

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }


    /// <summary>
    /// Shape serialized into ReturnMsg.Result: the page of rows plus the total record count the
    /// client needs for paging.
    /// </summary>
    public class NewsResult
    {
        public object RecordList;
        public int RecordCount;
    }
}
