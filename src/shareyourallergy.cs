/*
 * Lets a signed-in user share one allergy with friends and start an SOS alert. OnCreate reads
 * "id~friendcount" from one of two intent extras; which extra was present sets chkflow, and
 * chkflow decides where Back, the success dialog and the interstitial close return to. The friend
 * list loads from the service into adpshareyourallergy. Done reads that adapter's static friendids
 * and posts them to "shareAllergy". The SOS path checks for emergency contacts, runs a ten-step
 * countdown on a System.Timers.Timer marshalled to the UI thread, and then calls "sendSosEmail".
 * Users who are neither ad-free nor premium see banner and interstitial ads.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Android.Graphics;
using Android.Gms.Ads;

namespace com.JalvaTor.com
{
    [Activity(Label = "ShareYourAllergy", ScreenOrientation = ScreenOrientation.Portrait)]

    public class ShareYourAllergy : Activity
    {

        /// <summary>
        /// AllergyID and frdcount are parsed from the extra and sent back as "id~count" whenever
        /// this screen navigates onward.
        /// </summary>
        int AllergyID;
        int frdcount;
        string friendids = "";
        List<StructureFriendRequest> mitems;
        adpmenu apm;
        adpshareyourallergy ap;
        /// <summary>
        /// Holds the status from the last share reply and keeps it across loop passes. It stays 0
        /// until a reply sets it, and 0 is read as failure.
        /// </summary>
        int status;
        /// <summary>
        /// Countdown length in one-second ticks; it is also the maximum of the progress bar.
        /// </summary>
        int t = 10;
        /// <summary>
        /// Set to 1 when "AllerrgyID1" was passed (return to AllergyListing) and to 2 when
        /// "AllerrgyID" was passed (return to AllergylistingDetails).
        /// </summary>
        int chkflow;
        /// <summary>
        /// Holds the activity so the interstitial's close event can navigate. It picks
        /// AllergyListing only for chkflow 1, and any other value goes to AllergylistingDetails.
        /// </summary>
        public class AdListener : Android.Gms.Ads.AdListener
        {
            ShareYourAllergy that;

            public AdListener(ShareYourAllergy t)
            {
                that = t;
            }
            public override void OnAdClosed()
            {

                var alIntent = new Intent(that, that.chkflow == 1 ? typeof(AllergyListing) : typeof(AllergylistingDetails));
                // Uses the same "id~count" form that OnCreate splits, so the next screen can parse
                // it the same way.
                alIntent.PutExtra("AllerrgyID", that.AllergyID.ToString() + "~" + that.frdcount.ToString());
                that.StartActivity(alIntent);
            }
        }
        protected InterstitialAd mInterstitialAd;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.shareyourallergy);
            #region Session Varification
            // Only a session user id that converts to a positive number goes on; anything else
            // goes to Login.
            if (Common.ConvertToInt(Common.Getsession("userid")) > 0)
            {
                string s = "";
                try
                {
                    // "AllerrgyID1" takes precedence when both extras are present.
                    if (Intent.GetStringExtra("AllerrgyID1") != null)
                    {
                        s = Intent.GetStringExtra("AllerrgyID1");
                        chkflow = 1;
                    }
                    else
                    {
                        s = Intent.GetStringExtra("AllerrgyID");
                        chkflow = 2;
                    }
                }
                catch (Exception ex)
                {
                }

                // The split runs outside the try. An extra without "~", or no extra at all (s
                // stays ""), gives only one part, and ids[1] then throws.
                string[] ids = s.Split("~");
                AllergyID = Common.ConvertToInt(ids[0].ToString());
                frdcount = Common.ConvertToInt(ids[1].ToString());


                FindViewById<TextView>(Resource.Id.txtback).Click += Txtback_Click;
                FindViewById<TextView>(Resource.Id.txtdone).Click += Txtdone_Click;
                FindViewById<LinearLayout>(Resource.Id.lnhome).Click += L1_Click; ;
                FindViewById<LinearLayout>(Resource.Id.lnalleryqa).Click += L1_Click; ;
                FindViewById<LinearLayout>(Resource.Id.lnfriends).Click += L1_Click; ;
                FindViewById<LinearLayout>(Resource.Id.lnprofile).Click += L1_Click;
                FindViewById<LinearLayout>(Resource.Id.lnsos).Click += Lnsos_Click;

                // async void, so OnCreate carries on with the ad setup while the request is in
                // flight.
                BindshareAllergylistbyUser();

                LinearLayout llAdd = FindViewById<LinearLayout>(Resource.Id.llads);

                // The interstitial loads for every user; the ad-free and premium flags below hide
                // only the banner area.
                mInterstitialAd = new InterstitialAd(this);
                mInterstitialAd.AdUnitId = GetString(Resource.String.InterstitialAdId);
                mInterstitialAd.AdListener = new AdListener(this);
                AdRequest adRequest = new AdRequest.Builder().Build();
                mInterstitialAd.LoadAd(adRequest);
                if (Common.ConvertToInt(Common.Getsession("isadfree")) == 1 || Common.ConvertToInt(Common.Getsession("ispremium")) == 1)
                {
                    llAdd.Visibility = ViewStates.Gone;
                }
                else
                {
                    // Ad View
                    Android.Gms.Ads.AdView adView = FindViewById<Android.Gms.Ads.AdView>(Resource.Id.adView);
                    var adRequest1 = new Android.Gms.Ads.AdRequest.Builder();
                    // Load ads into Banner Ads

                    adView.LoadAd(adRequest1.Build());
                }

            }
            else
            {
                Intent intent = new Intent(this, typeof(Login));
                this.StartActivity(intent);
                OverridePendingTransition(Resource.Animation.activity_open_translate, Resource.Animation.activity_close_scale);
            }
            #endregion
        }
        private void BindIntAds()
        {
        }
        #region SOS
        /// <summary>
        /// Only a status of "1" starts the countdown. Any other status shows a warning, an empty
        /// result does nothing, and a failed request shows the no-internet dialog.
        /// </summary>
        private async void Lnsos_Click(object sender, EventArgs e)
        {
            try
            {
                string url = Common.GetServiceURL() + "checksoscontact?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString();
                HttpClient httpClient = new HttpClient(); var response = await httpClient.GetStringAsync(url);
                JArray result = (JArray)JArray.Parse(response).First["checksoscontact"];
                if (result.Count > 0)
                {
                    #region Datmapping

                    string status = result[0]["status"].ToString();
                    #endregion
                    if (status == "1")
                    {
                        FnInitializeCircleBar();
                        FnStartTimer();
                        FindViewById<LinearLayout>(Resource.Id.lnsosplay).Visibility = ViewStates.Visible;
                        // Removing the handler before adding it keeps repeated SOS taps from
                        // attaching Btncancel_Click more than once.
                        FindViewById<Button>(Resource.Id.btncancel).Click -= Btncancel_Click;
                        FindViewById<Button>(Resource.Id.btncancel).Click += Btncancel_Click;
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
        /// Stops the countdown without sending. It hides the panel, disables the timer and resets
        /// the bar to 0. The cancel button is only wired after FnStartTimer, so Timer is set by
        /// then.
        /// </summary>
        private void Btncancel_Click(object sender, EventArgs e)
        {
            FindViewById<LinearLayout>(Resource.Id.lnsosplay).Visibility = ViewStates.Gone;
            Timer.Enabled = false;
            initCircularProgressBar.ClearAnimation();
            initCircularProgressBar = null;
            initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.initCircularProgressBar);
            secondUpdate = 0;
            initCircularProgressBar.SetProgress(secondUpdate);
        }
        private InitCircularProgressClass initCircularProgressBar;
        private System.Timers.Timer Timer;
        /// <summary>
        /// Number of ticks since the countdown started; FnStartTimer and both stop paths reset it
        /// to 0.
        /// </summary>
        int secondUpdate;
        /// <summary>
        /// The maximum and the starting progress are both t, so the bar starts full at 10 of 10 and
        /// counts down.
        /// </summary>
        private void FnInitializeCircleBar()
        {
            initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.initCircularProgressBar);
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
        /// <summary>
        /// Disables any earlier timer first, so only one countdown ticks. Each run creates a new
        /// timer with its own Elapsed subscription.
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
        /// Elapsed runs on a thread-pool thread, so the view update is posted to the UI thread.
        /// </summary>
        private void OnTimedEvent(System.Object sender, System.Timers.ElapsedEventArgs e)
        {
            this.RunOnUiThread(FnUpdateProgress);
        }
        /// <summary>
        /// With t = 10, ticks 1 to 10 set the progress to 9 down to 0. Tick 11 passes t, hides the
        /// panel, stops the timer, resets the bar and sends the SOS, about eleven seconds after the
        /// start.
        /// </summary>
        public void FnUpdateProgress()
        {
            secondUpdate = secondUpdate + 1;
            if (secondUpdate <= t)
            {
                initCircularProgressBar.SetProgress((t) - secondUpdate);
            }
            else
            {
                FindViewById<LinearLayout>(Resource.Id.lnsosplay).Visibility = ViewStates.Gone;
                Timer.Enabled = false;
                initCircularProgressBar.ClearAnimation();
                initCircularProgressBar = null;
                initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.initCircularProgressBar);
                secondUpdate = 0;
                initCircularProgressBar.SetProgress(secondUpdate);
                sendsos();
            }
        }
        /// <summary>
        /// Latitude and longitude are read from session as text and added unchanged. A status of
        /// "1" ends silently, while any other status or an empty result shows the SOS error.
        /// </summary>
        public async void sendsos()
        {
            try
            {
                string flat = Common.Getsession("Latitude");
                string flng = Common.Getsession("Longitude");
                string url = Common.GetServiceURL() + "sendSosEmail?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString() + "&lat=" + flat + "&lng=" + flng;
                HttpClient httpClient = new HttpClient(); var response = await httpClient.GetStringAsync(url);
                JArray result = (JArray)JArray.Parse(response).First["sendSosEmail"];
                if (result.Count > 0)
                {
                    #region Datmapping
                    string status = result[0]["status"].ToString();
                    #endregion
                    if (status == "1")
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
        #endregion

        #region Function

        #region shareallergylistbyuser
        /// <summary>
        /// Shows the progress panel while fetching. The friend list panel or the no-data panel is
        /// then shown according to the item count, and both the error path and the offline path
        /// hide the progress panel.
        /// </summary>
        public async void BindshareAllergylistbyUser()
        {
            LinearLayout pg = FindViewById<LinearLayout>(Resource.Id.lnpg);
            LinearLayout lnodata = FindViewById<LinearLayout>(Resource.Id.lnno);

            if (Common.IsNetworkAvailable(this))
            {
                try
                {

                    pg.Visibility = ViewStates.Visible;
                    var url = Common.GetServiceURL() + "getshareAllergyfriendList?Allergyid=" + AllergyID.ToString() + "&userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString();
                    HttpClient httpClient = new HttpClient();
                    var response = await httpClient.GetStringAsync(url);
                    JArray jsonArray = JArray.Parse(response);
                    mitems = new List<StructureFriendRequest>();

                    #region Datamapping

                    // Only the first property of the first object is read; both breaks leave after
                    // it, and its key name is ignored. For example, [{"list":[{...},{...}]}] gives
                    // two items.
                    foreach (JObject root in jsonArray)
                    {
                        foreach (KeyValuePair<string, JToken> app in root)
                        {
                            JToken[] li = app.Value.ToArray();

                            for (int i = 0; i < li.Length; i++)
                            {
                                mitems.Add(new StructureFriendRequest()
                                {
                                    Request_ID = Common.ConvertToInt(li[i]["requestId"].ToString()),
                                    UserID = Common.ConvertToInt(li[i]["userId"].ToString()),
                                    Fristname = li[i]["first_name"].ToString(),
                                    LastName = li[i]["last_name"].ToString(),
                                    Image = li[i]["image"].ToString()

                                });
                            }

                            break;
                        }
                        break;
                    }
                    #endregion
                    LinearLayout llAshare = FindViewById<LinearLayout>(Resource.Id.llshareyourallergy);
                    // The adapter is replaced even when the list is empty, so earlier entries
                    // disappear.
                    FindViewById<ListView>(Resource.Id.lstShareAllergy).Adapter = ap = new adpshareyourallergy(this, mitems);
                    if (mitems.Count > 0)
                    {
                        llAshare.Visibility = ViewStates.Visible;
                        lnodata.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        llAshare.Visibility = ViewStates.Gone;
                        lnodata.Visibility = ViewStates.Visible;
                    }
                    pg.Visibility = ViewStates.Gone;
                }
                catch (Exception ex)
                {
                    pg.Visibility = ViewStates.Gone;
                }

            }
            else
            {
                AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");
                pg.Visibility = ViewStates.Gone;
            }
        }
        #endregion
        #region Alertdialog
        void handllerNotingButton(object sender, DialogClickEventArgs e)
        {
            var dialog = sender as AlertDialog;
            var which = e.Which;
            Button clickedButton = dialog.GetButton(e.Which);
        }
        /// <summary>
        /// Unlike AlertDialog1, this uses the dialoge_style theme. Window is available after
        /// Create, so it can be centred before Show.
        /// </summary>
        private void AlertDialog(string maintitle, string message, string btntext)
        {
            AlertDialog alert = new AlertDialog.Builder(this, Resource.Style.dialoge_style).Create();
            alert.Window.SetGravity(Android.Views.GravityFlags.Center);
            alert.SetMessage(message);
            alert.SetTitle(maintitle);
            alert.SetButton(btntext, handllerNotingButton);
            alert.Show();
        }
        #endregion

        #endregion
        #region Events
        /// <summary>
        /// The tapped layout's Tag is compared as text: "1" opens Dashboard, "2" AllergyListing,
        /// "3" Friends and "4" Network, and any other tag does nothing. The SOS layout has its own
        /// handler.
        /// </summary>
        private void L1_Click(object sender, EventArgs e)
        {
            string flag = ((LinearLayout)sender).Tag.ToString();
            if (flag == "1")
            {
                Intent intent = new Intent(this, typeof(Dashboard));
                this.StartActivity(intent);
                OverridePendingTransition(Resource.Animation.activity_open_translate, Resource.Animation.activity_close_scale);
            }
            if (flag == "2")
            {
                Intent intent = new Intent(this, typeof(AllergyListing));
                this.StartActivity(intent);
                OverridePendingTransition(Resource.Animation.activity_open_translate, Resource.Animation.activity_close_scale);
            }
            if (flag == "3")
            {
                Intent intent = new Intent(this, typeof(Friends));
                this.StartActivity(intent);
                OverridePendingTransition(Resource.Animation.activity_open_translate, Resource.Animation.activity_close_scale);
            }
            if (flag == "4")
            {
                Intent intent = new Intent(this, typeof(Network));
                this.StartActivity(intent);
                OverridePendingTransition(Resource.Animation.activity_open_translate, Resource.Animation.activity_close_scale);
            }
        }

        private async void Txtdone_Click(object sender, EventArgs e)
        {

            // The selection comes from a static field on the adapter, not from this activity's
            // list.
            friendids = adpshareyourallergy.friendids;
            LinearLayout pg = FindViewById<LinearLayout>(Resource.Id.lnpg);
            if (friendids.Length > 0)
            {


                // The request below sends the whole friendids string each time, and the loop
                // repeats it once per ",,"-separated part.
                String[] ids = friendids.Split(",,");
                foreach (string t in ids)
                {
                    // Going offline partway through shows the dialog and returns before the result
                    // dialog.
                    if (Common.IsNetworkAvailable(this))
                    {
                        pg.Visibility = ViewStates.Visible;
                        try
                        {
                            var url = Common.GetServiceURL() + "shareAllergy?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString() + "&alleryids=" + AllergyID.ToString() + "&uids=" + friendids;
                            HttpClient httpClient = new HttpClient();
                            var response = await httpClient.GetStringAsync(url);
                            JArray result = (JArray)JArray.Parse(response).First["shareallergy"];

                            if (result.Count > 0)
                            {
                                #region Datmapping

                                status = Common.ConvertToInt(result[0]["status"].ToString());

                                #endregion
                            }
                        }
                        catch (Exception ex)
                        {
                            pg.Visibility = ViewStates.Gone;
                        }

                    }
                    else
                    {
                        AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");
                        return;
                    }
                }
                // Only the last reply decides the result. A status of 0, including when no reply
                // ever set it, is a failure, and any other value counts as success.
                if (status == 0)
                {
                    AlertDialog("Error", "We were unable to share your allergy.", "Ok");
                    pg.Visibility = ViewStates.Gone;
                }
                else
                {
                    AlertDialog1("Success", "Your allergy was shared successfully.", "Ok");
                    pg.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                AlertDialog1("Warning", "Please select atleast one friend from list.", "Ok");
                pg.Visibility = ViewStates.Gone;
            }
            return;
        }
        private void Txtback_Click(object sender, EventArgs e)
        {
            // A chkflow other than 1 or 2 leaves Back with no effect.
            if (chkflow == 1)
            {
                Intent intent = new Intent(this, typeof(AllergyListing));
                this.StartActivity(intent);
                OverridePendingTransition(Resource.Animation.activity_open_translate, Resource.Animation.activity_close_scale);
            }
            else if (chkflow == 2)
            {
                string Aid = Common.ConvertToInt(AllergyID).ToString() + "~" + Common.ConvertToInt(frdcount).ToString();
                Intent intent = new Intent(this, typeof(AllergylistingDetails));
                intent.PutExtra("AllerrgyID", Aid);
                this.StartActivity(intent);
                OverridePendingTransition(Resource.Animation.activity_open_translate, Resource.Animation.activity_close_scale);
            }

        }
        #region Alertdialog
        /// <summary>
        /// Uses the default dialog theme. Only the exact title "Success" routes the button to
        /// handllerSuccess, which navigates away; other titles just close the dialog.
        /// </summary>
        private void AlertDialog1(string maintitle, string message, string btntext)
        {
            AlertDialog alert = new AlertDialog.Builder(this).Create();
            alert.Window.SetGravity(Android.Views.GravityFlags.Center);
            alert.SetMessage(message);
            alert.SetTitle(maintitle);
            if (maintitle == "Success")
            {
                alert.SetButton(btntext, handllerSuccess);
            }
            else
            {
                alert.SetButton(btntext, handllerNotingButton);
            }
            alert.Show();
        }
        #endregion
        /// <summary>
        /// Ad-free or premium users navigate straight away. Other users get the interstitial if it
        /// has loaded, and AdListener.OnAdClosed then does the navigation; if it hasn't loaded,
        /// they navigate straight away.
        /// </summary>
        void handllerSuccess(object sender, DialogClickEventArgs e)
        {
            if (Common.ConvertToInt(Common.Getsession("isadfree")) == 1 || Common.ConvertToInt(Common.Getsession("ispremium")) == 1)
            {
                if (chkflow == 1)
                {
                    var intent = new Intent(this, typeof(AllergyListing));
                    this.StartActivity(intent);
                    OverridePendingTransition(Resource.Animation.activity_open_translate, Resource.Animation.activity_close_scale);

                }
                else if (chkflow == 2)
                {
                    var intent = new Intent(this, typeof(AllergylistingDetails));
                    intent.PutExtra("AllerrgyID", AllergyID.ToString() + "~" + frdcount.ToString());
                    this.StartActivity(intent);
                    OverridePendingTransition(Resource.Animation.activity_open_translate, Resource.Animation.activity_close_scale);

                }
            }
            else
            {

                if (mInterstitialAd.IsLoaded)
                {
                    mInterstitialAd.Show();
                }
                else
                {
                    if (chkflow == 1)
                    {
                        var intent = new Intent(this, typeof(AllergyListing));
                        this.StartActivity(intent);
                        OverridePendingTransition(Resource.Animation.activity_open_translate, Resource.Animation.activity_close_scale);

                    }
                    else if (chkflow == 2)
                    {
                        var intent = new Intent(this, typeof(AllergylistingDetails));
                        intent.PutExtra("AllerrgyID", AllergyID.ToString() + "~" + frdcount.ToString());
                        this.StartActivity(intent);
                        OverridePendingTransition(Resource.Animation.activity_open_translate, Resource.Animation.activity_close_scale);

                    }

                }
            }

        }
        #endregion
    }
}
