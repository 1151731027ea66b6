/*
 * Fills a drop-down (an HtmlSelect or any ListControl) with the values of one parameter type. The
 * chained constructors all end in the DataTable one, and the others query System_ParamValue by
 * ParamTypeID first. Each row becomes an item whose text is ParamValueName. Mode 7 uses
 * ParamValueID as the value, and every other mode uses ParamValue.
 */
using System.Data;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace COSystemLib
{
    /// <summary>
    /// 把某类系统参数（System_ParamValue）绑定到下拉框：值为参数号（ParamValueID），文本为名称（ParamValueName），并选中给定的值。
    /// 方式 7 为“参数号/名称”；其它方式以参数值（ParamValue）为值。
    /// </summary>
    /// <summary>BindData 的绑定方式：None 即方式 7，以参数号（ParamValueID）为值、名称为文本</summary>
    public enum CodeType
    {
        None = 7
    }

    public class BindData
    {
        public BindData(string paramTypeId, object control, CodeType codeType, string selectedValue)
            : this(paramTypeId, control, (int)codeType, selectedValue)
        {
        }

        /// <summary>不选中任何项</summary>
        public BindData(string paramTypeId, object control, int mode)
            : this(paramTypeId, control, mode, string.Empty)
        {
        }

        public BindData(string paramTypeId, object control, int mode, string selectedValue)
            : this(paramTypeId, new SystemParamValue().selectParam(" and ParamTypeID='" + PublicFuction.CStrToSqlStr(paramTypeId) + "' "), control, mode, selectedValue)
        {
        }

        /// <summary>用已查出的参数表（可含多类参数，只取 paramTypeId 这一类）绑定</summary>
        public BindData(string paramTypeId, DataTable dt, object control, int mode, string selectedValue)
        {
            ListItemCollection items = null;
            if (control is HtmlSelect) items = ((HtmlSelect)control).Items;
            else if (control is ListControl) items = ((ListControl)control).Items;
            // Controls of any other type are left untouched. A recognised control is cleared
            // first, so binding twice does not duplicate items.
            if (items == null) return;
            items.Clear();
            foreach (DataRow dr in dt.Rows)
            {
                // The type filter applies only when the table has a ParamTypeID column; without
                // that column every row is bound.
                if (dt.Columns.Contains("ParamTypeID") && PublicFuction.CNullToStr(dr["ParamTypeID"]) != paramTypeId) continue;
                string value = mode == 7 ? PublicFuction.CNullToStr(dr["ParamValueID"]) : PublicFuction.CNullToStr(dr["ParamValue"]);
                ListItem li = new ListItem(PublicFuction.CNullToStr(dr["ParamValueName"]), value);
                // An empty selectedValue selects nothing. If several rows share the matching
                // value, each of those items is marked Selected.
                if (!string.IsNullOrEmpty(selectedValue) && value == selectedValue) li.Selected = true;
                items.Add(li);
            }
        }
    }
}
