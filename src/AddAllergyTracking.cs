/*
 * Lets the user add or edit one allergy tracking entry and sends it to a web service as
 * query-string parameters. The form has an allergy spinner filled from the server, five severity
 * labels, start and end date-times chosen in a dialog, and free-text fields. OnCreate wires the
 * handlers, sets severity to "2" and starts loading the allergy list. Once the list is loaded and
 * an ID came in the intent, seteditdata fetches the existing record and fills the form. The date
 * and time strings are set by seteditdata or Ok_Click and read by Txtdone_Click, which validates
 * and submits; a "success" dialog returns to AllergyTrackingListing.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using System.Globalization;
using Android.Graphics;
using Android.Graphics.Drawables;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Linq;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using Android.Content.PM;
using Plugin.Geolocator;

namespace com.JalvaTor.com
{
    [Activity(Label = "AddAllergyTracking")]
    public class AddAllergyTracking : Activity
    {
        /// <summary>
        /// Numeric level 1–5, set by bindallergyseverity together with strseverity and imagestring.
        /// </summary>
        int severity;
        public int Selected_ContactId;
        /// <summary>
        /// Starts as the intent extra, which seteditdata sends as allergytrakingid. Any spinner
        /// selection overwrites it with the chosen allergy's id, and Txtdone_Click sends it as
        /// allergyid.
        /// </summary>
        string strselectAllergyID = "";
        /// <summary>
        /// Record id read from the server in edit mode; a value above zero makes Txtdone_Click
        /// build the update URL and pick the "Update" success message, otherwise 0 is sent.
        /// </summary>
        string strallergytrackingID = "";
        /// <summary>
        /// Tag of the tapped date field, copied before the dialog opens; Ok_Click writes to the
        /// start field on "1" and to the end field on "2".
        /// </summary>
        string strstartvalue = "";
        /// <summary>
        /// Invariant culture makes the "/" in dd/MM/yyyy print as a literal slash, which
        /// Txtdone_Click relies on when it splits the stored dates on '/'.
        /// </summary>
        System.Globalization.CultureInfo culture = CultureInfo.InvariantCulture;
        /// <summary>
        /// Parallel to Name: index i of each list describes the same spinner row, and index 0 is
        /// the placeholder with id "0".
        /// </summary>
        List<string> allergyid;
        List<string> Name;
        /// <summary>
        /// Start and end parts kept as dd/MM/yyyy and HH:mm strings, separate from the displayed
        /// text; an empty strenddate skips the range check.
        /// </summary>
        string strstartdate = "";
        string strstarttime = "";
        string strenddate = "";
        string strendtime = "";
        /// <summary>
        /// Static, so these values are shared by every instance of the activity; strseverity is
        /// sent as the severity parameter.
        /// </summary>
        public static string imagestring = "";
        public static string strseverity = "";
        /// <summary>
        /// Last date and time confirmed in the dialog; date uses Common.dateformate, not the
        /// dd/MM/yyyy used for the form fields.
        /// </summary>
        public static string date = "";
        public static string time = "";

        /// <summary>
        /// The dialog currently open and its inflated layout, kept so the dialog button handlers
        /// can read its pickers and hide it; opencalander replaces both on each call.
        /// </summary>
        View view;
        Android.App.AlertDialog builder;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.add_allergy_tracking);

            strselectAllergyID = Intent.GetStringExtra("AllerrgyID");

            TextView txtheader = FindViewById<TextView>(Resource.Id.txtheader_main);
            TextView txt_done = FindViewById<TextView>(Resource.Id.txt_done);
            txt_done.Click += Txtdone_Click;

            TextView Txtback = FindViewById<TextView>(Resource.Id.txtheader_backbuttonhit);
            Txtback.Click += Txtback_Click;

            TextView Txtstartdate = FindViewById<TextView>(Resource.Id.txt_startdatetime);
            Txtstartdate.Click += Txtstartdate_Click;

            TextView Txtenddate = FindViewById<TextView>(Resource.Id.txt_enddatetime);
            Txtenddate.Click += Txtenddate_Click;

            TextView Txtmild = FindViewById<TextView>(Resource.Id.txt_Mild);
            Txtmild.Click += Txtmild_Click;

            TextView Txtlow = FindViewById<TextView>(Resource.Id.txt_Low);
            // All five severity labels share one handler, which reads the tapped label's Tag, so
            // each Tag must be a value bindallergyseverity recognises.
            Txtlow.Click += Txtmild_Click;
            TextView Txtmedium = FindViewById<TextView>(Resource.Id.txt_Medium);
            Txtmedium.Click += Txtmild_Click;
            TextView Txthigh = FindViewById<TextView>(Resource.Id.txt_High);
            Txthigh.Click += Txtmild_Click;
            TextView Txtsevere = FindViewById<TextView>(Resource.Id.txt_Severe);
            Txtsevere.Click += Txtmild_Click;

            // Low is the default until seteditdata applies a stored severity.
            bindallergyseverity("2");
            // bindAllergylist is async void, so OnCreate goes on at once and sets the header
            // before the list arrives.
            bindAllergylist();
            if (Common.ConvertToString(strselectAllergyID) == string.Empty)
            {

                txtheader.Text = "Add Allergy Tracking";
            }
            else
            {
                txtheader.Text = "Edit Allergy Tracking";
            }
        }

        /// <summary>
        /// Called only from bindAllergylist after the spinner adapter is set, so getIndex can find
        /// the stored allergy name among the loaded rows.
        /// </summary>
        public async void seteditdata()
        {

            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    // Asks for the current session user's entries filtered by the ID passed in the
                    // intent.
                    string url = (Common.GetServiceURL() + "GetAllergyTrackerList?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString() + "&allergytrakingid=" + strselectAllergyID);
                    HttpClient client = new HttpClient();

                    string response = await client.GetStringAsync(url);
                    // The reply is a JSON array whose first element holds the records under
                    // "GetAllergyTrackerList"; only the first record is applied below.
                    var result = (JArray)JArray.Parse(response).First["GetAllergyTrackerList"];
                    EditText edit_symptoms = FindViewById<EditText>(Resource.Id.edit_symptoms);
                    EditText edit_medication = FindViewById<EditText>(Resource.Id.edit_medication);
                    EditText txt_startdatetime = FindViewById<EditText>(Resource.Id.txt_startdatetime);
                    EditText txt_enddatetime = FindViewById<EditText>(Resource.Id.txt_enddatetime);
                    EditText edit_notes = FindViewById<EditText>(Resource.Id.edit_notes);
                    Spinner SpinnerAllergy = FindViewById<Spinner>(Resource.Id.SpinnerAllergy);
                    if (result.Count > 0)
                    {
                        edit_symptoms.Text = result[0]["symptoms"].ToString();
                        edit_medication.Text = result[0]["medication"].ToString();
                        // The field shows date and time joined by a space, while the parts are
                        // kept separately for validation and submission.
                        txt_startdatetime.Text = result[0]["startDate"].ToString() + " " + result[0]["startTime"].ToString();
                        strstartdate = result[0]["startDate"].ToString();
                        strstarttime = result[0]["startTime"].ToString();
                        txt_enddatetime.Text = result[0]["endDate"].ToString() + " " + result[0]["endTime"].ToString();
                        strenddate = result[0]["endDate"].ToString();
                        strendtime = result[0]["endTime"].ToString();
                        edit_notes.Text = result[0]["notes"].ToString();
                        // The stored severity may be a digit or a name, and bindallergyseverity
                        // accepts both.
                        bindallergyseverity(result[0]["severity"].ToString());
                        // A name that matches no spinner row yields index 0, the "Select allergy"
                        // placeholder.
                        SpinnerAllergy.SetSelection(getIndex(SpinnerAllergy, result[0]["shortDesc"].ToString()));
                        strallergytrackingID = result[0]["allergyTrakingId"].ToString();
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");
            }
        }
        /// <summary>
        /// Linear search for the first item whose text equals myString exactly, case included.
        /// Returns 0 when nothing matches, e.g. rows ["Select allergy","Peanut"] with "Peanut" give
        /// 1 and with "peanut" give 0.
        /// </summary>
        private int getIndex(Spinner spinner, string myString)
        {
            int index = 0;

            for (int i = 0; i < spinner.Adapter.Count; i++)
            {
                if (spinner.GetItemAtPosition(i).ToString().Equals(myString))
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        public async void bindAllergylist()
        {
            // Both lists are rebuilt on each call; without a network they stay empty and the
            // spinner gets an empty adapter.
            Name = new List<string>();
            allergyid = new List<string>();
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    string post_url = Common.GetServiceURL() + "GetAllergyList?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString(); ;
                    HttpClient client = new HttpClient();
                    string response = await client.GetStringAsync(post_url);
                    JArray JAAllergylist = JArray.Parse(response);
                    // Both loops break after one pass, so only the first property of the first
                    // object is read; its value is taken as an array of items with "name" and
                    // "allergyid".
                    foreach (JObject root in JAAllergylist)
                    {
                        foreach (KeyValuePair<String, JToken> app in root)
                        {
                            JToken[] Allergylist = app.Value.ToArray();
                            // The placeholder goes in at index 0 with id "0", which Txtdone_Click
                            // treats as "nothing chosen".
                            Name.Add("Select allergy");
                            allergyid.Add("0");
                            for (int i = 0; i < Allergylist.Length; i++)
                            {
                                Name.Add(Allergylist[i]["name"].ToString());
                                allergyid.Add(Allergylist[i]["allergyid"].ToString());
                            }
                            break;
                        }
                        break;
                    }


                }
                catch (Exception)
                {
                }
            }

            // Runs after the await completes, so the adapter shows whatever was added before any
            // failure.
            ArrayAdapter<string> spinnerArrayAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, Name);
            spinnerArrayAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            Spinner SpinnerAllergy = FindViewById<Spinner>(Resource.Id.SpinnerAllergy);
            SpinnerAllergy.Adapter = spinnerArrayAdapter;
            SpinnerAllergy.ItemSelected += SpinnerAllergy_ItemSelected;
            // Edit data is loaded only once the adapter exists, so the stored allergy can be
            // selected.
            if (Common.ConvertToString(strselectAllergyID) != string.Empty)
            {
                seteditdata();
            }
        }

        void SpinnerAllergy_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Maps the row position to its id through the parallel lists filled in
            // bindAllergylist.
            strselectAllergyID = allergyid[e.Position].ToString();
        }

        private void Txtmild_Click(object sender, EventArgs e)
        {
            // The Tag of whichever severity label was tapped drives the highlight and stored
            // values.
            string tag = ((TextView)sender).Tag.ToString();
            bindallergyseverity(tag);
        }

        /// <summary>
        /// Resets all five labels to the neutral background, then highlights the one matching tag,
        /// given as a digit or a name compared in upper case. For example "medium" becomes "MEDIUM"
        /// and sets A3, 3 and "Medium". A tag matching none leaves every label neutral and keeps
        /// the previous values; tag must not be null, because ToUpper is called on it.
        /// </summary>
        public void bindallergyseverity(string tag)
        {
            TextView txt_mild = FindViewById<TextView>(Resource.Id.txt_Mild);
            TextView txt_low = FindViewById<TextView>(Resource.Id.txt_Low);
            TextView txt_medium = FindViewById<TextView>(Resource.Id.txt_Medium);
            TextView txt_high = FindViewById<TextView>(Resource.Id.txt_High);
            TextView txt_severe = FindViewById<TextView>(Resource.Id.txt_Severe);

            txt_mild.SetBackgroundResource(Resource.Drawable.Allergy_bar3);
            txt_low.SetBackgroundResource(Resource.Drawable.Allergy_bar3);
            txt_medium.SetBackgroundResource(Resource.Drawable.Allergy_bar3);
            txt_high.SetBackgroundResource(Resource.Drawable.Allergy_bar3);
            txt_severe.SetBackgroundResource(Resource.Drawable.Allergy_bar3);

            if (tag == "1" || tag.ToUpper() == "MILD")
            {
                imagestring = "A1";
                severity = 1;
                strseverity = "Mild";
                txt_mild.SetBackgroundResource(Resource.Drawable.Allergy_bar_mild);
            }
            if (tag == "2" || tag.ToUpper() == "LOW")
            {
                imagestring = "A2";
                severity = 2;
                strseverity = "Low";


                txt_low.SetBackgroundResource(Resource.Drawable.Allergy_bar_low);
              
            }
            if (tag == "3" || tag.ToUpper() == "MEDIUM")
            {
                imagestring = "A3";
                severity = 3;
                strseverity = "Medium";

                txt_medium.SetBackgroundResource(Resource.Drawable.Allergy_bar_Mediam);
            }
            if (tag == "4" || tag.ToUpper() == "HIGH")
            {
                imagestring = "A4";
                severity = 4;
                strseverity = "High";

                txt_high.SetBackgroundResource(Resource.Drawable.Allergy_bar_high);
            }
            if (tag == "5" || tag.ToUpper() == "SEVERE")
            {
                imagestring = "A5";
                severity = 5;
                strseverity = "Severe";

                txt_severe.SetBackgroundResource(Resource.Drawable.Allergy_bar_severe);
            }

        }

        private void Txtenddate_Click(object sender, EventArgs e)
        {
            EditText txt_startdate = FindViewById<EditText>(Resource.Id.txt_startdatetime);
            // An end time can only be picked once the start field has text.
            if (txt_startdate.Text.Length > 0)
            {
                // The end field's Tag is expected to be "2" for Ok_Click to fill the end values.
                strstartvalue = ((TextView)sender).Tag.ToString();
                opencalander();
            }
            else
            {
                AlertDialog("Warning", "Please select Start date time first.", "ok");
            }

        }

        private void Txtstartdate_Click(object sender, EventArgs e)
        {
            strstartvalue = ((TextView)sender).Tag.ToString();
            opencalander();
        }

        /// <summary>
        /// Builds a fresh dialog from fragment_time_dialog and shows the date pane first, with the
        /// time picker hidden until its tab is tapped.
        /// </summary>
        public void opencalander()
        {
            view = LayoutInflater.Inflate(Resource.Layout.fragment_time_dialog, null);
            builder = new Android.App.AlertDialog.Builder(this).Create();
            builder.SetView(view);
            builder.SetCanceledOnTouchOutside(false);
            builder.Show();
            Button Ok = view.FindViewById<Button>(Resource.Id.button1);
            Ok.Click += Ok_Click;
            Button Cancel = view.FindViewById<Button>(Resource.Id.button2);
            Cancel.Click += Cancel_Click;
            TextView txt_date_change = view.FindViewById<TextView>(Resource.Id.txt_date_change);
            txt_date_change.Click += Txtdate_Click;
            TextView txt_time_change = view.FindViewById<TextView>(Resource.Id.txt_time_change);
            txt_time_change.Click += Txttime_Click;

            DatePicker datePicker = view.FindViewById<DatePicker>(Resource.Id.datePicker1);
            // Caps selectable dates at the date the calendar holds on opening, so later dates
            // cannot be chosen.
            datePicker.MaxDate = datePicker.CalendarView.Date;
            datePicker.Visibility = ViewStates.Visible;
            TimePicker timePicker = view.FindViewById<TimePicker>(Resource.Id.timePicker);
            timePicker.Visibility = ViewStates.Gone;

        }
        private void Cancel_Click(object sender, EventArgs e)
        {
            // Only hides the dialog; the next opencalander builds a new one.
            builder.Hide();
        }
        private void Txttime_Click(object sender, EventArgs e)
        {

            // view1 and view2 mark which tab is active, shown in opposite states by this handler
            // and Txtdate_Click.
            view.FindViewById<View>(Resource.Id.view1).Visibility = ViewStates.Gone;
            view.FindViewById<View>(Resource.Id.view2).Visibility = ViewStates.Visible;
            DatePicker datePicker = view.FindViewById<DatePicker>(Resource.Id.datePicker1);
            datePicker.Visibility = ViewStates.Gone;
            TimePicker timePicker = view.FindViewById<TimePicker>(Resource.Id.timePicker);
            timePicker.Visibility = ViewStates.Visible;
        }
        private void Txtdate_Click(object sender, EventArgs e)
        {

            view.FindViewById<View>(Resource.Id.view1).Visibility = ViewStates.Visible;
            view.FindViewById<View>(Resource.Id.view2).Visibility = ViewStates.Gone;
            DatePicker datePicker = view.FindViewById<DatePicker>(Resource.Id.datePicker1);
            datePicker.Visibility = ViewStates.Visible;
            TimePicker timePicker = view.FindViewById<TimePicker>(Resource.Id.timePicker);
            timePicker.Visibility = ViewStates.Gone;
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            TimePicker timePicker = view.FindViewById<TimePicker>(Resource.Id.timePicker);
            DatePicker datePicker = view.FindViewById<DatePicker>(Resource.Id.datePicker1);
            TextView txt_startdate = FindViewById<TextView>(Resource.Id.txt_startdatetime);
            TextView txt_enddate = FindViewById<TextView>(Resource.Id.txt_enddatetime);

            // DatePicker months are zero-based, so 0 means January and +1 gives the DateTime
            // month.
            DateTime currentdate = new DateTime(datePicker.Year, datePicker.Month + 1, datePicker.DayOfMonth);
            date = currentdate.ToString(Common.dateformate);
            // Hour and minute are zero-padded into HH:mm, e.g. 9 and 5 give "09:05"; the hour is
            // the picker's 24-hour value.
            time = timeformatval(timePicker.CurrentHour.ToString() + ":" + timePicker.CurrentMinute.ToString());
            // If strstartvalue is neither "1" nor "2", no field changes but the dialog still
            // hides.
            if (strstartvalue == "1")
            {

                txt_startdate.Text = currentdate.ToString("dd/MM/yyyy", culture) + " " + time;
                // Stored as dd/MM/yyyy with invariant culture so Txtdone_Click can split it on '/'
                // into day, month and year.
                strstartdate = currentdate.ToString("dd/MM/yyyy", culture);
                strstarttime = time;
            }
            else if (strstartvalue == "2")
            {
                txt_enddate.Text = currentdate.ToString("dd/MM/yyyy", culture) + " " + time;
                strenddate = currentdate.ToString("dd/MM/yyyy", culture);
                strendtime = time;

            }


            builder.Hide();

        }
        /// <summary>
        /// Pads each side of an "h:m" string to two digits, e.g. "14:7" becomes "14:07". Input
        /// without a colon throws, because split[1] does not exist.
        /// </summary>
        public string timeformatval(string time)
        {
            string minute = "";

            string[] split = time.Split(':');

            string hour = split[0].Length == 1 ? "0" + split[0] : split[0];
            minute = split[1].Length == 1 ? "0" + split[1] : split[1];

            return hour + ":" + minute;
        }
        private void Txtback_Click(object sender, EventArgs e)
        {
            // Opens the listing with a slide animation; this activity is not finished here.
            Intent intent = new Intent(this, typeof(AllergyTrackingListing));

            this.StartActivity(intent);
            OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
        }

        /// <summary>
        /// Checks run in order: an allergy other than "0" must be chosen, then the start field must
        /// have text, then, if an end date exists, the start must not be later than the end. The
        /// first failing check shows a warning and stops.
        /// </summary>
        private async void Txtdone_Click(object sender, EventArgs e)
        {
            Spinner SpinnerAllergy = FindViewById<Spinner>(Resource.Id.SpinnerAllergy);
            EditText txt_startdate = FindViewById<EditText>(Resource.Id.txt_startdatetime);
            EditText edit_symptoms = FindViewById<EditText>(Resource.Id.edit_symptoms);
            EditText edit_medication = FindViewById<EditText>(Resource.Id.edit_medication);
            EditText edit_notes = FindViewById<EditText>(Resource.Id.edit_notes);


            if (Common.IsNetworkAvailable(this))
            {


                try
                {

                    var allergyid = strselectAllergyID;
                    if (allergyid.Equals("0"))
                    {
                        AlertDialog("Warning", "Please select allergy Detail.", "ok");
                    }
                    else
                    {

                        if (txt_startdate.Text == string.Empty)
                        {
                            AlertDialog("Warning", "Please enter Start date time.", "ok");
                        }
                        else
                        {
                            // With no end date chosen, the range check is skipped and empty end
                            // values are sent.
                            if (strenddate.Length > 0)
                            {


                                // Rebuilds DateTimes from the stored strings: after splitting
                                // dd/MM/yyyy, [2] is the year, [1] the month and [0] the day, and
                                // HH:mm splits into hour and minute. Malformed parts throw and are
                                // caught by the outer catch.
                                DateTime date1 = new DateTime(Convert.ToInt16(strstartdate.Split('/')[2]), Convert.ToInt16(strstartdate.Split('/')[1]), Convert.ToInt16(strstartdate.Split('/')[0]), Convert.ToInt16(strstarttime.Split(':')[0]), Convert.ToInt16(strstarttime.Split(':')[1]), Convert.ToInt16(0));
                                DateTime date2 = new DateTime(Convert.ToInt16(strenddate.Split('/')[2]), Convert.ToInt16(strenddate.Split('/')[1]), Convert.ToInt16(strenddate.Split('/')[0]), Convert.ToInt16(strendtime.Split(':')[0]), Convert.ToInt16(strendtime.Split(':')[1]), Convert.ToInt16(0));

                                // Equal start and end times pass the check.
                                if (date1 > date2)
                                {
                                    AlertDialog("Warning", "Start date/time should not be greater than end date/time.", "ok");
                                    return;
                                }
                            }

                            string post_url = "";
                            // Only the free-text fields are URI-escaped; the date, time, severity
                            // and id values go into the query unescaped.
                            string symptoms = Uri.EscapeDataString(edit_symptoms.Text ?? "");
                            string medication = Uri.EscapeDataString(edit_medication.Text ?? "");
                            string notes = Uri.EscapeDataString(edit_notes.Text ?? "");

                            // A positive tracking id builds the update request for that record,
                            // while 0 asks the service to insert; both branches send the same
                            // allergy id.
                            if (Common.ConvertToInt(strallergytrackingID) > 0)
                            {
                                post_url = Common.GetServiceURL() + "insertUpdateAllergyTracker?allergytrakingid=" + strallergytrackingID + "&allergyid=" + strselectAllergyID + "&startdate=" + strstartdate + "&starttime=" + strstarttime + "&enddate=" + strenddate + "&endtime=" + strendtime + "&symptoms=" + symptoms + "&severity=" + strseverity + "&medication=" + medication + "&notes=" + notes + "&userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString(); ;
                            }
                            else
                            {
                                post_url = Common.GetServiceURL() + "insertUpdateAllergyTracker?allergytrakingid=0&allergyid=" + allergyid + "&startdate=" + strstartdate + "&starttime=" + strstarttime + "&enddate=" + strenddate + "&endtime=" + strendtime + "&symptoms=" + symptoms + "&severity=" + strseverity + "&medication=" + medication + "&notes=" + notes + "&userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString(); ;
                            }

                            HttpClient client = new HttpClient();
                            // The request is sent as an HTTP GET with all values in the query
                            // string.
                            string response = await client.GetStringAsync(post_url);

                            // The reply has the same shape as in seteditdata: the first element's
                            // "insertUpdateAllergyTracker" array, whose first record carries a
                            // status where 0 means failure and any other value success.
                            JArray result = (JArray)JArray.Parse(response).First["insertUpdateAllergyTracker"];
                            int status = Common.ConvertToInt(result[0]["status"].ToString());
                            if (status == 0)
                            {
                                AlertDialog("Error", "We were unable to add the new allergy tracking.", "ok");
                            }
                            
                            else
                            {
                                if (Common.ConvertToInt(strallergytrackingID) > 0)
                                {
                                    // The "success" title makes AlertDialog attach
                                    // handllerSuccess, so acknowledging returns to the listing.
                                    AlertDialog("success", "Your allergy tracking was Update successfully.", "ok");
                                }
                                else
                                {
                                    AlertDialog("success", "Your allergy tracking was added successfully.", "ok");
                                }
                                
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }

            }
            else
            {
                AlertDialog("Fail", "Check internet connection.", "ok");
            }



        }
        /// <summary>
        /// Shows a centred one-button dialog. Only the exact, lower-case title "success" attaches
        /// the navigation handler; every other title gets a handler that just looks up the clicked
        /// button, so the dialog closes with no further action.
        /// </summary>
        void AlertDialog(string maintitle, string message, string btntext)
        {
            var builder = new Android.App.AlertDialog.Builder(this).Create();
            builder.Window.SetGravity(GravityFlags.Center);
            builder.SetMessage(message);
            builder.SetTitle(maintitle);
            if (maintitle == "success")
            {
                builder.SetButton(btntext, handllerSuccess);
            }
            else
            {
                builder.SetButton(btntext, new EventHandler<DialogClickEventArgs>(handllerNotingButton));
            }

            builder.Show();
        }
        private void handllerSuccess(object sender, DialogClickEventArgs e)
        {
            // Same navigation and animation as the back button, used once a save has succeeded.
            Intent intent = new Intent(this, typeof(AllergyTrackingListing));

            this.StartActivity(intent);
            OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
        }
        private void handllerNotingButton(object sender, DialogClickEventArgs e)
        {
            ((Android.App.AlertDialog)sender).GetButton(e.Which);
        }
    }
}
