/*
 * Holds one negative-report record as eight plain string properties, each a direct pass-through to
 * its private backing field. No parsing, trimming or checks are done, so dates, scores and file
 * details keep exactly the text the caller assigned, and any of them may be null.
 */
using System.Web;

namespace RalleDex.Models
{
    /// <summary>
    /// 负面舆情
    /// </summary>
    public class NegativeInfo
    {
        /// <summary>
        /// 详细类型
        /// </summary>
        private string _detailType;
        /// <summary>
        /// 详细类型
        /// </summary>
        public string detailType
        {
            // Any text is accepted, including null or empty, and is stored unchanged.
            set { _detailType = value; }
            get { return _detailType; }
        }
        /// <summary>
        /// 发生时间
        /// </summary>
        private string _appearDate;
        /// <summary>
        /// 发生时间
        /// </summary>
        public string appearDate
        {
            // Kept as a string, so whatever date format the caller supplies is kept as given;
            // sorting or comparing these values orders them as text, not as dates.
            set { _appearDate = value; }
            get { return _appearDate; }
        }
        /// <summary>
        /// 结案证明
        /// </summary>
        private string _certificateNo;
        /// <summary>
        /// 结案证明
        /// </summary>
        public string certificateNo
        {
            set { _certificateNo = value; }
            get { return _certificateNo; }
        }
        /// <summary>
        /// 来源
        /// </summary>
        private string _froms;
        /// <summary>
        /// 来源
        /// </summary>
        public string froms
        {
            set { _froms = value; }
            get { return _froms; }
        }
        /// <summary>
        /// 内容
        /// </summary>
        private string _remark;
        /// <summary>
        /// 内容
        /// </summary>
        public string remark
        {
            set { _remark = value; }
            get { return _remark; }
        }
        /// <summary>
        /// 扣分
        /// </summary>
        private string _negativeScore;
        /// <summary>
        /// 扣分
        /// </summary>
        public string negativeScore
        {
            // The score is text, so callers must parse it before doing arithmetic; "5" is stored
            // as the two-character-free string "5", not the number 5.
            set { _negativeScore = value; }
            get { return _negativeScore; }
        }
        /// <summary>
        /// 附件名称
        /// </summary>
        private string _fileName;
        /// <summary>
        /// 附件名称
        /// </summary>
        public string fileName
        {
            // fileName and fileId are set independently; assigning one never updates the other, so
            // a record can carry a name without an ID or the reverse.
            set { _fileName = value; }
            get { return _fileName; }
        }
        /// <summary>
        /// 附件ID
        /// </summary>
        private string _fileId;
        /// <summary>
        /// 附件ID
        /// </summary>
        public string fileId
        {
            set { _fileId = value; }
            get { return _fileId; }
        }
    }
}
