/*
 * Lets a user view and save property-service basic information without any login gate. OnInit is
 * empty, and the web user id is read from Session["WebUserID"], so it may be an empty string. A
 * record is found only by the query id. Save passes the posted fields to NewSave1 with save type 0
 * and reports through ShowMessage.
 */
using System;
using System.Data;
using COSystemLib.Base;
using Newtonsoft.Json;
using RegisterManager.Activity;
using RegisterManagerLib;
using SelraTra.Common;


namespace SelraTra.Activity
{
    public partial class PropertyServiceBasicInfoSecond : BasePage
    {
        private WebResourcePractitionersInfo practitionersInfoBLL = new WebResourcePractitionersInfo();
        private WebResourcePropertyServiceBasicInfo webResourcePropertyServiceInfoBLL = new WebResourcePropertyServiceBasicInfo("Register_WebResource_PropertyServiceBasicInfo");
        protected DataRow row;
        protected string strTitle = "";
        private bool isGet = false;
        protected Resource resource;
        /// <summary>
        /// An empty override, so neither the base initialisation nor any session check runs.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            resource = new Resource();
            //写入活动大赛参赛信息表
            string method = Request.QueryString["method"];
            string resourceId = Request.QueryString["resourceId"];
            long ID = PublicFuction.CNullToInt64(Request.QueryString["id"]);
            // A missing session value gives the text produced by CNullToStr, which Util.SetService
            // then converts to an int.
            string webUserId = PublicFuction.CNullToStr(Session["WebUserID"]);
            if (string.IsNullOrEmpty(resourceId))
            {
                resourceId = Request.Form["resourceId"];
            }
            if (method == "save")
            {
                Util.SetService(2, PublicFuction.CNullToInt(webUserId));
                Response.Clear();
                System.Collections.Hashtable ht = new System.Collections.Hashtable();

                foreach (string key in Request.Form.AllKeys)
                {
                    ht.Add(key, Request.Form[key]);
                }
                Save(resourceId);
            }
            else
            {
                // Only a positive query id loads a record. Otherwise row stays null and GetValue
                // returns "" everywhere.
                if (ID > 0)
                {
                    DataTable dt = webResourcePropertyServiceInfoBLL.GetInfoByResourceActivityID(ID.ToString());
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        isGet = true;
                        row = dt.Rows[0];
                        // hidID gets the record's own ID, which is different from the activity id
                        // used for the lookup.
                        hidID.Value = row["ID"].ToString();
                        strTitle = PublicFuction.CNullToStr(dt.Rows[0]["Title"]);
                    }

                }
                if (strTitle == "")
                {
                    // The title from GetActivityTitle is used when no record was loaded.
                    strTitle = GetActivityTitle(resourceId);
                }
            }
            hidResourceId.Value = resourceId;
        }
        /// <summary>
        /// The query id is used when it is positive, and the posted id otherwise. NewSave1 updates
        /// it through ref before ShowMessage reports it.
        /// </summary>
        private void Save(string resourceID)
        {
            System.Collections.Hashtable ht = new System.Collections.Hashtable();

            foreach (string key in Request.Form.AllKeys)
            {
                ht.Add(key, Request.Form[key]);
            }
            long UserID = PublicFuction.CNullToInt64(Session["UserID"]);
            long WebUserID = PublicFuction.CNullToInt64(Session["WebUserID"]);
            long ID = PublicFuction.CNullToInt64(Request.QueryString["id"]);
            if (ID <= 0)
                ID = PublicFuction.CNullToInt64(Request.Form["id"]);
            ReturnCode result = webResourcePropertyServiceInfoBLL.NewSave1(ht, ref ID, WebUserID, 0);
            ShowMessage(result, ID.ToString());
        }


        /// <summary>
        /// Returns the named column as a string, or "" when no record was loaded.
        /// </summary>
        protected string GetValue(string colName)
        {
            if (row != null)
            {
                return PublicFuction.CNullToStr(row[colName]);
            }
            else
            {
                return "";
            }
        }
    }
}
