/*
 * Describes one child entry of a project, with four string properties that store and return
 * exactly what the caller assigns, with no checks.
 */
using System.Web;

namespace RalleDex.Models
{
    /// <summary>
    /// 房屋子形
    /// </summary>
    public class SonProperty
    {


        /// <summary>
        /// 楼栋类型
        /// </summary>
        private string _propertyType;
        /// <summary>
        /// 楼栋类型
        /// </summary>
        public string propertyType
        {
            get { return _propertyType; }
            set { _propertyType = value; }
        }
        /// <summary>
        /// 建筑面积
        /// </summary>
        private string _buildArea;
        /// <summary>
        ///建筑面积
        /// </summary>
        public string buildArea
        {
            // Area is text, so units and decimal format are whatever the caller wrote.
            get { return _buildArea; }
            set { _buildArea = value; }
        }
        /// <summary>
        /// 栋数
        /// </summary>
        private string _projectHomeNum;
        /// <summary>
        /// 栋数
        /// </summary>
        public string projectHomeNum
        {
            // A count held as a string; "3" must be parsed before use as a number.
            get { return _projectHomeNum; }
            set { _projectHomeNum = value; }
        }
        /// <summary>
        /// 造价标准
        /// </summary>
        private string _costStandard;
        /// <summary>
        /// 造价标准
        /// </summary>
        public string costStandard
        {
            get { return _costStandard; }
            set { _costStandard = value; }
        }
    }
}
