/*
 * Mutable data holder of twelve values; each property reads or writes its own private field, and
 * nothing validates or links them. Only emergencyId is an int and reads 0 until set; the other
 * eleven, including allergyId, extuserId, isemergencyid and isnodelete, are strings that read null
 * until set.
 */
namespace com.JalvaTor.com
{
    public class Structureemergancycontact
    {
        private int _emergencyId;
        private string _contactTo;
        private string _contactName;
        private string _countryId;
        private string _contactCode;
        private string _contactPhone;
        private string _contactEmail;
        /// <summary>
        /// A string here, although StructureAllergylisting holds its allergy ID as an int, so
        /// matching the two needs conversion.
        /// </summary>
        private string _allergyId;
        private string _extuserId;
        /// <summary>
        /// Kept as a string, so comparisons depend on the exact text callers store rather than on a
        /// typed value.
        /// </summary>
        private string _isemergencyid;
        private string _image;
        /// <summary>
        /// Also string-typed; the class gives its value no meaning, so callers decide what text it
        /// holds.
        /// </summary>
        private string _isnodelete;
        /// <summary>
        /// The only numeric member, unlike Structureexsitngcontact, where emergencyId is a string.
        /// </summary>
        public int emergencyId
        {
            get
            {
                return _emergencyId;
            }
            set
            {
                _emergencyId = value;
            }
        }

        public string contactTo
        {
            get
            {
                return _contactTo;
            }
            set
            {
                _contactTo = value;
            }
        }
        public string contactName
        {
            get
            {
                return _contactName;
            }
            set
            {
                _contactName = value;
            }
        }
        public string countryId
        {
            get
            {
                return _countryId;
            }
            set
            {
                _countryId = value;
            }
        }
        public string contactCode
        {
            get
            {
                return _contactCode;
            }
            set
            {
                _contactCode = value;
            }
        }
        public string contactPhone
        {
            get
            {
                return _contactPhone;
            }
            set
            {
                _contactPhone = value;
            }
        }
        public string contactEmail
        {
            get
            {
                return _contactEmail;
            }
            set
            {
                _contactEmail = value;
            }
        }
        public string allergyId
        {
            get
            {
                return _allergyId;
            }
            set
            {
                _allergyId = value;
            }
        }
        public string extuserId
        {
            get
            {
                return _extuserId;
            }
            set
            {
                _extuserId = value;
            }
        }
        public string isemergencyid
        {
            get { return _isemergencyid; }
            set { _isemergencyid = value; }
        }
        public string image
        {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
            }
        }
        public string isnodelete
        {
            get
            {
                return _isnodelete;
            }
            set
            {
                _isnodelete = value;
            }
        }

    }
}
