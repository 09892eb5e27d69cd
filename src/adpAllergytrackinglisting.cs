/*
 * Lists allergy-tracking entries and handles deleting them through a confirmation dialog and a
 * web-service call. GetView fills each row with the symptom, date range, severity text and colour,
 * and a type icon, and puts the tracking id on the delete icon's tag. Tapping delete stores that
 * id in a field and shows a confirmation dialog. Confirming calls deletetracker, which reads the
 * stored id, sends a GET request to the service and, on success, starts the tracking list activity
 * again so the list is reloaded. Network or parsing failures end in a no-internet alert.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.IO;

namespace com.JalvaTor.com
{
    public class adpAllergytrackinglisting : BaseAdapter<StructureAllergytrackinglisting>
    {
        private Android.App.Activity context;
        private System.Collections.Generic.List<StructureAllergytrackinglisting> list;
        /// <summary>
        /// Hidden by close(); a failure while hiding is ignored.
        /// </summary>
        Dialog dialog;
        /// <summary>
        /// Shared between Imgdelete_Click and deletetracker. If another delete icon is tapped
        /// before the first dialog is answered, the later id overwrites it and is the one deleted.
        /// </summary>
        private int allergyTrakingId;
        public adpAllergytrackinglisting(Android.App.Activity _context, List<StructureAllergytrackinglisting> _list) : base()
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

        public override StructureAllergytrackinglisting this[int index]
        {
            get
            {
                return list[index];
            }
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.AllergyTrackingListingCell, parent, false);
            StructureAllergytrackinglisting section = this[position];
            view.FindViewById<TextView>(Resource.Id.txtsymptom).Text = section.shortDesc.ToString();

            view.FindViewById<TextView>(Resource.Id.txtdatetime).Text = section.startendDatetime.ToString();

            TextView txtseverity = view.FindViewById<TextView>(Resource.Id.txtseverity);
            txtseverity.Text = section.severity.ToString();

            ImageView imgurl = view.FindViewById<ImageView>(Resource.Id.imgurl);

            // Only the tracking id goes in the tag (for example "17"); Imgdelete_Click turns it
            // back into a number.
            view.FindViewById<ImageView>(Resource.Id.imgdelete).Tag = section.allergyTrakingId.ToString();
           
            // Detaching before attaching keeps a recycled row at one delete subscription, so one
            // tap opens one confirmation dialog.
            view.FindViewById<ImageView>(Resource.Id.imgdelete).Click -= Imgdelete_Click;
            view.FindViewById<ImageView>(Resource.Id.imgdelete).Click += Imgdelete_Click;

            // Same text mapping as the allergy list: allergytype "1" to "11" pick category icons,
            // and anything else shows Other.
            if (section.allergytype.ToString() == "1")
            {
                imgurl.SetImageResource(Resource.Drawable.MedicineDefault);
            }
            else if (section.allergytype.ToString() == "2")
            {
                imgurl.SetImageResource(Resource.Drawable.bee_icon);
            }
            else if (section.allergytype.ToString() == "3")
            {
                imgurl.SetImageResource(Resource.Drawable.Drug);
            }
            else if (section.allergytype.ToString() == "4")
            {
                imgurl.SetImageResource(Resource.Drawable.icon_medical);
            }
            else if (section.allergytype.ToString() == "5")
            {
                imgurl.SetImageResource(Resource.Drawable.Nuts);
            }
            else if (section.allergytype.ToString() == "6")
            {
                imgurl.SetImageResource(Resource.Drawable.Pollen);
            }
            else if (section.allergytype.ToString() == "7")
            {
                imgurl.SetImageResource(Resource.Drawable.smell);
            }
            else if (section.allergytype.ToString() == "8")
            {
                imgurl.SetImageResource(Resource.Drawable.Alcohol);
            }
            else if (section.allergytype.ToString() == "9")
            {
                imgurl.SetImageResource(Resource.Drawable.Weather);
            }
            else if (section.allergytype.ToString() == "10")
            {
                imgurl.SetImageResource(Resource.Drawable.Food);
            }
            else if(section.allergytype.ToString() == "11")
            {
                imgurl.SetImageResource(Resource.Drawable.Animal);
            }
            else
            {
                imgurl.SetImageResource(Resource.Drawable.Other);
            }

            LinearLayout layout = view.FindViewById<LinearLayout>(Resource.Id.vertline);
            // Severity is matched without regard to case to pick the colour of the vertical line.
            // Each branch writes the same text already set above, so only the background differs
            // between cases.
            if (section.severity.ToString().ToUpper() == "MILD")
            {
                txtseverity.Text = section.severity.ToString();
                layout.SetBackgroundResource(Resource.Drawable.MILD);
            }
            else if (section.severity.ToString().ToUpper() == "LOW")
            {
                txtseverity.Text = section.severity.ToString();
                layout.SetBackgroundResource(Resource.Drawable.LOWGREEN);
            }
            else if (section.severity.ToString().ToUpper() == "MEDIUM")
            {
                txtseverity.Text = section.severity.ToString();
                layout.SetBackgroundResource(Resource.Drawable.sel_BGMEDIUM);
            }
            else if (section.severity.ToString().ToUpper() == "HIGH")
            {
                txtseverity.Text = section.severity.ToString();
                layout.SetBackgroundResource(Resource.Drawable.HighRed);
            }
            else
            {
                txtseverity.Text = section.severity.ToString();
                layout.SetBackgroundResource(Resource.Drawable.unsel_severitymiled);
            }
            return view;
        }

        /// <summary>
        /// Step one of deletion: saves the tapped id, then asks for confirmation. The service is
        /// called only when the user presses Delete.
        /// </summary>
        void Imgdelete_Click(object sender, EventArgs e)
        {
            string tag = ((ImageView)sender).Tag.ToString();
            allergyTrakingId = Common.ConvertToInt(tag);

            Android.App.AlertDialog.Builder builder = new AlertDialog.Builder(context);
            builder.SetTitle("Delete Allergy Tracking");
            builder.SetMessage("Are you sure you want to delete this allergy tracking ?");
            // Runs when Delete is pressed, after the field has been set, so deletetracker reads
            // the id of this tap.
            builder.SetPositiveButton("Delete", (senderAlert, args) =>
            {

                deletetracker();

            });
            builder.SetNegativeButton("Cancel", (senderAlert, args) =>
            {
                close();
            });

            builder.Create().Show();
        }

        /// <summary>
        /// Declared async void, so the caller does not wait for it; every failure is handled inside
        /// the try block, because an exception leaving an async void method could not be caught by
        /// the caller.
        /// </summary>
        public async void deletetracker()
        {
            try
            {
                // Both ids go in the query string, for example
                // DeleteAllergyTracker?allergytrakingid=17&userid=5, with the user id read from
                // the session.
                string url = Common.GetServiceURL() + "DeleteAllergyTracker?allergytrakingid=" + allergyTrakingId.ToString() + "&userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString();

                string json = await (new System.Net.Http.HttpClient()).GetStringAsync(url);

                // Expects a JSON array whose first element holds an array property named
                // DeleteAllergyTracker. Any other shape throws and is reported by the catch below.
                JArray result = (JArray)JArray.Parse(json)[0]["DeleteAllergyTracker"];
                // If the result array is empty, neither success nor an error is shown.
                if (result.Count > 0)
                {
                    int status = Common.ConvertToInt(((JValue)result[0]["status"]).ToString());
                    // Only status 1 counts as success. The listing activity is started again
                    // rather than the row being removed locally, so the shown list comes fresh
                    // from the service.
                    if (status == 1)
                    {
                        var intent = new Intent(this.context, typeof(AllergyTrackingListing));
                        this.context.StartActivity(intent);
                        this.context.OverridePendingTransition(global::Android.Resource.Animation.SlideInLeft, global::Android.Resource.Animation.SlideOutRight);
                    }
                    else
                    {
                        Common.AlertDialog("Error", "We were unable to delete the allergy tracking.", "ok", context);
                    }
                }
            }
            catch (Exception)
            {
                // Any failure in the block, whether network, parse or cast, produces the same
                // no-internet message.
                Common.AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok", context);
            }

        }

        /// <summary>
        /// Handles Cancel; an exception thrown while hiding the dialog is caught and ignored.
        /// </summary>
        void close()
        {
            try
            {
                this.dialog.Hide();

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Click handler for the single alert button. It looks up the pressed button but does
        /// nothing else, so pressing it just closes the alert as standard alert buttons do.
        /// </summary>
        void handllerNotingButton(object sender, DialogClickEventArgs e)
        {
            var thedialog = sender as AlertDialog;
            var button = thedialog.GetButton(e.Which);
        }

        /// <summary>
        /// Builds a centred, ThemeDialog-styled alert with one button wired to
        /// handllerNotingButton.
        /// </summary>
        void AlertDialog(String maintitle, String message, String btntext)
        {
            AlertDialog alert = new AlertDialog.Builder(context, Resource.Style.ThemeDialog).Create();
            alert.Window.SetGravity(GravityFlags.Center);
            alert.SetMessage(message);
            alert.SetTitle(maintitle);
            alert.SetButton(btntext, handllerNotingButton);
            alert.Show();
        }
    }
}
