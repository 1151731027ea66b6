/*
 * Holds a navigation name and a keyword that the hosting page sets. On first load it shows the
 * name in lblNavName. KeyWord is stored here but not read by this control.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace RalleDex.control
{
    public partial class navSearch : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The label shows null, which renders as empty, unless NavName was assigned before
                // this load step.
                lblNavName.Text = NavName;
            }
        }

        #region 页面属性
        private string _NavName;

        /// <summary>
        /// 导航名称（用于存放当前栏目的名称）
        /// </summary>
        public string NavName
        {
            get { return _NavName; }
            set { _NavName = value; }
        }

        private string _KeyWord;

        /// <summary>
        /// 查询关键字
        /// </summary>
        public string KeyWord
        {
            get { return _KeyWord; }
            set { _KeyWord = value; }
        }
        #endregion
    }
}
