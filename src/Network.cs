/*
 * Activity for the signed-in user's network. Two tab buttons switch between allergies that friends
 * have shared with the user and alerts from the user's network. Each list is loaded by an HTTP GET
 * to the service URL, parsed from JSON into a list, given to its own adapter, and then the panels
 * are shown or hidden. The screen also has a side drawer menu with a shadow overlay, bottom
 * navigation, a logout confirmation and an SOS button. The SOS button checks for emergency
 * contacts, then runs a ten-second countdown on a timer that is marshalled to the UI thread, and
 * sends the SOS when the countdown expires unless it is cancelled first. The countdown state
 * (Timer, secondUpdate, initCircularProgressBar) is shared by the start, tick, cancel and expiry
 * paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Android.Graphics;
using AndroidX.DrawerLayout.Widget;
using System.Timers;
using Android.Views;
using Android.Gms.Ads;
using System.Net.Http;
using Android.Gms.Maps.Model;
using Android.Locations;
using Android.Gms.Maps;
using Xamarin.Essentials;
using Newtonsoft.Json;
using System.IO;
using Newtonsoft.Json.Linq;
using DeviceInfo.Plugin;

namespace com.JalvaTor.com
{
    [Activity(Label = "Network", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class Network : Activity
    {
        /// <summary>
        /// Rebuilt on every shared-allergy load and handed to adpStructureAllergy, so the list
        /// shows only the latest response.
        /// </summary>
        List<StructureShareAllergy> mitems;
        /// <summary>
        /// Rebuilt on every alert load and handed to adpnetworkalert.
        /// </summary>
        List<StructureNetworkAlert> malert;
        List<StructureAllergyStamp> mstamp;
        /// <summary>
        /// Replaced with a new list for each shared user, so every StructureShareAllergy keeps its
        /// own stamp list.
        /// </summary>
        List<AllergyStamp> mstamp1;
        adpStructureAllergy asa;
        adpnetworkalert ana;
        Dialog dialog;
        DrawerLayout left_drawer;
        adpmenu apm;
        /// <summary>
        /// Fires once per second during the SOS countdown; FnStartTimer replaces it on every start.
        /// </summary>
        System.Timers.Timer Timer;
        /// <summary>
        /// Countdown view found by Resource.Id.cPB; configured in FnInitializeCircleBar and
        /// re-fetched after each cancel or expiry.
        /// </summary>
        InitCircularProgressClass initCircularProgressBar;
        /// <summary>
        /// Countdown length in seconds, also used as the progress maximum.
        /// </summary>
        int t = 10;
        /// <summary>
        /// Ticks elapsed since the countdown started; reset to 0 on start, cancel and expiry.
        /// </summary>
        int secondUpdate;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Network);

            View lnmain1 = FindViewById<RelativeLayout>(Resource.Id.lnview);
            lnmain1.Clickable = true;
            lnmain1.Click += Lnmain1_Click;
            LinearLayout adview;
            AdRequest.Builder adRequest;

            // Only a session user id that converts to a number greater than zero opens the screen;
            // any other value goes to Login instead.
            if (Common.ConvertToInt(Common.Getsession("userid")) > 0)
            {
                View btnshared = FindViewById<Button>(Resource.Id.btnShared);
                btnshared.Click += Shared_Click;

                View btnalerts = FindViewById<Button>(Resource.Id.btnAlerts);
                btnalerts.Click += Alert_Click;

                // The four navigation items share L1_Click, which picks the destination from each
                // view's Tag.
                View btnhome = FindViewById<LinearLayout>(Resource.Id.btndashboard);
                btnhome.Click += L1_Click;

                View lnallergies = FindViewById<LinearLayout>(Resource.Id.lnallergies);
                lnallergies.Click += L1_Click;

                View btnfriends = FindViewById<LinearLayout>(Resource.Id.btnfriends);
                btnfriends.Click += L1_Click;

                View btnnetwork = FindViewById<LinearLayout>(Resource.Id.btnnetwork);
                btnnetwork.Click += L1_Click;

                View lnamergency = FindViewById<LinearLayout>(Resource.Id.lnemergency);
                lnamergency.Click += Lnsos_Click;

                View txtlog = FindViewById<LinearLayout>(Resource.Id.btnlogout);
                txtlog.Click += Txtlog_Click;

                // The drawer's open and close events keep the ldawer_shadow overlay matched to the
                // drawer state.
                left_drawer = FindViewById<AndroidX.DrawerLayout.Widget.DrawerLayout>(Resource.Id.left_drawer);
                left_drawer.DrawerClosed += Left_drawer_DrawerClosed;
                left_drawer.DrawerOpened += Left_drawer_DrawerOpened;

                View imenu = FindViewById<ImageView>(Resource.Id.imenu);
                imenu.Click += Imenu_Click;

                // The shared tab starts out selected, matching the BindsharedAllergyListing call
                // that follows.
                FindViewById<Button>(Resource.Id.btnShared).SetTextColor(Color.Argb(255, 255, 255, 255));
                BindsharedAllergyListing();
                BindSideBarMenu();

                adview = FindViewById<LinearLayout>(Resource.Id.ln);
                // The banner area is removed if either the ad-free flag or the premium flag equals
                // 1; otherwise an ad request is built and loaded.
                if (Common.ConvertToInt(Common.Getsession("isadfree")) == 1 || Common.ConvertToInt(Common.Getsession("ispremium")) == 1)
                {
                    adview.Visibility = ViewStates.Gone;
                }
                else
                {
                    AdView adView = FindViewById<AdView>(Resource.Id.adView);
                    adRequest = new AdRequest.Builder();
                    adView.LoadAd(adRequest.Build());
                }
            }
            else
            {
                Intent objIntent = new Intent(this, typeof(Login));
                StartActivity(objIntent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
        }

        /// <summary>
        /// FinishAffinity ends this activity and the activities below it in the task, so Back
        /// leaves the app instead of returning to the previous screen.
        /// </summary>
        public override void OnBackPressed()
        {
            FinishAffinity();
        }
        /// <summary>
        /// Closes the drawer and hides its shadow before asking. Confirming clears the session and
        /// opens Login. Cancel hides the dialog through Close, which is why the dialog is stored in
        /// a field.
        /// </summary>
        private void Txtlog_Click(object sender, EventArgs e)
        {
            var lnleftmenu = FindViewById<RelativeLayout>(Resource.Id.ldawer_shadow);
            var left_drawerlist = FindViewById<ListView>(Resource.Id.left_drawer_list);
            lnleftmenu.Visibility = ViewStates.Gone;
            this.left_drawer.CloseDrawer(left_drawerlist);
            Android.App.AlertDialog.Builder alertbuilder = new Android.App.AlertDialog.Builder(this);
            alertbuilder.SetTitle("Log Out");
            alertbuilder.SetMessage("Would you like to log out?");
            alertbuilder.SetPositiveButton("Log Out", (senderAlert, args) =>
            {
                Common.Clearsession();
                Intent objIntent = new Intent(this, typeof(Login));
                StartActivity(objIntent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            });

            alertbuilder.SetNegativeButton("Cancel", (senderAlert, args) =>
            {
                Close();
            });
            dialog = alertbuilder.Create();
            dialog.Show();
        }
        /// <summary>
        /// Hides the dialog that Txtlog_Click stored in the dialog field.
        /// </summary>
        private void Close()
        {
            dialog.Hide();
        }

        private void Lnmain1_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Asks the service whether the user has an SOS contact. When the first result has status
        /// "1", the countdown panel is shown and started; any other status shows a warning, and an
        /// empty result shows nothing. Any exception, including a parse error, shows the
        /// no-internet dialog.
        /// </summary>
        private async void Lnsos_Click(object sender, EventArgs e)
        {
            try
            {
                string URL = Common.GetServiceURL() + "checksoscontact?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString();
                var httpClient = new HttpClient();
                string json = await httpClient.GetStringAsync(URL);
                // The response must be an array whose first element holds a "checksoscontact"
                // array, e.g. [{"checksoscontact":[{"status":"1"}]}] gives one entry with status
                // "1".
                var rslt = (JArray)JArray.Parse(json).First["checksoscontact"];
                if (rslt.Count > 0)
                {
                    if (rslt[0]["status"].ToString() == "1")
                    {
                        // The circle is configured before the timer starts because the first tick
                        // writes progress to it.
                        FnInitializeCircleBar();
                        FnStartTimer();
                        View lnsos = FindViewById<LinearLayout>(Resource.Id.lnsos);
                        lnsos.Visibility = ViewStates.Visible;

                        View btncancel = FindViewById<Button>(Resource.Id.btncancel);
                        // Removing the handler before adding it keeps a single subscription even
                        // when SOS is pressed several times.
                        btncancel.Click -= Btncancel_Click;
                        btncancel.Click += Btncancel_Click;
                    }
                    else
                    {
                        AlertDialog("Warning", "Currently you dont have any emergency contacts for full benefit of SOS feature.", "ok");
                    }

                }


            }
            catch (Exception)
            {
                AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
            }
        }

        /// <summary>
        /// Stops the countdown without sending: hides the panel, disables the timer, re-finds the
        /// circle view and resets its progress to 0.
        /// </summary>
        private void Btncancel_Click(object sender, EventArgs e)
        {
            View lnsos = FindViewById<LinearLayout>(Resource.Id.lnsos);
            lnsos.Visibility = ViewStates.Gone;
            Timer.Enabled = false;
            initCircularProgressBar.ClearAnimation();
            initCircularProgressBar = null;
            initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.cPB);
            secondUpdate = 0;
            initCircularProgressBar.SetProgress(secondUpdate);
        }
        /// <summary>
        /// Both the wrapper and its inner circular bar get the maximum t. Progress starts full at t
        /// and counts down from there.
        /// </summary>
        private void FnInitializeCircleBar()
        {
            initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.cPB);
            initCircularProgressBar.SetMax(t);
            initCircularProgressBar.ClearAnimation();
            initCircularProgressBar.SetTextSize(60.0f);
            initCircularProgressBar.SetTextColor(Color.ParseColor("#000000"));
            initCircularProgressBar.SetTextTypeFaceBold();
            initCircularProgressBar.SetProgress(t);
            initCircularProgressBar.GetCircularProgressBar().SetCircleWidth(40.0f);
            initCircularProgressBar.GetCircularProgressBar().SetMax(t);
            initCircularProgressBar.GetCircularProgressBar().SetPrimaryColor(Color.ParseColor("#2caab3"));
            initCircularProgressBar.GetCircularProgressBar().SetBackgroundColor(Color.ParseColor("#da2724"));
        }
        /// <summary>
        /// Any earlier timer is disabled before it is replaced, so an old one cannot keep ticking
        /// alongside the new one. The counter restarts at 0.
        /// </summary>
        private void FnStartTimer()
        {
            if (Timer != null) Timer.Enabled = false;
            secondUpdate = 0;
            Timer = new System.Timers.Timer();
            Timer.Interval = 1000;
            Timer.Elapsed += OnTimedEvent;
            Timer.Enabled = true;
        }
        /// <summary>
        /// Elapsed is raised on a thread-pool thread, so the view update is posted to the UI
        /// thread.
        /// </summary>
        void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            RunOnUiThread(FnUpdateProgress);
        }

        /// <summary>
        /// Each tick adds one second. With t = 10, tick 1 shows 9 and tick 10 shows 0. Tick 11
        /// exceeds t, so the panel hides, the timer stops, progress resets and sendsos runs, about
        /// eleven seconds after the start.
        /// </summary>
        public void FnUpdateProgress()
        {
            secondUpdate++;
            if (secondUpdate <= t)
            {

                initCircularProgressBar.SetProgress(t - secondUpdate);
            }
            else
            {
                View lnsos = FindViewById<LinearLayout>(Resource.Id.lnsos);
                lnsos.Visibility = ViewStates.Gone;
                Timer.Enabled = false;
                initCircularProgressBar.ClearAnimation();
                initCircularProgressBar = null;
                initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.cPB);
                secondUpdate = 0;
                initCircularProgressBar.SetProgress(secondUpdate);
                sendsos();
            }
        }

        /// <summary>
        /// Sends the SOS with the Latitude and Longitude strings read from the session, appended to
        /// the query as stored. A status of "1" in the first result counts as success and shows
        /// nothing. Any other status or an empty result shows an error, and an exception shows the
        /// no-internet dialog.
        /// </summary>
        public async void sendsos()
        {
            try
            {

                string lat = Common.Getsession("Latitude");
                string lng = Common.Getsession("Longitude");

                //'Build the API URL
                string URL = Common.GetServiceURL() + "sendSosEmail?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString() + "&lat=" + lat + "&lng=" + lng;

                //'Get the JSON reply text from the API service
                var httpClient = new HttpClient();
                var json = await httpClient.GetStringAsync(URL);

                // Same response shape as the contact check, under the "sendSosEmail" key.
                var rslt = (JArray)JArray.Parse(json).First["sendSosEmail"];
                if (rslt.Count > 0)
                {
                    if (rslt[0]["status"].ToString() == "1")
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
        private void Left_drawer_DrawerOpened(object sender, AndroidX.DrawerLayout.Widget.DrawerLayout.DrawerOpenedEventArgs e)
        {
            var lnleftmenu = FindViewById<RelativeLayout>(Resource.Id.ldawer_shadow);
            lnleftmenu.Visibility = ViewStates.Visible;
        }
        private void Left_drawer_DrawerClosed(object sender, AndroidX.DrawerLayout.Widget.DrawerLayout.DrawerClosedEventArgs e)
        {
            var lnleftmenu = FindViewById<RelativeLayout>(Resource.Id.ldawer_shadow);
            lnleftmenu.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Shows the shadow right away, then opens the drawer; DrawerOpened sets the shadow visible
        /// again.
        /// </summary>
        private void Imenu_Click(object sender, EventArgs e)
        {
            var lnleftmenu = FindViewById<RelativeLayout>(Resource.Id.ldawer_shadow);
            var left_drawerlist = FindViewById<ListView>(Resource.Id.left_drawer_list);
            lnleftmenu.Visibility = ViewStates.Visible;
            this.left_drawer.OpenDrawer(left_drawerlist);
        }

        /// <summary>
        /// Fills the drawer from Common.BindMenu. The adapter is kept in apm so that item clicks
        /// can read the Tag of the tapped row.
        /// </summary>
        private void BindSideBarMenu()
        {
            List<Structuremenu> li = new List<Structuremenu>();
            var drawerlist = FindViewById<ListView>(Resource.Id.left_drawer_list);

            drawerlist.Adapter = apm = new adpmenu(this, Common.BindMenu());

            drawerlist.ItemClick += Left_drawer_ItemClick;

        }
        public static void TT()
        {
        }

        /// <summary>
        /// Converts the tapped row's Tag to a menu id, closes the drawer and hides its shadow, then
        /// hands the id, this activity and the constant 4 to Common.CallMenuclick.
        /// </summary>
        private void Left_drawer_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            int mid = Common.ConvertToInt(apm[e.Position].Tag);
            var lnleftmenu = FindViewById<RelativeLayout>(Resource.Id.ldawer_shadow);
            var left_drawerlist = FindViewById<ListView>(Resource.Id.left_drawer_list);
            lnleftmenu.Visibility = ViewStates.Gone;
            this.left_drawer.CloseDrawer(left_drawerlist);
            Common.CallMenuclick(mid, this, 4);
        }

        /// <summary>
        /// Closes the drawer and hides its shadow overlay.
        /// </summary>
        private void Lnmain_Click(object sender, EventArgs e)
        {
            var lnleftmenu = FindViewById<RelativeLayout>(Resource.Id.ldawer_shadow);
            var left_drawerlist = FindViewById<ListView>(Resource.Id.left_drawer_list);
            lnleftmenu.Visibility = ViewStates.Gone;
            this.left_drawer.CloseDrawer(left_drawerlist);
        }

        /// <summary>
        /// Selects the alerts tab: the selected button gets the dark teal background with white
        /// text, the other the light background with black text. Then the alerts are loaded.
        /// </summary>
        private void Alert_Click(object sender, EventArgs e)
        {
            var btnmyallergy = FindViewById<Button>(Resource.Id.btnShared);
            var btnmyalert = FindViewById<Button>(Resource.Id.btnAlerts);
            btnmyallergy.SetTextColor(Color.Argb(255, 0, 0, 0));
            btnmyalert.SetTextColor(Color.Argb(255, 255, 255, 255));

            btnmyallergy.SetBackgroundColor(Color.Argb(255, 158, 233, 239));
            btnmyalert.SetBackgroundColor(Color.Argb(255, 9, 157, 169));

            BindMyAlert();
        }

        /// <summary>
        /// The reverse of Alert_Click: selects the shared tab and reloads the shared allergies.
        /// </summary>
        private void Shared_Click(object sender, EventArgs e)
        {
            var btnmyallergy = FindViewById<Button>(Resource.Id.btnShared);
            var btnmyalert = FindViewById<Button>(Resource.Id.btnAlerts);
            btnmyallergy.SetBackgroundColor(Color.Argb(255, 9, 157, 169));
            btnmyalert.SetBackgroundColor(Color.Argb(255, 158, 233, 239));
            btnmyalert.SetTextColor(Color.Argb(255, 0, 0, 0));
            btnmyallergy.SetTextColor(Color.Argb(255, 255, 255, 255));
            BindsharedAllergyListing();
        }

        /// <summary>
        /// The sender must be a LinearLayout with a Tag set. Tags "1" to "4" open Dashboard,
        /// AllergyListing, Friends and a new instance of this screen; any other tag does nothing.
        /// </summary>
        private void L1_Click(object sender, EventArgs e)
        {
            var L1 = (LinearLayout)sender;
            var tag = L1.Tag.ToString();
            if (tag == "1")
            {
                Intent objIntent = new Intent(this, typeof(Dashboard));
                StartActivity(objIntent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);

            }
            if (tag == "2")
            {
                Intent objIntent = new Intent(this, typeof(AllergyListing));
                StartActivity(objIntent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);

            }
            if (tag == "3")
            {
                Intent objIntent = new Intent(this, typeof(Friends));
                StartActivity(objIntent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);

            }
            if (tag == "4")
            {
                Intent objIntent = new Intent(this, typeof(Network));
                StartActivity(objIntent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);

            }

        }



        /// <summary>
        /// Shows the spinner, checks connectivity, then fetches the allergies shared with this user
        /// (issharedbyMe=0). Each returned user becomes a StructureShareAllergy carrying its
        /// stamps. The adapter is replaced even when the result is empty, so old rows disappear.
        /// The method is async void, so callers continue before the data arrives.
        /// </summary>
        public async void BindsharedAllergyListing()
        {
            var pg = FindViewById<LinearLayout>(Resource.Id.laypg);
            var lnshareallegry = FindViewById<LinearLayout>(Resource.Id.lnshareallegry);
            var linearMyAlert = FindViewById<LinearLayout>(Resource.Id.linearMyAlert);
            var lnodata = FindViewById<LinearLayout>(Resource.Id.lnodata);
            pg.Visibility = ViewStates.Visible;
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    string URL = Common.GetServiceURL() + "getshareAllergyList?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString() + "&issharedbyMe=0";
                    var httpClient = new HttpClient();
                    string json = await httpClient.GetStringAsync(URL);
                    // The first element of the response array holds the "getshareAllergyList"
                    // array, one entry per sharing user.
                    var rslt = (JArray)JArray.Parse(json).First["getshareAllergyList"];
                    List<StructureShareAllergy> li = new List<StructureShareAllergy>();
                    mitems = new List<StructureShareAllergy>();
                    if (rslt.Count > 0)
                    {
                        for (int i = 0; i <= rslt.Count - 1; i++)
                        {
                            mstamp1 = new List<AllergyStamp>();
                            mstamp1.Clear();
                            // Every user entry must have a "stampids" array, and every stamp must
                            // have all five keys; a missing key throws and ends the whole load in
                            // the catch.
                            JArray stamps = (JArray)rslt[i]["stampids"];
                            for (int j = 0; j < stamps.Count; j++)
                            {
                                mstamp1.Add(new AllergyStamp
                                {
                                    allergytype = stamps[j]["allergytype"].ToString(),
                                    uid = stamps[j]["uid"].ToString(),
                                    image = stamps[j]["image"].ToString(),
                                    allergytypeimage = stamps[j]["allergytypeimage"].ToString(),
                                    allergyID = stamps[j]["allergyid"].ToString()
                                });
                            }
                            mitems.Add(new StructureShareAllergy
                            {
                                UId = Common.ConvertToInt(rslt[i]["uid"].ToString()),
                                FirstName = rslt[i]["first_name"].ToString(),
                                LastName = rslt[i]["last_name"].ToString(),
                                Phone = rslt[i]["phone"].ToString(),
                                Email = rslt[i]["email"].ToString(),
                                Img = rslt[i]["image"].ToString(),
                                AllergyStampList = mstamp1
                            });
                        }
                    }
                    var lstfriendallergies = FindViewById<ListView>(Resource.Id.lstfriendallergies);
                    var lstfriendalerts = FindViewById<ListView>(Resource.Id.lstFriendAlerts);

                    lstfriendallergies.Adapter = asa = new adpStructureAllergy(this, mitems);

                    TextView txt = FindViewById<TextView>(Resource.Id.txtnotice);

                    // A non-empty list shows the shared panel; an empty one shows the no-data
                    // panel with its notice. The alert panel is hidden in both cases.
                    if (mitems.Count > 0)
                    {
                        lnodata.Visibility = ViewStates.Gone;
                        lnshareallegry.Visibility = ViewStates.Visible;
                        linearMyAlert.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        lnodata.Visibility = ViewStates.Visible;
                        lnshareallegry.Visibility = ViewStates.Gone;
                        linearMyAlert.Visibility = ViewStates.Gone;
                        txt.Text = "Your friends have not shared any allergies with you";
                    }
                    pg.Visibility = ViewStates.Gone;
                }
                catch (Exception ex)
                {
                    // On failure only the spinner is hidden, so the panels stay as they were
                    // before the call.
                    pg.Visibility = ViewStates.Gone;
                    return;
                }
            }
            else
            {
                // Offline: the no-internet dialog appears and the spinner is hidden.
                AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
                pg.Visibility = ViewStates.Gone;
            }

        }

        /// <summary>
        /// Loads the user's alerts the same way, but reads the response generically: it takes the
        /// first property of the first object in the array, whatever its key, and turns each
        /// element of that value into a StructureNetworkAlert. Parse errors and missing fields end
        /// in the catch, which only hides the spinner.
        /// </summary>
        public async void BindMyAlert()
        {
            var pg = FindViewById<LinearLayout>(Resource.Id.laypg);
            var lnshareallegry = FindViewById<LinearLayout>(Resource.Id.lnshareallegry);
            var lnAlert = FindViewById<LinearLayout>(Resource.Id.linearMyAlert);
            var lnodata = FindViewById<LinearLayout>(Resource.Id.lnodata);
            pg.Visibility = ViewStates.Visible;
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    string URL = Common.GetServiceURL() + "getAllAlerts?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString();
                    var httpClient = new HttpClient();
                    string json = await httpClient.GetStringAsync(URL);
                    malert = new List<StructureNetworkAlert>();


                    // For example, [{"getAllAlerts":[a,b]},{...}] yields the two alerts a and b;
                    // later objects and properties are never read.
                    foreach (var group in JArray.Parse(json))
                    {
                        foreach (var list in (JObject)group)
                        {

                            foreach (var item in list.Value.ToArray())
                            {
                                malert.Add(new StructureNetworkAlert
                                {
                                    AlertID = Common.ConvertToInt(item["alertId"].ToString()),
                                    FirstName = item["first_name"].ToString(),
                                    LastName = item["last_name"].ToString(),
                                    Phone = item["phone"].ToString(),
                                    Email = item["email"].ToString(),
                                    Img = item["image"].ToString(),
                                    AlertType = item["alertType"].ToString(),
                                    Userid = Common.ConvertToInt(item["userId"].ToString()),
                                    Latitude = item["latitude"].ToString(),
                                    Logitute = item["longitude"].ToString(),
                                    Addedon = item["addedOn"].ToString()
                                });
                            }
                            // Leaves after the first property of the object.
                            break;
                        }
                        // Leaves after the first object of the array.
                        break;
                    }





                    var lstfriendalerts = FindViewById<ListView>(Resource.Id.lstFriendAlerts);
                    var lstfriendallergies = FindViewById<ListView>(Resource.Id.lstfriendallergies);

                    lstfriendalerts.Adapter = ana = new adpnetworkalert(this, malert);

                    TextView txt = FindViewById<TextView>(Resource.Id.txtnotice);

                    // Alerts found show the alert panel; none shows the no-data panel with the
                    // alert notice. The shared panel is hidden in both cases.
                    if (malert.Count > 0)
                    {
                        lnodata.Visibility = ViewStates.Gone;
                        lnAlert.Visibility = ViewStates.Visible;
                        lnshareallegry.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        lnodata.Visibility = ViewStates.Visible;
                        lnAlert.Visibility = ViewStates.Gone;
                        txt.Text = "You don't have any type of alert";
                        lnshareallegry.Visibility = ViewStates.Gone;
                    }
                    pg.Visibility = ViewStates.Gone;
                }
                catch (Exception ex)
                {
                    pg.Visibility = ViewStates.Gone;
                    return;
                }
            }
            else
            {
                AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
                pg.Visibility = ViewStates.Gone;
            }

        }

        /// <summary>
        /// Builds and shows a one-button dialog; the button closes it when pressed.
        /// </summary>
        void AlertDialog(string maintitle, string message, string btntext)
        {
            Android.App.AlertDialog alert = new Android.App.AlertDialog.Builder(this).Create();
            alert.SetMessage(message);
            alert.SetTitle(maintitle);
            alert.SetButton(btntext, HandllerNotingButton);
            alert.Show();
        }
        void HandllerNotingButton(object sender, DialogClickEventArgs e)
        {
            var button = (sender as Android.App.AlertDialog).GetButton(e.Which);
        }

        /// <summary>
        /// ObservableCollection that carries a Key together with its items. The constructor adds
        /// the items to the inner Items list in their given order, so no change notifications are
        /// raised while it is filled.
        /// </summary>
        public class Grouping<K, T> : System.Collections.ObjectModel.ObservableCollection<T>
        {
            public K Key { get; private set; }

            public Grouping(K key, IEnumerable<T> items)
            {
                Key = key;
                foreach (var item in items)
                    this.Items.Add(item);
            }
        }
    }
}
