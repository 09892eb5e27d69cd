/*
 * Android activity that lists a user's existing contacts for one allergy record, lets them choose
 * some as emergency contacts, and sends each choice to the web service. OnCreate first checks the
 * session user id, then reads an "id~count" intent extra. It wires the navigation and action
 * handlers, loads the list through bindExistingContact, and shows a banner ad unless the account
 * is ad-free or premium. Txtdone_Click reads the chosen ids from the static
 * adpexstingcontact.emergencyId string, which OnCreate clears on each creation. The SOS path runs
 * Lnsos_Click, then a ten-tick countdown driven by a System.Timers.Timer, then sendsos, unless
 * Btncancel_Click stops the timer first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json.Linq;

namespace com.JalvaTor.com
{

    [Activity(Label = "AddExistingContact", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class AddExistingContact : Activity
    {
        /// <summary>
        /// Parsed from the "AllerrgyID" intent extra and sent back in the same "id~count" form when
        /// returning to AllergylistingDetails.
        /// </summary>
        private int AllergyID;
        /// <summary>
        /// Kept across loop iterations and clicks, so after Txtdone_Click's loop it holds the
        /// status of the last insert response that returned rows.
        /// </summary>
        private int status;
        string selectedids = "";



        /// <summary>
        /// Rebuilt from scratch by every bindExistingContact call and handed to a new adapter.
        /// </summary>
        private List<Structureexsitngcontact> mitems; adpmenu apm;
        adpexstingcontact ap;
        int frdcount;


        /// <summary>
        /// A new timer is created on each SOS start; Elapsed runs on a pool thread, so its handler
        /// must marshal to the UI thread.
        /// </summary>
        private System.Timers.Timer Timer;
        private InitCircularProgressClass initCircularProgressBar;

        /// <summary>
        /// secondUpdate counts ticks since the countdown began; the displayed number is t minus
        /// this count.
        /// </summary>
        int secondUpdate = 0;
        int t = 10;

        protected override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.AddExistingContact);

            // A positive session user id counts as logged in; anything else, including an
            // unparsable value, sends the user to Login instead.
            if (Common.ConvertToInt(Common.Getsession("userid")) > 0)
            {
                // Both parts are required: "12~3" gives AllergyID 12 and frdcount 3, while a value
                // with no "~" has no index 1.
                String[] getIntentvalues = Intent.GetStringExtra("AllerrgyID").Split("~");
                AllergyID = Common.ConvertToInt(getIntentvalues[0].ToString());
                frdcount = Common.ConvertToInt(getIntentvalues[1].ToString());
                // Clears the shared static selection so ids picked on an earlier visit are not
                // submitted again.
                adpexstingcontact.emergencyId = "";
                TextView txtback = FindViewById<TextView>(Resource.Id.txtback);
                TextView txtdone = FindViewById<TextView>(Resource.Id.txtdone);

                LinearLayout L1 = FindViewById<LinearLayout>(Resource.Id.L1);
                LinearLayout L2 = FindViewById<LinearLayout>(Resource.Id.L2);
                LinearLayout L3 = FindViewById<LinearLayout>(Resource.Id.L3);
                LinearLayout L4 = FindViewById<LinearLayout>(Resource.Id.L4);
                LinearLayout lnsos = FindViewById<LinearLayout>(Resource.Id.Lnsos);

                txtback.Click += Txtback_Click;
                txtdone.Click += Txtdone_Click;
                // All four bottom tabs share one handler, which picks the destination from the
                // clicked layout's Tag.
                L1.Click += L1_Click;
                L2.Click += L1_Click;
                L3.Click += L1_Click;
                L4.Click += L1_Click;
                lnsos.Click += Lnsos_Click;

                bindExistingContact();
                LinearLayout adVW = FindViewById<LinearLayout>(Resource.Id.adVW);
                // Either flag set to 1 hides the whole ad container; otherwise an ad request is
                // built and loaded.
                if (Common.ConvertToInt(Common.Getsession("isadfree")) == 1 || Common.ConvertToInt(Common.Getsession("ispremium")) == 1)
                {
                    adVW.Visibility = ViewStates.Gone;
                }
                else
                {
                    AdView mAdView = FindViewById<AdView>(Resource.Id.adView);
                    var adRequestBuilder = new AdRequest.Builder();
                    mAdView.LoadAd(adRequestBuilder.Build());
                }

            }
            else
            {
                Intent intent = new Intent(this, typeof(Login));
                this.StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
            }
        }
        /// <summary>
        /// Asks the server whether this user has SOS contacts; the reply is an array whose first
        /// element holds a "checksoscontact" array. Status "1" starts the countdown overlay, any
        /// other status warns the user, and an empty array does nothing.
        /// </summary>
        private async void Lnsos_Click(object sender, EventArgs e)
        {
            try
            {

                string url = Common.GetServiceURL() + "checksoscontact?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString();
                HttpClient hc = new HttpClient();
                var result = (JArray)JArray.Parse(await hc.GetStringAsync(url)).First["checksoscontact"];
                if (result.Count > 0)
                {
                    string val = result[0]["status"].ToString();

                    if (val == "1")
                    {
                        FnInitializeCircleBar();
                        FnStartTimer();
                        LinearLayout Lsos = FindViewById<LinearLayout>(Resource.Id.Lay2);
                        Lsos.Visibility = ViewStates.Visible;
                        Button btncancel = FindViewById<Button>(Resource.Id.Btncancel);
                        // Removing before adding keeps one handler attached even if SOS is pressed
                        // several times.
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
                // Any failure, including a malformed reply or a missing key, is reported as a
                // connectivity problem.
                AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
            }
        }
        /// <summary>
        /// Stopping the timer here, before the eleventh tick, is what keeps sendsos from running.
        /// The progress view is looked up again and reset to 0 so the next countdown starts clean.
        /// </summary>
        private void Btncancel_Click(object sender, EventArgs e)
        {
            LinearLayout Lsos = FindViewById<LinearLayout>(Resource.Id.Lay2);
            Lsos.Visibility = ViewStates.Gone;
            Timer.Enabled = false;
            this.initCircularProgressBar.ClearAnimation();
            this.initCircularProgressBar = null;
            this.initCircularProgressBar = this.FindViewById<InitCircularProgressClass>(Resource.Id.initThird);
            secondUpdate = 0;
            initCircularProgressBar.SetProgress(secondUpdate);
        }
        private void FnInitializeCircleBar()
        {
            this.initCircularProgressBar = this.FindViewById<InitCircularProgressClass>(Resource.Id.initThird);
            // The maximum of 10 matches t and the ten-tick limit in FnUpdateProgress, so the ring
            // empties exactly as the count reaches zero.
            this.initCircularProgressBar.SetMax(10);
            this.initCircularProgressBar.ClearAnimation();
            this.initCircularProgressBar.SetTextSize(60);
            this.initCircularProgressBar.SetTextColor(Android.Graphics.Color.ParseColor("#000000"));
            this.initCircularProgressBar.SetTextTypeFaceBold();
            this.initCircularProgressBar.SetProgress(10); //Initial Progress
            this.initCircularProgressBar.GetCircularProgressBar().SetCircleWidth(40); //Width in dp.
            this.initCircularProgressBar.GetCircularProgressBar().SetMax(10);
            this.initCircularProgressBar.GetCircularProgressBar().SetPrimaryColor(Android.Graphics.Color.ParseColor("#2caab3"));
            this.initCircularProgressBar.GetCircularProgressBar().SetBackgroundColor(Android.Graphics.Color.ParseColor("#da2724"));

        }
        private void FnStartTimer()
        {
            // Disabling the previous timer keeps two timers from advancing the shared secondUpdate
            // counter at once.
            if (Timer != null) Timer.Enabled = false;
            secondUpdate = 0;
            Timer = new System.Timers.Timer();
            Timer.Interval = 1000; // in milli-sec 
            Timer.Elapsed += OnTimedEvent;
            Timer.Enabled = true;
        }
        private void OnTimedEvent(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Progress and visibility changes touch views, which may only be changed on the UI
            // thread.
            RunOnUiThread(FnUpdateProgress);
        }
        /// <summary>
        /// With a one-second interval, tick 1 shows 9 and tick 10 shows 0. Tick 11 hides the
        /// overlay, stops the timer, resets the ring and sends the SOS, so the alert goes out about
        /// eleven seconds after the countdown starts.
        /// </summary>
        public void FnUpdateProgress()
        {
            secondUpdate++;
            if (secondUpdate <= 10)
            {
                initCircularProgressBar.SetProgress(t - secondUpdate);
            }
            else
            {
                LinearLayout Lsos = FindViewById<LinearLayout>(Resource.Id.Lay2);
                Lsos.Visibility = ViewStates.Gone;

                Timer.Enabled = false;
                this.initCircularProgressBar.ClearAnimation();
                this.initCircularProgressBar = null;
                this.initCircularProgressBar = this.FindViewById<InitCircularProgressClass>(Resource.Id.initThird);
                secondUpdate = 0;
                initCircularProgressBar.SetProgress(secondUpdate);
                sendsos();
            }


        }
        /// <summary>
        /// Sends the session's stored latitude and longitude with the user id. A reply status of
        /// "1" is silent success; any other status or an empty reply shows an error, and exceptions
        /// show the connectivity dialog.
        /// </summary>
        public async void sendsos()
        {
            try
            {

                String latitude = Common.Getsession("Latitude");
                String longitute = Common.Getsession("Longitude");
                // The coordinate strings are appended to the query as stored in the session, with
                // no encoding.
                string url = Common.GetServiceURL() + "sendSosEmail?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString() + "&lat=" + latitude + "&lng=" + longitute;
                HttpClient hc = new HttpClient();
                var result = (JArray)JArray.Parse(await hc.GetStringAsync(url)).First["sendSosEmail"];
                if (result.Count > 0)
                {
                    string val = result[0]["status"].ToString();

                    if (val == "1")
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
        /// Tags "1" to "4" open Dashboard, AllergyListing, Friends and Network; any other tag does
        /// nothing.
        /// </summary>
        private void L1_Click(object sender, EventArgs e)
        {
            string tag = ((LinearLayout)sender).Tag.ToString();
            if (tag == "1")
            {
                Intent Dashboard = new Intent(this, typeof(Dashboard));
                this.StartActivity(Dashboard);
                OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
            }
            if (tag == "2")
            {
                Intent Records = new Intent(this, typeof(AllergyListing));
                this.StartActivity(Records);
                OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
            }
            if (tag == "3")
            {
                Intent Friends = new Intent(this, typeof(Friends));
                this.StartActivity(Friends);
                OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
            }
            if (tag == "4")
            {
                Intent Network = new Intent(this, typeof(Network));
                this.StartActivity(Network);
                OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
            }
        }

        /// <summary>
        /// Shows the progress layout, fetches this allergy's contact list and binds it to
        /// listview2. It only reads the first object of the reply and that object's first property,
        /// whose value must be the contact array. For example, [{"list":[{...},{...}]}] yields two
        /// items.
        /// </summary>
        public async void bindExistingContact()
        {
            LinearLayout LTpg = FindViewById<LinearLayout>(Resource.Id.pg);
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    LTpg.Visibility = ViewStates.Visible;
                    string url = Common.GetServiceURL() + "getExistingEmmergencyContactList?allergyid=" + AllergyID.ToString() + "&userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString();
                    HttpClient hc = new HttpClient();
                    var json = await hc.GetStringAsync(url);
                    mitems = new List<Structureexsitngcontact>();
                    // Each contact must carry all seven fields; a missing one makes the indexer
                    // return null, and ToString then throws into the catch below.
                    foreach (JObject result in JArray.Parse(json))
                    {
                        foreach (KeyValuePair<string, JToken> item in result)
                        {
                            JToken[] items;
                            items = item.Value.ToArray();
                            for (int j = 0; j < items.Length; j++)
                            {
                                mitems.Add(new Structureexsitngcontact
                                {
                                    Name = items[j]["Name"].ToString(),
                                    phone = items[j]["phone"].ToString(),
                                    extuserid = items[j]["extuserid"].ToString(),
                                    isemergencyId = items[j]["isemergencyId"].ToString(),
                                    emergencyId = items[j]["emergencyId"].ToString(),
                                    image = items[j]["image"].ToString(),
                                    contactto = items[j]["contactto"].ToString()
                                });
                            }
                            // Stops after the first property; together with the outer break, every
                            // later property or object is ignored.
                            break;

                        }
                        break;

                    }
                    LinearLayout linear = FindViewById<LinearLayout>(Resource.Id.layout10);

                    ListView listView = FindViewById<ListView>(Resource.Id.listview2);
                    // The adapter is replaced even when the list is empty; layout10 is shown only
                    // when at least one contact came back.
                    listView.Adapter = ap = new adpexstingcontact(this, mitems);
                    if (mitems.Count > 0)
                    {
                        linear.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        linear.Visibility = ViewStates.Gone;
                    }
                    LTpg.Visibility = ViewStates.Gone;


                }
                catch (Exception e)
                {
                    // On any failure the progress layout is hidden and the list keeps whatever
                    // adapter it had before.
                    LTpg.Visibility = ViewStates.Gone;
                    AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
                }
            }
            else
            {
                AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");
                LTpg.Visibility = ViewStates.Gone;

            }
        }
        /// <summary>
        /// Only looks up the pressed button; the dialog closes through the button's default
        /// behaviour.
        /// </summary>
        private void handllerNotingButton(Object sender, DialogClickEventArgs e)
        {
            var dialog = sender as AlertDialog;
            dialog.GetButton(e.Which);
        }
        private void AlertDialog(String maintitle, String message, String btntext)
        {
            // Shared helper behind every message here: a centred dialog using the custom style
            // with a single button.
            var builder = new AlertDialog.Builder(this, Resource.Style.AlertDialogCustom).Create();
            builder.Window.SetGravity(GravityFlags.Center);
            builder.SetMessage(message);
            builder.SetTitle(maintitle);
            builder.SetButton(btntext, handllerNotingButton);
            builder.Show();
        }
        /// <summary>
        /// Sends one insert request per selected id, one after another. The static selection "5,,8"
        /// splits into "5" and "8", giving two requests. An empty selection does nothing. A failure
        /// partway returns at once, so requests already sent stay applied.
        /// </summary>
        private async void Txtdone_Click(object sender, EventArgs e)
        {
            selectedids = adpexstingcontact.emergencyId;
            LinearLayout LTpg = FindViewById<LinearLayout>(Resource.Id.pg);
            if (selectedids.Length > 0)
            {
                string[] ids = selectedids.Split(",,");
                foreach (string item in ids)
                {
                    if (Common.IsNetworkAvailable(this))
                    {
                        LTpg.Visibility = ViewStates.Visible;
                        try
                        {
                            string url = Common.GetServiceURL() + "insertEmmergency?allergyid=" + AllergyID.ToString() + "&userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString() + "&extuserids=" + item;
                            HttpClient hc = new HttpClient();
                            var result = (JArray)JArray.Parse(await hc.GetStringAsync(url)).First["insertEmmergency"];
                            if (result.Count > 0)
                            {
                                status = Common.ConvertToInt(result[0]["status"].ToString());
                            }

                        }
                        catch (Exception ex)
                        {
                            LTpg.Visibility = ViewStates.Gone;
                            AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
                            return;
                        }
                    }
                    else
                    {
                        AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");
                        return;
                    }

                }
                // Only the last recorded status decides the outcome: 0 just hides the progress
                // layout with no message, and any non-zero status reports success and returns to
                // the details screen.
                if (status == 0)
                {

                    LTpg.Visibility = ViewStates.Gone;

                }
                else
                {

                    AlertDialog("", "Your emergency contacts added successfully", "Ok");
                    Intent intent = new Intent(this, typeof(AllergylistingDetails));
                    // Rebuilds the extra in the same "id~count" form that OnCreate parses, so the
                    // details screen reopens on the same record.
                    intent.PutExtra("AllerrgyID", AllergyID.ToString() + "~" + frdcount.ToString());
                    this.StartActivity(intent);
                    OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
                }
            }

        }
        private void Txtback_Click(object sender, EventArgs e)
        {
            // Returns to the details screen with the same record and count without sending
            // anything.
            Intent intent = new Intent(this, typeof(AllergylistingDetails));
            intent.PutExtra("AllerrgyID", AllergyID.ToString() + "~" + frdcount.ToString());
            this.StartActivity(intent);
            OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
        }
    }
}
