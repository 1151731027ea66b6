/*
 * A plain data holder for a company's basic record: company name, corporation code, corporation,
 * creation date, registration type and address. Every value is a string with no validation or
 * conversion, and each property simply reads and writes its own backing field, so an unset
 * property reads as null.
 */
namespace RalleDex.Models
{
    public class BasicInfo
    {
        private string _companyName;
        private string _corporationCode;
        private string _corporation;
        private string _createDate;
        private string _registerType;
        private string _address;

        public string companyName { 
            get {
                return _companyName;
            }
            set {
                _companyName = value;
            }
        }
        public string corporationCode {
            get
            {
                return _corporationCode;
            }
            set
            {
                _corporationCode = value;
            }
        }
        public string corporation {
            get
            {
                return _corporation;
            }
            set {
                _corporation = value;
            }
        }
        /// <summary>
        /// The creation date is kept as text; no date format is enforced.
        /// </summary>
        public string createDate {
            get
            {
                return _createDate;
            }
            set
            {
                _createDate = value;
            }
        }
        /// <summary>
        /// The registration type is stored exactly as given; no set of allowed values is checked.
        /// </summary>
        public string registerType {
            get
            {
                return _registerType;
            }
            set
            {
                _registerType = value;
            }
        }
        public string address {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
            }
        }
    }
}
