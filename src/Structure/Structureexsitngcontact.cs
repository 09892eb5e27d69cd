/*
 * Mutable data holder of seven string values, each behind a property that only reads or writes its
 * private field. Its emergencyId, isemergencyId and extuserid are strings, like the text fields of
 * Structureemergancycontact but unlike that class's int emergencyId.
 */
namespace com.JalvaTor.com
{
    public class Structureexsitngcontact
    {
        private string _Name;
        private string _phone;
        private string _extuserid;
        private string _isemergencyId;
        /// <summary>
        /// String-typed, so copying from Structureemergancycontact.emergencyId needs ToString, and
        /// copying back needs parsing.
        /// </summary>
        private string _emergencyId;
        private string _image;
        private string _contactto;

        /// <summary>
        /// A single Name value, unlike the separate first and last names in the other holders;
        /// splitting it is left to callers.
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }
        public string phone
        {
            get
            {
                return _phone;
            }
            set
            {
                _phone = value;
            }
        }
        public string extuserid
        {
            get
            {
                return _extuserid;
            }
            set
            {
                _extuserid = value;
            }
        }
        public string isemergencyId
        {
            get
            {
                return _isemergencyId;
            }
            set
            {
                _isemergencyId = value;
            }
        }
        public string emergencyId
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
        public string contactto
        {
            get
            {
                return _contactto;
            }
            set
            {
                _contactto = value;
            }
        }
    }
}
