/*
 * Binds allergy tracking log entries to rows of the trackinglistingrow layout. For each entry
 * GetView writes the notes, medication, start and end time, symptoms and allergy name into text
 * views. It then picks two backgrounds from the severity text and an icon from the allergy type
 * number. Count and item lookup read the list handed to the constructor, and a small helper shows
 * a centred one-button message box.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace com.JalvaTor.com
{
    public class adpAllergytrackinglistinglog : BaseAdapter<StructureAllergytrackinglisting>
    {
        Android.App.Activity context;
      
        List<StructureAllergytrackinglisting> list;



        Dialog dialog;
       
        int allergyTrakingId = 0;


        /// <summary>
        /// Stores the caller's list reference, so the adapter reflects changes made to it once the
        /// view refreshes.
        /// </summary>
        public adpAllergytrackinglistinglog(Android.App.Activity _context, List<StructureAllergytrackinglisting> _list)
        {
            context = _context;
            list = _list;
        }

        public override int Count
        {
            get { return list.Count; }
        }

        /// <summary>
        /// The position serves as the id, so ids follow list order.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override StructureAllergytrackinglisting this[int index]
        {
            get { return list[index]; }
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {

            // Reuses a recycled row when offered; each field is rewritten below so no value from
            // the row's previous entry survives.
            var view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.trackinglistingrow, parent, false);
            }

            StructureAllergytrackinglisting item = this[position];



            TextView txtnote = view.FindViewById<TextView>(Resource.Id.txtnotes);
            // Every property is turned into text with ToString, so each one bound here must be
            // non-null or binding the row throws.
            txtnote.Text = @item.notes.ToString();



            TextView txtType = view.FindViewById<TextView>(Resource.Id.txtType);
            txtType.Text = @item.medication.ToString();

            TextView txtstartdate = view.FindViewById<TextView>(Resource.Id.txtstartdate);
            txtstartdate.Text = @item.startendDatetime.ToString();

            TextView txtsymptoms = view.FindViewById<TextView>(Resource.Id.txtsymptoms);
            txtsymptoms.Text = @item.symptoms.ToString();

            TextView txtAllergyname = view.FindViewById<TextView>(Resource.Id.txtAllergyname);
            txtAllergyname.Text = @item.shortDesc.ToString();



           

            ImageView imgallergy = view.FindViewById<ImageView>(Resource.Id.imgimage);

            // The severity label is a Button in this layout; it shows the raw severity text, while
            // its background comes from the comparison below.
            Button txtpriority = view.FindViewById<Button>(Resource.Id.btnpriority);
            txtpriority.Text = @item.severity.ToString();

            RelativeLayout layoutark = view.FindViewById<RelativeLayout>(Resource.Id.layoutark);


            // Case-insensitive through ToUpper; each severity sets both the label and the
            // whole-row background, e.g. "high" gives textboardhigh on the button and
            // retangleshapeboardhigh on layoutark, and unknown values get the null pair.
            if (@item.severity.ToString().ToUpper() == "MILD")
            {
                txtpriority.SetBackgroundResource(Resource.Drawable.textboardmild);
                layoutark.SetBackgroundResource(Resource.Drawable.retangleshapeboardmild);
            }
            else if (@item.severity.ToString().ToUpper() == "LOW")
            {
                txtpriority.SetBackgroundResource(Resource.Drawable.textboardlow);
                layoutark.SetBackgroundResource(Resource.Drawable.rectangleshapelow);

            }
            else if (@item.severity.ToString().ToUpper() == "MEDIUM")
            {
                txtpriority.SetBackgroundResource(Resource.Drawable.textboardemergancyselcted);
                layoutark.SetBackgroundResource(Resource.Drawable.retangleshapeboardmedium);
            }
            else if (@item.severity.ToString().ToUpper() == "HIGH")
            {
                txtpriority.SetBackgroundResource(Resource.Drawable.textboardhigh);
                layoutark.SetBackgroundResource(Resource.Drawable.retangleshapeboardhigh);
            }
            else
            {
                txtpriority.SetBackgroundResource(Resource.Drawable.textboardnull);
                layoutark.SetBackgroundResource(Resource.Drawable.retangleshapeboardnull);
            }






            // The type is compared as exact text, so "1" to "11" each map to their numbered
            // drawable, while "01", " 1" or anything else shows the no-allergy overlay.
            if (@item.allergytype.ToString() == "1")
            {
                imgallergy.SetImageResource(Resource.Drawable.alergytype1);
            }
            else if (@item.allergytype.ToString() == "2")
            {
                imgallergy.SetImageResource(Resource.Drawable.alergytype2);
            }
            else if (@item.allergytype.ToString() == "3")
            {
                imgallergy.SetImageResource(Resource.Drawable.alergytype3);
            }
            else if (@item.allergytype.ToString() == "4")
            {
                imgallergy.SetImageResource(Resource.Drawable.alergytype4);
            }
            else if (@item.allergytype.ToString() == "5")
            {
                imgallergy.SetImageResource(Resource.Drawable.alergytype5);
            }
            else if (@item.allergytype.ToString() == "6")
            {
                imgallergy.SetImageResource(Resource.Drawable.alergytype6);
            }
            else if (@item.allergytype.ToString() == "7")
            {
                imgallergy.SetImageResource(Resource.Drawable.alergytype7);
            }
            else if (@item.allergytype.ToString() == "8")
            {
                imgallergy.SetImageResource(Resource.Drawable.alergytype8);
            }
            else if (@item.allergytype.ToString() == "9")
            {
                imgallergy.SetImageResource(Resource.Drawable.alergytype9);
            }
            else if (@item.allergytype.ToString() == "10")
            {
                imgallergy.SetImageResource(Resource.Drawable.alergytype10);
            }
            else if (@item.allergytype.ToString() == "11")
            {
                imgallergy.SetImageResource(Resource.Drawable.alergytype11);
            }
            else
            {
                imgallergy.SetImageResource(Resource.Drawable.allergy_app_assets_allergy_food_no_allergy_overlay);
            }



            return view;
        }
        /// <summary>
        /// Hides the dialog field and discards any exception, so a call when no dialog is showing
        /// has no visible effect.
        /// </summary>
        private void close()
        {
            try
            {
                dialog.Hide();
            }
            catch (Exception ex)
            {


            }
        }
        /// <summary>
        /// The button handler only looks up the pressed button; closing the box is left to the
        /// platform's default dismissal after a button click.
        /// </summary>
        private void handllerNotingButton(object sender, DialogClickEventArgs e)
        {
            var getdialog = sender as Android.App.AlertDialog;
            var noutingButton = getdialog.GetButton(e.Which);
        }

        /// <summary>
        /// Builds an alert in the app's AppCompat dialog style, centres it and gives it a single
        /// button labelled btntext; it returns at once without waiting for the user.
        /// </summary>
        private void AlertDialog(String maintitle, String message, String btntext)
        {
            Android.App.AlertDialog alert = new Android.App.AlertDialog.Builder(context, Resource.Style.AppCompatAlertDialogStyle).Create();
            alert.Window.SetGravity(Android.Views.GravityFlags.Center);
            alert.SetMessage(message);
            alert.SetTitle(maintitle);
            alert.SetButton(btntext, handllerNotingButton);
            alert.Show();
        }
    }
}
