/*
 * Adapter for network alerts. Each row shows the sender's name, phone, email and picture, plus a
 * map image; tapping that image opens AlertMap at the alert's position. GetView packs longitude
 * and latitude into the image's Tag as "longitude,latitude". Imgmap_Click splits the tag and
 * passes the two parts as the "longtitute" and "latititude" extras that AlertMap reads.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Koush;
namespace com.JalvaTor.com
{
    public class adpnetworkalert : BaseAdapter<StructureNetworkAlert>
    {
        Activity context;
        List<StructureNetworkAlert> list;
        /// <summary>
        /// These hold the coordinates of the last bound item.
        /// </summary>
        string strlongtitute = "";
        string strlatitute = "";
        public adpnetworkalert(Activity _context, List<StructureNetworkAlert> _list)
        {
            context = _context;
            list = _list;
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

        public override StructureNetworkAlert this[int index]
        {
            get
            {
                return list[index];
            }
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            View row = convertView;
            // A recycled row is reused; otherwise RowNetworkListing is inflated without attaching
            // it to parent.
            if (row == null)
            { row = context.LayoutInflater.Inflate(Resource.Layout.RowNetworkListing, parent, false); }
            StructureNetworkAlert item = this[position];
            row.FindViewById<TextView>(Resource.Id.txtname).Text = item.FirstName.ToString() + " " + item.LastName.ToString();

            row.FindViewById<TextView>(Resource.Id.txtphone).Text = item.Phone.ToString();
            row.FindViewById<TextView>(Resource.Id.txtemial).Text = item.Email.ToString();
            UrlImageViewHelper.SetUrlDrawable(row.FindViewById<ImageView>(Resource.Id.imgprofile), item.Img.ToString());

            View img = row.FindViewById<ImageView>(Resource.Id.image6);
            strlongtitute = item.Logitute.ToString();
            string stremail = item.Email.ToString();

            strlatitute = item.Latitude.ToString();
            // For Logitute "2.5" and Latitude "1.5" the tag is "2.5,1.5". Neither value may
            // contain a comma, or the split in Imgmap_Click puts the wrong text into each extra.
            img.Tag = strlongtitute.ToString() + "," + strlatitute.ToString();

            // Removing the handler before adding it keeps it attached only once on a recycled row.
            img.Click -= Imgmap_Click;
            img.Click += Imgmap_Click;
            return row;
        }
        private void Imgmap_Click(object sender, EventArgs e)
        {
            // Index 0 is the longitude and index 1 the latitude, matching the order GetView wrote
            // them in.
            string[] split1 = ((ImageView)sender).Tag.ToString().Split(new Char[] { ',' });

            Intent myIntent = new Intent(context, typeof(AlertMap));
            myIntent.PutExtra("longtitute", split1[0]);
            myIntent.PutExtra("latititude", split1[1]);

            context.StartActivity(myIntent);
            context.OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }
    }
}
