/*
 * Mutable data holder for an int Id, a Name, an image string and an int Tag, each a bare get/set
 * over its field; a new instance reads 0 for both ints.
 */
namespace com.JalvaTor.com
{
    public class Structuremenu
    {
        private int _Id;
        private string _Name;
        private string _img;
        private int _Tag;
        public int Id
        {
            get
            {
                return _Id;
            }set
            {
                _Id = value;
            }
        }
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public string Img
        {
            get { return _img; }
            set { _img = value; }
        }

        public int Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }


    }
}
