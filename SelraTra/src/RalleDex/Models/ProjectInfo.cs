/*
 * Holds one project record as string properties backed by private fields, plus a public list of
 * SonProperty child entries. Property values are stored and returned exactly as assigned, with no
 * conversion, so amounts, percentages and yes/no flags are all text. The constructor replaces the
 * list field's null initializer with an empty list, so every new instance starts with a non-null,
 * empty child list that callers add to.
 */
using System.Collections.Generic;
using System.Web;

namespace RalleDex.Models
{
    /// <summary>
    /// 项目
    /// </summary>
    public class ProjectInfo
    {
        /// <summary>
        /// 数据ID
        /// </summary>
        private string _id;
        /// <summary>
        /// 数据ID
        /// </summary>
        public string id
        {
            // Returns null until a value is assigned, because none of the backing fields has an
            // initializer.
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 地址
        /// </summary>
        private string _address;
        /// <summary>
        /// 地址
        /// </summary>
        public string address
        {
            get { return _address; }
            set { _address = value; }
        }

        /// <summary>
        /// 项目名称
        /// </summary>
        private string _projectName;
        /// <summary>
        /// 项目名称
        /// </summary>
        public string projectName
        {
            get { return _projectName; }
            set { _projectName = value; }
        }
        /// <summary>
        /// 建设时间
        /// </summary>
        private string _contractDate;
        /// <summary>
        /// 建设时间
        /// </summary>
        public string contractDate
        {
            get { return _contractDate; }
            set { _contractDate = value; }
        }
        /// <summary>
        /// 建设单位
        /// </summary>
        private string _companyName;
        /// <summary>
        /// 建设单位
        /// </summary>
        public string companyName
        {
            get { return _companyName; }
            set { _companyName = value; }
        }
        /// <summary>
        /// 建设公司
        /// </summary>
        private string _developName;
        /// <summary>
        /// 建设公司
        /// </summary>
        public string developName
        {
            get { return _developName; }
            set { _developName = value; }
        }
        /// <summary>
        /// 项目人
        /// </summary>
        private string _projectPerson;
        /// <summary>
        /// 项目人
        /// </summary>
        public string projectPerson
        {
            get { return _projectPerson; }
            set { _projectPerson = value; }
        }
        /// <summary>
        /// 项目联系方式
        /// </summary>
        private string _projectPersonNumber;
        /// <summary>
        /// 项目联系方式
        /// </summary>
        public string projectPersonNumber
        {
            get { return _projectPersonNumber; }
            set { _projectPersonNumber = value; }
        }
        /// <summary>
        /// 项目城市
        /// </summary>
        private string _projectCity;
        /// <summary>
        /// 项目城市
        /// </summary>
        public string projectCity
        {
            get { return _projectCity; }
            set { _projectCity = value; }
        }
        /// <summary>
        /// 造价金额
        /// </summary>
        private string _yearCapital;
        /// <summary>
        /// 造价金额
        /// </summary>
        public string yearCapital
        {
            // The amount is text, so any number format or unit the caller writes is kept; summing
            // amounts needs parsing first.
            get { return _yearCapital; }
            set { _yearCapital = value; }
        }
        /// <summary>
        /// 造价比例
        /// </summary>
        private string _costPercent;
        /// <summary>
        /// 造价比例
        /// </summary>
        public string costPercent
        {
            // Stored as given, so "15" and "15%" are both accepted and kept unchanged; nothing
            // here ties it to yearCapital.
            get { return _costPercent; }
            set { _costPercent = value; }
        }
        /// <summary>
        /// 是否老旧小区
        /// </summary>
        private string _isOld;
        /// <summary>
        /// 是否老旧小区
        /// </summary>
        public string isOld
        {
            // A flag held as a string, so any text is accepted; which values count as yes is up to
            // the code that reads it.
            get { return _isOld; }
            set { _isOld = value; }
        }
        /// <summary>
        /// 是否有物业
        /// </summary>
        private string _isSecurity;
        /// <summary>
        /// 是否有物业
        /// </summary>
        public string isSecurity
        {
            // Same as isOld: a free-text flag with no fixed set of allowed values.
            get { return _isSecurity; }
            set { _isSecurity = value; }
        }
        /// <summary>
        /// 计费方式
        /// </summary>
        private string _costType;
        /// <summary>
        /// 计费方式
        /// </summary>
        public string costType
        {
            get { return _costType; }
            set { _costType = value; }
        }
        /// <summary>
        /// 业主代表
        /// </summary>
        private string _qwnersCommittee;
        /// <summary>
        /// 业主代表
        /// </summary>
        public string qwnersCommittee
        {
            // Stored unchanged like the other fields; the property name is used as it stands.
            get { return _qwnersCommittee; }
            set { _qwnersCommittee = value; }
        }


        /// <summary>
        ///子集
        /// </summary>
        public List<SonProperty> sonPropertyList = null;
        /// <summary>
        /// The field initializer runs first and sets the list to null, then this body runs, so
        /// after construction the list is always an empty, non-null list.
        /// </summary>
        public ProjectInfo() {

            // The list is created only here; since the field is public and writable, code that
            // later assigns it another list or null replaces it entirely.
            sonPropertyList = new List<SonProperty>();
        }

    }
}
