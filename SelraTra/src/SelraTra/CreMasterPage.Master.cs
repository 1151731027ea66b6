/*
 * Master page that holds the shared layout placeholders and two helpers the markup can call. One
 * marks the active menu entry from the NewsClassID request value. The other picks the home page
 * URL for the current Util.RegType. Both read request or Util state on every call and keep nothing
 * between calls.
 */
namespace SelraTra 
{
     using System;
     using System.Web;
     using System.Web.Security;
     using System.Web.UI;
     using System.Web.UI.WebControls;
     using System.Web.UI.WebControls.WebParts;
     using System.Web.UI.HtmlControls;
    using SelraTra.Common;

     public class CreMasterPage : System.Web.UI.MasterPage
     {
         protected System.Web.UI.WebControls.ContentPlaceHolder head;
         protected RalleDex.control.siteTop_Cre1 siteTop9;
         protected System.Web.UI.WebControls.ContentPlaceHolder Page_Link;
         protected System.Web.UI.WebControls.ContentPlaceHolder Page_Content;
         protected System.Web.UI.HtmlControls.HtmlGenericControl divCopyright;
         protected RalleDex.control.siteBottom_Cre siteBottom1;
         protected System.Web.UI.WebControls.ContentPlaceHolder Page_Script;

         protected void Page_Load(object sender, EventArgs e)
         {
         }

        #region 判断是否为当前栏目 GetSelClass(long selClassID)
        /// <summary>
        /// 判断是否为当前栏目
        /// </summary>
        /// <param name="selClassID"></param>
        /// <returns></returns>
        public string GetSelClass(long selClassID)
        {
            // A missing or empty NewsClassID is treated as "0", so only selClassID 0 then counts
            // as current.
            string currClassID = string.IsNullOrEmpty(Request["NewsClassID"])
                                     ? "0"
                                     : Request["NewsClassID"];
            // This is a prefix match, not equality: NewsClassID "105" gives "MenuSel" for
            // selClassID 1 and 10 as well as 105.
            return currClassID.IndexOf(selClassID.ToString()) == 0 ? "MenuSel" : "";
        }
        #endregion

         /// <summary>
       /// 获得首页地址
       /// </summary>
           /// <returns></returns>
       public string GetDefaultUrl()
       {
           // RegType 2, 3 and 4 switch to their own default pages, and any other value keeps
           // Default.aspx, all under Util.PathPrefix.
           string url = Util.PathPrefix + "Default.aspx";
           int RegType = Util.RegType;
           if (RegType == 2)
               url = Util.PathPrefix + "RalvarioDefault.aspx";
           else
               if (RegType == 3)
                   url = Util.PathPrefix + "QuaderioDefault.aspx";
               else
               if (RegType == 4)
                   url = Util.PathPrefix + "TorvevioDefault.aspx";
           return url;
       }
     }
}
