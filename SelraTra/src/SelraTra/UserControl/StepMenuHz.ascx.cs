/*
 * Gives the markup the web user's company member row, its numeric status and its RegisterType,
 * plus the ShowStepMenu and ShowStepBox flags that the hosting page sets.
 */
using System.Web.UI.WebControls;
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using System.Data;

namespace SelraTra.UserControl
{
    public class StepMenuHz : UserControlBase
    {
        CompanyMember cmBll = new CompanyMember();
        /// <summary>
        /// Null when no member row exists for the user; in that case status keeps 0 and
        /// RegisterType stays empty.
        /// </summary>
        protected DataRow row = null;
        protected int status = 0;
        protected string RegisterType = "";

        protected void Page_Load(object sender, System.EventArgs e)
        {
            var dt = cmBll.GetCompanyMember(WEBUserID.ToString());
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                row = dt.Rows[0];
                status = PublicFuction.CNullToInt(row["status"]);
                RegisterType = PublicFuction.CNullToStr(row["RegisterType"]);
            }
        }

        #region 属性
        bool _showStepMenu = false;
        public bool ShowStepMenu
        {
            get { return _showStepMenu; }
            set { _showStepMenu = value; }
        }

        bool _showStepBox = false;
        public bool ShowStepBox
        {
            get { return _showStepBox; }
            set { _showStepBox = value; }
        }
        #endregion
    }
}
