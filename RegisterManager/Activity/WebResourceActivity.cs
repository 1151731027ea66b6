using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.Activity
{
    /// <summary>
    /// 服务平台活动与短信（短信写入待发队列 System_SendMessage，由发送程序发出）
    /// </summary>
    public class WebResourceActivity
    {
        /// <summary>短信模板（System_ParamValue：ParamValue 模板内容，ParamValueName 模板名称）</summary>
        public DataTable GetMessageModal(string paramTypeId, string paramValueId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ParamTypeID", paramTypeId);
            pl.addParameter("@ParamValueID", paramValueId);
            DataTable dt = new DataTable();
            DataSource.Query("Select * From System_ParamValue with(nolock) Where ParamTypeID=@ParamTypeID And ParamValueID=@ParamValueID", pl, dt);
            return dt;
        }

        /// <summary>把一条短信加入待发队列</summary>
        /// <param name="mobile">手机号</param>
        /// <param name="content">内容</param>
        /// <param name="sendType">发送方式（0 立即）</param>
        /// <param name="messageType">短信类别（模板名称）</param>
        public ReturnCode AddToSendMessageNew(string mobile, string content, string sendType, string messageType)
        {
            if (string.IsNullOrEmpty(mobile) || string.IsNullOrEmpty(content))
                return new ReturnCode(-1, "手机号或短信内容为空");
            ParameterList pl = new ParameterList();
            pl.addParameter("@Mobile", SqlDbType.VarChar, 50, mobile);
            pl.addParameter("@Content", SqlDbType.NVarChar, 1000, content);
            pl.addParameter("@SendType", PublicFuction.CNullToInt(sendType));
            pl.addParameter("@MessageType", SqlDbType.NVarChar, 100, messageType ?? string.Empty);
            ReturnCode rc = DataSource.Execute("Insert Into System_SendMessage(Mobile,Content,SendType,MessageType,CreateDate,SendStatus) Values(@Mobile,@Content,@SendType,@MessageType,GETDATE(),0)", pl);
            if (rc.Code == ReturnCode.Success) rc.Summary = "短信已发送";
            return rc;
        }
    }
}
