/*
 * Mutable data holder for one user's ID, names, phone, email and image, plus a list of
 * AllergyStamp entries; the using directive is needed for List<T>.
 */
using System.Collections.Generic;

namespace com.JalvaTor.com
{
    public class StructureShareAllergy
    {  

        private int _UId;
        private string _FristName;
        private string _LastName;
        private string _Phone;
        private string _Email;
        private string _img;



      public int UId
        {
            get
            {
                return _UId;
            } set
            {
                _UId = value;
            }
        }

        public string FirstName
        {
            get { return _FristName; }set { _FristName = value; }
        }
        public string LastName
        {
            get { return _LastName; }
            set { _LastName = value; }
        }
        public string Phone
        {
            get { return _Phone; }
            set { _Phone = value;  }
        }
        public string Email
        {
            get { return _Email; }
            set { _Email = value;  }
        }
        public string Img
        {
            get { return _img; }
            set { _img = value;  }
        }

        /// <summary>
        /// Auto-property with no initializer, so it is null until assigned; callers must set a list
        /// before adding to it or iterating it.
        /// </summary>
        public List<AllergyStamp> AllergyStampList { get; set; }

      
    }
}
