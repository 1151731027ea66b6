/*
 * Lets a logged-in site user view and save the property-service basic information for a resource.
 * With method=save, Save copies every posted field into a Hashtable, passes it to NewSave1 and
 * reports through ShowMessage. Otherwise Page_Load finds the record by the query id, or by looking
 * up the user's activity for the resource, and loads its row for GetValue. It also sets the title
 * and the hidden fields. WEBUserID is required both in OnInit and in Page_Load.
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
    public partial class PropertyServiceBasicInfo : BasePage
    {
        private WebResourcePractitionersInfo practitionersInfoBLL = new WebResourcePractitionersInfo();
        private WebResourcePropertyServiceBasicInfo webResourcePropertyServiceInfoBLL = new WebResourcePropertyServiceBasicInfo("Register_WebResource_PropertyServiceBasicInfo");
        /// <summary>
        /// Stays null until a record is found, and while it is null GetValue returns "" for every
        /// column.
        /// </summary>
        protected DataRow row;
        protected string strTitle = "";
        private bool isGet = false;
        protected Resource resource;
        /// <summary>
        /// Ends the request with JSON type 444 when the base page reports no WEBUserID. Otherwise
        /// it returns without any further setup.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (WEBUserID == null)
            {
                Response.Clear();
                Response.Write(JsonConvert.SerializeObject(new { type = 444, message = -1 })); Response.End();
            }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            resource = new Resource();
            //写入活动大赛参赛信息表
            string method = Request.QueryString["method"];
            string resourceId = Request.QueryString["resourceId"];
            long ID = PublicFuction.CNullToInt64(Request.QueryString["id"]);
            string webUserId = string.Empty;
            if (this.WEBUserID != null)
            {
                webUserId = Session["WEBUserID"].ToString();
            }
            else
            {
                // The JSON type 445 reply echoes the requested id as its message.
                Response.Write(JsonConvert.SerializeObject(new { type = 445, message = ID }));//登录失效
                Response.End();
            }
            // resourceId falls back to a posted form field when it is missing from the query
            // string.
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
                // Without an id, the activity is found by filtering on the current web user as
                // member and on the numeric resourceId. The first match supplies both the activity
                // id and the title.
                if (PublicFuction.CNullToInt64(ID) < 1)
                {
                    DataTable table1 = webResourcePropertyServiceInfoBLL.GetInfoByQurey(" and B.MemberID=" + WEBUserID + " and C.ID=" + PublicFuction.CNullToInt64(resourceId));
                    if (table1 != null && table1.Rows != null && table1.Rows.Count > 0)
                    {
                        ID = PublicFuction.CNullToInt64(table1.Rows[0]["WebResourceActivityID"]);
                        strTitle = PublicFuction.CNullToStr(table1.Rows[0]["Title"]);
                    }
                }

                // ID here is either the query value or the activity id found by the lookup above.
                if (ID > 0)
                {
                    DataTable dt = webResourcePropertyServiceInfoBLL.GetInfoByResourceActivityID(ID.ToString());
                    if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                    {
                        isGet = true;
                        row = dt.Rows[0];
                        hidID.Value = row["ID"].ToString();
                        strTitle = PublicFuction.CNullToStr(dt.Rows[0]["Title"]);
                        hidWebResourceActivityId.Value= ID.ToString();
                    }

                }
                // The activity title from GetActivityTitle is used only when neither lookup
                // produced a title.
                if (strTitle == "")
                {
                    strTitle = GetActivityTitle(resourceId);
                }
            }
            // Set on every path that reaches this point, including save.
            hidResourceId.Value = resourceId;
        }
        /// <summary>
        /// A query id of 0 or less marks the record as new, and the id is then taken from the form.
        /// NewSave1 updates ID through ref, so ShowMessage receives the saved id. For saveType 2,
        /// SetContinuityNumber gets the number from result.Summary for new records, with hyphens
        /// removed so "-123" becomes 123. Existing records use the query webResourceActivityId
        /// instead.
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
            int saveType = PublicFuction.CNullToInt(Request.QueryString["saveType"]);
            long webResourceActivityId = PublicFuction.CNullToInt64(Request.QueryString["webResourceActivityId"]);
            bool newInfo = false;
            if (ID <= 0)
            {
                newInfo = true;
                ID = PublicFuction.CNullToInt64(Request.Form["id"]);
            }
            ReturnCode result = webResourcePropertyServiceInfoBLL.NewSave1(ht, ref ID, WebUserID, saveType);
            if (saveType == 2)
                webResourcePropertyServiceInfoBLL.SetContinuityNumber(WebUserID, newInfo ? PublicFuction.CNullToInt64(result.Summary.Replace("-", "")) : webResourceActivityId, 0);
            ShowMessage(result, ID.ToString());
        }


        /// <summary>
        /// Reads one column of the loaded row as a string, or "" when no record was loaded. A
        /// column name that the loaded row lacks makes the DataRow indexer throw.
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
