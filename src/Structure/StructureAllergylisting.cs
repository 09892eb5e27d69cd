/*
 * Mutable data holder of ten values, each exposed by a property that only reads or writes its
 * private field, with no validation or derived values. Most values are strings; only the allergy
 * ID and isshared are ints, so unset they read 0 while unset strings read null.
 */
namespace com.JalvaTor.com
{
    public class StructureAllergylisting
    {
        private int _allergyId;
        private string _TypeId;
        private string _allergyType;
        private string _shortDesc;
        private string _notes;
        private string _recomed;
        /// <summary>
        /// Held as an int rather than a bool, so any integer can be stored here, not only 0 and 1.
        /// </summary>
        private int _isshared;
        private string _allergyLevel;
        private string _image;
        /// <summary>
        /// A count kept as text, so sorting or summing it needs parsing first.
        /// </summary>
        private string _friendcount;


        /// <summary>
        /// The public name AllerrgyID differs from its backing field _allergyId, so code that binds
        /// by property name must use this spelling, and renaming one does not rename the other.
        /// </summary>
        public int AllerrgyID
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
        public int isshared
        {
            get
            {
                return _isshared;
            }
            set
            {
                _isshared = value;
            }
        }
        /// <summary>
        /// TypeID is a string while AllerrgyID is an int, so the two IDs cannot be swapped without
        /// conversion.
        /// </summary>
        public string TypeID
        {
            get
            {
                return _TypeId;
            }
            set
            {
                _TypeId = value;
            }
        }
        public string allergyLevel
        {
            get
            {
                return _allergyLevel;
            }
            set
            {
                _allergyLevel = value;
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
        public string friendcount
        {
            get
            {
                return _friendcount;
            }
            set
            {
                _friendcount = value;
            }
        }

        public string allergyType
        {
            get
            {
                return _allergyType;
            }
            set
            {
                _allergyType = value;
            }
        }
        public string shortDesc
        {
            get
            {
                return _shortDesc;
            }
            set
            {
                _shortDesc = value;
            }
        }
        public string notes
        {
            get
            {
                return _notes;
            }
            set
            {
                _notes = value;
            }
        }
        public string recomed
        {
            get
            {
                return _recomed;
            }
            set
            {
                _recomed = value;
            }
        }
    }
}
