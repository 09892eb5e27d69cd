/*
 * Main allergy list for the signed-in user, with a side drawer menu, logout, ads and an SOS
 * countdown. OnCreate wires the handlers and then calls BindAllergy, which fetches the user's
 * allergies into a ListView. Tapping a row opens AllergylistingDetails with an "id~friendcount"
 * extra. The SOS path runs in order: Lnsos_Click checks with the service that emergency contacts
 * exist, then shows a popup with a countdown of t ticks. A System.Timers.Timer drives that
 * countdown and marshals each tick to the UI thread. When the countdown ends, sendsos posts the
 * stored location; pressing cancel stops it first. Users without a positive session user id are
 * sent to Login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;
using Android.Gms.Ads;
using Newtonsoft.Json.Linq;
using Plugin.Geolocator;

namespace com.JalvaTor.com
{
    [Activity(Label = "AllergyListing", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AllergyListing : Activity
    {
        List<StructureAllergylisting> mitems;
        DrawerLayout left_drawer;
        /// <summary>
        /// Kept so that Left_drawer_ItemClick can read the Tag of the clicked menu entry.
        /// </summary>
        adpmenu apm;
        /// <summary>
        /// Kept so that Lsallergy_ItemClick can read the clicked row's data.
        /// </summary>
        adpAllergylisting ap;
        protected InterstitialAd mInterstitialAd1;
        /// <summary>
        /// The logout confirmation dialog; Close hides it.
        /// </summary>
        Dialog dialog;
        /// <summary>
        /// One timer per SOS countdown; FnStartTimer disables the previous one before making a new
        /// one.
        /// </summary>
        System.Timers.Timer Timer;
        /// <summary>
        /// secondUpdate counts elapsed ticks; t is the countdown length in ticks, so 10 ticks of
        /// 1000 ms each is about ten seconds.
        /// </summary>
        int secondUpdate, t = 10;
        /// <summary>
        /// Re-read from the layout each time a countdown starts or resets.
        /// </summary>
        InitCircularProgressClass initCircularProgressBar;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.allergylisting);
            RelativeLayout rlmain = FindViewById<RelativeLayout>(Resource.Id.rlmain);
            rlmain.Clickable = true;
            // Tapping the main area hides the overlay and closes the drawer; this is wired even
            // when the user is not signed in.
            rlmain.Click += Lnmain_Click;
            if (Common.ConvertToInt(Common.Getsession("userid")) > 0)
            {
                LinearLayout lbtnhome = FindViewById<LinearLayout>(Resource.Id.lbtnhome);
                LinearLayout lbtnallergy = FindViewById<LinearLayout>(Resource.Id.lbtnallergy);
                LinearLayout lbtnfriends = FindViewById<LinearLayout>(Resource.Id.lbtnfriends);
                LinearLayout lbtnmore = FindViewById<LinearLayout>(Resource.Id.lbtnmore);
                TextView txtdone = FindViewById<TextView>(Resource.Id.txtdone);
                LinearLayout lnAd = FindViewById<LinearLayout>(Resource.Id.lnAd);
                mInterstitialAd1 = new InterstitialAd(this);
                mInterstitialAd1.AdUnitId = GetString(Resource.String.interestial_full_screen);
                // The listener keeps a reference to this activity so that it can start Dashboard
                // when the interstitial is closed.
                mInterstitialAd1.AdListener = new AdListener(this);
                left_drawer = FindViewById<DrawerLayout>(Resource.Id.left_drawer);
                // Opening or closing the drawer toggles the rllmain overlay so it matches the
                // drawer state.
                left_drawer.DrawerClosed += Left_drawer_DrawerClosed;
                left_drawer.DrawerOpened += Left_drawer_DrawerOpened;
                ImageView imenu = FindViewById<ImageView>(Resource.Id.imenu);
                ImageView imgallergyempty = FindViewById<ImageView>(Resource.Id.imgallergyempty);
                LinearLayout lnsos = FindViewById<LinearLayout>(Resource.Id.lnsos);
                LinearLayout lnlogout = FindViewById<LinearLayout>(Resource.Id.lnlogout);

                lbtnhome.Click += L1_Click;
                lbtnallergy.Click += L1_Click;
                lbtnfriends.Click += L1_Click;
                lbtnmore.Click += L1_Click;
                txtdone.Click += Txtdone_Click;
                imenu.Click += Imenu_Click;
                imgallergyempty.Click += Imgallergyempty_Click;
                lnsos.Click += Lnsos_Click;
                lnlogout.Click += Txtlog_Click;
                BindSideBarMenu();
                Android.Gms.Ads.AdRequest adRequest = new Android.Gms.Ads.AdRequest.Builder().Build();
                // The interstitial is requested whatever the ad-free or premium flags say; only
                // the banner below depends on them.
                mInterstitialAd1.LoadAd(adRequest);
                // The banner panel is hidden when either session flag equals 1; otherwise a banner
                // request is made.
                if (Common.ConvertToInt(Common.Getsession("isadfree")) == 1 || Common.ConvertToInt(Common.Getsession("ispremium")) == 1)
                {
                    lnAd.Visibility = ViewStates.Gone;
                }
                else
                {
                    AdView mAdView = FindViewById<AdView>(Resource.Id.adView);
                    global::Android.Gms.Ads.AdRequest.Builder adRequestx = new global::Android.Gms.Ads.AdRequest.Builder();
                    mAdView.LoadAd(adRequestx.Build());
                }
                // Async void: it returns at its first await, so OnCreate finishes before the list
                // is filled.
                BindAllergy();
            }
            else
            {
                // This activity is not finished here, so it stays beneath Login.
                var i = new Intent(this, typeof(Login));
                StartActivity(i);
                OverridePendingTransition(Android.Resource.Animation.FadeIn,
                                Android.Resource.Animation.FadeOut);
            }
        }

        private void Imgallergyempty_Click(object sender, EventArgs e)
        {
            var i = new Intent(this, typeof(AddAllergy));
            StartActivity(i);
            OverridePendingTransition(Android.Resource.Animation.FadeIn,
                            Android.Resource.Animation.FadeOut);
        }
        public override void OnBackPressed()
        {
            // Finishes this activity and those below it in the task, so back leaves the app's
            // stack instead of returning to the previous screen.
            FinishAffinity();
        }
        /// <summary>
        /// Hides the overlay and closes the drawer, then asks for confirmation. Confirming clears
        /// the session and opens Login; cancelling hides the dialog.
        /// </summary>
        private void Txtlog_Click(object sender, EventArgs e)
        {
            RelativeLayout rllmain = FindViewById<RelativeLayout>(Resource.Id.rllmain);
            ListView left_drawer_list = FindViewById<ListView>(Resource.Id.left_drawer_list);
            rllmain.Visibility = ViewStates.Gone;
            left_drawer.CloseDrawer(left_drawer_list);
            AlertDialog.Builder alertDiag = new AlertDialog.Builder(this);
            alertDiag.SetTitle("Log Out");
            alertDiag.SetMessage("Would you like to log out?");
            alertDiag.SetPositiveButton("Log Out", (senderAlert, args) => {
                Common.Clearsession();
                var i = new Intent(this, typeof(Login));
                StartActivity(i);
                OverridePendingTransition(Android.Resource.Animation.FadeIn,
                                Android.Resource.Animation.FadeOut);
            });
            alertDiag.SetNegativeButton("Cancel", (senderAlert, args) => {
                Close();
            });
            dialog = alertDiag.Create();
            dialog.Show();
        }
        void Close()
        {
            dialog.Hide();
        }
        /// <summary>
        /// The reply is read as [{"checksoscontact":[{"status":"1"}]}]. Status "1" starts the
        /// countdown popup and any other status shows a warning. An empty array does nothing, and
        /// any exception shows the no-internet dialog.
        /// </summary>
        private async void Lnsos_Click(object sender, EventArgs e)
        {
            try
            {
                var serviceUrl = Common.GetServiceURL() + "checksoscontact?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString();
                var json = await new HttpClient().GetStringAsync(serviceUrl);
                var objResult = JArray.Parse(json).First["checksoscontact"];
                if (objResult.Count() > 0)
                {
                    if (objResult[0]["status"].ToString() == "1")
                    {
                        // The ring must be set up before the timer starts, because each tick calls
                        // SetProgress on initCircularProgressBar.
                        FnInitializeCircleBar();
                        FnStartTimer();
                        LinearLayout lnsos = FindViewById<LinearLayout>(Resource.Id.lnsospopup);
                        lnsos.Visibility = ViewStates.Visible;
                        Button btncancel = FindViewById<Button>(Resource.Id.btncancel);
                        // Removing the handler before adding it keeps repeated SOS taps from
                        // stacking several cancel handlers.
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
        /// Stops the countdown without sending anything. It hides the popup, disables the timer and
        /// resets both the tick count and the ring to 0.
        /// </summary>
        private void Btncancel_Click(object sender, EventArgs e)
        {
            LinearLayout lnsos = FindViewById<LinearLayout>(Resource.Id.lnsospopup);
            lnsos.Visibility = ViewStates.Gone;
            Timer.Enabled = false;
            initCircularProgressBar.ClearAnimation();
            initCircularProgressBar = null;
            initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.circularProgress);
            secondUpdate = 0;
            initCircularProgressBar.SetProgress(secondUpdate);
        }
        /// <summary>
        /// Both the ring's max and its starting progress are t, so it starts full and counts down
        /// as ticks arrive.
        /// </summary>
        void FnInitializeCircleBar()
        {
            initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.circularProgress);
            initCircularProgressBar.SetMax(t);
            initCircularProgressBar.ClearAnimation();
            initCircularProgressBar.SetTextSize(60);
            initCircularProgressBar.SetTextColor(Color.ParseColor("#000000"));
            initCircularProgressBar.SetTextTypeFaceBold();
            initCircularProgressBar.SetProgress(t);
            initCircularProgressBar.GetCircularProgressBar().SetCircleWidth(40);
            initCircularProgressBar.GetCircularProgressBar().SetMax(t);
            initCircularProgressBar.GetCircularProgressBar().SetPrimaryColor(Color.ParseColor("#2caab3"));
            initCircularProgressBar.GetCircularProgressBar().SetBackgroundColor(Color.ParseColor("#da2724"));
        }
        void FnStartTimer()
        {
            // Disables any earlier countdown timer so that only the new one keeps ticking.
            if (Timer != null) Timer.Enabled = false;
            secondUpdate = 0;
            Timer = new System.Timers.Timer();
            Timer.Interval = 1000;
            Timer.Elapsed += OnTimedEvent;
            Timer.Enabled = true;
        }
        /// <summary>
        /// Elapsed runs on a thread-pool thread, and views may only be touched on the UI thread,
        /// hence RunOnUiThread.
        /// </summary>
        void OnTimedEvent(System.Object sender, ElapsedEventArgs e)
        {
            RunOnUiThread(FnUpdateProgress);
        }
        /// <summary>
        /// With t = 10, ticks 1 to 10 show 9 down to 0. On tick 11, secondUpdate exceeds t, so the
        /// popup hides, the timer stops, the ring resets and sendsos runs, about eleven seconds
        /// after the start.
        /// </summary>
        public void FnUpdateProgress()
        {
            secondUpdate = secondUpdate + 1;
            if (secondUpdate <= t)
            {
                initCircularProgressBar.SetProgress(t - secondUpdate);
            }
            else
            {
                LinearLayout lnsos = FindViewById<LinearLayout>(Resource.Id.lnsospopup);
                lnsos.Visibility = ViewStates.Gone;
                Timer.Enabled = false;

                initCircularProgressBar.ClearAnimation();
                initCircularProgressBar = null;
                initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.circularProgress);
                secondUpdate = 0;
                initCircularProgressBar.SetProgress(secondUpdate);
                sendsos();
            }
        }
        /// <summary>
        /// Appends the user id and the session latitude and longitude strings to the URL as they
        /// are. An empty reply, or a first status other than "1", shows an error dialog; success
        /// shows nothing. Exceptions show the no-internet dialog.
        /// </summary>
        public async void sendsos()
        {
            try
            {
                var lat = Common.Getsession("Latitude");
                var logn = Common.Getsession("Longitude");
                var serviceUrl = Common.GetServiceURL() + "sendSosEmail?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString() + "&lat=" + lat + "&lng=" + logn;
                var json = await new HttpClient().GetStringAsync(serviceUrl);
                var objResult = JArray.Parse(json).First["sendSosEmail"];
                if (objResult.Count() == 0 || objResult[0]["status"].ToString() != "1")
                {
                    AlertDialog("Error", "We were unable to send the SOS.", "ok");
                }
            }
            catch (Exception)
            {
                AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
            }
        }
        private void Left_drawer_DrawerOpened(object sender, DrawerLayout.DrawerOpenedEventArgs e)
        {
            RelativeLayout rllmain = FindViewById<RelativeLayout>(Resource.Id.rllmain);
            rllmain.Visibility = ViewStates.Visible;
        }

        private void Left_drawer_DrawerClosed(object sender, DrawerLayout.DrawerClosedEventArgs e)
        {
            RelativeLayout rllmain = FindViewById<RelativeLayout>(Resource.Id.rllmain);
            rllmain.Visibility = ViewStates.Gone;
        }
        private void Imenu_Click(object sender, EventArgs e)
        {
            RelativeLayout rllmain = FindViewById<RelativeLayout>(Resource.Id.rllmain);
            ListView left_drawer_list = FindViewById<ListView>(Resource.Id.left_drawer_list);
            rllmain.Visibility = ViewStates.Visible;
            // Shows the overlay together with the drawer; the overlay is hidden again when the
            // drawer closes or the main area is tapped.
            left_drawer.OpenDrawer(left_drawer_list);
        }
        private void BindSideBarMenu()
        {
            ListView left_drawer_list = FindViewById<ListView>(Resource.Id.left_drawer_list);
            // The menu items come from Common.BindMenu, and the adapter is kept in apm so that
            // clicks can map a position to its Tag.
            left_drawer_list.Adapter = apm = new adpmenu(this, Common.BindMenu());
            left_drawer_list.ItemClick += Left_drawer_ItemClick;

        }

        public static void TT()
        {
        }

        private void Left_drawer_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The clicked entry's Tag is converted to an int and passed, together with this
            // activity and 2, to Common.CallMenuclick.
            var a = Common.ConvertToInt(apm[e.Position].Tag);
            RelativeLayout rllmain = FindViewById<RelativeLayout>(Resource.Id.rllmain);
            ListView left_drawer_list = FindViewById<ListView>(Resource.Id.left_drawer_list);
            rllmain.Visibility = ViewStates.Gone;
            left_drawer.CloseDrawer(left_drawer_list);
            Common.CallMenuclick(a, this, 2);
        }
        private void Lnmain_Click(object sender, EventArgs e)
        {
            RelativeLayout rllmain = FindViewById<RelativeLayout>(Resource.Id.rllmain);
            ListView left_drawer_list = FindViewById<ListView>(Resource.Id.left_drawer_list);
            rllmain.Visibility = ViewStates.Gone;
            left_drawer.CloseDrawer(left_drawer_list);
        }
        private void Txtdone_Click(object sender, EventArgs e)
        {
            var i = new Intent(this, typeof(AddAllergy));
            StartActivity(i);
            OverridePendingTransition(Android.Resource.Animation.FadeIn,
                            Android.Resource.Animation.FadeOut);
        }
        /// <summary>
        /// Shows the loader while the allergy list is fetched and hides it on every path.
        /// </summary>
        private async void BindAllergy()
        {
            LinearLayout lnloader = FindViewById<LinearLayout>(Resource.Id.lnloader);
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    lnloader.Visibility = ViewStates.Visible;
                    var serviceUrl = Common.GetServiceURL() + "getAllergybyUser?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString();
                    var json = await new HttpClient().GetStringAsync(serviceUrl);
                    mitems = new List<StructureAllergylisting>();
                    // Only the first object of the array and that object's first property are
                    // read, because of the two breaks below; the property name itself is not
                    // checked. For example, [{"getAllergybyUser":[{...},{...}]}] yields two items.
                    foreach (JObject dbitem in JArray.Parse(json))
                    {
                        foreach (KeyValuePair<string, JToken> dbitem2 in dbitem)
                        {
                            var objResult = dbitem2.Value.ToArray();
                            for (int i = 0; i <= objResult.Count() - 1; i++)
                            {
                                mitems.Add(new StructureAllergylisting
                                {
                                    AllerrgyID = Common.ConvertToInt(objResult[i]["allergyId"].ToString()),
                                    TypeID = objResult[i]["TypeId"].ToString(),
                                    allergyType = objResult[i]["allergyType"].ToString(),
                                    shortDesc = objResult[i]["shortDesc"].ToString(),
                                    notes = objResult[i]["notes"].ToString(),
                                    recomed = objResult[i]["recomed"].ToString(),
                                    isshared = Common.ConvertToInt(objResult[i]["isshared"].ToString()),
                                    allergyLevel = objResult[i]["allergyLevel"].ToString(),
                                    image = objResult[i]["image"].ToString(),
                                    friendcount = objResult[i]["friendcount"].ToString()

                                }); ;
                            }
                            break;
                        }
                        break;
                    }

                    LinearLayout lnsallergy = FindViewById<LinearLayout>(Resource.Id.lnsallergy);
                    LinearLayout lnnoallergy = FindViewById<LinearLayout>(Resource.Id.lnnoallergy);
                    ListView lsallergy = FindViewById<ListView>(Resource.Id.lsallergy);
                    // Each call to BindAllergy adds one more ItemClick handler.
                    lsallergy.ItemClick += Lsallergy_ItemClick;
                    lsallergy.Adapter = ap = new adpAllergylisting(this, mitems);
                    // Shows either the list panel or the empty-state panel, depending on whether
                    // any item was parsed.
                    if (mitems.Count > 0)
                    {
                        lnnoallergy.Visibility = ViewStates.Gone;
                        lnsallergy.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        lnnoallergy.Visibility = ViewStates.Visible;
                        lnsallergy.Visibility = ViewStates.Gone;
                    }
                    lnloader.Visibility = ViewStates.Gone;
                }
                catch (Exception e)
                {
                    // On a failure the loader is hidden and both panels keep their current
                    // visibility.
                    lnloader.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");
                lnloader.Visibility = ViewStates.Gone;
            }
        }


        /// <summary>
        /// Sends "AllerrgyID" as "id~friendcount"; for example, allergy 12 with friendcount "3"
        /// gives "12~3".
        /// </summary>
        private void Lsallergy_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var allid = Common.ConvertToInt(ap[e.Position].AllerrgyID) + "~" + Common.ConvertToInt(ap[e.Position].friendcount);
            var i = new Intent(this, typeof(AllergylistingDetails));
            i.PutExtra("AllerrgyID", allid);
            StartActivity(i);
            OverridePendingTransition(Android.Resource.Animation.FadeIn,
                            Android.Resource.Animation.FadeOut);
        }
        /// <summary>
        /// One-button dialog with the default style; its button closes it through
        /// handllerNotingButton.
        /// </summary>
        void AlertDialog(string maintitle, string message, string btntext)
        {
            AlertDialog dialog = new AlertDialog.Builder(this).Create(); // Alert Dialog
            dialog.SetMessage(message);
            dialog.SetTitle(maintitle);
            dialog.SetButton(btntext, handllerNotingButton);
            dialog.Show();

        }
        void handllerNotingButton(object sender, DialogClickEventArgs e)
        {
            AlertDialog diag = sender as AlertDialog;
            Button b = diag.GetButton(e.Which);

        }
        private void L1_Click(object sender, EventArgs e)
        {
            var lbtntype = ((LinearLayout)sender).Tag.ToString();
            if (lbtntype == "1")
            {
                var i = new Intent(this, typeof(Dashboard));
                StartActivity(i);
                OverridePendingTransition(Android.Resource.Animation.FadeIn,
                    Android.Resource.Animation.FadeOut);
            }
            if (lbtntype == "2")
            {
                var i = new Intent(this, typeof(AllergyListing));
                StartActivity(i);
                OverridePendingTransition(Android.Resource.Animation.FadeIn,
                    Android.Resource.Animation.FadeOut);
            }
            if (lbtntype == "3")
            {
                var i = new Intent(this, typeof(Friends));
                StartActivity(i);
                OverridePendingTransition(Android.Resource.Animation.FadeIn,
                    Android.Resource.Animation.FadeOut);
            }
            if (lbtntype == "4")
            {
                var i = new Intent(this, typeof(Network));
                StartActivity(i);
                OverridePendingTransition(Android.Resource.Animation.FadeIn,
                    Android.Resource.Animation.FadeOut);
            }
        }
        #region AdMobListeners 
        /// <summary>
        /// Interstitial listener that keeps the owning activity and opens Dashboard when the ad is
        /// closed.
        /// </summary>
        public class AdListener : global::Android.Gms.Ads.AdListener
        {
            AllergyListing that;
            public AdListener(AllergyListing t)
            {
                that = t;
            }

            public override void OnAdClosed()
            {
                var i = new Intent(that, typeof(Dashboard));
                that.StartActivity(i);
                that.OverridePendingTransition(Android.Resource.Animation.FadeIn,
                    Android.Resource.Animation.FadeOut);
            }
        }

        #endregion

    }
}
