/*
 * Carries an outcome flag paired with a text message, as a plain holder with no behaviour of its
 * own.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using COSystemLib.Base;
using COSystemLib;
using RegisterManager;
using RegisterManager.Activity;
using log4net;
using SelraTra.Common;


namespace RalleDex.SelraTra.CreditManage
{
    public class MsgClass
    {

        private bool _result;
        /// <summary>
        /// Reads false until something sets it.
        /// </summary>
        public bool result
        {
            get { return _result; }
            set { _result = value; }
        }

        private string _message;
        /// <summary>
        /// Null until assigned, since nothing here checks or fills it.
        /// </summary>
        public string message
        {
            get { return _message; }
            set { _message = value; }
        }
    }
}
