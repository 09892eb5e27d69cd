/*
 * A plain contact record holding an id, name, image, phone and status. Each property only stores
 * and returns its field, so status starts at 0 and the strings start as null.
 */
namespace com.JalvaTor.com
{
    public class stcontact
    {
        int _id;
        string _name;
        string _image;
        string _phone;
        int _status;
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string image
        {
            get { return _image; }
            set { _image = value; }
        }
        /// <summary>
        /// The phone is kept as text, so leading zeros or a plus sign stay as given.
        /// </summary>
        public string phone
        {
            get { return _phone; }
            set { _phone = value; }
        }
        public int status
        {
            get { return _status; }
            set { _status = value; }
        }
    }
}
