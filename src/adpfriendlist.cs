/*
 * Displays friend requests as rows with the person's full name and a profile image loaded from the
 * record's URL. Each row shows only data, with no click handling.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Koush;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace com.JalvaTor.com
{
    public class adpfriendlist : BaseAdapter<StructureFriendRequest>
    {
        private Android.App.Activity context;
        private System.Collections.Generic.List<StructureFriendRequest> list;
        
        public adpfriendlist(Android.App.Activity _context, List<StructureFriendRequest> _list) : base()
        {
            this.context = _context;
            this.list = _list;
        }

        public override int Count
        {
            get
            {
                return list.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override StructureFriendRequest this[int index]
        {
            get
            {
                return list[index];
            }
        }

        /// <summary>
        /// A recycled row is reused when one is available; the name and image are set again for
        /// each position.
        /// </summary>
        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.Friendlistcell, parent, false);
            StructureFriendRequest section = this[position];

            TextView name = view.FindViewById<TextView>(Resource.Id.txtname);

            // The first and last name are joined with a single space, for example "Ana" and "Li"
            // become "Ana Li".
            name.Text = section.Fristname.ToString() + " " + section.LastName.ToString();

            ImageView imgurl = view.FindViewById<ImageView>(Resource.Id.imgurl);
            // The image is always loaded from the record's URL string, with no fallback for an
            // empty value.
            UrlImageViewHelper.SetUrlDrawable(imgurl, section.Image.ToString());

            return view;
        }
    }
}
