/*
 * Adapter over StructureShareAllergy that inflates a RowNetworkalert row for each position but
 * writes no item data into it. Its click handler opens AllergyDetail for a fixed share id and
 * allergy type.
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
    public class adpStructureAllergyAlert : BaseAdapter<StructureShareAllergy>
    {
        Activity context;
        List<StructureShareAllergy> list;
        List<StructureAllergyStamp> list1;
        int sharebyid;
        int allergytype;
        public adpStructureAllergyAlert(Activity _context, List<StructureShareAllergy> _list)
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

            // convertView is reused when present. The item is fetched, but nothing from it is
            // written to the row.
            View row = convertView;
            if (row == null)
            { row = context.LayoutInflater.Inflate(Resource.Layout.RowNetworkalert, parent, false); }
            StructureShareAllergy item = this[position];

            return row;

        }



        private void Allergycard_Click(object sender, EventArgs e)
        {

            // These fixed values give the IDs extra "6~3", in the same "uid~allergytype" form that
            // the stamp images in adpStructureAllergy carry.
            sharebyid = 6;

            allergytype = 3;


            string IDs = Common.ConvertToInt(sharebyid).ToString() + "~" + Common.ConvertToInt(allergytype).ToString();

            Intent myIntent = new Intent(context, typeof(AllergyDetail));
            myIntent.PutExtra("IDs", IDs);

            context.StartActivity(myIntent);
            context.OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);

        }
    }
}
