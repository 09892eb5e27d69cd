/*
 * Shows a signed-in user's dashboard. It finds the device location and turns it into an address
 * and a place name, then fills in weather, air-quality and friend/allergy counters from HTTP JSON
 * calls. It also offers an SOS countdown, a side menu, a temperature-unit toggle and ads. OnCreate
 * starts the location and dashboard lookups, then wires every view when the session holds a
 * positive userid, or sends the user to Login otherwise. Coordinates pass between steps through
 * the Common session store: getlocationdetails writes Latitude and Longitude, and gettempdata,
 * getAQI and sendsos read them back. Weather strings are cached in fields so the unit toggle can
 * redraw without a new request, and the SOS start, tick and cancel methods share one timer, one
 * tick counter and one progress view.
 */
using Android.App;
using System;
using Android.OS;
using Android.Content.PM;
using Android.Widget;
using static Android.Views.View;
using AndroidX.DrawerLayout.Widget;
using Android.Content;
using System.Collections.Generic;
using AndroidX.ViewPager.Widget;
using Android.Content.Res;
using Android.Views;
using Android.Views.Animations;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Provider;
using Android.Media;
using Java.IO;
using Base64 = Android.Util.Base64;
using Android.Net;
using Android.Text;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Locations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Linq;
using Android.Database;
using Uri = Android.Net.Uri;
using Android.Runtime;
using Android.Icu.Util;
using Android.Gms.Ads;
using static Android.Provider.ContactsContract.CommonDataKinds;
using static Xamarin.Essentials.Permissions;
using System.Timers;
using AndroidX.Core.App;
using System.Reflection.Emit;
using AndroidX.Fragment.App;
using Plugin.Geolocator;
using Debug = System.Diagnostics.Debug;
using Plugin.Geolocator.Abstractions;
using Xamarin.Essentials;
using Math = System.Math;

namespace com.JalvaTor.com
{
	/// <summary>
	/// Portrait-only activity; OnCreate also removes its title bar before the layout is set.
	/// </summary>
	[Activity(Label = "Dashboard",ScreenOrientation =ScreenOrientation.Portrait)]
	public class Dashboard : Activity
    {
        /// <summary>
        /// Assigned only in the logged-in branch of OnCreate, so it stays null when the user is
        /// routed to Login.
        /// </summary>
        DrawerLayout left_drawer;
        /// <summary>
        /// Kept in a field so Left_drawer_ItemClick can read the Tag of the tapped menu entry.
        /// </summary>
        adpmenu apm;
        /// <summary>
        /// Logout confirmation dialog, kept in a field so Close can hide it from the Cancel button
        /// callback.
        /// </summary>
        Android.App.Dialog dialog;
        public int smallscall = 20;

        View viewsAds;
        AlertDialog builderads;
        /// <summary>
        /// Whole-number temperature strings as received from the forecast. The C fields stay empty
        /// until the first Celsius toggle fills them, and later toggles reuse them.
        /// </summary>
        string strtemp = "", strtempmin = "", strtempmax = "", strtempC = "", strtempminC = "", strtempmaxC = "";
        /// <summary>
        /// strwind holds the raw windSpeed value shown with an mph label; strwindC holds its km/h
        /// conversion once computed.
        /// </summary>
        string strprecipitation = "", strhumidity = "", strwind = "", strwindC = "";
        /// <summary>
        /// straddress takes the address view's text after reverse geocoding and is then
        /// forward-geocoded to find strcityname.
        /// </summary>
        string strcityname = "", straddress = "";

        /// <summary>
        /// One-second SOS countdown timer. FnStartTimer replaces it with a new instance on every
        /// start.
        /// </summary>
        System.Timers.Timer Timer;

        /// <summary>
        /// Countdown length in ticks. It is the bar's maximum and starting progress, and the limit
        /// after which the SOS is sent.
        /// </summary>
        int t = 10;

        /// <summary>
        /// Found again in FnInitializeCircleBar; it must be set before the first timer tick,
        /// because FnUpdateProgress uses it directly.
        /// </summary>
        InitCircularProgressClass initCircularProgressBar;

        protected Android.Gms.Ads.InterstitialAd mInterstitialAd1;
        AlertDialog builderPopAQIINfo;
        View PopAQIINfo;

        /// <summary>
        /// Ticks since the countdown started. Start, cancel and completion each reset it to 0.
        /// </summary>
        int secondUpdate;
        public Dashboard() {
		
		}
		
		
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

            // Set our view from the "main" layout resource
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.dash);
            // Xamarin.Essentials needs Platform.Init with this activity before the Geolocation and
            // Geocoding calls made in getlocationdetails.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            View lnmain = FindViewById<RelativeLayout>(Resource.Id.lnmain);
            lnmain.Clickable = true;
            // Attached before the login check, so this handler exists even when left_drawer never
            // gets assigned.
            lnmain.Click += Lnmain_Click;
            
            // Both methods are async void, so each runs until its first await and then returns.
            // OnCreate keeps wiring views while the requests are in flight, and both calls run
            // even when the user is not logged in.
            getlocationdetails();

            getdashdetails();

