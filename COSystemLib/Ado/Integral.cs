/*
 * Awards member-company points for published resources. GetScoreByResourceId resolves a resource's
 * points category and value from the parameter table. CheckIntegralStatus reuses that result to
 * look for a matching score row for the member, and AddCompanyScore inserts a row. The insert does
 * not test for an existing row itself, so callers check first to keep one award per resource and
 * member.
 */
using System;
using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    /// <summary>
    /// 会员单位积分（Register_CompanyScore）。报名、填报等信息（WEB_Resource.IntegralType）按积分类别（System_ParamValue 类型 10704020：
    /// 参数号为类别代码，参数值为分值，名称为类别名称）发放积分，一条信息对一个会员只发一次。
    /// </summary>
    public class Integral
    {
        /// <summary>信息的积分：TypeCode 类别代码、TypeValue 分值、TypeName 名称（类别名称：信息标题）；信息不发积分时无行</summary>
        public DataTable GetScoreByResourceId(string resourceId)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(resourceId));
            DataTable dt = new DataTable();
            // The inner join drops resources whose IntegralType has no enabled (ParamFlag=1)
            // category in type 10704020, so those give an empty table. TypeName is the category
            // name, a full-width colon and the title (empty when the title is null), e.g.
            // "category：title".
            DataSource.Query(@"Select Cast(P.ParamValueID As nvarchar(20)) As TypeCode,P.ParamValue As TypeValue,P.ParamValueName+'：'+IsNull(W.Title,'') As TypeName
From WEB_Resource W Inner Join System_ParamValue P On P.ParamTypeID=10704020 And P.ParamValueID=W.IntegralType And P.ParamFlag=1
Where W.ID=@ID", pl, dt);
            return dt;
        }

        /// <summary>该信息的积分是否已发给该会员</summary>
        public bool CheckIntegralStatus(string resourceId, string memberId)
        {
            DataTable rule = GetScoreByResourceId(resourceId);
            // A resource without an enabled category counts as never awarded.
            if (rule.Rows.Count == 0) return false;
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberId));
            pl.addParameter("@TypeCode", PublicFuction.CNullToStr(rule.Rows[0]["TypeCode"]));
            pl.addParameter("@TypeName", PublicFuction.CNullToStr(rule.Rows[0]["TypeName"]));
            DataTable dt = new DataTable();
            // Matching on TypeName as well as TypeCode ties the award to this resource's title. If
            // the title or category name changes later, earlier awards no longer match and the
            // check returns false.
            DataSource.Query("Select Count(*) From Register_CompanyScore Where MemberID=@MemberID And TypeCode=@TypeCode And TypeName=@TypeName", pl, dt);
            return dt.Rows.Count > 0 && PublicFuction.CNullToInt(dt.Rows[0][0]) > 0;
        }

        /// <summary>给会员记一笔积分</summary>
        public ReturnCode AddCompanyScore(string memberId, string yearTerm, string typeCode, string typeValue, string typeName)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@MemberID", PublicFuction.CNullToInt64(memberId));
            pl.addParameter("@YearTerm", yearTerm);
            pl.addParameter("@TypeCode", typeCode);
            pl.addParameter("@TypeValue", PublicFuction.CNullToDec(typeValue));
            pl.addParameter("@TypeName", typeName);
            // CreateDate is the web server's local clock, not the database's.
            pl.addParameter("@CreateDate", SqlDbType.DateTime, 8, DateTime.Now);
            return DataSource.Execute("Insert Into Register_CompanyScore(MemberID,YearTerm,TypeCode,TypeValue,TypeName,CreateDate) Values(@MemberID,@YearTerm,@TypeCode,@TypeValue,@TypeName,@CreateDate)", pl);
        }
    }
}
