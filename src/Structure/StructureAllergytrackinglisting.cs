/*
 * A plain data holder for one allergy tracking entry: each property stores and returns its own
 * field as given. Dates, times, symptoms and severity stay as strings, so no parsing, range check
 * or format check happens here. Integers default to 0 and strings to null.
 */
namespace com.JalvaTor.com
{
    public class StructureAllergytrackinglisting
    {
        /// <summary>
        /// The id of the tracking entry itself, kept apart from _allergyId, which names the allergy
        /// being tracked.
        /// </summary>
        int _allergyTrakingId;
        int _allergyId;
        /// <summary>
        /// Start and end dates and times are separate free-form strings, so their order and
        /// validity are up to whoever fills them.
        /// </summary>
        string _startDate;
        string _startTime;
        string _endDate;
        string _endTime;
        string _symptoms;
        string _severity;
        string _medication;
        string _notes;
        int _userid;
        string _image;
        string _shortDesc;
        string _allergytype;
        /// <summary>
        /// Stored on its own and not derived from the start and end fields, so changing startDate
        /// leaves this value as it was.
        /// </summary>
        string _startendDatetime;
        string _pdfurl;
        /// <summary>
        /// This public name, spelled as written, exposes _allergyId, as in StructureAllergyDetail.
        /// </summary>
        public int AllerrgyID
        {
            get { return _allergyId; }
            set { _allergyId = value; }
        }
        public int allergyTrakingId
        {
            get { return _allergyTrakingId; }
            set { _allergyTrakingId = value; }
        }

        public string startDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }
        public string startTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }
        public string endDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }
        public string endTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }
        public string symptoms
        {
            get { return _symptoms; }
            set { _symptoms = value; }
        }
        public string severity
        {
            get { return _severity; }
            set { _severity = value; }
        }
        public string medication
        {
            get { return _medication; }
            set { _medication = value; }
        }
        public string notes
        {
            get { return _notes; }
            set { _notes = value; }
        }
        /// <summary>
        /// The user id is an int here; other screens read the session user id as text and convert
        /// it.
        /// </summary>
        public int userid
        {
            get { return _userid; }
            set { _userid= value; }
        }
        public string image
        {
            get { return _image; }
            set { _image = value; }
        }
        public string shortDesc
        {
            get { return _shortDesc; }
            set { _shortDesc = value; }
        }
        public string allergytype
        {
            get { return _allergytype; }
            set { _allergytype = value; }
        }
        public string startendDatetime
        {
            get { return _startendDatetime; }
            set { _startendDatetime = value; }
        }
        public string pdfurl
        {
            get { return _pdfurl; }
            set { _pdfurl = value; }
        }
    }
}
