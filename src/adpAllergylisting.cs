/*
 * Binds allergy records to list rows, with each row showing the description, type, recommendation
 * and severity, plus a type icon and severity-coloured backgrounds. GetView fills a row from the
 * record at its position. It also stores an "id~friendcount" tag on the share icon and on the
 * background image. Tapping either one starts a new activity and passes that tag as an intent
 * extra. The share icon is shown only for records marked as shared. Navigation always uses the
 * host activity held in the context field, with a slide-in-left / slide-out-right transition.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace com.JalvaTor.com
{
    public class adpAllergylisting : BaseAdapter<StructureAllergylisting>
    {
        /// <summary>
        /// Host activity, used to inflate rows, start the detail and share screens and apply
        /// transition animations.
        /// </summary>
        private Android.App.Activity context;
        /// <summary>
        /// Backing list, used by reference; Count and the indexer read it directly, so rows reflect
        /// whatever the caller's list holds when the view is redrawn.
        /// </summary>
        private System.Collections.Generic.List<StructureAllergylisting> list;

        string strlongtitute = "";
        string strlatitute = "";

        public adpAllergylisting(Android.App.Activity _context, List<StructureAllergylisting> _list) : base()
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

        /// <summary>
        /// The row position is used as the id, so ids do not stay attached to a record if the list
        /// is reordered or items are removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override StructureAllergylisting this[int index]
        {
            get
            {
                return list[index];
            }
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            // A recycled row is reused as is, and a new one is inflated only when the list has
            // none to offer; every field below is overwritten so no data from a previous record
            // remains.
            View view = convertView;
            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.Allergylistingcell, parent, false);
            StructureAllergylisting section = this[position];

            TextView shortdesc1 = view.FindViewById<TextView>(Resource.Id.shortdesc);
            TextView allergytype1 = view.FindViewById<TextView>(Resource.Id.allergytype);
            TextView recomended1 = view.FindViewById<TextView>(Resource.Id.recomended);
            TextView severity1 = view.FindViewById<TextView>(Resource.Id.severity);
            ImageView imgurl = view.FindViewById<ImageView>(Resource.Id.imgurl);
            ImageView share = view.FindViewById<ImageView>(Resource.Id.imgshare);      
            // Tag format is AllerrgyID, a tilde, then friendcount; for example, id 42 with 3
            // friends gives "42~3". The click handler forwards this whole string, not only the id.
            share.Tag = section.AllerrgyID.ToString()+"~"+section.friendcount.ToString();           
            // Recycled rows keep their old subscriptions, so the handler is removed before it is
            // added again; this keeps each icon at one subscription and stops a single tap from
            // opening the screen several times.
            share.Click -= Imgshare_Click;
            share.Click += Imgshare_Click;
            View bg = view.FindViewById<ImageView>(Resource.Id.imgbg);
            shortdesc1.Text = section.shortDesc.ToString();
            allergytype1.Text = section.allergyType.ToString();
            recomended1.Text = section.recomed.ToString();
            severity1.Text = section.allergyLevel.ToString();

            // TypeID is compared as text: "1" through "11" each select a category icon, and any
            // other value, including "0" or "12", falls through to the Other drawable.
            if (section.TypeID.ToString() == "1")
            {
                imgurl.SetImageResource(Resource.Drawable.MedicineDefault);
            }
            else if (section.TypeID.ToString() == "2")
            {
                imgurl.SetImageResource(Resource.Drawable.bee_icon);
            }
            else if (section.TypeID.ToString() == "3")
            {
                imgurl.SetImageResource(Resource.Drawable.Drug);
            }
            else if (section.TypeID.ToString() == "4")
            {
                imgurl.SetImageResource(Resource.Drawable.icon_medical);
            }
            else if (section.TypeID.ToString() == "5")
            {
                imgurl.SetImageResource(Resource.Drawable.Nuts);
            }
            else if (section.TypeID.ToString() == "6")
            {
                imgurl.SetImageResource(Resource.Drawable.Pollen);
            }
            else if (section.TypeID.ToString() == "7")
            {
                imgurl.SetImageResource(Resource.Drawable.smell);
            }
            else if (section.TypeID.ToString() == "8")
            {
                imgurl.SetImageResource(Resource.Drawable.Alcohol);
            }
            else if (section.TypeID.ToString() == "9")
            {
                imgurl.SetImageResource(Resource.Drawable.Weather);
            }
            else if (section.TypeID.ToString() == "10")
            {
                imgurl.SetImageResource(Resource.Drawable.Food);
            }
            else if(section.TypeID.ToString() == "11")
            {
                imgurl.SetImageResource(Resource.Drawable.Animal);
            }
            else
            {
                imgurl.SetImageResource(Resource.Drawable.Other);
            }
                       
            // The background carries the same "id~friendcount" tag as the share icon.
            // Imgarrow_Click casts the sender to ImageView, which matches because imgbg is looked
            // up as an ImageView.
            bg.Tag = section.AllerrgyID.ToString()+"~" +section.friendcount.ToString();
            bg.Click -= Imgarrow_Click;
            bg.Click += Imgarrow_Click;
            // Invisible rather than Gone, so the hidden share icon still takes up its space and
            // the row layout does not shift between shared and unshared records.
            if(section.isshared==1)
            {
                share.Visibility = ViewStates.Visible;
            }
            else
            {
                share.Visibility = ViewStates.Invisible;
            }
           

            RelativeLayout rellayout = view.FindViewById<RelativeLayout>(Resource.Id.relseverity);
            RelativeLayout relhead = view.FindViewById<RelativeLayout>(Resource.Id.relleft);
            // The severity match ignores case ("medium" matches MEDIUM). Each level sets both the
            // severity block and the left header; unknown text gets the unselected styles.
            if (section.allergyLevel.ToString().ToUpper() == "MILD")
            {
                rellayout.SetBackgroundResource(Resource.Drawable.MILD);
                relhead.SetBackgroundResource(Resource.Drawable.MILD1);
            }
            else if (section.allergyLevel.ToString().ToUpper() == "LOW")
            {
                rellayout.SetBackgroundResource(Resource.Drawable.LOWGREEN);
                relhead.SetBackgroundResource(Resource.Drawable.LOWGREEN1);
            }
            else if (section.allergyLevel.ToString().ToUpper() == "MEDIUM")
            {
                rellayout.SetBackgroundResource(Resource.Drawable.sel_BGMEDIUM);
                relhead.SetBackgroundResource(Resource.Drawable.MEDIUM1);
            }
            else if (section.allergyLevel.ToString().ToUpper() == "HIGH")
            {
                rellayout.SetBackgroundResource(Resource.Drawable.HighRed);
                relhead.SetBackgroundResource(Resource.Drawable.HighRed1);
            }
            else
            {
                rellayout.SetBackgroundResource(Resource.Drawable.unsel_severitymiled);
                relhead.SetBackgroundResource(Resource.Drawable.unsel_black);
            }
            return view;
        }

        /// <summary>
        /// Opens the share screen and passes the full tag, for example "42~3", under the extra key
        /// AllerrgyID1.
        /// </summary>
        private void Imgshare_Click(object sender, EventArgs e)
        {
            string strallergyid = ((ImageView)sender).Tag.ToString();
            
            var intent = new Intent(this.context, typeof(ShareYourAllergy));
            intent.PutExtra("AllerrgyID1", strallergyid);
            this.context.StartActivity(intent);
          
            this.context.OverridePendingTransition(global::Android.Resource.Animation.SlideInLeft, global::Android.Resource.Animation.SlideOutRight);
        }

        /// <summary>
        /// Opens the detail screen with the same tag string under the key AllerrgyID, which differs
        /// from the share key.
        /// </summary>
        private void Imgarrow_Click(object sender, EventArgs e)
        {
            string strallergyid = ((ImageView)sender).Tag.ToString();
           
            var intent = new Intent(this.context, typeof(AllergylistingDetails));
            intent.PutExtra("AllerrgyID", strallergyid);
            this.context.StartActivity(intent);
            this.context.OverridePendingTransition(global::Android.Resource.Animation.SlideInLeft, global::Android.Resource.Animation.SlideOutRight);
        }


    }
}
