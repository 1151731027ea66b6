using System.Collections.Generic;

namespace RalleDex.Models
{
    /// <summary>
    /// Groups one company's BasicInfo with its lists of excellent, negative and project entries.
    /// The constructor creates empty lists, so callers can add entries straight away, while
    /// basicInfo stays null until it is assigned. The setters accept any list, including null.
    /// </summary>
    public class DevelopInfo
    {
        private BasicInfo _basicInfo;
        /// <summary>
        /// Backing field for excellentList; the spelling differs from the property name.
        /// </summary>
        private List<ExcellentInfo> _excelentList;
        private List<NegativeInfo> _negativeList;
        private List<ProjectInfo> _projectList;

        /// <summary>
        /// Assigns through the properties, so each list starts empty rather than null.
        /// </summary>
        public DevelopInfo()
        {
            excellentList = new List<ExcellentInfo>();
            negativeList = new List<NegativeInfo>();
            projectList = new List<ProjectInfo>();
        }


        public BasicInfo basicInfo {
            get
            {
                return _basicInfo;
            }
            set {
                _basicInfo = value;
            }
        }

        public List<ExcellentInfo> excellentList { 
            get{
                return _excelentList;
            }
            set{
                _excelentList = value;
            }
        }

        public List<NegativeInfo> negativeList { 
            get {
                return _negativeList;
            }
            set {
                _negativeList = value;
            }
        }

        public List<ProjectInfo> projectList {
            get
            {
                return _projectList;
            }
            set {
                _projectList = value;
            }
        }
    }
}
