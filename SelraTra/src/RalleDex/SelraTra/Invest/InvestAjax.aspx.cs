/*
 * Answers AJAX calls about questionnaires by calling the public method named in the "method"
 * request value. Each handler reads the member ID from Session["WebUserID"], passes the work to
 * InvestPlan and writes a JSON object with Code and Message. Response.End closes each reply so no
 * page markup follows the JSON.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using log4net;
using Newtonsoft.Json;

namespace RalleDex.SelraTra.Invest
{
    public partial class InvestAjax : System.Web.UI.Page
    {
        #region ajax处理页面
        protected void Page_Load(object sender, EventArgs e)
        {

            // GetMethod finds only a public method with this exact name, and an unknown name
            // throws. Invoke passes no arguments, so only parameterless methods can be called this
            // way.
            string method = Request["method"];
            //get type's class
            Type t = GetType();
            //获取函数
            System.Reflection.MethodInfo method1 = t.GetMethod(method);
            if (method1 == null)
                throw new Exception("The method \"" + method + "\" is not found.");
            //调用函数
            method1.Invoke(this, null);
        }
        #endregion
        /// <summary>
        /// 检查是否已填写问卷
        /// </summary>
        public void CheckWriteStatus()
        {

            string type = Request["InvestType"];
            string memberId = COSystemLib.Base.PublicFuction.CNullToStr(Session["WebUserID"]);
            // Code 100 means the questionnaire of this InvestType was already filled in, and Code
            // 200 means it was not.
            if (new WyglClass.Invest.InvestPlan().IfWriteDone(type, memberId))
            {
                Response.Write(JsonConvert.SerializeObject(new { Code = 100, Message = "您已经填写过问卷！" }));
            }
            else
            {
                Response.Write(JsonConvert.SerializeObject(new { Code = 200, Message = "" }));
            }
            Response.End();
        }
       

        /// <summary>
        /// 保存课题结果
        /// </summary>
        public void SaveInvestResult()
        {
            string results = COSystemLib.Base.PublicFuction.CNullToStr(Request["addResult"]);
            string memberId = COSystemLib.Base.PublicFuction.CNullToStr(Session["WebUserID"]);
            // The Code and Message from InvestPlan's ReturnCode are passed to the client
            // unchanged.
            COSystemLib.Base.ReturnCode retCode = new WyglClass.Invest.InvestPlan().SaveInvestResult(results, memberId);
            Response.Write(JsonConvert.SerializeObject(new { retCode.Code, retCode.Message }));
            Response.End();
        }
        /// <summary>
        /// 检查用户是否参与
        /// </summary>
        public void CheckIfJoin()
        {
            string memberId = COSystemLib.Base.PublicFuction.CNullToStr(Session["WebUserID"]);
            bool ifJoin = new WyglClass.Invest.InvestPlan().CheckIfJoin(memberId);
            // Code is always 200, and the joined or not-joined answer is carried only in the
            // Message text.
            Response.Write(JsonConvert.SerializeObject(new { Code = 200, Message = ifJoin ? "已参与" : "未参与" }));
            Response.End();
        }
    }
}
