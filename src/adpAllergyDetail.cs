/*
 * Binds a list of allergy detail records to rows of the hometaglist layout for an Android list
 * view. GetView fills each row's text views from one record, picks the priority label's background
 * from the allergy level and loads the record's image from a URL. Count and the indexer read
 * straight from the list given to the constructor, so the adapter shows whatever that list holds.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Android.Net;
using Newtonsoft.Json.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Koush;
using static Android.Widget.RadioGroup;

namespace com.JalvaTor.com
{
    public class adpAllergyDetail : BaseAdapter<StructureAllergyDetail>
    {
        Android.App.Activity context;
        List<StructureAllergyDetail> list;
        string strlongtitute = "";
        string strlatitute = "";
        /// <summary>
        /// Keeps the caller's list reference rather than a copy, so later changes to that list
        /// appear once the list view redraws.
        /// </summary>
        public adpAllergyDetail(Android.App.Activity _context, List<StructureAllergyDetail> _list)
        {
            context = _context;
            list = _list;
        }

        public override int Count
        {
            get { return list.Count; }
        }

        /// <summary>
        /// The row position doubles as the item id, so an id only identifies a record while the
        /// list order is unchanged.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        
        public override StructureAllergyDetail this[int index]
        {
            get { return list[index]; }
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {

            // Reuses the recycled row when Android supplies one and inflates a new one only
            // otherwise, so every field below must be set on each call or values from an earlier
            // row would remain.
            var view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.hometaglist, parent, false);
            }

            StructureAllergyDetail item = this[position];

            ImageView imgallergyheart = view.FindViewById<ImageView>(Resource.Id.imgallergyheart);
            TextView txtallerggy = view.FindViewById<TextView>(Resource.Id.txtallerggy);
            TextView txtpriority = view.FindViewById<TextView>(Resource.Id.txtpriority);
            TextView txtnotes = view.FindViewById<TextView>(Resource.Id.txtnotes);
            TextView txtemergency = view.FindViewById<TextView>(Resource.Id.txtemergency);

            txtallerggy.Text = item.shortDesc;
            txtpriority.Text = item.allergyLevel;


            txtnotes.Text = item.notes;
            txtemergency.Text = item.recomed;


            // The level is upper-cased before comparing, so "Mild", "mild" and "MILD" all pick the
            // mild background; any other text, including an empty level, falls to the null
            // background.
            if (@item.allergyLevel.ToString().ToUpper() == "MILD")
            {
                txtpriority.SetBackgroundResource(Resource.Drawable.textboardmild);
            }
            else if (@item.allergyLevel.ToString().ToUpper() == "LOW")
            {
                txtpriority.SetBackgroundResource(Resource.Drawable.textboardlow);
            }
            else if (@item.allergyLevel.ToString().ToUpper() == "MEDIUM")
            {
                txtpriority.SetBackgroundResource(Resource.Drawable.textboardemergancyselcted);
            }
            else if (@item.allergyLevel.ToString().ToUpper() == "HIGH")
            {
                txtpriority.SetBackgroundResource(Resource.Drawable.textboardhigh);
            }
            else
            {
                txtpriority.SetBackgroundResource(Resource.Drawable.textboardnull);
            }


            // Loads the image at the record's URL into the heart icon through the
            // UrlImageViewHelper library.
            UrlImageViewHelper.SetUrlDrawable(imgallergyheart, @item.image);



            return view;
        }
    }
}
