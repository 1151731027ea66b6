namespace SelraTra.Activity
{
    public partial class download
    {
        /// <summary>
        /// 协会（System_ParamValue 10403015，与 RegType 比较）。
        /// </summary>
        // Nested so that the page's RegisterType names this enum, not BasePage.RegisterType (a string).
        // Numbers as the rest of the site serves them: BasePage sends 3 to QuaderioLogin (武汉) and 9 to
        // CdLogin (成都); ActivityList lists the Gd activities only for 5; MeetingInfoV2_Norsalix serves 1 and 10.
        public enum RegisterType
        {
            SelraTra = 1,
            WHMember = 3,
            GDMember = 5,
            CDMember = 9,
            NORSALIXGreenMember = 10
        }
    }
}
