/*
 * Acts as the home screen for a signed-in user. On creation it reads a stored session user id and
 * either wires up the bottom menu, the slide-out side menu, the SOS button and the friend panels,
 * or opens Login and finishes. Two async loaders fetch friend notifications and the friend list
 * from the web service; both replace the shared mitems field and share the pg progress panel. The
 * SOS button starts a one-second System.Timers.Timer whose ticks are moved to the UI thread to
 * count a circular bar down from t, and unless cancelled, sendsos then calls the SOS endpoint with
 * the stored coordinates. In both branches the SMS permission is checked afterwards, and once it
 * is held an SMS compose screen opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using System.Net.Http;
using com.JalvaTor.com;
using Android.Gms.Ads;
using Android.Locations;
using System.Timers;
using AndroidX.DrawerLayout.Widget;

namespace com.JalvaTor.com
{
    /// <summary>
    /// NoHistory is false, so this activity stays on the back stack under the screens its menus
    /// open and Back returns here.
    /// </summary>
    [Activity(Label = "test", NoHistory = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/MyTheme")]
    public class test : Activity
    {
        /// <summary>
        /// Whether the friend-list panel is visible; Btnfrdlist_Click flips it, and the panel
        /// starts out hidden.
        /// </summary>
        bool show = false;
        /// <summary>
        /// Both loaders replace this list. Because they run at the same time, once both finish it
        /// holds the list from whichever parsed its response later.
        /// </summary>
        List<StructureFriendRequest> mitems = new List<StructureFriendRequest>();
        /// <summary>
        /// af backs the friend-request ListView and afl the contacts GridView; each load builds a
        /// new adapter.
        /// </summary>
        adpfriendrequest af;
        adpfriendlist afl;
        DrawerLayout left_drawer;
        /// <summary>
        /// Kept so Left_drawer_ItemClick can read the Tag of the tapped menu entry.
        /// </summary>
        adpmenu apm;
        /// <summary>
        /// Countdown length in timer ticks and the max of both progress bars. With 1000 ms ticks,
        /// 10 means the bar runs 9 down to 0 and the SOS goes out on the eleventh tick.
        /// </summary>
        int t = 10;
        /// <summary>
        /// A new timer is created on each SOS press; FnStartTimer disables the previous one first.
        /// </summary>
        System.Timers.Timer Timer;
        InitCircularProgressClass initCircularProgressBar;

        /// <summary>
        /// Ticks elapsed in the current countdown; reset to 0 on start, on cancel and on
        /// completion.
        /// </summary>
        int secondUpdate;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.test);
            // Tapping the main area closes the side drawer through Lnmain_Click.
            RelativeLayout lnmain = FindViewById<RelativeLayout>(Resource.Id.lnmain); lnmain.Clickable = true; lnmain.Click += Lnmain_Click;

            // Only a positive parsed user id counts as signed in; any other value goes to the
            // Login branch.
            if (Common.ConvertToInt(Common.Getsession("userid")) > 0)
            {
                //bottom menu
                FindViewById<LinearLayout>(Resource.Id.l1).Click += L1_Click;
                // All four bottom tabs share L1_Click, which tells them apart by the view Tag.
                FindViewById<LinearLayout>(Resource.Id.l2).Click += L1_Click;
                FindViewById<LinearLayout>(Resource.Id.l3).Click += L1_Click;
                FindViewById<LinearLayout>(Resource.Id.l4).Click += L1_Click;
                FindViewById<LinearLayout>(Resource.Id.lnsos).Click += Lnsos_Click;

                FindViewById<ImageView>(Resource.Id.isearchbig).Click += Isearchbig_Click;
                FindViewById<ImageView>(Resource.Id.isearchsmall).Click += Isearchsmall_Click;
                FindViewById<Button>(Resource.Id.btnfrdlist).Click += Btnfrdlist_Click;

                //left menu slide
                left_drawer = FindViewById<DrawerLayout>(Resource.Id.left_drawer);
                // These handlers keep the overlay in step with the drawer, including when the user
                // swipes it open or closed.
                left_drawer.DrawerClosed += Left_drawer_DrawerClosed;
                left_drawer.DrawerOpened += Left_drawer_DrawerOpened;
                FindViewById<ImageView>(Resource.Id.imenu).Click += Imenu_Click;
                BindSideBarMenu();

                // Both loaders are async void and are not awaited, so they run at the same time
                // after their first await. Each shows pg, and whichever finishes first hides it.
                bindFriendlist();
                BindFriend();
                LinearLayout hideads = FindViewById<LinearLayout>(Resource.Id.lnadnew);
                // Ads are hidden when either session flag equals 1; otherwise a default AdRequest
                // is loaded into adView.
                if (Common.ConvertToInt(Common.Getsession("isadfree")) == 1 || Common.ConvertToInt(Common.Getsession("ispremium")) == 1)
                {
                    hideads.Visibility = ViewStates.Gone;
                }
                else
                {
                    AdView mAdView;
                    mAdView = FindViewById<AdView>(Resource.Id.adView);
                    var adRequest = (new AdRequest.Builder());
                    mAdView.LoadAd(adRequest.Build());
                }
            }
            else
            {
                // Finishing after starting Login keeps Back from returning to this screen.
                Intent in1 = new Intent(this, typeof(Login));
                this.StartActivity(in1);
                this.OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
                Finish();
            }

            // Runs in both branches. If the permission is already held, the compose screen opens
            // now; otherwise a request is made and OnRequestPermissionsResult opens it after a
            // grant.
            if (isSMSpermission())
            {
                sendSMS();
            }
        }
        private void sendSMS()
        {
            Android.Net.Uri uri = Android.Net.Uri.Parse("smsto:5550100000");
            // ActionSendto with an smsto URI opens the messaging app's compose screen. sms_body
            // prefills the text, and the user still sends it.
            Intent smsIntent = new Intent(Intent.ActionSendto, uri);
            smsIntent.PutExtra("sms_body", "Hi Checkout Jalvator and join me on my network. I use it to keep my family and friends in touch when i need them during emergencies. Get it for free at:- <a href='http://www.google.com'>test</a>" );
            this.StartActivity(smsIntent);
        }
        /// <summary>
        /// Only request code 1, issued by isSMSpermission, is handled. It counts as granted only
        /// when there is exactly one result and it is Granted; a denial does nothing. Other codes
        /// go to the base class.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode == 1)
            {
                if (grantResults.Length == 1 && grantResults[0] == Android.Content.PM.Permission.Granted)
                {
                    //send sms if permission granted
                    sendSMS();
                }
            }
            else
            {
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }
        private bool isSMSpermission()
        {
            
            // Runtime permissions start at API 23 (M). Below that the manifest grant is enough, so
            // the method returns true.
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.M)
            {
                if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.SendSms) == Android.Content.PM.Permission.Granted)
                {
                    return true;
                }
                else
                {
                    // The request is asynchronous, so this returns false now and the answer
                    // arrives in OnRequestPermissionsResult with code 1.
                    AndroidX.Core.App.ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.SendSms }, 1);
                    return false;
                }
            }
            else
            {
                return true;
            }
        }
        private void Lnsos_Click(object sender, EventArgs e)
        {

            // Each press rebuilds the bar and starts a fresh timer before the countdown panel is
            // shown.
            FnInitializeCircleBar();
            // timer that will update progress bar
            FnStartTimer();
            LinearLayout pgsos = FindViewById<LinearLayout>(Resource.Id.pgsos);
            pgsos.Visibility = ViewStates.Visible;

            // Removing the handler before adding it keeps exactly one cancel handler, however many
            // times SOS is pressed.
            FindViewById<Button>(Resource.Id.btncancel).Click -= Btncancel_Click;
            FindViewById<Button>(Resource.Id.btncancel).Click += Btncancel_Click;

        }

        /// <summary>
        /// Cancelling before the eleventh tick hides the panel and stops the timer, so
        /// FnUpdateProgress never reaches sendsos. The bar is looked up again and reset to 0.
        /// </summary>
        private void Btncancel_Click(object sender, EventArgs e)
        {
            LinearLayout pgsos = FindViewById<LinearLayout>(Resource.Id.pgsos);
            pgsos.Visibility = ViewStates.Gone;
            Timer.Enabled = false;
            initCircularProgressBar.ClearAnimation();
            initCircularProgressBar = null;
            initCircularProgressBar = FindViewById(Resource.Id.Initcircularbar) as InitCircularProgressClass;
            secondUpdate = 0;
            initCircularProgressBar.SetProgress(secondUpdate);
        }
        private void FnInitializeCircleBar()
        {


            // The wrapper and its inner circular bar both get max t, so progress values from 0 to
            // t fill the circle in proportion.
            initCircularProgressBar = FindViewById(Resource.Id.Initcircularbar) as InitCircularProgressClass;

            initCircularProgressBar.SetMax(t);
            initCircularProgressBar.ClearAnimation();
            initCircularProgressBar.SetTextSize(60);
            initCircularProgressBar.SetTextColor(Color.ParseColor("#000000"));
            initCircularProgressBar.SetTextTypeFaceBold();
            initCircularProgressBar.SetProgress(0);
            initCircularProgressBar.GetCircularProgressBar().SetCircleWidth(40);
            initCircularProgressBar.GetCircularProgressBar().SetMax(t);
            initCircularProgressBar.GetCircularProgressBar().SetPrimaryColor(Color.ParseColor("#2caab3"));
            initCircularProgressBar.GetCircularProgressBar().SetBackgroundColor(Color.ParseColor("#da2724"));
        }

        // Function that will start the time that will update the circle bar
        private void FnStartTimer()
        {
            // Stops the previous timer so a second press does not leave two timers counting, and
            // restarts the tick count.
            if (Timer != null) Timer.Enabled = false;
            secondUpdate = 0;
            Timer = new System.Timers.Timer();
            // Elapsed fires on a thread-pool thread, which is why OnTimedEvent passes the work to
            // the UI thread.
            Timer.Interval = 1000;
            Timer.Elapsed += OnTimedEvent;
            Timer.Enabled = true;

        }

        // on elapsed of every second the function will change and update in ui
        private void OnTimedEvent(Object sender, ElapsedEventArgs e)
        {

            // View updates must run on the UI thread.
            RunOnUiThread(FnUpdateProgress);
        }

        public void FnUpdateProgress()
        {
            // Trace with t = 10: tick 1 sets progress 9 and tick 10 sets 0. On tick 11,
            // secondUpdate is 11 > t, so the panel hides, the timer stops and sendsos runs.
            secondUpdate++;

            // while seconds are 10 or less the circle bar is updated
            if (secondUpdate <= t)
            {
                // used to change in the circle bar ui
                initCircularProgressBar.SetProgress(t - secondUpdate);

            }
            else
            {
                //after 10 seconds the Timer stops, the progress panel is hidden and the sos is sent
                LinearLayout pgsos = FindViewById<LinearLayout>(Resource.Id.pgsos);
                pgsos.Visibility = ViewStates.Gone;
                Timer.Enabled = false;
                initCircularProgressBar.ClearAnimation();
                initCircularProgressBar = null;
                initCircularProgressBar = FindViewById(Resource.Id.Initcircularbar) as InitCircularProgressClass;
                // Resetting here means the next SOS press starts counting from zero.
                secondUpdate = 0;
                initCircularProgressBar.SetProgress(secondUpdate);
                // sendsos is async void and returns at its first await, so this UI-thread callback
                // is not held up by the request.
                sendsos();
            }

        }
        public async void sendsos()
        {
            try
            {
                // The coordinates are read as stored session strings and appended to the query
                // unchanged.
                string lat = Common.Getsession("Latitude"); string lng = Common.Getsession("Longitude");

                string Url = Common.GetServiceURL() + "sendSosEmail?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString() + "&lat=" + lat + "&lng=" + lng;

                HttpClient httpClient = new HttpClient();
                string responsejson = await httpClient.GetStringAsync(Url);
                // Expected shape: an array whose first element holds a sendSosEmail array, e.g.
                // [{"sendSosEmail":[{"status":"1"}]}], which succeeds with no dialog. Any other
                // status, or an empty array, shows the error dialog.
                var sosresult = (Newtonsoft.Json.Linq.JArray)Newtonsoft.Json.Linq.JArray.Parse(responsejson).First["sendSosEmail"];
                if (sosresult.Count > 0)
                {
                    string status = sosresult[0]["status"].ToString();
                    if (status != "1")
                    {
                        Common.AlertDialog("Error", "We were unable to send the SOS.", "ok", this);
                    }
                }
                else
                {
                    Common.AlertDialog("Error", "We were unable to send the SOS.", "ok", this);
                }
            }
            catch (Exception)
            {
                // Any failure in the request, the parse or the casts lands here and shows the
                // no-internet dialog.
                Common.AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok", this);
            }
        }
        private void Left_drawer_DrawerOpened(object sender, DrawerLayout.DrawerOpenedEventArgs e)
        {
            RelativeLayout overlay = FindViewById<RelativeLayout>(Resource.Id.overlay);
            overlay.Visibility = ViewStates.Visible;
        }

        private void Left_drawer_DrawerClosed(object sender, DrawerLayout.DrawerClosedEventArgs e)
        {
            RelativeLayout overlay = FindViewById<RelativeLayout>(Resource.Id.overlay);
            overlay.Visibility = ViewStates.Gone;
        }

        private void Imenu_Click(object sender, EventArgs e)
        {
            RelativeLayout overlay = FindViewById<RelativeLayout>(Resource.Id.overlay);
            ListView left_drawer_list = FindViewById<ListView>(Resource.Id.left_drawer_list);

            // The overlay is shown at once rather than waiting for DrawerOpened.
            overlay.Visibility = ViewStates.Visible;
            left_drawer.OpenDrawer(left_drawer_list);
        }

        void BindSideBarMenu()
        {
            ListView left_drawerlist = FindViewById<ListView>(Resource.Id.left_drawer_list);
            List<Structuremenu> mitmes = new List<Structuremenu>();
            // Menu entries come from Common.BindMenu; the adapter is kept in apm for item lookups.
            left_drawerlist.Adapter = apm = new adpmenu(this, Common.BindMenu());
            left_drawerlist.ItemClick += Left_drawer_ItemClick;
        }
        public static void TT()
        {
        }
        private void Left_drawer_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The tapped entry's Tag is converted to int. After the drawer closes, it is passed to
            // Common.CallMenuclick with this activity and the constant 3.
            int v = Common.ConvertToInt(apm[e.Position].Tag);
            RelativeLayout overlay = FindViewById<RelativeLayout>(Resource.Id.overlay);
            ListView left_drawer_list = FindViewById<ListView>(Resource.Id.left_drawer_list);
            overlay.Visibility = ViewStates.Gone;
            left_drawer.CloseDrawer(left_drawer_list);


            Common.CallMenuclick(v, this, 3);
        }

        private void Lnmain_Click(object sender, EventArgs e)
        {
            RelativeLayout overlay = FindViewById<RelativeLayout>(Resource.Id.overlay);
            ListView left_drawer_list = FindViewById<ListView>(Resource.Id.left_drawer_list);
            overlay.Visibility = ViewStates.Gone;

            left_drawer.CloseDrawer(left_drawer_list);
        }

        private void Btnfrdlist_Click(object sender, EventArgs e)
        {
            LinearLayout lnfrdlist = FindViewById<LinearLayout>(Resource.Id.lnfrdlist);
            // The first tap shows the list, since show starts false, and the next tap hides it.
            if (!this.show)
            {
                lnfrdlist.Visibility = ViewStates.Visible;
                this.show = true;
            }
            else
            {
                lnfrdlist.Visibility = ViewStates.Gone;
                this.show = false;
            }
        }

        /// <summary>
        /// Loads the contacts grid from getfriendList into mitems and afl.
        /// </summary>
        public async void BindFriend()
        {
            LinearLayout lnfrdrequest = FindViewById<LinearLayout>(Resource.Id.lnfrdrequest);
            LinearLayout lnfrdlist = FindViewById<LinearLayout>(Resource.Id.lnfrdlist);
            LinearLayout contactlist = FindViewById<LinearLayout>(Resource.Id.contactlist);
            LinearLayout lnodata = FindViewById<LinearLayout>(Resource.Id.lnodata);
            LinearLayout pg = FindViewById<LinearLayout>(Resource.Id.pg);

            // Shown before the network check; the method's last statement hides it again on every
            // path.
            pg.Visibility = ViewStates.Visible;

            // check network
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    var Url = Common.GetServiceURL() + "getfriendList?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString();
                    HttpClient httpClient = new HttpClient();
                    string responsejson = await httpClient.GetStringAsync(Url);
                    mitems = new List<StructureFriendRequest>();
                    // The two break statements limit parsing to the first element of the top-level
                    // array and that object's first property. For example,
                    // [{"list":[{...},{...}]}] yields two items, and any later elements or
                    // properties are ignored. Each post needs requestId, userId, first_name,
                    // last_name and image, or the ToString call throws into the catch.
                    foreach (var data in Newtonsoft.Json.Linq.JArray.Parse(responsejson))
                    {
                        foreach (var topItem in (Newtonsoft.Json.Linq.JObject)data)
                        {
                            var TopObj = topItem.Value;
                            foreach (var post in TopObj.ToArray())
                            {
                                mitems.Add(new StructureFriendRequest
                                {
                                    Request_ID = Common.ConvertToInt(post["requestId"].ToString()),
                                    UserID = Common.ConvertToInt(post["userId"].ToString()),
                                    Fristname = post["first_name"].ToString(),
                                    LastName = post["last_name"].ToString(),
                                    Image = post["image"].ToString()

                                });
                            }
                            break;
                        }
                        break;

                    }
                    GridView lv = FindViewById<GridView>(Resource.Id.contacts);
                    TextView lblcontactsnames = FindViewById<TextView>(Resource.Id.lblcontactsnames);
                    // The adapter is set in both branches, so an empty result replaces any earlier
                    // grid, and lnodata shows in place of contactlist.
                    if (mitems.Count > 0)
                    {
                        lv.Adapter = afl = new adpfriendlist(this, mitems);
                        lnodata.Visibility = ViewStates.Gone;
                        contactlist.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        lv.Adapter = afl = new adpfriendlist(this, mitems);
                        lnodata.Visibility = ViewStates.Visible;
                        contactlist.Visibility = ViewStates.Gone;
                    }
                }
                catch (Exception ex)
                {
                    // On failure only the progress panel is hidden; the grid and the empty-state
                    // views keep their previous state.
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
        /// Loads pending friend requests from getfriendNotification, using the same parsing as
        /// BindFriend, into mitems and af.
        /// </summary>
        public async void bindFriendlist()
        {
            LinearLayout lnfrdrequest = FindViewById<LinearLayout>(Resource.Id.lnfrdrequest);
            LinearLayout lnfrdlist = FindViewById<LinearLayout>(Resource.Id.lnfrdlist);
            LinearLayout lnodata = FindViewById<LinearLayout>(Resource.Id.lnodata);
            LinearLayout pg = FindViewById<LinearLayout>(Resource.Id.pg);

            pg.Visibility = ViewStates.Visible;

            // check network
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    var Url = Common.GetServiceURL() + "getfriendNotification?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString();
                    HttpClient httpClient = new HttpClient();
                    string responsejson = await httpClient.GetStringAsync(Url);
                    mitems = new List<StructureFriendRequest>();
                    foreach (var data in Newtonsoft.Json.Linq.JArray.Parse(responsejson))
                    {
                        foreach (var topItem in (Newtonsoft.Json.Linq.JObject)data)
                        {
                            var TopObj = topItem.Value;
                            foreach (var post in TopObj.ToArray())
                            {
                                mitems.Add(new StructureFriendRequest
                                {
                                    Request_ID = Common.ConvertToInt(post["requestId"].ToString()),
                                    UserID = Common.ConvertToInt(post["userId"].ToString()),
                                    Fristname = post["first_name"].ToString(),
                                    LastName = post["last_name"].ToString(),
                                    Image = post["image"].ToString()

                                });
                            }
                            break;
                        }
                        break;

                    }
                    ListView lv = FindViewById<ListView>(Resource.Id.friendrequestlist);
                    Button btnfrequest = FindViewById<Button>(Resource.Id.btnfrdlist);

                    lv.Adapter = af = new adpfriendrequest(this, mitems);   
                    // With 3 requests the button reads "you have 3Friend request ".
                    btnfrequest.Text = "you have " + mitems.Count.ToString() + "Friend request ";

                    TextView lblcontactsnames = FindViewById<TextView>(Resource.Id.lblcontactsnames);
                    // The request section shows only when at least one request was parsed.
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

        private void Isearchsmall_Click(object sender, EventArgs e)
        {
            // Both search icons open ContactList with the same fade; this activity stays
            // underneath.
            Intent in1 = new Intent(this, typeof(ContactList));
            this.StartActivity(in1);
            this.OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }

        private void Isearchbig_Click(object sender, EventArgs e)
        {
            Intent in1 = new Intent(this, typeof(ContactList));
            this.StartActivity(in1);
            this.OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }

        private void L1_Click(object sender, EventArgs e)
        {
            // Tags "1" to "4" pick Dashboard, AllergyListing, Friends and Network; any other tag
            // opens nothing. This activity is not finished, so Back returns to it.
            string tagp = ((LinearLayout)sender).Tag.ToString();


            if (tagp == "1")
            {
                Intent in1 = new Intent(this, typeof(Dashboard));
                this.StartActivity(in1);
                this.OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);

            }
            if (tagp == "2")
            {
                Intent in1 = new Intent(this, typeof(AllergyListing));
                this.StartActivity(in1);
                this.OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);


            }
            if (tagp == "3")
            {
                Intent in1 = new Intent(this, typeof(Friends));
                this.StartActivity(in1);
                this.OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
            if (tagp == "4")
            {
                Intent in1 = new Intent(this, typeof(Network));
                this.StartActivity(in1);
                this.OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
        }
    }
}