            // Only a userid that converts to a number above 0 counts as logged in.
            if (Common.ConvertToInt(Common.Getsession("userid")) > 0)
            {
                BindIntAds();

                LinearLayout  L1 = FindViewById<LinearLayout>(Resource.Id.l1);
                // All four tab layouts share L1_Click, which picks the target screen from the
                // sender's Tag.
                L1.Click += L1_Click;

                LinearLayout L2 = FindViewById<LinearLayout>(Resource.Id.l2);
                L2.Click += L1_Click;

                LinearLayout L3 = FindViewById<LinearLayout>(Resource.Id.l3);
                L3.Click += L1_Click;

                LinearLayout L4 = FindViewById<LinearLayout>(Resource.Id.l4);
                L4.Click += L1_Click;

                TextView txtpoweredBy = FindViewById<TextView>(Resource.Id.txtpoweredBy);
                // Opens the credit page in whatever app handles ActionView for the URI.
                txtpoweredBy.Click += delegate {
                    var uri = Uri.Parse("https://darksky.net/poweredby/");
                    var intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                };

                left_drawer = FindViewById<DrawerLayout>(Resource.Id.left_drawer);
                left_drawer.DrawerClosed += Left_drawer_DrawerClosed;
                left_drawer.DrawerOpened += Left_drawer_DrawerOpened;

                ImageView imgmenu = FindViewById<ImageView>(Resource.Id.imenu);
                imgmenu.Click += Imenu_Click;

                ImageView imgC = FindViewById<ImageView>(Resource.Id.imgc);
                // Both unit icons share Imgf_Click, which tells them apart by the tapped view's
                // Tag.
                imgC.Click += Imgf_Click;

                ImageView imgref = FindViewById<ImageView>(Resource.Id.imgref);
                imgref.Click += Imgref_Click;

            
                ImageView imgF = FindViewById<ImageView>(Resource.Id.imgf);
                imgF.Click += Imgf_Click;

                ImageView imgagiinfo = FindViewById<ImageView>(Resource.Id.imgqiinfo);
                imgagiinfo.Click += Imgagiinfo_Click;
                //----------------pop aqi info


                LinearLayout txtlog = FindViewById<LinearLayout>(Resource.Id.Llogout);
                txtlog.Click += Txtlog_Click;

                LinearLayout sos = FindViewById<LinearLayout>(Resource.Id.lnsos);
                sos.Click += Lnsos_Click;

                Android.Util.DisplayMetrics metrics = Resources.DisplayMetrics;
                float w = ConvertPixelsToDp(metrics.WidthPixels);

                mInterstitialAd1 = new Android.Gms.Ads.InterstitialAd(this);
                mInterstitialAd1.AdUnitId = GetString(Resource.String.interstitial_ad_unit_id);
                // When the interstitial closes, this listener opens the Friends screen.
                mInterstitialAd1.AdListener = new AdListener(this);
                var adRequest = new AdRequest.Builder().Build();
                mInterstitialAd1.LoadAd(adRequest);
                BindSideBarMenu();

                Common.Setsession("Tutorial", "1");
                LinearLayout adView = FindViewById<LinearLayout>(Resource.Id.adview);

                // The banner container is hidden when either session flag is 1; otherwise the
                // banner view loads with its own fresh request.
                if (Common.ConvertToInt(Common.Getsession("isadfree")) == 1 || Common.ConvertToInt(Common.Getsession("ispremium")) == 1)
                {
                    adView.Visibility = ViewStates.Gone;
                }
                else {
                    var mAdView = FindViewById<AdView>(Resource.Id.adView);
                    var adRequest12 = new AdRequest.Builder().Build();
                    mAdView.LoadAd(adRequest12);
                }
            }
            else
            {
                // A user who is not logged in gets the Login screen; this activity is not finished
                // here.
                Intent intent = new Intent(this, typeof(Login));
                StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
		}





        /// <summary>
        /// Request code 1 is the one islocationpermission uses. Location is retried only when
        /// exactly one result comes back and it is granted, so a denial leaves the location,
        /// weather and AQI fields unfilled. Other codes go to the base class.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode == 1)
            {
                if (grantResults.Length == 1 && grantResults[0] == Android.Content.PM.Permission.Granted)//permission granted
                {
                    getlocationdetails();
                }
            }
            else
            {
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }

