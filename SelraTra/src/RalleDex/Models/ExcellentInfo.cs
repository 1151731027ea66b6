/*
 * A string-only record for one excellent entry: its detail type, type name, level, id, an attached
 * file name and URL, a remark and a negative score. Each property reads and writes its own backing
 * field with no checks, so unset values read as null.
 */
namespace RalleDex.Models
{
    public class ExcellentInfo
    {
        private string _detailType;
        private string _typeName;
        private string _level;
        private string _id;
        private string _fileName;
        private string _fileUrl;
        private string _remark;
        private string _negativeScore;

        public string detailType {
            get
            {
                return _detailType;
            }
            set
            {
                _detailType = value;
            }
        }
        public string typeName {
            get
            {
                return _typeName;
            }
            set
            {
                _typeName = value;
            }
        }
        public string level {
            get
            {
                return _level;
            }
            set
            {
                _level = value;
            }
        }
        /// <summary>
        /// The id is held as a string, not a number, so any text is accepted.
        /// </summary>
        public string id {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        public string fileName {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }
        /// <summary>
        /// The file URL is stored as given, separately from fileName; nothing links the two or
        /// checks them.
        /// </summary>
        public string fileUrl {
            get
            {
                return _fileUrl;
            }
            set
            {
                _fileUrl = value;
            }
        }
        public string remark {
            get
            {
                return _remark;
            }
            set
            {
                _remark = value;
            }
        }
        /// <summary>
        /// The negative score is text; callers must convert it before doing arithmetic.
        /// </summary>
        public string negativeScore {
            get
            {
                return _negativeScore;
            }
            set
            {
                _negativeScore = value;
            }
        }
    }
}
