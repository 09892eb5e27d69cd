/*
 * Shows the signed-in user's friends and pending friend requests, plus a side drawer menu, bottom
 * tab navigation, an ad banner and an SOS countdown. OnCreate sends a user with no positive
 * session userid to Login; otherwise it wires the handlers and starts two async loads,
 * bindFriendlist for requests and BindFriend for friends, which both assign the shared mitems
 * field and toggle the shared pg progress view. The SOS path runs Lnsos_Click, which checks the
 * server for contacts, then FnInitializeCircleBar and FnStartTimer. The timer's ticks are
 * marshalled to FnUpdateProgress, which counts down and calls sendsos when time runs out, unless
 * Btncancel_Click stops it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Timer = System.Timers.Timer;

namespace com.JalvaTor.com
{
    [Activity(Label = "Friends", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Friends : Activity
    {
        /// <summary>
        /// Length of the SOS countdown in seconds; it sets the progress bar maximum and the
        /// starting value of t.
        /// </summary>
        const int TOTAL_SEC = 10;

        /// <summary>
        /// Tracks whether the lndetail panel is expanded; only Btnfrdlist_Click flips it.
        /// </summary>
        bool show = false;
        /// <summary>
        /// Written by both BindFriend and bindFriendlist; since both run concurrently, it holds the
        /// list from whichever request finished last.
        /// </summary>
        List<StructureFriendRequest> mitems;
        adpfriendrequest af;
        adpfriendlist afl;
        DrawerLayout left_drawer;
        Dialog dialog;
        adpmenu apm;

        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so OnTimedEvent must hop
        /// to the UI thread before touching views.
        /// </summary>
        Timer Timer;
        InitCircularProgressClass initCircularProgressBar;
        /// <summary>
        /// Ticks elapsed in the current countdown; FnStartTimer and both stop paths reset it to 0.
        /// </summary>
        int secondUpdate = 0;
        int t = TOTAL_SEC;

        /// <summary>
        /// The layout is set before any FindViewById, because every lookup below depends on it.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Set our view from the "main" layout resource
            SetContentView(Resource.Layout.Friends);

            var main = FindViewById<RelativeLayout>(Resource.Id.lnmain);
            // Making the background clickable lets a tap outside the drawer reach Lnmain_Click,
            // which closes the drawer.
            main.Clickable = true;
            main.Click += Lnmain_Click;

            // Only a userid above zero counts as signed in; any other value skips all wiring and
            // opens Login instead.
            if (Common.ConvertToInt(Common.Getsession("userid")) > 0)
            {
                // The four tab views share L1_Click, which picks the destination from each view's
                // Tag.
                FindViewById<LinearLayout>(Resource.Id.l1).Click += L1_Click;
                FindViewById<LinearLayout>(Resource.Id.l2).Click += L1_Click;
                FindViewById<LinearLayout>(Resource.Id.l3).Click += L1_Click;
                FindViewById<LinearLayout>(Resource.Id.l4).Click += L1_Click;

                FindViewById<LinearLayout>(Resource.Id.l5).Click += Lnsos_Click;
                FindViewById<LinearLayout>(Resource.Id.l11).Click += Txtlog_Click;

                FindViewById<ImageView>(Resource.Id.isearchbig).Click += Isearchbig_Click;
                FindViewById<ImageView>(Resource.Id.isearchsmall).Click += Isearchsmall_Click;

                FindViewById<Button>(Resource.Id.btnfrdlist).Click += Btnfrdlist_Click;

                left_drawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
                left_drawer.DrawerClosed += Left_drawer_DrawerClosed;
                left_drawer.DrawerOpened += Left_drawer_DrawerOpened;
                FindViewById<ImageView>(Resource.Id.imenu).Click += Imenu_Click;


                // BindFriend and bindFriendlist are async void and are not awaited, so both web
                // requests can be in flight at the same time.
                BindSideBarMenu();
                bindFriendlist();
                BindFriend();

                var loadad = FindViewById<LinearLayout>(Resource.Id.adview);
                // The banner is hidden when either the ad-free or the premium session flag is 1;
                // these flags are set by the InApp purchase screen.
                if (Common.ConvertToInt(Common.Getsession("isadfree")) == 1 || Common.ConvertToInt(Common.Getsession("ispremium")) == 1)
                {
                    loadad.Visibility = ViewStates.Gone;
                }
                else
                {
                    var ad = FindViewById<AdView>(Resource.Id.adView);
                    var adRequestBuilder = new AdRequest.Builder();
                    ad.LoadAd(adRequestBuilder.Build());
                }
                
            }
            else
            {
                // Login is started, but this activity is not finished here.
                Intent intent = new Intent(this, typeof(Login));
                StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
           
        }
        public override void OnBackPressed()
        {
            // FinishAffinity closes this activity and those beneath it in the same task, so Back
            // leaves the app instead of returning to the previous screen.
            this.FinishAffinity();
        }
        /// <summary>
        /// Hides the drawer first, then asks for confirmation; the dialog is stored in the dialog
        /// field so that Close can hide it.
        /// </summary>
        private void Txtlog_Click(object sender, EventArgs e)
        {
            var lnleftmenu = FindViewById<RelativeLayout>(Resource.Id.lnleftmenu);
            var leftdrawer = FindViewById<ListView>(Resource.Id.left_drawer);


            lnleftmenu.Visibility = ViewStates.Gone;
            left_drawer.CloseDrawer(leftdrawer);

            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
            alert.SetTitle("Log Out");
            alert.SetMessage("Would you like to log out?");
            alert.SetPositiveButton("Log Out", (senderAlert, args) =>
            {
                
                // The session is cleared before Login starts, so the next OnCreate on any screen
                // sees no userid.
                Common.Clearsession();
                
                Intent intent = new Intent(this, typeof(Login));
                StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);

            });

            alert.SetNegativeButton("Cancel", (senderAlert, args) =>
            {
                Close();
            });

            dialog = alert.Create();
            dialog.Show();
        }
        /// <summary>
        /// Relies on the dialog field that Txtlog_Click assigned just before showing the dialog.
        /// </summary>
        void Close()
        {
            dialog.Hide();
        }
        /// <summary>
        /// Asks the server whether the user has SOS contacts. The response must be a JSON array
        /// whose first element holds a "checksoscontact" array. Status "1" starts the countdown
        /// popup, any other status shows a warning, and an empty array does nothing. Any exception,
        /// including a parse failure, is reported as a no-internet dialog.
        /// </summary>
        private async void Lnsos_Click(object sender, EventArgs e)
        {
            try
            {
                string url = Common.GetServiceURL() + "checksoscontact?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString();
                var httpClient = new HttpClient();
                string content = await httpClient.GetStringAsync(url);

                JArray item = (JArray)JArray.Parse(content).First["checksoscontact"];
                if (item.Count > 0)
                {
                    if (item[0]["status"].ToString() == "1")
                    {
                        // The bar must be set up before the timer starts, because every tick
                        // writes to initCircularProgressBar.
                        FnInitializeCircleBar();
                        FnStartTimer();

                        var shwmodelpopup = FindViewById<LinearLayout>(Resource.Id.l33);
                        shwmodelpopup.Visibility = ViewStates.Visible;
                        // Removing the handler before adding it keeps a single Btncancel_Click
                        // subscription, even when SOS is tapped more than once.
                        FindViewById<Button>(Resource.Id.btncancel).Click -= Btncancel_Click;
                        FindViewById<Button>(Resource.Id.btncancel).Click += Btncancel_Click;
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
        void handllerNotingButton(object sender, DialogClickEventArgs e)
        {
            (sender as AlertDialog).GetButton(e.Which);
        }
        /// <summary>
        /// Shared helper for single-button, centred message dialogs used by the SOS and
        /// network-error paths.
        /// </summary>
        void AlertDialog(string maintitle, string message,string btntext)
        {
            var alert = new AlertDialog.Builder(this).Create();

            Window window = alert.Window;
            window.SetGravity(GravityFlags.Center);

            alert.SetMessage(message);
            alert.SetTitle(maintitle);
            alert.SetButton(btntext, handllerNotingButton);
            alert.Show();
        }
      
        /// <summary>
        /// Stops the countdown before it expires, so sendsos is never reached. It hides the popup,
        /// disables the timer and resets the bar to 0.
        /// </summary>
        private void Btncancel_Click(object sender, EventArgs e)
        {
            var shwmodelpopup = FindViewById<LinearLayout>(Resource.Id.l33);
            shwmodelpopup.Visibility = ViewStates.Gone;

            Timer.Enabled = false;
            initCircularProgressBar.ClearAnimation();
            initCircularProgressBar = null;
            // The bar is looked up again by the same view id, so the field points at the layout's
            // view once more.
            initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.circularProgressbar1);
            secondUpdate = 0;
            initCircularProgressBar.SetProgress(secondUpdate);
        }
        /// <summary>
        /// The bar starts full at TOTAL_SEC, and each tick lowers it by one.
        /// </summary>
        private void FnInitializeCircleBar()
        {
            initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.circularProgressbar1);
            initCircularProgressBar.SetMax(TOTAL_SEC);
            initCircularProgressBar.ClearAnimation();
            initCircularProgressBar.SetTextSize(60f);
            initCircularProgressBar.SetTextColor(Android.Graphics.Color.ParseColor("#000000"));
            initCircularProgressBar.SetTextTypeFaceBold();
            initCircularProgressBar.SetProgress(TOTAL_SEC);
            initCircularProgressBar.GetCircularProgressBar().SetCircleWidth(40);
            initCircularProgressBar.GetCircularProgressBar().SetMax(TOTAL_SEC);
            initCircularProgressBar.GetCircularProgressBar().SetPrimaryColor(Android.Graphics.Color.ParseColor("#2caab3"));
            initCircularProgressBar.GetCircularProgressBar().SetBackgroundColor(Android.Graphics.Color.ParseColor("#da2724"));
        }
        /// <summary>
        /// Disables any earlier timer before creating a new one, so two countdowns never tick
        /// together. The interval is 1000 ms, one tick per second.
        /// </summary>
        private void FnStartTimer()
        {
            if (Timer != null) Timer.Enabled = false;
            secondUpdate = 0;
            Timer = new Timer();
            Timer.Interval = 1000;
            Timer.Elapsed += OnTimedEvent;
            Timer.Enabled = true;
        }
        private void OnTimedEvent(Object sender, System.Timers.ElapsedEventArgs e)
        {
            RunOnUiThread(FnUpdateProgress);
        }
        /// <summary>
        /// Runs on the UI thread once per tick. With t = 10, tick 1 shows 9 and tick 10 shows 0. On
        /// tick 11, secondUpdate reaches 11, which is more than t, so the popup closes, the timer
        /// stops, the bar resets and sendsos fires about 11 seconds after the start.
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
                var shwmodelpopup = FindViewById<LinearLayout>(Resource.Id.l33);
                shwmodelpopup.Visibility = ViewStates.Gone;

                Timer.Enabled = false;
                initCircularProgressBar.ClearAnimation();
                initCircularProgressBar = null;
                initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.circularProgressbar1);
                secondUpdate = 0;
                initCircularProgressBar.SetProgress(secondUpdate);
                sendsos();
            }
        }
        /// <summary>
        /// Reads Latitude and Longitude from the session as stored strings and appends them to the
        /// query as they are. A status of "1" succeeds silently, while an empty array or any other
        /// status shows an error dialog. Exceptions are reported as no internet.
        /// </summary>
        public async void sendsos()
        {
            try
            {
                string lt = Common.Getsession("Latitude");
                string lg = Common.Getsession("Longitude");

                string url = Common.GetServiceURL() + "sendSosEmail?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString()+ "&lat="+ lt + "&lng="+ lg;
                var httpClient = new HttpClient();
                string content = await httpClient.GetStringAsync(url);

                JArray item = (JArray)JArray.Parse(content).First["sendSosEmail"];
                if (item.Count == 0 || item[0]["status"].ToString() != "1")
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
        /// The drawer open and close events keep lnleftmenu's visibility in step with the drawer's
        /// state.
        /// </summary>
        private void Left_drawer_DrawerOpened(object sender, DrawerLayout.DrawerOpenedEventArgs e)
        {
            var lnleftmenu = FindViewById<RelativeLayout>(Resource.Id.lnleftmenu); // your lDrawer
            lnleftmenu.Visibility = ViewStates.Visible;
        }
        private void Left_drawer_DrawerClosed(object sender, DrawerLayout.DrawerClosedEventArgs e)
        {
            var lnleftmenu = FindViewById<RelativeLayout>(Resource.Id.lnleftmenu); // your lDrawer
            lnleftmenu.Visibility = ViewStates.Gone;
        }
        /// <summary>
        /// Shows the menu container before opening the drawer, so the drawer's content is visible
        /// while it slides in.
        /// </summary>
        private void Imenu_Click(object sender, EventArgs e)
        {
            var lnleftmenu = FindViewById<RelativeLayout>(Resource.Id.lnleftmenu); // your lDrawer
            var leftdrawer = FindViewById<ListView>(Resource.Id.left_drawer);

            lnleftmenu.Visibility = ViewStates.Visible;
            left_drawer.OpenDrawer(leftdrawer);

        }
        /// <summary>
        /// The adapter is kept in apm so that Left_drawer_ItemClick can read each row's Tag by
        /// position.
        /// </summary>
        void BindSideBarMenu()
        {
            var single_drawer = FindViewById<ListView>(Resource.Id.left_drawer);
            List<Structuremenu> items = new List<Structuremenu>();
            single_drawer.Adapter = apm = new adpmenu(this, Common.BindMenu());
            single_drawer.ItemClick += Left_drawer_ItemClick;
        }
        public static void TT()
        {

        }

        /// <summary>
        /// Converts the tapped row's Tag to an int and closes the drawer before handing the id to
        /// Common.CallMenuclick.
        /// </summary>
        private void Left_drawer_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            int id = Common.ConvertToInt(apm[e.Position].Tag);

            var lnleftmenu = FindViewById<RelativeLayout>(Resource.Id.lnleftmenu);
            var leftdrawer = FindViewById<ListView>(Resource.Id.left_drawer);

            lnleftmenu.Visibility = ViewStates.Gone;
            left_drawer.CloseDrawer(leftdrawer);

            Common.CallMenuclick(id, this, 3);
        }
        private void Lnmain_Click(object sender, EventArgs e)
        {
            var lnleftmenu = FindViewById<RelativeLayout>(Resource.Id.lnleftmenu); // your lDrawer
            var leftdrawer = FindViewById<ListView>(Resource.Id.left_drawer);

            lnleftmenu.Visibility = ViewStates.Gone;
            left_drawer.CloseDrawer(leftdrawer);

        }
        /// <summary>
        /// Expands or collapses the friend-request detail panel on each tap, using show as the
        /// current state.
        /// </summary>
        private void Btnfrdlist_Click(object sender, EventArgs e)
        {
            var lnallergydetail = FindViewById<LinearLayout>(Resource.Id.lndetail);

            if (!show)
            {
                lnallergydetail.Visibility = ViewStates.Visible;
                show = true;
            }
            else
            {
                lnallergydetail.Visibility = ViewStates.Gone;
                show = false;
            }
        }
        /// <summary>
        /// Loads the accepted friends into the l9 grid. It shows pg while loading and hides it on
        /// every path, including no network and exceptions; the final line hides it again. An empty
        /// result still gets an adapter, and the lnodata view is shown in place of contactlist.
        /// </summary>
        public async void BindFriend()
        {
            var lnfrdrequest = FindViewById<LinearLayout>(Resource.Id.lnfriendrequest);
            var lnallergydetail = FindViewById<LinearLayout>(Resource.Id.lndetail);

            var contactlist = FindViewById<LinearLayout>(Resource.Id.contactlist);
            var lnodata = FindViewById<LinearLayout>(Resource.Id.lnodata);

            var pg = FindViewById<LinearLayout>(Resource.Id.pg);
            pg.Visibility = ViewStates.Visible;

            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    string url = Common.GetServiceURL() + "getfriendList?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString();

                    var httpClient = new HttpClient();
                    string content = await httpClient.GetStringAsync(url);
                    mitems = new List<StructureFriendRequest>();
                    // Only the first object of the top-level array and only that object's first
                    // property are read. For example, [{"k":[a,b]},{...}] yields two entries, a
                    // and b; the two breaks below stop the outer loops.
                    foreach (JObject item in JArray.Parse(content))
                    {
                        foreach (var item2 in item)
                        {
                            foreach (var item3 in item2.Value.ToArray())
                            {
                                mitems.Add(new StructureFriendRequest()
                                {
                                    Request_ID = Common.ConvertToInt(item3["requestId"].ToString()),
                                    UserID = Common.ConvertToInt(item3["userId"].ToString()),
                                    Fristname = item3["first_name"].ToString(),
                                    LastName = item3["last_name"].ToString(),
                                    Image = item3["image"].ToString()
                                });
                            }
                            break;
                        }
                        break;
                    }

                    var l9 = FindViewById<GridView>(Resource.Id.l9);
                    var l8 = FindViewById<TextView>(Resource.Id.l8);
                    if (mitems.Count > 0)
                    {
                        l9.Adapter = afl = new adpfriendlist(this, mitems);

                        lnodata.Visibility = ViewStates.Gone;
                        contactlist.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        l9.Adapter = afl = new adpfriendlist(this, mitems);
                        lnodata.Visibility = ViewStates.Visible;
                        contactlist.Visibility = ViewStates.Gone;

                    }
                }
                catch (Exception ex)
                {
                    pg.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                pg.Visibility = ViewStates.Gone;
            }


            pg.Visibility = ViewStates.Gone;
        }
        /// <summary>
        /// Loads pending friend requests into the l7 list, using the same parsing as BindFriend but
        /// a different endpoint. It also writes the count into the header button; for 3 requests,
        /// the text reads "You Have 3 Friend Request ". The request section is shown only when the
        /// count is above zero.
        /// </summary>
        public async void bindFriendlist()
        {
            var lnfrdrequest = FindViewById<LinearLayout>(Resource.Id.lnfriendrequest);
            var lnallergydetail = FindViewById<LinearLayout>(Resource.Id.lndetail);
            var lnodata = FindViewById<LinearLayout>(Resource.Id.lnodata);

            var pg = FindViewById<LinearLayout>(Resource.Id.pg);
            pg.Visibility = ViewStates.Visible;

            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    string url = Common.GetServiceURL() + "getfriendNotification?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString();

                    var httpClient = new HttpClient();
                    string content = await httpClient.GetStringAsync(url);
                    mitems = new List<StructureFriendRequest>();
                    foreach (JObject item in JArray.Parse(content))
                    {
                        foreach (var item2 in item)
                        {
                            foreach (var item3 in item2.Value.ToArray())
                            {
                                mitems.Add(new StructureFriendRequest()
                                {
                                    Request_ID = Common.ConvertToInt(item3["requestId"].ToString()),
                                    UserID = Common.ConvertToInt(item3["userId"].ToString()),
                                    Fristname = item3["first_name"].ToString(),
                                    LastName = item3["last_name"].ToString(),
                                    Image = item3["image"].ToString()
                                });
                            }
                            break;
                        }
                        break;
                    }
                    var l7 = FindViewById<ListView>(Resource.Id.l7);
                    l7.Adapter = af = new adpfriendrequest(this, mitems);
                    // The button from OnCreate is fetched here as a TextView, which works because
                    // Button derives from TextView.
                    var btnfrdlist = FindViewById<TextView>(Resource.Id.btnfrdlist);
                    btnfrdlist.Text = "You Have " + mitems.Count.ToString() + " Friend Request ";

                    var l8 = FindViewById<TextView>(Resource.Id.l8);
                    if (mitems.Count > 0)
                    {
                        lnfrdrequest.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        lnfrdrequest.Visibility = ViewStates.Gone;
                    }
                }
                catch (Exception ex)
                {
                    pg.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                pg.Visibility = ViewStates.Gone;
            }


            pg.Visibility = ViewStates.Gone;
        }
        /// <summary>
        /// Both search icons open the ContactList screen with the same fade transition.
        /// </summary>
        private void Isearchsmall_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(ContactList));
            StartActivity(intent);
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }
        private void Isearchbig_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(ContactList));
            StartActivity(intent);
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }
        /// <summary>
        /// Maps the tapped tab's Tag from "1" to "4" onto Dashboard, AllergyListing, Friends and
        /// Network; any other Tag does nothing. Tag "3" starts a new instance of this same screen.
        /// </summary>
        private void L1_Click(object sender, EventArgs e)
        {
            var btn = (LinearLayout)sender;
            string tg = btn.Tag.ToString();
            if (tg == "1")
            {
                Intent intent = new Intent(this, typeof(Dashboard));
                StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
            if (tg == "2")
            {
                Intent intent = new Intent(this, typeof(AllergyListing));
                StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
            if (tg == "3")
            {
                Intent intent = new Intent(this, typeof(Friends));
                StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
            if (tg == "4")
            {
                Intent intent = new Intent(this, typeof(Network));
                StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
        }
    }
}
