/*
 * Adapter for choosing friends to share with. Each row shows a friend's picture and name and a
 * checkbox. Checked users are kept in the static friendids string as a comma-separated list of
 * UserID values. GetView reads that string to restore each checkbox, and CheckChangeListener
 * updates it on every change. Creating an adapter clears the list.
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
    public class adpshareyourallergy : BaseAdapter<StructureFriendRequest>
    {
        Activity context;
        List<StructureFriendRequest> list;
        /// <summary>
        /// Static, so every instance shares it and other classes can read it; a typical value is
        /// "4,7,9".
        /// </summary>
        public static string friendids = "";
        public static string userid = "";
        public adpshareyourallergy(Activity _context, List<StructureFriendRequest> _list)
        {
            context = _context;
            list = _list;
            friendids = "";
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
        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            View row = convertView;
            if (row == null)
            { row = context.LayoutInflater.Inflate(Resource.Layout.RowSearchpeople, parent, false); }
            StructureFriendRequest item = this[position];
            UrlImageViewHelper.SetUrlDrawable(row.FindViewById<ImageView>(Resource.Id.imgprofile), item.Image.ToString());
            row.FindViewById<TextView>(Resource.Id.txtname).Text = item.Fristname.ToString() + " " + item.LastName.ToString();

            row.FindViewById<TextView>(Resource.Id.txtemial).Visibility = ViewStates.Gone;
            CheckBox checkbox = row.FindViewById<CheckBox>(Resource.Id.imgcheck);
            checkbox.Tag = item.UserID;
            // The listener is detached before Checked is set, so the programmatic change does not
            // fire OnCheckedChanged and alter friendids. It is reattached afterwards.
            checkbox.SetOnCheckedChangeListener(null);
            // Wrapping both sides in commas matches whole ids only. For friendids "12,3", id 2
            // searches for ",2," in ",12,3," and finds nothing.
            if (("," + friendids + ",").IndexOf("," + item.UserID + ",") != -1)
            {

                checkbox.Checked = true;
            }
            else
            {
                checkbox.Checked = false;
            }
            checkbox.SetOnCheckedChangeListener(new CheckChangeListener(context));



            return row;

        }

        class CheckChangeListener : Java.Lang.Object, CompoundButton.IOnCheckedChangeListener
        {
            Android.App.Activity activity;
            public CheckChangeListener(Android.App.Activity activity)
            {
                this.activity = activity;

            }
            
            public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
            {
                // The Tag holds the row's UserID, set in GetView.
                userid = (string)buttonView.Tag;

                if (isChecked)
                {
                    // Appends the id, with a separator unless the list is empty: "" becomes "7",
                    // and "4" becomes "4,7".
                    friendids += friendids.Length > 0 ? "," + userid : userid;

                }
                else
                {
                    // Example: unchecking 7 from "4,7,9" gives ",4,7,9,", then ",4,9," after
                    // Replace. Dropping the leading comma gives "4,9,", and removing from the last
                    // comma gives "4,9". Unchecking 4 from "4" leaves ",", whose length is 1, so
                    // the list becomes empty.
                    string adding = "," + friendids + ",";
                    if (adding.IndexOf("," + userid + ",") != -1)
                    {
                       

                        adding = adding.Replace("," + userid + ",", ",");

                        if (adding.Length > 2)
                        {
                            adding = adding.Substring(1);
                            adding = adding.Remove(adding.LastIndexOf(","));
                            friendids = adding;
                        }
                        else
                        {
                            friendids = "";
                        }

                    }
                }


            }
           


            void Imgchk_Click(object sender, EventArgs e)
            {

            }


        }





    }
}
