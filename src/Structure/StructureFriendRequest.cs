/*
 * Mutable data holder for a request ID, a user ID, first and last names and an image string; each
 * property only reads or writes its field.
 */
namespace com.JalvaTor.com
{
    public class StructureFriendRequest
    {
        private int _RequestID;
        private int _UserID;
        private string _Fristname;
        private string _Lastname;
        private string _Image;

      /// <summary>
      /// Exposed as Request_ID over the field _RequestID; code that binds by name must use the
      /// underscored spelling.
      /// </summary>
      public int Request_ID
        {
            get
            {
                return _RequestID;
            }set
            {
                _RequestID = value;
            }
        }

        public int UserID
        {
            get { return _UserID; }set { _UserID = value; }
        }

        public string Fristname
        {
            get { return _Fristname; }
            set { _Fristname = value; }

        }

        public string LastName
        {
            get { return _Lastname; }
            set { _Lastname = value; }
        }

        public string Image
        {
            get
            {
                return _Image;
            }
            set
            {
                _Image = value;
            }
        }
    }
}
