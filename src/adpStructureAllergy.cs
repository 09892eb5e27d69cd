/*
 * Adapter that turns each StructureShareAllergy into a row with the person's name, phone, email
 * and profile picture, plus one tappable image per allergy stamp. GetView builds the stamp images
 * and tags each one with "uid~allergytype". Im_Click reads that tag back and opens AllergyDetail
 * with it as the "IDs" extra.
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
    public class adpStructureAllergy : BaseAdapter<StructureShareAllergy>
    {
        Activity context;
        List<StructureShareAllergy> list;
        List<StructureAllergyStamp> list1;
        /// <summary>
        /// These are overwritten for each stamp while a row is built, so after GetView they hold
        /// the last stamp's values.
        /// </summary>
        int sharebyid;
        int allergytype;
        string temp = "";
        public adpStructureAllergy(Activity _context, List<StructureShareAllergy> _list)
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

        public override StructureShareAllergy this[int index]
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
            { row = context.LayoutInflater.Inflate(Resource.Layout.RowNetworkalert, parent, false); }
            StructureShareAllergy item = this[position];
            row.FindViewById<TextView>(Resource.Id.txtname).Text = item.FirstName.ToString() + " " + item.LastName.ToString();

            row.FindViewById<TextView>(Resource.Id.txtphone).Text = item.Phone.ToString();
            row.FindViewById<TextView>(Resource.Id.txtemial).Text = item.Email.ToString();
            UrlImageViewHelper.SetUrlDrawable(row.FindViewById<ImageView>(Resource.Id.imgprofile), item.Img.ToString());
            LinearLayout linearppl = row.FindViewById<LinearLayout>(Resource.Id.linearppl);
            // Clearing is required because a recycled row still holds the previous item's stamp
            // images.
            linearppl.RemoveAllViews();
            for (int i = 0; i < item.AllergyStampList.Count; i++)
            {
                ImageView im = new ImageView(context);
                im.SetForegroundGravity(GravityFlags.Left);

                UrlImageViewHelper.SetUrlDrawable(im, item.AllergyStampList[i].image.ToString());
                im.Click += Im_Click;
                var layoutParams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent,
                                      ViewGroup.LayoutParams.WrapContent, GravityFlags.None);
                // SetMargins takes pixel values.
                layoutParams.SetMargins(10, 10, 10, 15);
                im.LayoutParameters = layoutParams;
                sharebyid = Common.ConvertToInt(item.AllergyStampList[i].uid.ToString());
                allergytype = Common.ConvertToInt(item.AllergyStampList[i].allergytype.ToString());
                // The tag has the form "uid~allergytype". For example, uid "6" and allergytype
                // "3", after Common.ConvertToInt, give "6~3".
                im.Tag = sharebyid.ToString() + "~" + allergytype.ToString();

                linearppl.AddView(im);
            }
            return row;

        }
        private void Im_Click(object sender, EventArgs e)
        {
            // The tag was set in GetView, so IDs carries this stamp's "uid~allergytype" pair to
            // AllergyDetail.
            string IDs = ((ImageView)sender).Tag.ToString();

            Intent myIntent = new Intent(context, typeof(AllergyDetail));
            myIntent.PutExtra("IDs", IDs);

            context.StartActivity(myIntent);
            context.OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }
    }
}
