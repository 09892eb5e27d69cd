/*
 * Mutable data holder of eleven values: two IDs, names, phone, email, image, longitude and
 * latitude text, an alert type and an Addedon text. Each property is a bare get/set over one
 * private field, and nothing checks or converts values, so the two IDs read 0 and every string
 * reads null until set.
 */
namespace com.JalvaTor.com
{
    public class StructureNetworkAlert
    {
        private int _AlertID;
        private string _FristName;
        private string _LastName;
        private string _Phone;
        private string _Email;
        private string _img;
        /// <summary>
        /// Longitude and latitude are kept as strings, so any numeric use must parse them, and no
        /// range check applies.
        /// </summary>
        private string _logtitude;
        private string _latitude;
        private string _alerttype;
        private int _Userid;
        private string _addedon;

        public int AlertID
        {
            get
            {
                return _AlertID;
            }
            set
            {
                _AlertID = value;
            }
        }

        /// <summary>
        /// Public FirstName reads the field _FristName; the spellings differ, so search for both
        /// when changing it.
        /// </summary>
        public string FirstName
        {
            get
            {
                return _FristName;
            }
            set
            {
                _FristName = value;
            }
        }

        public string LastName
        {
            get
            {
                return _LastName;
            }
            set
            {
                _LastName = value;
            }
        }
        
        public string Phone
        {
            get
            {
                return _Phone;
            }
            set
            {
                _Phone = value;
            }
        }

        public string Email
        {
            get
            {
                return _Email;
            }
            set
            {
                _Email = value;
            }
        }
        
        public string Img
        {
            get
            {
                return _img;
            }
            set
            {
                _img = value;
            }
        }

        /// <summary>
        /// Named Logitute while backed by _logtitude; code that binds by property name must use
        /// Logitute.
        /// </summary>
        public string Logitute
        {
            get
            {
                return _logtitude;
            }
            set
            {
                _logtitude = value;
            }
        }

        public string Latitude
        {
            get
            {
                return _latitude;
            }
            set
            {
                _latitude = value;
            }
        }
        public string AlertType
        {
            get
            {
                return _alerttype;
            }
            set
            {
                _alerttype = value;
            }
        }

        /// <summary>
        /// Stored as raw text with no parsing, so its format is whatever the caller assigns.
        /// </summary>
        public string Addedon

        {
            get {return _addedon; } set{ _addedon = value; }

        }
        public int Userid
        {
            get
            {
                return _Userid;
            } set
            {
                _Userid = value;
            }
        }

    }
}
