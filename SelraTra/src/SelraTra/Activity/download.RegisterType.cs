namespace SelraTra.Activity
{
    public partial class download
    {
        // The associations RegType (System_ParamValue 10403015) is compared with; nested so that the page's lookup finds it
        // before BasePage.RegisterType (a string). Numbers as the site serves them: BasePage sends 3 to QuaderioLogin (武汉)
        // and 9 to CdLogin (成都); ActivityList lists the Gd activities only for 5; MeetingInfoV2_Norsalix serves 1 and 10.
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
