/*
 * Reads and writes reward-and-punishment types in HR_PunishmentsType through BusinessBase. The
 * query methods build their own SQL and return a DataTable. add, update and delete fill the
 * inherited Parameters and conditions, then call submit with the kind of operation. CreateView
 * only runs a stored procedure and returns its ReturnCode.
 */
using System;
using System.Data;
using COSystemLib.Ado;
using COSystemLib.Base;
using COSystemLib;

namespace Hr.Punishments
{
    public class PunishmentsTypeSet:COSystemLib.BusinessBase
    {
        /// <summary>
        /// The table name given to the base class is the target of every submit made by add, update
        /// and delete.
        /// </summary>
        public PunishmentsTypeSet() : base("Hr_PunishmentsType")
        { }
        /// <summary>
        /// 根据ID查询奖惩类型信息
        /// </summary>
        public DataTable findPunishmentsTypeID(string PunishmentsTypeID)
        {
		    string strSql = " SELECT * from HR_PunishmentsType  WITH(NOLOCK) ";
            ParameterList pl = new ParameterList();
            // A null or empty id returns every row; otherwise only the row with that id is
            // returned, bound as BigInt after CNullToInt64.
            if (PunishmentsTypeID!=null && !PunishmentsTypeID.Equals(""))
            {
                strSql = strSql + " where  PunishmentsTypeID = @PunishmentsTypeID ";
                pl.addParameter("@PunishmentsTypeID", SqlDbType.BigInt, 0, PublicFuction.CNullToInt64(PunishmentsTypeID));
            }
            DataTable dt = new DataTable();
            DataSource.Query(strSql, pl, dt);
            return dt;
        }
        /// <summary>
        /// 查询所有奖惩类型信息
        /// </summary>
        public DataTable findA()
        {
		    // Joins each type to its parameter value name and turns IsEnabled '1' into 是 and
		    // anything else, null included, into 否; rows come back in OrderID order.
		    string strSql = " SELECT A.*,B.ParamValueName,CASE WHEN IsEnabled='1' THEN '是' ELSE '否' END AS IsEnabledName from HR_PunishmentsType A WITH(NOLOCK) \n Left join System_paramValue B WITH(NOLOCK) on (A.PunishmentsType = B.ParamValue and B.ParamTypeId =10405001) \n Order by A.OrderID \n";
            DataTable dt = new DataTable();
            DataSource.Query(strSql,null, dt);
            return dt;
        }

        /// <summary>
        /// 新增奖惩类型信息
        /// </summary>
        /// <param name="PunishmentsType">奖惩类别,必填</param>
        /// <param name="PunishmentsName">奖惩类型名称</param>
        /// <param name="PunishmentsDepict">类型描述</param>
        /// <param name="OrderID">排序编号,必填</param>
        /// <param name="IsEnabled">是否启用,必填</param>
        public int add(string PunishmentsType,string PunishmentsName,string PunishmentsDepict,string OrderID,string IsEnabled)
        {
            // All five values are passed as the strings received; this method itself checks none
            // of the fields marked required.
            Parameters.addParameter("@PunishmentsType", PunishmentsType);
            Parameters.addParameter("@PunishmentsName", PunishmentsName);
            Parameters.addParameter("@PunishmentsDepict", PunishmentsDepict);
            Parameters.addParameter("@OrderID", OrderID);
            Parameters.addParameter("@IsEnabled", IsEnabled);
            return submit(OperatorType.Add);
        }

        /// <summary>
        /// 更新奖惩类型信息
        /// </summary>
        /// <param name="PunishmentsType">奖惩类别,必填</param>
        /// <param name="PunishmentsName">奖惩类型名称</param>
        /// <param name="PunishmentsDepict">类型描述</param>
        /// <param name="OrderID">排序编号,必填</param>
        /// <param name="PunishmentsTypeID">标识</param>
        /// <param name="IsEnabled">是否启用</param>
        public int update(string PunishmentsType,string PunishmentsName,string PunishmentsDepict,string OrderID,string PunishmentsTypeID,string IsEnabled)
        {
            Parameters.addParameter("@PunishmentsType", PunishmentsType);
            Parameters.addParameter("@PunishmentsName", PunishmentsName);
            Parameters.addParameter("@PunishmentsDepict", PunishmentsDepict);
            Parameters.addParameter("@OrderID", OrderID);
			Parameters.addParameter("@IsEnabled", IsEnabled);
			// The id goes through CNullToInt64 before it is written into the condition, so only a
			// number reaches the Where text.
			Parameters.addConditions("AND","PunishmentsTypeID=" + PublicFuction.CNullToInt64(PunishmentsTypeID));
            return submit(OperatorType.Update);
        }

        /// <summary>
        /// 删除奖惩类型信息
        /// </summary>
        public int delete(string PunishmentsTypeID)
        {
			// Uses the same numeric condition as update; submit with Delete removes the matching
			// rows.
			Parameters.addConditions("AND","PunishmentsTypeID=" + PublicFuction.CNullToInt64(PunishmentsTypeID));
			return submit(OperatorType.Delete);
        }


        public ReturnCode CreateView()
        {
            // Runs HR_Punishments_CreateView with no parameters and returns its ReturnCode
            // unchanged.
            return DataSource.RunProc("HR_Punishments_CreateView", null);
        }
    }
}
