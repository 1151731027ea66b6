/*
 * Marks the active left-menu entry: pages call GetSelClass for each menu item, and it compares
 * that item's id with the NewsClassID value of the current request.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace RalleDex.SelraTra.RCenter
{
    public class RCenterMasterPage : System.Web.UI.MasterPage
    {
        protected ContentPlaceHolder head;
        protected RalleDex.control.siteOnlyTop siteOnlyTop1;
        protected ContentPlaceHolder Page_Content;
        protected HtmlGenericControl divCopyright;
        protected RalleDex.control.siteOnlyBottom siteBottom1;
        protected ContentPlaceHolder Page_Script;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// 过程左侧菜单选中
        /// </summary>
        /// <param name="selClassID">菜单ID</param>
        /// <returns></returns>
        public string GetSelClass(long selClassID)
        {
            string strReqState = (string.IsNullOrEmpty(this.Request["NewsClassID"])) ? "0" : Request["NewsClassID"]; //当前菜单

            // This is a prefix match, not equality. With NewsClassID=501020, ids 5010 and 501020
            // both get "MenuSel" while 502 gets "". With no NewsClassID, the "0" default matches
            // only an id of 0.
            return strReqState.IndexOf(selClassID.ToString()) == 0 ? "MenuSel" : "";
        }
    }
}
