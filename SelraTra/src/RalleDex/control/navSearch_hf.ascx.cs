/*
 * Code-behind for a navigation search control that shows the NavName supplied by its host in the
 * lblNavName label and also holds a KeyWord value.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace RalleDex.control
{
    public partial class navSearch_hf : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // NavName is copied only on first load. On postback the label normally keeps its text
            // through view state. NavName must therefore be set before this control's Load event,
            // for example in markup.
            if (!IsPostBack)
            {
                this.lblNavName.Text = NavName;
            }
        }
        string _navName;
        public string NavName
        {
            get
            {
                return _navName;
            }
            set
            {
                _navName = value;
            }
        }
        string _keyWord;
        public string KeyWord
        {
            get
            {
                return _keyWord;
            }
            set
            {
                _keyWord = value;
            }
        }
    }
}
