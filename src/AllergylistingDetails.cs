/*
 * Shows one allergy record for the signed-in user, lists its emergency contacts, and lets the user
 * add a contact, share the allergy, edit it, navigate elsewhere or trigger an SOS alert. OnCreate
 * reads the allergy id and friend count from the intent, wires the click handlers, builds two
 * reusable popup dialogs and starts two independent web service loads, one for the detail fields
 * and one for the contact list. Adding a contact runs through the days popup, then the contact
 * form popup, where a type tap sets sharetype and bindspinner fills the country list; a successful
 * insert reloads the contact list. The SOS path checks for contacts, runs a ten step countdown on
 * a System.Timers.Timer marshalled to the UI thread, and sends the alert when the countdown runs
 * out unless Btncancel_Click stops it first.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Android.Views.InputMethods;
using Android.Locations;
using System.Timers;

namespace com.JalvaTor.com
{
    [Activity(Label = "AllergylistingDetails", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AllergylistingDetails : Activity
    {
        /// <summary>
        /// Static, so the value is shared by every instance of this activity and survives until
        /// another instance overwrites it in OnCreate.
        /// </summary>
        public static int AllergyID = 0;
        /// <summary>
        /// Friend count passed along with the allergy id; Btnshare_Click refuses to share when it
        /// is zero, and the value is forwarded unchanged to the edit, share and add existing
        /// contact screens.
        /// </summary>
        public static int frdcount = 0;
        /// <summary>
        /// Contacts parsed by bindEmergancyContact; replaced with a fresh list on every reload and
        /// handed to the list adapter.
        /// </summary>
        private List<Structureemergancycontact> mitems;
        private adpmenu apm;
        adpAllergyemergancycontact ap;
        AlertDialog builderpopdays;
        View popdays;
        /// <summary>
        /// Dialog hosting the new emergency contact form; created once in OnCreate and shown or
        /// hidden, so its field values persist between openings until clearall resets them.
        /// </summary>
        AlertDialog builderpopEmecontact;
        View popEmecontact;
        /// <summary>
        /// Selected contact type, 1 hospital, 2 doctor, 3 family, 4 friend; zero means none has
        /// been picked and blocks the insert in Imgright_Click.
        /// </summary>
        int sharetype = 0;
        public static string strsharetype = "";
        /// <summary>
        /// Country id of the spinner row last selected; "0" for the placeholder row at index 0.
        /// </summary>
        string strselectcountryid = "";
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.AllergylistingDetails);
            // A session user id of zero or less means no one is signed in, so the screen is
            // skipped and Login is opened instead.
            if (Common.ConvertToInt(Common.Getsession("userid"))>0)
            { 
                // The extra is expected as "allergyId~friendCount"; for "42~3" AllergyID becomes
                // 42 and frdcount 3. Both parts must be present, since strall[1] is read
                // unconditionally.
                string strAllergyID = Intent.GetStringExtra("AllerrgyID");
                string[] strall = strAllergyID.Split('~');
                AllergyID = Common.ConvertToInt(strall[0].ToString());
                frdcount = Common.ConvertToInt(strall[1].ToString());

                TextView Txtback = FindViewById<TextView>(Resource.Id.txtback);
                Txtback.Click += Txtback_Click;

                TextView txtedit = FindViewById<TextView>(Resource.Id.txtedit);
                txtedit.Click += Txtedit_Click;

                Button btnshare = FindViewById<Button>(Resource.Id.btnshare);
                btnshare.Click += Btnshare_Click;

                ImageView imgadd = FindViewById<ImageView>(Resource.Id.imgadd);
                imgadd.Click += Imgadd_Click;

                // Both popups are inflated and created once here so later handlers can look up
                // their child views through popdays and popEmecontact without rebuilding them.
                popdays = LayoutInflater.Inflate(Resource.Layout.popdays, null);
                builderpopdays = new AlertDialog.Builder(this).Create();
                builderpopdays.SetView(popdays);
                builderpopdays.SetCanceledOnTouchOutside(false);

                popEmecontact = LayoutInflater.Inflate(Resource.Layout.popemergancycontact, null);
                builderpopEmecontact = new AlertDialog.Builder(this).Create();
                builderpopEmecontact.SetView(popEmecontact);
                builderpopEmecontact.SetCanceledOnTouchOutside(false);




                // The four navigation rows share L1_Click, which tells them apart by each view's
                // Tag; the SOS row has its own handler.
                LinearLayout L1 = FindViewById<LinearLayout>(Resource.Id.lnroom);
                L1.Click += L1_Click;

                LinearLayout L2 = FindViewById<LinearLayout>(Resource.Id.lnbooklisting);
                L2.Click += L1_Click;
                LinearLayout L3 = FindViewById<LinearLayout>(Resource.Id.lnmedicinlisting);
                L3.Click += L1_Click;
                LinearLayout L4 = FindViewById<LinearLayout>(Resource.Id.lnfrndlisting);
                L4.Click += L1_Click;
                LinearLayout L5 = FindViewById<LinearLayout>(Resource.Id.lnsos);
                L5.Click += Lnsos_Click;

                // Both loads are async void and are not awaited, so they run concurrently and may
                // finish in either order, each toggling the same progress overlay.
                SetAllergyDetail();
                bindEmergancyContact(AllergyID);

                LinearLayout lnad = FindViewById<LinearLayout>(Resource.Id.lnad);
                // Ads are hidden when either the ad-free or premium session flag equals 1;
                // otherwise a default ad request is loaded into the banner.
                if(Common.ConvertToInt(Common.Getsession("isadfree"))==1 || Common.ConvertToInt(Common.Getsession("ispremium")) == 1)
                {
                    lnad.Visibility = Android.Views.ViewStates.Gone;
                }
                else
                {
                    Android.Gms.Ads.AdView adView = FindViewById<Android.Gms.Ads.AdView>(Resource.Id.adView);
                    var adRequest = new Android.Gms.Ads.AdRequest.Builder();
                    adView.LoadAd(adRequest.Build());
                }


            }
            else
            {
                Intent intent = new Intent(this, typeof(Login));
                this.StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
        }

        /// <summary>
        /// Asks the service whether the user has SOS contacts; a status of "1" starts the countdown
        /// overlay, any other status shows a warning, and an empty result array does nothing.
        /// </summary>
        private async void Lnsos_Click(object sender, EventArgs e)
        {
            try
            {
                string url = Common.GetServiceURL() + "checksoscontact?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString();
                HttpClient client = new HttpClient();
                var content = await client.GetStringAsync(url);

                // The response is a JSON array whose first object holds the result array under
                // "checksoscontact".
                JArray jObj = (JArray)(JArray.Parse(content))[0]["checksoscontact"];
                if (jObj.Count > 0)
                { 
                    if (jObj[0]["status"].ToString() == "1")
                    {
                        // The progress bar must be configured before the timer starts, because the
                        // first tick calls SetProgress on initCircularProgressBar.
                        FnInitializeCircleBar();
                        FnStartTimer();
                        LinearLayout lnpopsos = FindViewById<LinearLayout>(Resource.Id.lnpopsos);
                        lnpopsos.Visibility = Android.Views.ViewStates.Visible;

                        Button btncancel = FindViewById<Button>(Resource.Id.btncancel);
                        // Removing the handler before adding it keeps a single subscription even
                        // when the SOS row is tapped repeatedly.
                        btncancel.Click -= Btncancel_Click;
                        btncancel.Click += Btncancel_Click;
                    }
                    else
                    {
                        AlertDialog("Warning", "Currently you dont have any emergency contacts for full benefit of SOS feature. ", "ok");
                    }
                }
            }
            catch (Exception)
            {
                AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
            }
        }

        /// <summary>
        /// Aborts the countdown before it reaches sendsos: hides the overlay, stops the timer,
        /// re-fetches the progress view and resets the counter and displayed progress to zero.
        /// </summary>
        private void Btncancel_Click(object sender, EventArgs e)
        {
            LinearLayout lnpopsos = FindViewById<LinearLayout>(Resource.Id.lnpopsos);
            lnpopsos.Visibility = Android.Views.ViewStates.Gone;

            Timer.Enabled = false;
            initCircularProgressBar.ClearAnimation();
            initCircularProgressBar = null;
            initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.progressBarChallenges);
            secondUpdate = 0;
            initCircularProgressBar.SetProgress(secondUpdate);
        }

        /// <summary>
        /// Sets up the countdown display with a maximum of 10 that matches t, so the bar starts
        /// full at 10 and drains one step per timer tick.
        /// </summary>
        private void FnInitializeCircleBar()
        {
            initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.progressBarChallenges);
            initCircularProgressBar.SetMax(10);
            initCircularProgressBar.ClearAnimation();
            initCircularProgressBar.SetTextSize(60);
            initCircularProgressBar.SetTextColor(Color.ParseColor("#000000"));
            initCircularProgressBar.SetTextTypeFaceBold();
            initCircularProgressBar.SetProgress(10);
            initCircularProgressBar.GetCircularProgressBar().SetCircleWidth(40);
            initCircularProgressBar.GetCircularProgressBar().SetMax(10);
            initCircularProgressBar.GetCircularProgressBar().SetPrimaryColor(Color.ParseColor("#2caab3"));
            initCircularProgressBar.GetCircularProgressBar().SetBackgroundColor(Color.ParseColor("#da2724"));
        }

        /// <summary>
        /// Timer ticks arrive on a thread pool thread, which is why OnTimedEvent forwards the work
        /// to the UI thread.
        /// </summary>
        System.Timers.Timer Timer;
        /// <summary>
        /// Countdown length in ticks; FnUpdateProgress shows t minus the ticks elapsed.
        /// </summary>
        int t = 10;
        InitCircularProgressClass initCircularProgressBar;
        private void FnStartTimer()
        {
            // Disables any previous timer so two countdowns never drive the same counter.
            if (Timer != null) Timer.Enabled = false;
            secondUpdate = 0;
            Timer = new System.Timers.Timer();
            // One tick per 1000 ms, so the displayed count falls by one each second.
            Timer.Interval = 1000;
            Timer.Elapsed += OnTimedEvent;
            Timer.Enabled = true;
        }

        private void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            // View updates must happen on the UI thread, so the tick only schedules
            // FnUpdateProgress there.
            this.RunOnUiThread(FnUpdateProgress);
        }

        int secondUpdate = 0;
        /// <summary>
        /// Advances the countdown one step per tick: ticks 1 to 10 show 9 down to 0, and tick 11
        /// hides the overlay, stops and resets the timer and calls sendsos, so the alert goes out
        /// about eleven seconds after the countdown starts.
        /// </summary>
        public void FnUpdateProgress()
        {
            secondUpdate = secondUpdate + 1;
            if (secondUpdate <= 10)
            {
                initCircularProgressBar.SetProgress(t - secondUpdate);
            }
            else
            {
                LinearLayout lnpopsos = FindViewById<LinearLayout>(Resource.Id.lnpopsos);
                lnpopsos.Visibility = Android.Views.ViewStates.Gone;

                Timer.Enabled = false;
                initCircularProgressBar.ClearAnimation();
                initCircularProgressBar = null;
                initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.progressBarChallenges);
                secondUpdate = 0;
                initCircularProgressBar.SetProgress(secondUpdate);
                sendsos();
            }
        }

        /// <summary>
        /// Sends the SOS using the latitude and longitude strings stored in the session; a status
        /// of "1" succeeds silently, any other status or an empty result shows an error, and a
        /// request or parse failure shows the no-internet message.
        /// </summary>
        public async void sendsos()
        {
            try
            {
                string latitude = Common.Getsession("Latitude");
                string longitude = Common.Getsession("Longitude");
                // The coordinates are appended as stored, without escaping.
                string url = Common.GetServiceURL() + "sendSosEmail?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString() 
                    + "&lat=" + latitude + "&lng=" + longitude;
                HttpClient client = new HttpClient();
                var content = await client.GetStringAsync(url);

                JArray jObj = (JArray)(JArray.Parse(content))[0]["sendSosEmail"];
                if (jObj.Count > 0)
                {
                    if (jObj[0]["status"].ToString() == "1")
                    {
                   
                    }
                    else
                    {
                        AlertDialog("Error", "We were unable to send the SOS.", "ok");
                    }
               
                }
                else
                {
                    AlertDialog("Error", "We were unable to send the SOS.", "ok");
                }
            }
            catch (Exception)
            {
                AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
            }
        }

        /// <summary>
        /// Routes navigation row taps by Tag: "1" Dashboard, "2" AllergyListing, "3" Friends, "4"
        /// Network; any other tag does nothing.
        /// </summary>
        private void L1_Click(object sender, EventArgs e)
        {
            string tag = ((LinearLayout)sender).Tag.ToString();
            if (tag == "1")
            {

                Intent intent = new Intent(this, typeof(Dashboard));
                this.StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
            if (tag == "2")
            {

                Intent intent = new Intent(this, typeof(AllergyListing));
                this.StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
            if (tag == "3")
            {
                Intent intent = new Intent(this, typeof(Friends));
                this.StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
            if (tag == "4")
            {
                Intent intent = new Intent(this, typeof(Network));
                this.StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
        }

        /// <summary>
        /// Loads the emergency contacts for the given allergy, rebuilds mitems and the list
        /// adapter, and shows the contact section only when at least one contact came back.
        /// </summary>
        public async void bindEmergancyContact(int AllergyID)
        {

            LinearLayout pg = FindViewById<LinearLayout>(Resource.Id.progresslay);
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    pg.Visibility = ViewStates.Visible;
                    string url = Common.GetServiceURL() + "getListemergencybyallergy?allergyid=" + AllergyID.ToString();
                    HttpClient client = new HttpClient();
                    var content = await client.GetStringAsync(url);

                    mitems = new List<Structureemergancycontact>();
                    // Only the first property of the first object in the response array is read;
                    // the two breaks stop after it. For [{"list":[{...},{...}]}] two contacts are
                    // added.
                    foreach (JObject result in JArray.Parse(content))
                    {
                        foreach (KeyValuePair<String, JToken> item in result)
                        {
                            var items = item.Value.ToArray();
                            for (int i = 0; i < items.Length; i++)
                            {
                                // Every listed key is read with an indexer and ToString, so a
                                // missing key throws and lands in the catch, which shows the
                                // no-internet message.
                                mitems.Add(new Structureemergancycontact
                                {
                                    emergencyId = Common.ConvertToInt(items[i]["emergencyId"].ToString()),
                                    contactTo = items[i]["contactTo"].ToString(),
                                    contactName = items[i]["contactName"].ToString(),
                                    countryId = items[i]["countryId"].ToString(),
                                    contactCode = items[i]["contactCode"].ToString(),
                                    contactPhone = items[i]["contactPhone"].ToString(),
                                    contactEmail = items[i]["contactEmail"].ToString(),
                                    allergyId = items[i]["allergyId"].ToString(),
                                    extuserId = items[i]["extuserId"].ToString(),
                                    isemergencyid = items[i]["isemergencyid"].ToString(),
                                    image = items[i]["image"].ToString(),
                                    isnodelete = items[i]["isnodelete"].ToString()
                                });
                            }
                            break;
                        }
                        break;
                    }

                    LinearLayout lnemergancycontact = FindViewById<LinearLayout>(Resource.Id.lnemergancycontact);
                    ListView list = FindViewById<ListView>(Resource.Id.lstemergancycontact);
                    // The adapter is replaced rather than updated, so a reload after an insert
                    // shows the full fresh list.
                    list.Adapter = ap = new adpAllergyemergancycontact(this, mitems);
                    if (mitems.Count > 0)
                    {
                        lnemergancycontact.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        lnemergancycontact.Visibility = ViewStates.Gone;
                    }
                    pg.Visibility = ViewStates.Gone;
                }
                catch(Exception ex)
                {
                    pg.Visibility = ViewStates.Gone;
                    AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
                }
            }
            else
            {
                AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");
            }

        }

        /// <summary>
        /// Loads the allergy record by AllergyID and fills the detail views, the level badge and
        /// the type icon; request or parse failures only hide the progress overlay.
        /// </summary>
        public async void SetAllergyDetail()
        {
            LinearLayout pg = FindViewById<LinearLayout>(Resource.Id.progresslay);
            if (Common.IsNetworkAvailable(this))
            {
                pg.Visibility = ViewStates.Visible;
                try
                {
                    string url = Common.GetServiceURL() + "getAllergybyId?allergyid=" + AllergyID.ToString();
                    HttpClient client = new HttpClient();
                    var content = await client.GetStringAsync(url);
                    // The record is the first element of the array stored under "allergybyid" in
                    // the first response object.
                    JArray jObj = (JArray)(JArray.Parse(content))[0]["allergybyid"];
                    TextView txtdsc = FindViewById<TextView>(Resource.Id.txtdsc);
                    TextView txtallergrtime = FindViewById<TextView>(Resource.Id.txtallergrtime);
                    TextView txtlevel = FindViewById<TextView>(Resource.Id.txtlevel);
                    TextView txtnote = FindViewById<TextView>(Resource.Id.txtnote);
                    TextView txtrecomed = FindViewById<TextView>(Resource.Id.txtrecomed);

                    Button btnshare = FindViewById<Button>(Resource.Id.btnshare);

                    ImageView typeImage = FindViewById<ImageView>(Resource.Id.typeimage);

                    if (jObj.Count > 0)
                    {

                        // The share button is shown only when "isshared" is "1"; Invisible keeps
                        // its layout space when hidden.
                        if (jObj[0]["isshared"].ToString()=="1")
                        {
                            btnshare.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            btnshare.Visibility = ViewStates.Invisible;
                        }
                            

                        


                        txtdsc.Text = jObj[0]["shortDesc"].ToString();
                        txtallergrtime.Text = jObj[0]["allergyType"].ToString();
                        txtlevel.Text = jObj[0]["allergyLevel"].ToString();
                        txtnote.Text = jObj[0]["notes"].ToString();
                        txtrecomed.Text = jObj[0]["recomed"].ToString();

                        // Level text is compared case-insensitively: MILD, LOW, MEDIUM and HIGH
                        // get their own background, and any other text, including an empty one,
                        // gets the severe background.
                        if (jObj[0]["allergyLevel"].ToString().ToUpper() == "MILD")
                        {
                            txtlevel.SetBackgroundResource(Resource.Drawable.layMild);
                        }
                        else if (jObj[0]["allergyLevel"].ToString().ToUpper() == "LOW")
                        {
                            txtlevel.SetBackgroundResource(Resource.Drawable.LayLow);
                        }
                        else if (jObj[0]["allergyLevel"].ToString().ToUpper() == "MEDIUM")
                        {
                            txtlevel.SetBackgroundResource(Resource.Drawable.layMedium);
                        }
                        else if (jObj[0]["allergyLevel"].ToString().ToUpper() == "HIGH")
                        {
                            txtlevel.SetBackgroundResource(Resource.Drawable.layHigh);
                        }
                        else
                        {
                            txtlevel.SetBackgroundResource(Resource.Drawable.laySevere);
                        }

                        

                        // TypeId "1" to "11" selects the matching icon; any other value falls back
                        // to Allergy12.
                        if (jObj[0]["TypeId"].ToString()=="1")
                        {
                            typeImage.SetImageResource(Resource.Drawable.Allergy1);
                        }
                        else if (jObj[0]["TypeId"].ToString() == "2")
                        {
                            typeImage.SetImageResource(Resource.Drawable.Allergy2);
                        }
                        else if (jObj[0]["TypeId"].ToString() == "3")
                        {
                            typeImage.SetImageResource(Resource.Drawable.Allergy3);
                        }
                        else if (jObj[0]["TypeId"].ToString() == "4")
                        {
                            typeImage.SetImageResource(Resource.Drawable.Allergy4);
                        }
                        else if (jObj[0]["TypeId"].ToString() == "5")
                        {
                            typeImage.SetImageResource(Resource.Drawable.Allergy5);
                        }
                        else if (jObj[0]["TypeId"].ToString() == "6")
                        {
                            typeImage.SetImageResource(Resource.Drawable.Allergy6);
                        }
                        else if (jObj[0]["TypeId"].ToString() == "7")
                        {
                            typeImage.SetImageResource(Resource.Drawable.Allergy7);
                        }
                        else if (jObj[0]["TypeId"].ToString() == "8")
                        {
                            typeImage.SetImageResource(Resource.Drawable.Allergy8);
                        }
                        else if (jObj[0]["TypeId"].ToString() == "9")
                        {
                            typeImage.SetImageResource(Resource.Drawable.Allergy9);
                        }
                        else if (jObj[0]["TypeId"].ToString() == "10")
                        {
                            typeImage.SetImageResource(Resource.Drawable.Allergy10);
                        }
                        else if (jObj[0]["TypeId"].ToString() == "11")
                        {
                            typeImage.SetImageResource(Resource.Drawable.Allergy11);
                        }
                        else
                        {
                            typeImage.SetImageResource(Resource.Drawable.Allergy12);
                        }


                        pg.Visibility = ViewStates.Gone;


                    }
                }
                catch(Exception e)
                {
                    pg.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");
            }
        }
        /// <summary>
        /// Button callback for the alerts from AlertDialog; it only looks up the pressed button.
        /// </summary>
        void handllerNotingButton(object sender, DialogClickEventArgs e)
        {
            var dialog = sender as AlertDialog;
            var positiveButton = dialog.GetButton(e.Which);
        }

        /// <summary>
        /// Shows a centred, themed, single-button message dialog; each call creates a new dialog.
        /// </summary>
        private void AlertDialog(string maintitle, string message, string btntext)
        {
            AlertDialog alertDialog = new AlertDialog.Builder(this, Resource.Style.MyTheme_Dialog_Alert).Create();
            alertDialog.Window.SetGravity(GravityFlags.Center);
            alertDialog.SetMessage(message);
            alertDialog.SetTitle(maintitle);
            alertDialog.SetButton(btntext, handllerNotingButton);
            alertDialog.Show();

        }

        /// <summary>
        /// Opens the first add-contact popup and subscribes its two choice buttons and the close
        /// icon; the remove-then-add pattern keeps one handler each across repeated openings of the
        /// reused dialog.
        /// </summary>
        private void Imgadd_Click(object sender, EventArgs e)
        {
            builderpopdays.Show();

            Button btnspecificdays = popdays.FindViewById<Button>(Resource.Id.btnspecificdays);
            btnspecificdays.Click -= Specificdays_Click;
            btnspecificdays.Click += Specificdays_Click;

            Button btndaysinterval = popdays.FindViewById<Button>(Resource.Id.btndaysinterval);
            btndaysinterval.Click -= Daysinterval_Click;
            btndaysinterval.Click += Daysinterval_Click;


            ImageView imgcan = popdays.FindViewById<ImageView>(Resource.Id.imgcan);
            imgcan.Click -= Imgcan_Click;
            imgcan.Click += Imgcan_Click;

        }

        private void Imgcan_Click(object sender, EventArgs e)
        {
            builderpopdays.Hide();
        }

        /// <summary>
        /// Switches from the days popup to the contact form popup, wires its confirm, close and
        /// type buttons, and reloads the country spinner.
        /// </summary>
        private void Daysinterval_Click(object sender, EventArgs e)
        {
            builderpopdays.Hide();

            builderpopEmecontact.Show();

            ImageView imgright = popEmecontact.FindViewById<ImageView>(Resource.Id.imgright);
            imgright.Click -= Imgright_Click;
            imgright.Click += Imgright_Click;

            ImageView imgcan = popEmecontact.FindViewById<ImageView>(Resource.Id.imgcan);
            imgcan.Click += Imgcan_Click1;

            TextView txthospital = popEmecontact.FindViewById<TextView>(Resource.Id.txthospital);
            // All four type labels share Txthospital_Click, which reads each label's Tag to decide
            // the contact type.
            txthospital.Click += Txthospital_Click;

            TextView txtdoctor = popEmecontact.FindViewById<TextView>(Resource.Id.txtdoctor);
            txtdoctor.Click += Txthospital_Click;

            TextView txtfamily = popEmecontact.FindViewById<TextView>(Resource.Id.txtfamily);
            txtfamily.Click += Txthospital_Click;

            TextView txtfreind = popEmecontact.FindViewById<TextView>(Resource.Id.txtfreind);
            txtfreind.Click += Txthospital_Click;


            bindspinner();





        }

        /// <summary>
        /// Parallel lists filled by bindspinner; the same index gives a spinner row's label,
        /// country id and country code.
        /// </summary>
        List<string> ID;
        List<string> Name;
        List<string> Code;
        /// <summary>
        /// Fills the country spinner from the service; the lists are reset first and the spinner is
        /// bound even when offline or on failure, leaving it empty in those cases.
        /// </summary>
        public async void bindspinner()
        {
            Name = new List<string>();
            ID = new List<string>();
            Code = new List<string>();
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    string url = Common.GetServiceURL() + "getCountryList";

                    HttpClient client = new HttpClient();
                    var content = await client.GetStringAsync(url);

                    foreach (JObject result in JArray.Parse(content))
                    {
                        foreach (KeyValuePair<String, JToken> m in result)
                        {
                            var jObj = m.Value.ToArray();
                            // Index 0 is a placeholder row labelled "Code" with id and code "0";
                            // Imgright_Click rejects the form while this label is selected.
                            Name.Add("Code");
                            ID.Add("0");
                            Code.Add("0");

                            for (int k = 0; k < jObj.Length; k++)
                            {
                                // Each row reads "Name ( code )"; ID and Code receive the matching
                                // entries at the same index.
                                Name.Add(jObj[k]["Name"].ToString() + " ( " + jObj[k]["countryCode"].ToString() + " )");
                                ID.Add(jObj[k]["countryid"].ToString());
                                Code.Add(jObj[k]["countryCode"].ToString());
                            }
                            break;
                        }
                        break;
                    }


                }
                catch (Exception e)
                {

                }
            }


            var adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, Name);
            // Specify the layout to use when the list of choices appears
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            Spinner spin1 = popEmecontact.FindViewById<Spinner>(Resource.Id.spincountry);
            spin1.Adapter = adapter;
            spin1.ItemSelected += Spinner_ItemSelected;
        }

        /// <summary>
        /// Maps the selected position to its country id through the parallel ID list; position 0
        /// yields the placeholder "0".
        /// </summary>
        private void Spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            strselectcountryid = ID[e.Position].ToString();
        }

        /// <summary>
        /// Returns the first position whose item text equals myString, or 0 when none matches,
        /// which is also the placeholder position.
        /// </summary>
        private int getIndex(Spinner spinner, string myString)
        {
            int index = 0;

            for (int i = 0; i < spinner.Count; i++)
            {
                if (spinner.GetItemAtPosition(i).ToString().Equals(myString))
                {
                    index = i;
                    break;
                }
            }
            return index;
        }
        /// <summary>
        /// Continues to the screen for picking an existing contact, passing the same "id~count"
        /// extra format this activity reads.
        /// </summary>
        private void Specificdays_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(AddExistingContact));
            intent.PutExtra("AllerrgyID", AllergyID.ToString()+"~"+ frdcount.ToString());
            this.StartActivity(intent);
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }

        /// <summary>
        /// Sharing needs at least one friend; otherwise a message is shown and nothing is opened.
        /// </summary>
        private void Btnshare_Click(object sender, EventArgs e)
        {

            if(frdcount==0)
            {
                AlertDialog("Can not share allergy", "you don't have any friend to share this allergy.", "Ok");
                return;
            }
            string allid = Common.ConvertToInt(AllergyID).ToString() + "~" + Common.ConvertToInt(frdcount).ToString();
            Intent intent = new Intent(this, typeof(ShareYourAllergy));
            intent.PutExtra("AllerrgyID", allid);
            this.StartActivity(intent);
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }

        /// <summary>
        /// Closes the contact form and clears its inputs so the next opening starts blank.
        /// </summary>
        private void Imgcan_Click1(object sender, EventArgs e)
        {
            builderpopEmecontact.Hide();
            clearall();
        }

        /// <summary>
        /// Validates the contact form, inserts the contact through the service, and on success
        /// clears and closes the form and reloads the contact list.
        /// </summary>
        private async void Imgright_Click(object sender, EventArgs e)
        {

            TextView txthospital = popEmecontact.FindViewById<TextView>(Resource.Id.txthospital);
            TextView txtdoctor = popEmecontact.FindViewById<TextView>(Resource.Id.txtdoctor);
            TextView txtfamily = popEmecontact.FindViewById<TextView>(Resource.Id.txtfamily);
            TextView txtfreind = popEmecontact.FindViewById<TextView>(Resource.Id.txtfreind);

            EditText txtcode = popEmecontact.FindViewById<EditText>(Resource.Id.txtcode);
            EditText txtcontactname = popEmecontact.FindViewById<EditText>(Resource.Id.txtcontactname);
            EditText txtnumber = popEmecontact.FindViewById<EditText>(Resource.Id.txtnumber);
            EditText txtemail = popEmecontact.FindViewById<EditText>(Resource.Id.txtemail);



            // A missing selection is treated as the placeholder label so the country check below
            // still rejects it.
            string strselectcountryco = popEmecontact.FindViewById<Spinner>(Resource.Id.spincountry).SelectedItem?.ToString() ?? "Code";


            if (Common.IsNetworkAvailable(this))
            {


                try
                {
                    // Checks run in a fixed order and stop at the first failure: type, name,
                    // country, phone, empty email, then email format.
                    if (sharetype == 0)
                    {
                        AlertDialog("Warning", "Please select emergency contact type.", "ok");
                        return;
                    }

                    if (txtcontactname.Text == string.Empty)
                    {
                        AlertDialog("Warning", "Please enter emergency contact name.", "ok");
                        return;
                    }

                    if (strselectcountryco.Equals("Code"))
                    {
                        AlertDialog("Warning", "Please select proper country code.", "ok");
                        return;
                    }
                    if (txtnumber.Text == string.Empty)
                    {
                        AlertDialog("Warning", "Please enter your mobile number.", "ok");
                        return;
                    }

                    if (Common.ConvertToString(txtemail.Text) == string.Empty)
                    {
                        AlertDialog("Warning", "Please enter a valid email-id.", "Ok");
                        return;
                    }

                    if (!Common.IsValidEmail(Common.ConvertToString(txtemail.Text)))
                    {
                        AlertDialog("Warning", "Please enter a valid email-id.", "Ok");
                        return;
                    }

                    // The hidden code field takes the selected country id, which is also the value
                    // sent as countrycode.
                    txtcode.Text = strselectcountryid;

                    // emergencyid=0 asks the service for a new contact; the free-text fields are
                    // URI-escaped while the numeric ids are appended as they are.
                    string url = Common.GetServiceURL() + "insertUpdateEmmergency?allergyid="
                              + AllergyID.ToString() + "&emergencyid=0"
                              + "&contactto=" + sharetype.ToString()
                              + "&contactname=" + Uri.EscapeDataString(Common.ConvertToString(txtcontactname.Text))
                              + "&contactphone=" + Uri.EscapeDataString(Common.ConvertToString(txtnumber.Text))
                              + "&countrycode=" + strselectcountryid
                              + "&contactemail=" + Uri.EscapeDataString(Common.ConvertToString(txtemail.Text))
                              + "&userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString()
                              + "&extuserid=0"
                              + "&isextemergencyid=0";
                    HttpClient client = new HttpClient();
                    var content = await client.GetStringAsync(url);

                    int userid = 0;
                    JArray jObj = (JArray)(JArray.Parse(content))[0]["insertemmergency"];
                    // A status greater than zero counts as success; zero, a non-numeric value or
                    // an empty array goes to the error branch.
                    if (jObj.Count > 0 && Common.ConvertToInt(jObj[0]["status"].ToString()) > 0)
                    {
                        userid = Common.ConvertToInt(jObj[0]["status"].ToString());

                        AlertDialog("success", "Allergy Emmergency contact added successfully.", "ok");
                        clearall();
                        builderpopEmecontact.Hide();
                        bindEmergancyContact(AllergyID);
                    }
                    else
                    {
                        AlertDialog("Error", "We were unable to add the emergency contact.", "ok");
                    }

                }
                catch (Exception ex)
                {
                    AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
                }
            }
            else
            {
                AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");
            }


        }

        /// <summary>
        /// Records the chosen contact type from the tapped label's Tag, which may be the digit or
        /// the name in any case; all four labels are reset to white first so only the chosen one is
        /// highlighted.
        /// </summary>
        private void Txthospital_Click(object sender, EventArgs e)
        {
            string contactto = ((TextView)sender).Tag.ToString();

            var txthospital = popEmecontact.FindViewById<TextView>(Resource.Id.txthospital);
            var txtdoctor = popEmecontact.FindViewById<TextView>(Resource.Id.txtdoctor);
            var txtfamily = popEmecontact.FindViewById<TextView>(Resource.Id.txtfamily);
            var txtfreind = popEmecontact.FindViewById<TextView>(Resource.Id.txtfreind);


            txthospital.SetBackgroundResource(Resource.Drawable.layround_white);
            txtdoctor.SetBackgroundResource(Resource.Drawable.layround_white);
            txtfamily.SetBackgroundResource(Resource.Drawable.layround_white);
            txtfreind.SetBackgroundResource(Resource.Drawable.layround_white);


            if (contactto == "1" || contactto.ToUpper() == "HOSPITAL")
            {
                sharetype = 1;
                strsharetype = "Hospital";
                txthospital.SetBackgroundResource(Resource.Drawable.layMedium);
            }

            if (contactto == "2" || contactto.ToUpper() == "DOCTOR")
            {
                sharetype = 2;
                strsharetype = "Doctor";
                txtdoctor.SetBackgroundResource(Resource.Drawable.layMedium);
            }
            if (contactto == "3" || contactto.ToUpper() == "FAMILY")
            {
                sharetype = 3;
                strsharetype = "Family";
                txtfamily.SetBackgroundResource(Resource.Drawable.layMedium);
            }
            if (contactto == "4" || contactto.ToUpper() == "FRIEND")
            {
                sharetype = 4;
                strsharetype = "Friend";
                txtfreind.SetBackgroundResource(Resource.Drawable.layMedium);
            }


        }

        /// <summary>
        /// Empties the four text inputs of the contact form and resets all type labels to the
        /// unselected background.
        /// </summary>
        public void clearall()
        {
            TextView txthospital = popEmecontact.FindViewById<TextView>(Resource.Id.txthospital);
            TextView txtdoctor = popEmecontact.FindViewById<TextView>(Resource.Id.txtdoctor);
            TextView txtfamily = popEmecontact.FindViewById<TextView>(Resource.Id.txtfamily);
            TextView txtfreind = popEmecontact.FindViewById<TextView>(Resource.Id.txtfreind);

            EditText txtcode = popEmecontact.FindViewById<EditText>(Resource.Id.txtcode);
            EditText txtcontactname = popEmecontact.FindViewById<EditText>(Resource.Id.txtcontactname);
            EditText txtnumber = popEmecontact.FindViewById<EditText>(Resource.Id.txtnumber);
            EditText txtemail = popEmecontact.FindViewById<EditText>(Resource.Id.txtemail);

            txtcode.Text = "";
            txtcontactname.Text = "";
            txtnumber.Text = "";
            txtemail.Text = "";

            txthospital.SetBackgroundResource(Resource.Drawable.layround_white);
            txtdoctor.SetBackgroundResource(Resource.Drawable.layround_white);
            txtfamily.SetBackgroundResource(Resource.Drawable.layround_white);
            txtfreind.SetBackgroundResource(Resource.Drawable.layround_white);

        }

        /// <summary>
        /// Opens the edit screen with the same "id~count" extra this activity received.
        /// </summary>
        private void Txtedit_Click(object sender, EventArgs e)
        {
            string allid = AllergyID.ToString() + "~" + frdcount.ToString();
            Intent intent = new Intent(this, typeof(EditAllergy));
            intent.PutExtra("AllerrgyID", allid);
            this.StartActivity(intent);
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }

        /// <summary>
        /// Returns to the allergy list by starting it as a new activity.
        /// </summary>
        private void Txtback_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(AllergyListing));
            this.StartActivity(intent);
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }
    }
}
