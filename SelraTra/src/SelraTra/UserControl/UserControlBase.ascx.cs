/*
 * Gives user controls the member data of their hosting page. When the page derives from BasePage,
 * its MemberServices and MemberType are reused. Otherwise a new BasePage is created only to read
 * them. The site type comes straight from Util.RegType.
 */
namespace SelraTra.UserControl
{
    public class UserControlBase : System.Web.UI.UserControl
    {
        /// <summary>
        /// 用户会员服务套餐列表
        /// </summary>
        public char[] MemberServices
        {
            get
            {
                // Reusing the hosting page keeps its cached service string, so the member is not
                // queried a second time.
                Common.BasePage page = this.Page as Common.BasePage;
                if (page != null)
                {
                    return page.MemberServices;
                }
                else return new SelraTra.Common.BasePage().MemberServices;
            }
            // The setter ignores any value assigned to it.
            set { }
        }

         /// <summary>
        /// 当前会员ID
        /// </summary>
        public long WEBUserID
        {
            get { 
                // Reads the session key "WebUserID". ASP.NET session keys are case-insensitive, so
                // this is the same entry that BasePage uses as "WEBUserID".
                return COSystemLib.Base.PublicFuction.CNullToInt64(Session["WebUserID"]); 
            }
        }

        /// <summary>
        /// 当前企业类型:诊所/个人/搞宾/商户
        /// </summary>
        public int MType
        {
            get
            {
                // Through BasePage.MemberType, reading this can redirect to a login page when no
                // member is logged in.
                Common.BasePage page = this.Page as Common.BasePage;
                if (page != null)
                {
                    return page.MemberType;
                }
                else return new SelraTra.Common.BasePage().MemberType;
            }
        }
        /// <summary>
        /// 企业所在网站
        /// </summary>
        public int RType
        {
            get
            {
                return SelraTra.Common.Util.RegType;
            }
        }
    }

}
