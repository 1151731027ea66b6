/*
 * Runs a phone-shaking contest through static fields shared by every request in the application.
 * Admin actions move CereState in order: restart sets 0 and loads the class ID, start moves 0 to
 * 1, stop moves 1 to 2 and saves, and close sets -1. While the state is 1, phones call getState
 * with their points, which are kept per session WeChat ID in CereList. Stop writes CereList to
 * Register_MemberRank and loads the top ten into CereData, which getCereData returns as JSON.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using System.Web.SessionState;
using System.Collections;
using System.Web;

namespace RalleDex.Mobile.Qdys
{
    public partial class mobile_shake : System.Web.UI.Page
    {
        public static int CereState = -1;//比赛状态   -1表示关闭比赛   0表示等待比赛开始   1表示比赛正在进行   2表示比赛已经结束
        public static int TrainClassID = 0;//当前摇动比赛的培训班ID
        /// <summary>
        /// Maps WeChat ID to the last reported point value; all access locks on SyncRoot.
        /// </summary>
        public static Hashtable CereList = new Hashtable();//摇动端的参加人员
        /// <summary>
        /// Stays set after close, so getCereData still returns the last ranking.
        /// </summary>
        public static DataTable CereData = null;//用户摇动的数据展示
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                string ActionType = Request["Action"] != null ? Request["Action"].ToString() : "";
                switch (ActionType)
                {
                    case "restart"://管理端重新开始比赛
                        CereState = 0;
                        lock (CereList.SyncRoot) CereList.Clear();
                        GetTrainClassID();
                        break;
                    case "start"://管理端  开始摇动
                        // Start has no effect unless a restart came first.
                        if (CereState == 0) CereState = 1;
                        break;
                    case "stop"://管理端  停止摇动
                        if (CereState == 1) CereState = 2;
                        // SaveRank runs on every stop; it writes only if the state reached 2, but
                        // it always reloads the ranking.
                        SaveRank();
                        break;
                    case "close"://管理端  关闭摇动比赛
                        CereState = -1;
                        lock (CereList.SyncRoot) CereList.Clear();
                        break;
                    case "getState":
                        PhoneShake();
                        break;
                    case "getCereData":
                        GetCereData();
                        break;
                    default:

                        break;
                }
            }
        }
        /// <summary>
        /// 从数据字典里读取 当前摇动比赛的培训班
        /// </summary>
        protected void GetTrainClassID()
        {
            DataTable dtTrainID = new DataTable();
            // If no row is found, TrainClassID keeps its previous value.
            COSystemLib.DataSource.Query("select ParamValue from System_ParamValue where ParamTypeID=107010 and ParamValueID=1", null, dtTrainID);
            if (dtTrainID != null && dtTrainID.Rows.Count > 0)
                TrainClassID = PublicFuction.CNullToInt(dtTrainID.Rows[0][0]);
        }
        /// <summary>
        /// 客户瑶一瑶，判断是否符合摇动比赛
        /// </summary>
        protected void PhoneShake()
        {
            int reqTrainClassID = PublicFuction.CNullToInt(Request["ID"]);
            // Shakes count only while the contest runs and when the request's ID matches the
            // active class.
            if (CereState == 1 && reqTrainClassID == TrainClassID)//比赛正在进行时的摇动,添加到集合里
            {
                // Each report replaces the stored value rather than adding to it; reports of 30
                // and then 45 leave 45.
                int pointI = PublicFuction.CNullToInt(Request["point"]);
                string userWX = PublicFuction.CNullToStr(System.Web.HttpContext.Current.Session["WXID"]);
                lock (CereList.SyncRoot)
                {
                    if (CereList.ContainsKey(userWX))
                        CereList[userWX] = pointI;
                    else
                        CereList.Add(userWX, pointI);
                }
            }
            Response.Clear();
            // Every caller gets the current state number back, whether or not the points were
            // recorded.
            Response.Write(CereState);
            Response.End();
        }
        /// <summary>
        /// 管理端实时获取数据
        /// </summary>
        protected void GetCereData()
        {
            string jsonStr = "{}";
            // Returns "{}" until a ranking has been loaded or when it has no rows.
            if (CereData != null && CereData.Rows.Count > 0)
                jsonStr = PublicFunction.Data3Json(CereData);
            Response.Clear();
            Response.Write(jsonStr);
            Response.End();
        }
        /// <summary>
        /// 保存比赛数据，并输出排名表
        /// </summary>
        protected void SaveRank()
        {

            if (CereState == 2 && CereList.Count > 0)
            {
                // Deletes this class's old ranks and inserts the new ones in one batch. Two
                // entries give "values(5,'a',30),(5,'b',45)" once the trailing comma is trimmed.
                string cmdSql = " delete Register_MemberRank where ClassID=" + TrainClassID + " ; insert into Register_MemberRank(ClassID,WechatID,RankSum)  values" ;
                    
                lock (CereList.SyncRoot)
                {
                    foreach (var item in CereList.Keys)
                    {
                        cmdSql += "(" + TrainClassID + ",'" + item.ToString().Replace("'", "''") + "'," + CereList[item] + "),";
                    }
                }
                COSystemLib.DataSource.Execute(cmdSql.TrimEnd(',') , null);
            }
            GetRank();
        }

        protected void GetRank()
        {
            CereData = new DataTable();
            // Shows the top ten by RankSum. A mobile number of exactly 11 characters is masked as
            // its first 3 digits, then ****, then its last 4, so 12345678901 shows as 123****8901;
            // any other length shows an empty string.
            string cmdSql = @"select top 10 a.RankSum,b.MemberName
                                ,case when LEN(b.Mobile)=11 then SUBSTRING(b.Mobile,1,3)+'****'+SUBSTRING(b.Mobile,8,4) else '' end Mobile
                                ,c.ParamValueName,b.WorkCompany
                                from Register_MemberRank a
                                left join Register_Member b on b.WeChatID=a.WechatID
                                left join System_ParamValue c on c.ParamValueID=b.JobTitle and ParamTypeID='10400501'
                                where 1=1 and a.ClassID=" + TrainClassID + " order by a.RankSum desc";
            COSystemLib.DataSource.Query(cmdSql.ToString(), null, CereData);
        }
    }
}
