/*
 * Shows a column navigation built from DsNav. The first table's first row supplies the
 * NewsClassName label, and the second table feeds rptNavList.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace RalleDex.control
{
    public partial class navList : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // DsNav must be set before this load step and must hold at least two tables, with
                // a row in the first. Otherwise this line throws.
                lblNewsClassName.Text = DsNav.Tables[0].Rows[0]["NewsClassName"].ToString();
                rptNavList.DataSource = DsNav.Tables[1];
                rptNavList.DataBind();
            }
        }
        #region 页面属性
        /// <summary>
        /// Assigned by the hosting page and read only on first load.
        /// </summary>
        private System.Data.DataSet _DsNav;

        /// <summary>
        /// 栏目导航数据
        /// </summary>
        public System.Data.DataSet DsNav
        {
            get { return _DsNav; }
            set { _DsNav = value; }
        }
        #endregion
    }
}
