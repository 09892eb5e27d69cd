/*
 * A plain data holder for one allergy record: each property reads and writes its own private field
 * with no checks or conversions. Integers default to 0 and strings to null until they are set.
 */
namespace com.JalvaTor.com
{
    public class StructureAllergyDetail
    {
        int _allergyId;
        /// <summary>
        /// The type id is kept as a string, while the allergy id below is an int, so callers
        /// compare the two differently.
        /// </summary>
        string _TypeId;
        string _allergyType;
        string _shortDesc; 
        string _notes;
        string _recomed;
        /// <summary>
        /// A shared flag stored as an int rather than a bool, so it can hold any number that
        /// callers assign.
        /// </summary>
        int _isshared;
        string _allergyLevel;
        string _image;
        /// <summary>
        /// This public name, spelled as written, exposes _allergyId, and callers must use this
        /// exact name.
        /// </summary>
        public int AllerrgyID
        {
            get { return _allergyId; }
            set { _allergyId = value; }
        }
        public int isshared
        {
            get { return _isshared; }
            set { _isshared = value; }
        }
        public string TypeID
        {
            get { return _TypeId; }
            set { _TypeId = value; }
        }
        public string allergyLevel
        {
            get { return _allergyLevel; }
            set { _allergyLevel = value; }
        }
        public string image
        {
            get { return _image; }
            set { _image = value; }
        }
        public string allergyType
        {
            get { return _allergyType; }
            set { _allergyType = value; }
        }

        public string shortDesc
        {
            get { return _shortDesc; }
            set { _shortDesc = value; }
        }
        public string notes
        {
            get { return _notes; }
            set { _notes = value; }
        }
        public string recomed
        {
            get { return _recomed; }
            set { _recomed = value; }
        }
    }
}