        /// <summary>
        /// Finds the device location, builds an address and a place name from it, stores the
        /// coordinates in the session, then starts the weather and AQI loads. It does nothing when
        /// the permission check fails; after a grant, OnRequestPermissionsResult calls it again.
        /// </summary>
        public async void  getlocationdetails() {
            if (islocationpermission()) {
                try
                {
                    var txtcityname = FindViewById<TextView>(Resource.Id.txtcityname);
                    try
                    {
                        // Medium accuracy with a 10-second timeout. A null result skips the
                        // address and session updates, so later steps use whatever coordinates the
                        // session already held.
                        var location = await Xamarin.Essentials.Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10)));
                        if (location != null)
                        {
                            Debug.WriteLine($"GPS: Latitude-{location.Latitude} Longitude-{location.Longitude}");
                            // Reverse geocoding asks for at most one address.
                            IList<Android.Locations.Address> addresses = await new Geocoder(this).GetFromLocationAsync(location.Latitude, location.Longitude, 1);
                            TextView addressText = FindViewById<TextView>(Resource.Id.addressText);
                            if (addresses.Any())
                            {
                                // Append adds to the view's existing text: each Address's string
                                // form followed by two newlines.
                                addresses.ToList().ForEach(addr => addressText.Append(addr + System.Environment.NewLine + System.Environment.NewLine));
                            }
                            else
                            {
                                // straddress then takes this message as well; since it is not
                                // empty, forward geocoding below is still attempted with it.
                                addressText.Text = "Could not find any addresses.";
                            }
                            straddress = addressText.Text;
                            // Coordinates are stored as strings because the consumers concatenate
                            // them straight into request URLs.
                            Common.Setsession("Latitude", location.Latitude.ToString());
                            Common.Setsession("Longitude", location.Longitude.ToString());
                        }
                    }
                    catch (FeatureNotSupportedException fnsEx)
                    {
                        // Handle not supported on device exception
                    }
                    catch (FeatureNotEnabledException fneEx)
                    {
                        // Handle not enabled on device exception
                    }
                    catch (PermissionException pEx)
                    {
                        // Handle permission exception
                    }
                    catch (Exception ex)
                    {
                        ex.Message.ToString();
                        // Unable to get location
                    }

