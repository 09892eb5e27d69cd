/*
 * Shows existing emergency contacts with checkboxes and keeps the checked selection in a static
 * '@'-separated string. Each checkbox is tagged "extuserid:emergencyId". GetView checks the box
 * when its tag is found in the selection, and the listener adds or removes the tag when the user
 * toggles it. The selection is static, so it is shared by every instance of the adapter and stays
 * set until code assigns it again. The avatar is the contact's own image when one exists, or else
 * an icon chosen by the contact's category.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Koush;
using System;
using System.Collections.Generic;

namespace com.JalvaTor.com
{
    public class adpexstingcontact : BaseAdapter<Structureexsitngcontact>
    {
        private Android.App.Activity context;
        private System.Collections.Generic.List<Structureexsitngcontact> list;

        string strlongtitute = "";
        string strlatitute = "";      

        public adpexstingcontact(Android.App.Activity _context, List<Structureexsitngcontact> _list) : base()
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

        public override Structureexsitngcontact this[int index]
        {
            get
            {
                return list[index];
            }
        }

        /// <summary>
        /// Current selection, for example "5:10@7:12". Other code can read it to learn which
        /// contacts are checked.
        /// </summary>
        public static String emergencyId = "";
        /// <summary>
        /// Holds the tag of the checkbox most recently toggled; the local TextView called name
        /// inside GetView hides it there.
        /// </summary>
        public static String name = "";

        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.ExstingemergencycontatclickCell, parent, false);
            Structureexsitngcontact section = this[position];

            ImageView imgurl = view.FindViewById<ImageView>(Resource.Id.imgurl);
            // An image URL takes priority. Without one, contactto picks an icon by word or number:
            // HOSPITAL/1, DOCTOR/2, FAMILY/3, and anything else shows the friend icon.
            if (section.image.ToString().Length > 0)
            {
                UrlImageViewHelper.SetUrlDrawable(imgurl, section.image.ToString());
            }
            else if(section.contactto.ToString().ToUpper()=="HOSPITAL" || section.contactto.ToString().ToUpper() == "1")
            {
                imgurl.SetImageResource(Resource.Drawable.Hos);
            }
            else if (section.contactto.ToString().ToUpper() == "DOCTOR" || section.contactto.ToString().ToUpper() == "2")
            {
                imgurl.SetImageResource(Resource.Drawable.doctor);
            }
            else if (section.contactto.ToString().ToUpper() == "FAMILY" || section.contactto.ToString().ToUpper() == "3")
            {
                imgurl.SetImageResource(Resource.Drawable.contactfamily);
            }
            else
            {
                imgurl.SetImageResource(Resource.Drawable.contactfriend);
            }

            TextView name = view.FindViewById<TextView>(Resource.Id.txtname);
            TextView phone = view.FindViewById<TextView>(Resource.Id.txtphone);
            name.Text = section.Name.ToString();
            phone.Text = section.phone.ToString();

            CheckBox chkcheck = view.FindViewById<CheckBox>(Resource.Id.chkcheck);
            // The tag joins the two ids with a colon, for example "5:10", and serves as the entry
            // stored in the selection.
            chkcheck.Tag = section.extuserid + ":" + section.emergencyId;
            // The listener is removed before Checked is set, so restoring a recycled row's state
            // does not trigger OnCheckedChanged and change the selection.
            chkcheck.SetOnCheckedChangeListener(null);

            // Both strings are wrapped in '@' so only whole entries match: "5:10" matches in
            // "@5:10@7:12@", while "5:1" does not.
            if (("@" + emergencyId + "@").IndexOf("@" + chkcheck.Tag + "@") != -1)
            {
                chkcheck.Checked = true;
            }
            else
            {
                chkcheck.Checked = false;
            }
            chkcheck.SetOnCheckedChangeListener(new CheckChangeListener(context));
            return view;
        }

        /// <summary>
        /// Listener shared by the checkboxes; it changes only the static selection, and the stored
        /// activity is not read in its method.
        /// </summary>
        class CheckChangeListener: Java.Lang.Object, CompoundButton.IOnCheckedChangeListener
        {
            private Android.App.Activity activity;

            public CheckChangeListener(Android.App.Activity activity)
            {
                this.activity = activity;
            }
            public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
            {
                name = (string)buttonView.Tag;

                if (isChecked)
                {
                    // Adds the tag, with a separator only when the selection is not empty: ""
                    // becomes "5:10", then "5:10@7:12".
                    emergencyId = emergencyId +(emergencyId.Length>0? "@" + name : name);
                }
                else
                {
                    // Removal example: "5:10@7:12" is wrapped to "@5:10@7:12@". Replacing "@5:10@"
                    // with "@" gives "@7:12@". Dropping the first character and everything from
                    // the last '@' leaves "7:12".
                    string strstring = "@" + emergencyId + "@";
                    if (strstring.IndexOf("@" + name + "@") != -1)
                    {
                        strstring = strstring.Replace("@" + name + "@", "@");

                        // If only "@" is left (the removed entry was the only one), its length is
                        // 1 and the selection becomes empty.
                        if (strstring.Length > 2)
                        {
                            strstring = strstring.Substring(1);
                            strstring = strstring.Remove(strstring.LastIndexOf("@"));

                            emergencyId = strstring;
                        }
                        else
                        {
                            emergencyId = "";
                        }

                    }

                }
            }
        }
    
     }
}
