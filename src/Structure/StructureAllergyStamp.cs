/*
 * Mutable data holder with four properties, each a plain get/set over its own private field, with
 * no checks. It matches AllergyStamp except that allergytype is an int here and there is no
 * allergyID.
 */
namespace com.JalvaTor.com
{
    public class StructureAllergyStamp
    {
         private int _allergytype;
        private string _uid;
        private string _image;
        private string _allergytypeimage;

        /// <summary>
        /// An int, unlike AllergyStamp's string allergytype, so copying between the two needs an
        /// explicit conversion; it reads 0 until set.
        /// </summary>
        public int allergytype

        {
            get
            {
                return _allergytype;
            }
            set
            {
                _allergytype = value;
            }
        }
        public string uid
        {
            get
            {
                return _uid;
            }
            set
            {
                _uid = value;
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
        public string allergytypeimage
        {
            get
            {
                return _allergytypeimage;
            }
            set
            {
                _allergytypeimage = value;
            }
        }
    }
}
