/*
 * Holds one row of a member directory result as plain settable properties with no logic of its
 * own, so each value is exactly what was assigned.
 */
using System;

namespace RegisterManager.CompanyMember
{
    /// <summary>会员单位（会员名录查询的一行）</summary>
    public class CompanyMemberEntity
    {
        public long ID { get; set; }
        public long MemberID { get; set; }
        public string CompanyName { get; set; }
        public string RegisterType { get; set; }
        /// <summary>所属专业委员会</summary>
        public string ZwhName { get; set; }
        public string CompanyProvince { get; set; }
        public string CompanyCity { get; set; }
        public string Address { get; set; }
        public string Telephone { get; set; }
        public string WebSite { get; set; }
        /// <summary>
        /// Numeric member type kept beside its display text in MemberTypeName; the two are set
        /// independently and nothing here keeps them in step.
        /// </summary>
        public int MemberType { get; set; }
        public string MemberTypeName { get; set; }
        public string MemberNo { get; set; }
        /// <summary>
        /// Nullable, so a member without a membership date stays null instead of a default
        /// DateTime.
        /// </summary>
        public DateTime? MemberDate { get; set; }
    }
}
