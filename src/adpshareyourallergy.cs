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
        public static string emergencyId = "";
        public static string name = "";
        public adpshareyourallergy(Activity _context, List<StructureFriendRequest> _list)
        {
            context = _context;
            list = _list;
            emergencyId = "";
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
            checkbox.SetOnCheckedChangeListener(null);
            if (("," + emergencyId + ",").IndexOf("," + item.UserID + ",") != -1)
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
                name = (string)buttonView.Tag;

                if (isChecked)
                {
                    emergencyId += emergencyId.Length > 0 ? "," + name : name;

                }
                else
                {
                    string adding = "," + emergencyId + ",";
                    if (adding.IndexOf("," + name + ",") != -1)
                    {
                       

                        adding = adding.Replace("," + name + ",", ",");

                        if (adding.Length > 2)
                        {
                            adding = adding.Substring(1);
                            adding = adding.Remove(adding.LastIndexOf(","));
                            emergencyId = adding;
                        }
                        else
                        {
                            emergencyId = "";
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