                    // Runs even when the location block above threw, because that block catches
                    // its own exceptions.
                    try
                    {
                        if (!string.IsNullOrEmpty(straddress))
                        {
                            // Forward-geocodes the address text back to coordinates, then
                            // reverse-geocodes those to a placemark whose FeatureName becomes the
                            // city name. If any step returns nothing, strcityname keeps its
                            // previous value.
                            var locations = await Xamarin.Essentials.Geocoding.GetLocationsAsync(straddress);
                            var location = locations?.FirstOrDefault();
                            if (location != null)
                            {

                                var placemarks = await Xamarin.Essentials.Geocoding.GetPlacemarksAsync(location.Latitude, location.Longitude);
                                var placemark = placemarks?.FirstOrDefault();
                                if (placemark != null)
                                {
                                    strcityname = placemark.FeatureName;
                                }
                            }
                        }



                        txtcityname.Text = strcityname.ToString();

                        // Both loads are async void and start without being awaited, so they run
                        // concurrently and both show and hide the same pgbar.
                        gettempdata();
                        getAQI();
                    }
                    catch (System.Exception ex)
                    {

                    }

                }
                catch (Xamarin.Essentials.FeatureNotSupportedException ex1)
                {
                }
                catch (Xamarin.Essentials.PermissionException ex4)
                {
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Returns true below API 23, where runtime location permission does not apply. On 23 and
        /// later it returns true only when coarse location is already granted; otherwise it
        /// requests that permission with code 1 and returns false, so the caller does nothing and
        /// OnRequestPermissionsResult retries.
        /// </summary>
        private bool islocationpermission()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M)//check permission then just use it

            {


                if (CheckSelfPermission(Android.Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Granted)
                {
                    return true;
                }
                else
                {
                    AndroidX.Core.App.ActivityCompat.RequestPermissions(this, new String[] { Android.Manifest.Permission.AccessCoarseLocation }, 1);
                    return false;
                }
            }
            else
            {
                return true;
            }
        

    }





        /// <summary>
        /// The SOS tap first asks the server whether the user has emergency contacts. The response
        /// is a JSON array whose first element holds a "checksoscontact" array.
        /// </summary>
        private async void Lnsos_Click(object sender, EventArgs e)
        {
            try
            {
                var strurl = Common.GetServiceURL() + "checksoscontact?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString();

                HttpClient client = new HttpClient();


                var json = await client.GetStringAsync(strurl);
                // Any network, parse or cast failure lands in the catch below and shows the
                // no-internet dialog.
                var result = (JArray)JArray.Parse(json).First["checksoscontact"];
                if (result.Count > 0)
                {
                    // Status "1" starts the countdown overlay, and any other status shows a
                    // warning. An empty array shows nothing at all.
                    if(result[0]["status"].ToString()=="1")
                    {
                        FnInitializeCircleBar();
                        FnStartTimer();
                        LinearLayout lnsos = FindViewById<LinearLayout>(Resource.Id.lnsosview);
                        lnsos.Visibility = ViewStates.Visible;


                        var btncancel = FindViewById<Button>(Resource.Id.button1);
                        // Removing before adding keeps exactly one subscription, however many
                        // times SOS is tapped.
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
        /// Hides the overlay and disables the timer so no further tick can reach sendsos. It then
        /// resets the counter and the bar's progress to 0.
        /// </summary>
        private void Btncancel_Click(object sender, EventArgs e)
        {
            LinearLayout lnsos = FindViewById<LinearLayout>(Resource.Id.lnsosview);
            lnsos.Visibility = ViewStates.Gone;
            Timer.Enabled = false;

            initCircularProgressBar.ClearAnimation();
            initCircularProgressBar = null;
            initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.circular);
            secondUpdate = 0;
            initCircularProgressBar.SetProgress(secondUpdate);
        }


        /// <summary>
        /// Refresh starts a new Dashboard, whose OnCreate reruns every lookup; the current instance
        /// stays in the back stack.
        /// </summary>
        private void Imgref_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(Dashboard));
            this.StartActivity(intent);
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);

        }



        /// <summary>
        /// Each tap inflates the aqiinformation layout into a new dialog that closes on an outside
        /// touch.
        /// </summary>
        private void Imgagiinfo_Click(object sender, EventArgs e)
        {
            // create the PopupWindow
            PopAQIINfo = this.LayoutInflater.Inflate(Resource.Layout.aqiinformation, null, false);
            builderPopAQIINfo = new AlertDialog.Builder(this).Create();
            builderPopAQIINfo.SetView(PopAQIINfo);
            builderPopAQIINfo.SetCanceledOnTouchOutside(true);

            PopupWindow popupWindow = new PopupWindow(PopAQIINfo, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            popupWindow.OutsideTouchable = true;
            builderPopAQIINfo.Show();
        }


        /// <summary>
        /// Loads the air-quality index and pollutant values for the stored coordinates, then
        /// colours the index number and name by the server's range code.
        /// </summary>
        public async void getAQI() {
            var txtaqinumber = FindViewById<TextView>(Resource.Id.txtaqiunmber);
            var txtaqitype = FindViewById<TextView>(Resource.Id.txtaqiname);

            var txtpm25 = FindViewById<TextView>(Resource.Id.pmvalue);
            var txto3 = FindViewById<TextView>(Resource.Id.o3value);
            var txtno2 = FindViewById<TextView>(Resource.Id.no2value);
            var txtso2 = FindViewById<TextView>(Resource.Id.so2value);
            var txtco = FindViewById<TextView>(Resource.Id.cavalue);
            LinearLayout pg = FindViewById<LinearLayout>(Resource.Id.pgbar);

            if (Common.IsNetworkAvailable(this))
            {
                pg.Visibility = ViewStates.Visible;
                try
                {

                    // Coordinates come from the session as written by getlocationdetails.
                    var strurl = Common.GetServiceURL() + "getaqidata?latitude=" + Common.Getsession("Latitude") + "&longitude=" + Common.Getsession("Longitude");

                    HttpClient client = new HttpClient();


                    var json = await client.GetStringAsync(strurl);
                    // Same response shape as the other service calls: the first array element
                    // holds the named result array.
                    var result = (JArray)JArray.Parse(json).First["getaqidata"];
                    if (result.Count > 0)
                    {
                        txtaqinumber.Text = result[0]["aqi"].ToString();
                        txtaqitype.Text = result[0]["desc"].ToString();

                        txtpm25.Text = result[0]["pm25"].ToString();
                        txto3.Text = result[0]["o3"].ToString();
                        txtno2.Text = result[0]["no2"].ToString();
                        txtso2.Text = result[0]["so2"].ToString();
                        txtco.Text = result[0]["co"].ToString();

                        // Each range code from "1" to "6" selects one fixed colour for both the
                        // number and the name; any other value leaves the text colour unchanged.
                        if (result[0]["range"].ToString() == "1")
                        {
                            txtaqinumber.SetTextColor(Android.Graphics.Color.ParseColor("#009966"));
                            txtaqitype.SetTextColor(Android.Graphics.Color.ParseColor("#009966"));
                        }
                        else if (result[0]["range"].ToString() == "2")
                        {
                            txtaqinumber.SetTextColor(Android.Graphics.Color.ParseColor("#FFBA00"));
                            txtaqitype.SetTextColor(Android.Graphics.Color.ParseColor("#FFBA00"));
                        }
                        else if (result[0]["range"].ToString() == "3")
                        {
                            txtaqinumber.SetTextColor(Android.Graphics.Color.ParseColor("#FF9933"));
                            txtaqitype.SetTextColor(Android.Graphics.Color.ParseColor("#FF9933"));
                        }
                        else if (result[0]["range"].ToString() == "4")
                        {
                            txtaqinumber.SetTextColor(Android.Graphics.Color.ParseColor("#CC0033"));
                            txtaqitype.SetTextColor(Android.Graphics.Color.ParseColor("#CC0033"));
                        }
                        else if (result[0]["range"].ToString() == "5")
                        {
                            txtaqinumber.SetTextColor(Android.Graphics.Color.ParseColor("#660099"));
                            txtaqitype.SetTextColor(Android.Graphics.Color.ParseColor("#660099"));
                        }
                        else if (result[0]["range"].ToString() == "6")
                        {
                            txtaqinumber.SetTextColor(Android.Graphics.Color.ParseColor("#7E0023"));
                            txtaqitype.SetTextColor(Android.Graphics.Color.ParseColor("#7E0023"));
                        }

                        // The progress bar is hidden on success, on an empty result and on an
                        // exception alike.
                        pg.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        pg.Visibility = ViewStates.Gone;
                    }
                }
                catch (Exception ex)
                {
                    pg.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                // With no network only the alert is shown; pg is left as it was.
                AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");
            }
        }



        /// <summary>
        /// Reads one position through the Geolocator plugin with DesiredAccuracy 50 and formats its
        /// coordinates as strings.
        /// </summary>
        public async void getgeo() {


            var locator = CrossGeolocator.Current;
            locator.DesiredAccuracy = 50;

            var position = await locator.GetPositionAsync(null, null, false);
            var strlon = position.Longitude.ToString();
            var strlat = position.Latitude.ToString();
        }

        /// <summary>
        /// Switches the temperature and wind readouts between the two units and swaps the two
        /// icons' images to match.
        /// </summary>
        private void Imgf_Click(object sender, EventArgs e)
        {


            ImageView imgc = FindViewById<ImageView>(Resource.Id.imgc);
            ImageView imgf = FindViewById<ImageView>(Resource.Id.imgf);

            TextView maxcurtemp = FindViewById<TextView>(Resource.Id.maxcurtemp);
            TextView mincurtemp = FindViewById<TextView>(Resource.Id.mincurtemp);
            TextView curr_temp = FindViewById<TextView>(Resource.Id.curr_temp);

            TextView txtwind = FindViewById<TextView>(Resource.Id.txtwind);

            // The Tag comes from the layout. "1" selects the values as received with an mph wind
            // label; any other tag selects the Celsius and km/h values.
            var TAG = ((ImageView)sender).Tag.ToString();
            // Nothing changes until gettempdata has filled strtemp.
            if (strtemp.Length > 0)
            {
                if (TAG == "1")
                {
                    imgc.SetImageResource(Resource.Drawable.tempc);
                    imgf.SetImageResource(Resource.Drawable.tempf1);
                    curr_temp.Text = strtemp + "°";
                    mincurtemp.Text = strtempmin + "°";
                    maxcurtemp.Text = strtempmax + "°";
                    txtwind.Text = " : " + strwind + " mph";
                }
                else
                {
                    imgc.SetImageResource(Resource.Drawable.tempc1);
                    imgf.SetImageResource(Resource.Drawable.tempf);
                    // Cached Celsius values are reused; otherwise they are computed once below and
                    // stored.
                    if (strtempC.Length > 0)
                    {
                        curr_temp.Text  = strtempC + "°";
                        mincurtemp.Text = strtempminC + "°";
                        maxcurtemp.Text = strtempmaxC + "°";
                        txtwind.Text = " : " + strwindC + " km/h";
                    }
                    else
                    {
                        // Integer conversion from Fahrenheit: (72 - 32) * 5 / 9 = 200 / 9 = 22.
                        // Below 32, the division truncates toward zero: (20 - 32) * 5 / 9 = -60 /
                        // 9 = -6.
                        curr_temp.Text = (((Common.ConvertToInt(strtemp.ToString()) - 32) * 5) / 9).ToString() + "°";
                        strtempC = (((Common.ConvertToInt(strtemp.ToString()) - 32) * 5) / 9).ToString();
                        maxcurtemp.Text = (((Common.ConvertToInt(strtempmax.ToString()) - 32) * 5) / 9).ToString() + "°"; ;
                        strtempmaxC = (((Common.ConvertToInt(strtempmax.ToString()) - 32) * 5) / 9).ToString();
                        mincurtemp.Text = (((Common.ConvertToInt(strtempmin.ToString()) - 32) * 5) / 9).ToString() + "°"; ;
                        strtempminC = (((Common.ConvertToInt(strtempmin.ToString()) - 32) * 5) / 9).ToString();
                        // mph times 1.60934, rounded to two decimals: 10 mph gives 16.09 km/h.
                        txtwind.Text = " : " + Math.Round(Common.ConvertToDouble(strwind.ToString()) * 1.60934, 2).ToString() + " km/h";
                        strwindC = Math.Round(Common.ConvertToDouble(strwind.ToString()) * 1.60934, 2).ToString();
                    }
                }
            }

        }




        /// <summary>
        /// Requests the forecast for the session coordinates and fills the current-conditions
        /// views, today's minimum and maximum, and the weather icon. It also caches the raw values
        /// in fields for Imgf_Click.
        /// </summary>
        public async void gettempdata()
        {
            LinearLayout pg = FindViewById<LinearLayout>(Resource.Id.pgbar);
            TextView txtday = FindViewById<TextView>(Resource.Id.txtday);
            TextView txttemp1 = FindViewById<TextView>(Resource.Id.curr_temp);
            TextView txtcityname = FindViewById<TextView>(Resource.Id.txtcityname);
            ImageView imgicon = FindViewById<ImageView>(Resource.Id.imageView1);
            TextView txtclear = FindViewById<TextView>(Resource.Id.txtclear);

            TextView textmintemp = FindViewById<TextView>(Resource.Id.mincurtemp);
            TextView txtmaxtemp = FindViewById<TextView>(Resource.Id.maxcurtemp);
            TextView txtprecipition = FindViewById<TextView>(Resource.Id.precipitation);
            TextView txthumidity = FindViewById<TextView>(Resource.Id.txthumidity);
            TextView txtwind = FindViewById<TextView>(Resource.Id.txtwind);
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    pg.Visibility = ViewStates.Visible;
                    // The forecast URL is built from the session coordinates and passed through
                    // Common.ServerURL before use.
                    var url = Common.ServerURL("https://api.forecast.io/forecast/YOUR_DARKSKY_API_KEY/" + Common.Getsession("Latitude") + "," + Common.Getsession("Longitude"));
                    HttpClient client1 = new HttpClient();
                    var webContent1 = await client1.GetStringAsync(url);

                    var jsonObject = JObject.Parse(webContent1);

                    // The day label comes from the device clock's DayOfWeek enum name, not from
                    // the forecast data.
                    txtday.Text = System.DateTime.Now.DayOfWeek.ToString();

                    // Rounded to the nearest whole degree with Math.Round's default to-even rule:
                    // 71.6 gives 72, 72.5 gives 72 and 73.5 gives 74.
                    var curr_temp = (int)Math.Round(Common.ConvertToDouble(jsonObject["currently"]["temperature"].ToString()));
                    strtemp = curr_temp.ToString();
                    txttemp1.Text = (curr_temp.ToString()) + "°";

                    txtcityname.Text = strcityname;
                    var currsummary = jsonObject["currently"]["summary"];
                    txtclear.Text = currsummary.ToString();

                    var humidity = jsonObject["currently"]["humidity"];
                    // Humidity and wind are shown as the raw JSON values, without rounding.
                    txthumidity.Text = " : " + humidity + " %";
                    strhumidity = humidity.ToString();
                    var windSpeed = jsonObject["currently"]["windSpeed"];

                    txtwind.Text = " : " + windSpeed + " mph";
                    strwind = windSpeed.ToString();

                    var precipIntensity = jsonObject["currently"]["precipIntensity"];
                    txtprecipition.Text = " : " + precipIntensity + " %";
                    strprecipitation = precipIntensity + " %";

                    // Hyphens are removed and the result is compared in upper case, so
                    // "partly-cloudy-day" matches "PARTLYCLOUDYDAY". An unmatched name leaves the
                    // previous image in place.
                    var icon = jsonObject["currently"]["icon"].ToString().Replace("-", "");

                    // The first entry of daily data supplies today's minimum and maximum.
                    var mintemp = (int)Math.Round(Common.ConvertToDouble(jsonObject["daily"]["data"][0]["temperatureMin"].ToString()));

                    strtempmin = mintemp.ToString();
                    textmintemp.Text = ((mintemp.ToString()) + "°");

                    var maxtemp = (int)Math.Round(Common.ConvertToDouble(jsonObject["daily"]["data"][0]["temperatureMax"].ToString()));

                    strtempmax = maxtemp.ToString();
                    txtmaxtemp.Text = ((maxtemp.ToString()) + "°");

                    if (icon.ToString().ToUpper() == "CLEARDAY")
                    {
                        imgicon.SetImageResource(Resource.Drawable.ClearDay);
                    }
                    else if (icon.ToString().ToUpper() == "CLEARNIGHT")
                    {
                        imgicon.SetImageResource(Resource.Drawable.ClearNight);
                    }
                    else if (icon.ToString().ToUpper() == "CLOUDY")
                    {
                        imgicon.SetImageResource(Resource.Drawable.Cloudy);
                    }
                    else if (icon.ToString().ToUpper() == "FOG")
                    {
                        imgicon.SetImageResource(Resource.Drawable.Fog);
                    }
                    else if (icon.ToString().ToUpper() == "HAIL")
                    {
                        imgicon.SetImageResource(Resource.Drawable.Hail);
                    }
                    else if (icon.ToString().ToUpper() == "PARTLYCLOUDYDAY")
                    {
                        imgicon.SetImageResource(Resource.Drawable.PartlyCloudyDay);
                    }
                    else if (icon.ToString().ToUpper() == "PARTLYCLOUDYNIGHT")
                    {
                        imgicon.SetImageResource(Resource.Drawable.PartlyCloudyNight);
                    }
                    else if (icon.ToString().ToUpper() == "RAIN")
                    {
                        imgicon.SetImageResource(Resource.Drawable.Rain);
                    }
                    else if (icon.ToString().ToUpper() == "SLEET")
                    {
                        imgicon.SetImageResource(Resource.Drawable.Sleet);
                    }
                    else if (icon.ToString().ToUpper() == "SNOW")
                    {
                        imgicon.SetImageResource(Resource.Drawable.Snow);
                    }
                    else if (icon.ToString().ToUpper() == "THUNDERSTORM")
                    {
                        imgicon.SetImageResource(Resource.Drawable.Thunderstorm);
                    }
                    else if (icon.ToString().ToUpper() == "TORNADO")
                    {
                        imgicon.SetImageResource(Resource.Drawable.Tornado);
                    }
                    else if (icon.ToString().ToUpper() == "WIND")
                    {
                        imgicon.SetImageResource(Resource.Drawable.Wind);
                    }
                    pg.Visibility = ViewStates.Gone;
                }
                catch (Exception ex)
                {
                    // A missing field or parse failure lands here; views set before the failure
                    // keep their new values.
                    pg.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                AlertDialog ("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");
                pg.Visibility = ViewStates.Gone;
            }
        }



        /// <summary>
        /// Fills the three dashboard counters from the server for the session userid.
        /// </summary>
        public async void getdashdetails()
        {
            TextView txtmyfriend = FindViewById<TextView>(Resource.Id.txtmyfriend);
            TextView txtmyallergies = FindViewById<TextView>(Resource.Id.txtmyallergies);
            TextView txtsharedallergies = FindViewById<TextView>(Resource.Id.txtsharedallergies);

            LinearLayout pg = FindViewById<LinearLayout>(Resource.Id.pgbar);
            if (Common.IsNetworkAvailable(this))
            {
                
                try
                {
                    pg.Visibility = ViewStates.Visible;
                    var strurl = Common.GetServiceURL() + "getdashboard?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString();

                    HttpClient client = new HttpClient();


                    var json = await client.GetStringAsync(strurl);
                    var result = (JArray)JArray.Parse(json).First["getdashboard"];
                    if (result.Count > 0)
                    {
                        // "friends" goes to txtmyfriend, "sharedallergy" to txtmyallergies and
                        // "sharedallergyother" to txtsharedallergies. An empty array leaves the
                        // counters as they were.
                        txtmyfriend.Text = result[0]["friends"].ToString();
                        txtmyallergies.Text = result[0]["sharedallergy"].ToString();
                        txtsharedallergies.Text = result[0]["sharedallergyother"].ToString();
                    }
                    pg.Visibility = ViewStates.Gone;
                }
                catch (Exception ex)
                {
                    pg.Visibility = ViewStates.Gone;
                }
            }
        }



        /// <summary>
        /// Sets both the wrapper's and the inner bar's maximum to t and the progress to t, so the
        /// bar starts full. It must run before FnStartTimer because the tick handler uses this
        /// field.
        /// </summary>
        private void FnInitializeCircleBar()
        {
            initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.circular);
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

        private void FnStartTimer()
        {

            // The old timer is disabled so two timers never advance the same counter; its handler
            // stays attached, but a disabled timer raises no Elapsed event.
            if (Timer != null) Timer.Enabled = false;
            secondUpdate = 0;
            Timer = new System.Timers.Timer();
            Timer.Interval = 1000;
            Timer.Elapsed += OnTimedEvent;
            Timer.Enabled = true;
        }
        /// <summary>
        /// System.Timers raises Elapsed on a thread-pool thread, so the view update is moved to the
        /// UI thread.
        /// </summary>
        private void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            RunOnUiThread(FnUpdateProgress);
        }

        /// <summary>
        /// With t = 10, ticks 1 to 10 set the progress to 9 down to 0. Tick 11, about 11 seconds
        /// after the start, hides the overlay, stops the timer, resets the bar and calls sendsos.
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
                LinearLayout lnsos = FindViewById<LinearLayout>(Resource.Id.lnsosview);
                lnsos.Visibility = ViewStates.Gone;
                Timer.Enabled = false;

                initCircularProgressBar.ClearAnimation();
                initCircularProgressBar = null;
                initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.circular);
                secondUpdate = 0;
                initCircularProgressBar.SetProgress(secondUpdate);
                sendsos();
            }
        }


        /// <summary>
        /// Sends the user id and the session coordinates to the SOS endpoint. Status "1" shows
        /// nothing; any other status or an empty array shows an error; an exception shows the
        /// no-internet dialog.
        /// </summary>
        public async void sendsos()
        {
            try
            {
                string latitude = Common.Getsession("Latitude");
                string longitude = Common.Getsession("Longitude");

                var strurl = Common.GetServiceURL() + "sendSosEmail?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString() + "&lat=" + latitude + "&lng=" + longitude;

                HttpClient client = new HttpClient();


                var json = await client.GetStringAsync(strurl);
                var result = (JArray)JArray.Parse(json).First["sendSosEmail"];
                if (result.Count > 0)
                {
                    if (result[0]["status"].ToString() == "1")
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
        /// Starts the countdown directly, without the contact check that Lnsos_Click performs.
        /// </summary>
        private void SOS_Click(object sender, EventArgs e)
        {
            FnInitializeCircleBar();
            FnStartTimer();
        }



        private void BindIntAds()
        {


        }

        
        /// <summary>
        /// FinishAffinity closes this activity and every activity below it in the task, so Back
        /// leaves the app instead of returning to an earlier screen.
        /// </summary>
        public override void OnBackPressed()
        {
            FinishAffinity();
        }

        /// <summary>
        /// Closes the side menu and then asks for confirmation before logging out.
        /// </summary>
        private void Txtlog_Click(object sender, EventArgs e)
        {
            RelativeLayout menuview = FindViewById<RelativeLayout>(Resource.Id.left_drawer_lay);
            ListView lv = FindViewById<ListView>(Resource.Id.left_drawer_list);
            menuview.Visibility = ViewStates.Gone;
            left_drawer.CloseDrawer(lv);

            Android.App.AlertDialog.Builder adb = new Android.App.AlertDialog.Builder(this);
            adb.SetTitle("Log Out");
            adb.SetMessage("Would you like to log out?");

            adb.SetPositiveButton("Log Out", (senderAlert, args) => {
                // Clearing the session removes the userid, so the next Dashboard OnCreate routes
                // to Login.
                Common.Clearsession();
                Intent intent = new Intent(this, typeof(Login));
                this.StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            });

            // Cancel hides the dialog through Close, which uses the dialog field assigned just
            // below.
            adb.SetNegativeButton("Cancel", (senderAlert, args) => { Close(); });

            dialog = adb.Create();
            dialog.Show();
        }

        private void Close()
        {
            dialog.Hide();
        }

        /// <summary>
        /// A tap on the main layout closes the side menu. The catch absorbs failures such as
        /// left_drawer still being null for a user who is not logged in, since this handler is
        /// attached before the login check.
        /// </summary>
        private void Lnmain_Click(object sender, EventArgs e)
        {
            try {
                RelativeLayout menuview = FindViewById<RelativeLayout>(Resource.Id.left_drawer_lay);
                ListView lv = FindViewById<ListView>(Resource.Id.left_drawer_list);
                menuview.Visibility = ViewStates.Gone;
                left_drawer.CloseDrawer(lv);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Divides by the screen density and truncates: 1080 px at density 3.0 gives 360.
        /// </summary>
        private int ConvertPixelsToDp(float pixelValue)
        {
            return (int)((pixelValue) / Resources.DisplayMetrics.Density);
        }

        /// <summary>
        /// Keeps the menu layout visible while the drawer is open; the closed handler below hides
        /// it again.
        /// </summary>
        private void Left_drawer_DrawerOpened(object sender, DrawerLayout.DrawerOpenedEventArgs e)
        {
            RelativeLayout menuview = FindViewById<RelativeLayout>(Resource.Id.left_drawer_lay);
            menuview.Visibility = ViewStates.Visible;
        }

        private void Left_drawer_DrawerClosed(object sender, DrawerLayout.DrawerClosedEventArgs e)
        {
            RelativeLayout menuview = FindViewById<RelativeLayout>(Resource.Id.left_drawer_lay);
            menuview.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Makes the menu layout visible before opening the drawer on the list.
        /// </summary>
        private void Imenu_Click(object sender, EventArgs e)
        {
            RelativeLayout menuview = FindViewById<RelativeLayout>(Resource.Id.left_drawer_lay);
            ListView lv = FindViewById<ListView>(Resource.Id.left_drawer_list);
            menuview.Visibility = ViewStates.Visible;
            left_drawer.OpenDrawer(lv);

        }
        /// <summary>
        /// The adapter is stored in apm so item clicks can read each entry's Tag.
        /// </summary>
        private void BindSideBarMenu()
        {
            ListView listmenu1 = FindViewById<ListView>(Resource.Id.left_drawer_list);
            List<Structuremenu> sm = new List<Structuremenu>();
            listmenu1.Adapter =  apm = new adpmenu(this, Common.BindMenu());
            listmenu1.ItemClick += Left_drawer_ItemClick;
        }
        public static void TT()
        {

        }

        /// <summary>
        /// Converts the tapped entry's Tag to an int, closes the menu, then lets
        /// Common.CallMenuclick handle navigation with this activity and 1.
        /// </summary>
        private void Left_drawer_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            int result = Common.ConvertToInt(apm[e.Position].Tag);
            RelativeLayout menuview = FindViewById<RelativeLayout>(Resource.Id.left_drawer_lay);
            ListView lv = FindViewById<ListView>(Resource.Id.left_drawer_list);
            menuview.Visibility = ViewStates.Gone;
            left_drawer.CloseDrawer(lv);


            Common.CallMenuclick(result, this, 1);

        }

        private void Txtincomplete_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(Friends));
            this.StartActivity(intent);
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }


        private void Btntrack_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(AllergyListing));
            this.StartActivity(intent);
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }

        /// <summary>
        /// Tag "1" reopens Dashboard, "2" opens AllergyListing, "3" opens Friends and "4" opens
        /// Network. The tags are distinct, so at most one branch runs; any other tag does nothing.
        /// </summary>
        private void L1_Click(object sender, EventArgs e)
        {
            var tag = ((LinearLayout)sender).Tag;
            if(tag.ToString()=="1")
            {
                Intent intent = new Intent(this, typeof(Dashboard));
                this.StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }

            if (tag.ToString() == "2")
            {
                Intent intent = new Intent(this, typeof(AllergyListing));
                this.StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
            if (tag.ToString() == "3")
            {
                Intent intent = new Intent(this, typeof(Friends));
                this.StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
            if (tag.ToString() == "4")
            {
                Intent intent = new Intent(this, typeof(Network));
                this.StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
        }

        

        /// <summary>
        /// Builds a centred, one-button message dialog. The method shares its name with the
        /// AlertDialog type, and three-string calls in this class resolve to this method.
        /// </summary>
        private void AlertDialog( string maintitle, string message, string btntext)
        {
            AlertDialog alert = new AlertDialog.Builder(this).Create();
            alert.Window.SetGravity(GravityFlags.Center);
            alert.SetMessage(message);
            alert.SetTitle(maintitle);
            alert.SetButton(btntext, HandllerNotingButton);
            alert.Show();
        }

        /// <summary>
        /// Only looks up the pressed button; AlertDialog buttons dismiss the dialog by themselves.
        /// </summary>
        void HandllerNotingButton(object sender, DialogClickEventArgs e)
        {
            var alertSender = sender as AlertDialog;
            var button = alertSender.GetButton(e.Which);
        }


        /// <summary>
        /// Holds the dashboard so ad callbacks can start activities from it; after an interstitial
        /// closes, it opens Friends with a fade transition.
        /// </summary>
        public class AdListener : Android.Gms.Ads.AdListener
        {
            Dashboard that;

            public AdListener(Dashboard t)
            {
                that = t;
            }

            public override void OnAdClosed()
            {
                Intent intent = new Intent(that, typeof(Friends));
                that.StartActivity(intent);
                that.OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
        }
    }


}
