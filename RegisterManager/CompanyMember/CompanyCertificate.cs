/*
 * Read-only lookups for certificates: the certificate kinds, a search by free condition, and one
 * project manager archive by ID.
 */
using System.Data;
using COSystemLib;
using COSystemLib.Base;

namespace RegisterManager.CompanyMember
{
    /// <summary>
    /// 证书查询（Register_Certificate 个人证书，Register_CertificateKind 证书类别，Register_ProjectManagerArchive 项目经理档案）
    /// </summary>
    public class CompanyCertificate
    {
        /// <summary>证书类别：KindId、KindName</summary>
        public DataTable GetCertificateTypeList()
        {
            DataTable dt = new DataTable();
            DataSource.Query("Select KindId,KindName From Register_CertificateKind Order By OrderID,KindId", dt);
            return dt;
        }

        /// <summary>按条件查证书（条件不带前导 and，列为证书表列），URL 为持证人照片，KindName 为类别名称</summary>
        public DataTable GetCertificateByCondition(string where)
        {
            DataTable dt = new DataTable();
            // where follows "Where" directly with no "1=1", so it must be a complete condition.
            // Because it filters the derived table T, it may also use KindName and URL.
            DataSource.Query(@"Select * From (Select C.*,C.HeadURL URL,K.KindName From Register_Certificate C
                Left Join Register_CertificateKind K On K.KindId=C.CertificateType) T Where " + where + " Order By ID", dt);
            return dt;
        }

        /// <summary>项目经理档案</summary>
        public DataTable GetProjectManagerArchive(string id)
        {
            ParameterList pl = new ParameterList();
            pl.addParameter("@ID", PublicFuction.CNullToInt64(id));
            DataTable dt = new DataTable();
            DataSource.Query("Select * From Register_ProjectManagerArchive Where ID=@ID", pl, dt);
            return dt;
        }
    }
}
