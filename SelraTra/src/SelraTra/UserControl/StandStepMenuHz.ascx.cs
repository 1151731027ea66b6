/*
 * Chooses the recommender shown by the step menu from MemberType alone, with no GeneralStatus
 * branch and no CurMemberType check. Type 5 uses EexCouncilID, type 6 uses DeputySecretaryID and
 * type 2 uses CouncilID. SetData then serializes the recommender rows into JsonRecommen, sets
 * memberType to the passed tag and shows litStep.
 */
using System.Web.UI.WebControls;
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using Newtonsoft.Json;

namespace SelraTra.UserControl
{
    public class StandStepMenuHz : UserControlBase
    {
        protected Literal litStep;
        CompanyMember cmBll = new CompanyMember();
        CompanyMemberRecommen cmrBll = new CompanyMemberRecommen();
        protected int memberType = 0;
        protected string JsonRecommen = "[]";
        //身份证件注册企业
        protected string RegisterType = "";

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Starts from ShowStepMenu; only a found recommender can turn the menu on, and nothing
            // here turns it off.
            litStep.Visible = ShowStepMenu;
            var dt = cmBll.GetCompanyMember(WEBUserID.ToString());
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                var row = dt.Rows[0];
                

                memberType = PublicFuction.CNullToInt(row["MemberType"]);
                RegisterType = PublicFuction.CNullToStr(row["RegisterType"]);


                if (memberType == 5 && PublicFuction.CNullToInt64(row["EexCouncilID"]) != 0)
                {
                    SetData(PublicFuction.CNullToInt64(row["EexCouncilID"]), 5);
                }
                else if (memberType == 6 && PublicFuction.CNullToInt64(row["DeputySecretaryID"]) != 0)
                {
                    SetData(PublicFuction.CNullToInt64(row["DeputySecretaryID"]), 6);
                }
                else if (memberType == 2)
                {
                    // The tag passed is 2, so for this type memberType stays 2 after SetData.
                    SetData(PublicFuction.CNullToInt64(row["CouncilID"]), 2);
                }              
            }
        }

        /// <summary>
        /// IDs of zero or below, and empty lookups, leave every field unchanged.
        /// </summary>
        void SetData(long recommenByID, int mType)
        {
            if (recommenByID > 0)
            {
                var dr = cmrBll.GetRecommenByID(recommenByID.ToString());
                if (dr != null && dr.Rows.Count > 0)
                {                 
                    memberType = mType;
                    JsonRecommen = JsonConvert.SerializeObject(dr);
                    litStep.Visible = true;
                }
            }
        }

        #region 属性
        bool _showStepMenu = false;
        public bool ShowStepMenu
        {
            get { return _showStepMenu; }
            set { _showStepMenu = value; }
        }
        #endregion
    }
}
