using System.Data;
using System.Web.UI.WebControls;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace COSystemLib
{
    /// <summary>
    /// 把某类型的系统参数（System_ParamValue）绑定到下拉框：文本为 ParamValueName，值按 valueKind 取。
    /// valueKind：1 取 ParamValueID，7 取 ParamValueName，其它取 ParamValue。
    /// </summary>
    public class BindData
    {
        public BindData(string paramTypeId, ListControl list, int valueKind)
            : this(paramTypeId, list, valueKind, null)
        {
        }

        public BindData(string paramTypeId, ListControl list, int valueKind, string selectedValue)
        {
            DataTable dt = new SystemParamValue().queryParam(PublicFuction.CNullToInt(paramTypeId));
            list.Items.Clear();
            foreach (DataRow r in dt.Rows)
            {
                string text = PublicFuction.CNullToStr(r["ParamValueName"]);
                string value = valueKind == 1 ? PublicFuction.CNullToStr(r["ParamValueID"])
                    : valueKind == 7 ? text : PublicFuction.CNullToStr(r["ParamValue"]);
                list.Items.Add(new ListItem(text, value));
            }
            if (!string.IsNullOrEmpty(selectedValue) && list.Items.FindByValue(selectedValue) != null)
                list.SelectedValue = selectedValue;
        }
    }
}
