/*
 * Decides whether the step menu is shown and which recommender record the markup receives as JSON.
 * Page_Load starts from ShowStepMenu and loads the web user's company member row. It turns the
 * menu on for CurMemberType 5 or 6 when JudgeIsOrNotRecommen is true for the row's CouncilID. It
 * then picks a recommender ID, EexCouncilID or CouncilID, by GeneralStatus and MemberType, and
 * passes it to SetData. When the record is found, SetData replaces memberType, serializes the rows
 * into JsonRecommen and shows the menu. Without a member row, ShowStepMenu alone decides
 * visibility and JsonRecommen stays "[]".
 */
using System.Web.UI.WebControls;
using COSystemLib.Base;
using RegisterManager.CompanyMember;
using Newtonsoft.Json;

namespace SelraTra.UserControl
{
    public class StandStepMenu : UserControlBase
    {
        protected Literal litStep;
        CompanyMember cmBll = new CompanyMember();
        CompanyMemberRecommen cmrBll = new CompanyMemberRecommen();
        /// <summary>
        /// Holds the row's MemberType until SetData replaces it with the type tag passed in.
        /// </summary>
        protected int memberType = 0;
        protected string JsonRecommen = "[]";
        //身份证件注册企业
        protected string RegisterType = "";

        protected void Page_Load(object sender, System.EventArgs e)
        {
            litStep.Visible = ShowStepMenu;
            var dt = cmBll.GetCompanyMember(WEBUserID.ToString());
            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
            {
                var row = dt.Rows[0];
                var reIsOrNot = cmBll.JudgeIsOrNotRecommen(row["CouncilID"].ToString());
                if (reIsOrNot)
                {
                    if (row["CurMemberType"].ToString() == "5" || row["CurMemberType"].ToString() == "6")
                    {
                        litStep.Visible = true;
                    }
                }
                memberType = PublicFuction.CNullToInt(row["MemberType"]);
                RegisterType = PublicFuction.CNullToStr(row["RegisterType"]);
                // For GeneralStatus 0 or 2, a positive EexCouncilID wins and is tagged as type 6;
                // otherwise CouncilID is used and tagged as 5.
                if (row["GeneralStatus"].ToString() == "0" || row["GeneralStatus"].ToString() == "2")
                {
                    //推荐人不能查看自己推荐的单位
                    if (PublicFuction.CNullToInt64(row["EexCouncilID"]) > 0) ///代办人，总经理登录
                    {
                        SetData(PublicFuction.CNullToInt64(row["EexCouncilID"]), 6);
                    }
                    else
                    {
                        SetData(PublicFuction.CNullToInt64(row["CouncilID"]), 5);
                    }
                }
                else
                {
                    // For other statuses, the choice follows MemberType. Type 5 uses CouncilID
                    // when set, or EexCouncilID only when RType is 9. Type 6 uses EexCouncilID,
                    // and type 2 uses CouncilID tagged as 5. Other types leave JsonRecommen as
                    // "[]".
                    if (memberType == 5 && PublicFuction.CNullToInt64(row["CouncilID"]) != 0)
                    {
                        SetData(PublicFuction.CNullToInt64(row["CouncilID"]), 5);
                    }
                    else if (memberType == 5 && PublicFuction.CNullToInt64(row["CouncilID"]) == 0 && PublicFuction.CNullToInt64(row["EexCouncilID"]) != 0)
                    {
                        if (RType == 9)
                        {
                            SetData(PublicFuction.CNullToInt64(row["EexCouncilID"]), 5);
                        }
                    }
                    else if (memberType == 6 && PublicFuction.CNullToInt64(row["EexCouncilID"]) != 0)
                    {
                        SetData(PublicFuction.CNullToInt64(row["EexCouncilID"]), 6);
                    }
                    else if (memberType == 2)
                    {
                        SetData(PublicFuction.CNullToInt64(row["CouncilID"]), 5);
                    }
                }
            }
        }

        /// <summary>
        /// IDs of zero or below, and lookups that return no rows, change nothing, so memberType
        /// keeps the row's value and the menu keeps its earlier visibility.
        /// </summary>
        void SetData(long recommenByID, int mType)
        {
            if (recommenByID > 0)
            {
                var dr = cmrBll.GetRecommenByID(recommenByID.ToString());
                if (dr != null && dr.Rows.Count > 0)
                {
                    memberType = mType;
                    // The whole DataTable is serialized, which gives a JSON array with one object
                    // per row.
                    JsonRecommen = JsonConvert.SerializeObject(dr);
                    litStep.Visible = true;
                }
            }
        }

        #region 属性
        bool _showStepMenu = false;
        /// <summary>
        /// Only counts if set before Load, for example by a markup attribute, because Page_Load
        /// reads it first.
        /// </summary>
        public bool ShowStepMenu
        {
            get { return _showStepMenu; }
            set { _showStepMenu = value; }
        }
        #endregion
    }
}
