/*
 * Gathers the app's shared helpers into one static class: lenient conversions, preference-backed
 * session storage, server address building, in-app purchase checks, location capture, dialogs,
 * sharing and screen navigation. Values read from preferences, billing or location are stored as
 * strings through Setsession and read back with Getsession. ConnectProduct must run before
 * Checkispurchase can find purchases, because both use the static _serviceConnection it creates.
 * BindMenu's Tag values are the numbers CallMenuclick switches on. BackClick maps a page number to
 * the screen it returns to.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Plugin.Geolocator;
using System.Net.Mail;
using Xamarin.InAppBilling;
using Xamarin.Essentials;
using Android.Gms.Ads;

namespace com.JalvaTor.com
{
    /// <summary>
    /// Static holder whose fields are process-wide state, so a value set from one activity is
    /// visible to every other.
    /// </summary>
    public static class Common
    {


        /// <summary>
        /// Starts null; no method here assigns or reads it.
        /// </summary>
        public static IList<Product> _products = null;
        /// <summary>
        /// Assigned by ConnectProduct and read by Checkispurchase; it stays null until
        /// ConnectProduct runs.
        /// </summary>
        public static InAppBillingServiceConnection _serviceConnection;

        /// <summary>
        /// Starts at 1; no method here changes it.
        /// </summary>
        public static int isonboarding = 1;

        /// <summary>
        /// Day-first pattern, slash-separated; ReplaceDate turns dash- or dot-separated dates into
        /// this slash style.
        /// </summary>
        public static string dateformate = "dd/MM/yyyy";
        /// <summary>
        /// Overwritten by each pass of ConnectProduct's loop, so after a connection it holds the
        /// second product id.
        /// </summary>
        public static string prodcut_name = "";
        public static bool isconnected = false;

        /// <summary>
        /// Returns true only when the whole string matches the pattern; a null argument throws from
        /// IsMatch instead of returning false.
        /// </summary>
        public static bool IsValidEmail(string inputEmail)
        {
            string strRegex = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" +
                  @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" +
                  @".)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
            // Compiled from the pattern again on every call.
            Regex re = new Regex(strRegex);
            if (re.IsMatch(inputEmail))
            {
                return (true);
            }
            return (false);
        }

        /// <summary>
        /// Null or a failing conversion both yield an empty string, so callers never get null back.
        /// </summary>
        public static string ConvertToString(Object obj)
        {
            try
            {
                if (obj == null)
                {
                    return string.Empty;
                }
                return Convert.ToString(obj);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Maps the severity scale 1–5 to a label; any other id, including 0 or 6, returns an empty
        /// string.
        /// </summary>
        public static string SeverityName(int id)
        {
            string ss = "";


            if (id == 1)
            {
                ss = "Low";


            }
            else if (id == 2)
            {
                ss = "Mild";
            }
            else if (id == 3)
            {
                ss = "Medium";
            }
            else if (id == 4)
            {
                ss = "High";

            }
            else if (id == 5)
            {

                ss = "Severe";
            }

            return ss;


        }

        /// <summary>
        /// Null, an unparsable string such as "abc", or any other conversion failure yields 0. A
        /// real parse failure and a genuine zero therefore look the same.
        /// </summary>
        public static double ConvertToDouble(Object obj)
        {
            try
            {
                if (obj == null)
                {
                    return 0;
                }
                return Convert.ToDouble(obj);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Accepts Boolean values and the strings "true"/"false" in any case. A number converts by
        /// being non-zero, so int 1 gives true. The string "1" throws FormatException and falls
        /// back to false.
        /// </summary>
        public static Boolean COnvertToBool(Object obj)
        {
            try
            {
                if (obj == null)
                {
                    return false;
                }
                return Convert.ToBoolean(obj);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Numeric objects round to the nearest integer, with halves going to the even one, so 2.5
        /// gives 2 and 3.5 gives 4. The string "2.5" fails to parse and gives 0, as do null and
        /// out-of-range values.
        /// </summary>
        public static int ConvertToInt(Object obj)
        {
            try
            {
                if (obj == null)
                {
                    return 0;
                }
                return Convert.ToInt32(obj);
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// Empty string when the device-info plugin throws, so callers must treat "" as no id.
        /// </summary>
        public static string DeviceId()
        {
            string s = "";
            try
            {
                s = global::DeviceInfo.Plugin.CrossDeviceInfo.Current.Id;
            }
            catch (Exception)
            {
            }


            return s;
        }


        /// <summary>
        /// The fixed service address passes through ServerURL, so JALVATOR_SERVER can redirect it.
        /// </summary>
        public static string GetServiceURL()
        {
            return ServerURL("http://service.example/JalvaTor.asmx/");

        }

        // JALVATOR_SERVER, when set, replaces the scheme and host of the addresses the app calls.
        public static string ServerURL(string url)
        {
            // Read on every call, so a change to the variable takes effect on the next request.
            string server = Environment.GetEnvironmentVariable("JALVATOR_SERVER");
            if (string.IsNullOrEmpty(server))
            {
                return url;
            }
            return server.TrimEnd('/') + url.Substring(url.IndexOf('/', url.IndexOf("://") + 3));
        }

        /// <summary>
        /// Reads from the app's default shared preferences; a missing key or any error both give
        /// "".
        /// </summary>
        public static string Getsession(string key)
        {
            try
            {
                Android.Content.ISharedPreferences ISPREF = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
                return ISPREF.GetString(key, "");
            }
            catch (Exception)
            {
                return "";
            }
        }
        /// <summary>
        /// All values are stored as strings, so numbers and flags must be converted by callers.
        /// </summary>
        public static void Setsession(string key, string val)
        {

            Android.Content.ISharedPreferences ISPREF = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);

            Android.Content.ISharedPreferencesEditor Editor = ISPREF.Edit();
            Editor.PutString(key, val);
            // Apply updates the in-memory preferences at once and writes to disk in the
            // background, so a Getsession right after sees the new value.
            Editor.Apply();


        }

        /// <summary>
        /// Clears every key, not just the user id, so purchase flags and saved coordinates are
        /// removed too.
        /// </summary>
        public static void Clearsession()
        {


            // Writes an empty userid before the full clear below.
            Common.Setsession("userid", "");

            Android.Content.ISharedPreferences prefs = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);

            // Commit writes synchronously, so the clear is on disk before this method returns.
            prefs.Edit().Clear().Commit();


        }
        /// <summary>
        /// Returns as soon as Connect is called. Purchase flags are written later, inside the
        /// OnConnected handler, so code reading them straight after this call may still see the old
        /// values.
        /// </summary>
        public static async void ConnectProduct(Activity ac)
        {
            string base64EncodedPublicKey = "YOUR_BASE64_ENCODED_PUBLIC_KEY";

            // Replaces any earlier connection in the shared static field, and Checkispurchase
            // always uses the latest one.
            _serviceConnection = new InAppBillingServiceConnection(ac, base64EncodedPublicKey);
            _serviceConnection.OnConnected += () =>
            {

                // Assigned but not used below; the purchase lookup happens inside Checkispurchase
                // through the static field.
                var billing = _serviceConnection.BillingHandler;


                // Two passes: pass 1 checks the first product and sets "isadfree", pass 2 checks
                // the second and sets "ispremium".
                for (int i = 1; i <= 2; i++)
                {

                    if (i == 1)
                    {
                        prodcut_name = "alle_001.";
                    }
                    else
                    {
                        prodcut_name = "alle_002.";
                    }

                    try
                    {
                        // Flags are only ever set to "1" here; a missing purchase leaves any
                        // earlier stored value unchanged rather than resetting it.
                        if (Common.Checkispurchase(prodcut_name))
                        {

                            if (i == 1)
                            {
                                Common.Setsession("isadfree", "1");
                            }
                            else
                            {
                                Common.Setsession("ispremium", "1");
                            }

                        }
                    }
                    catch (Exception)
                    {

                    }
                }



            };

            try
            {
                // A failed connect is swallowed, so OnConnected never fires and no flags change.
                _serviceConnection.Connect();
            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// Compares each owned in-app product id against ls by exact string equality and stops at
        /// the first match. A null connection, a billing failure or an empty purchase list all give
        /// false.
        /// </summary>
        public static Boolean Checkispurchase(string ls)
        {
            Boolean dfc = false;
            try
            {
                IList<Xamarin.InAppBilling.Purchase> purchases = _serviceConnection.BillingHandler.GetPurchases(ItemType.InAppPurchase);
                if (purchases.Count > 0)
                {
                    for (int j = 0; j < purchases.Count; j++)
                    {
                        if (purchases[j].ProductId.ToString() == ls)
                        {
                            dfc = true;
                            break;
                        }

                    }

                }
            }
            catch (Exception)
            {
                dfc = false;

            }

            return dfc;


        }

        public static Boolean IsNetworkAvailable(Android.Content.Context context)
        {




            // Asks the system connectivity service for the current default network.
            Android.Net.ConnectivityManager cm = (Android.Net.ConnectivityManager)context.GetSystemService(Android.Content.Context.ConnectivityService);
            // True only when a default network exists and reports itself connected. Reachability
            // of the server itself is not tested.
            return cm.ActiveNetworkInfo != null && cm.ActiveNetworkInfo.IsConnected;



        }

        public static string Appemail()
        {
            return "support@mail.example";
        }
        public static string Nointernettitle()
        {
            return "Check internet connectivity";
        }
        public static string Nointernetdesc()
        {
            return "It seems internet is not working and we are unable to connect with our server";
        }
        /// <summary>
        /// Leaves slash dates as they are and otherwise swaps every dash, or else every dot, for a
        /// slash. A string with both dashes and dots only has its dashes replaced. A string with
        /// none of the three separators returns "", and null throws.
        /// </summary>
        public static string ReplaceDate(string date)
        {
            string result = "";
            if (date.IndexOf('/') == -1)
            {

                if (date.IndexOf('-') >= 0)
                {
                    result = date.Replace("-", "/");
                }
                else if (date.IndexOf('.') >= 0)
                {
                    result = date.Replace(".", "/");
                }
            }
            else
            {
                result = date;
            }
            return result;
        }

        /// <summary>
        /// Pads hour and minute to two digits, so "9:5" becomes "09:05" and "14:30" stays the same.
        /// Anything after a second colon, such as seconds, is dropped. Input without a colon throws
        /// when sstr[1] is read.
        /// </summary>
        public static string Timeformat(string time)
        {
            string result = "";
            string[] sstr = time.Split(':');
            string shours = sstr[0];
            string sminutes = sstr[1];

            shours = (shours.Length == 1 ? "0" + shours : shours);
            sminutes = (sminutes.Length == 1 ? "0" + sminutes : sminutes);

            result = shours + ":" + sminutes;
            return result;
        }
        /// <summary>
        /// async void: callers cannot await it or see its errors. Coordinates land in preferences
        /// whenever the lookup finishes.
        /// </summary>
        public static async void getGeodetail(Activity act)
        {
            try
            {
                // Medium accuracy with a 10 second limit on the lookup.
                var request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10));

                var location = await Geolocation.GetLocationAsync(request);

                if (location != null)
                {
                    string.Concat("GPS: Latitude-", location.Latitude.ToString(), " Longitude-", location.Longitude.ToString());



                    // Coordinates are saved with ToString under the current culture, so the
                    // decimal separator may be a comma on some devices.
                    Common.Setsession("Latitude", location.Latitude.ToString());
                    Common.Setsession("Longitude", location.Longitude.ToString());



                }
                else
                {

                    // A null location is reported to the user as a connectivity problem.
                    Common.AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok", act);
                }
            }

            catch (FeatureNotSupportedException)
            {


            }
            catch (FeatureNotEnabledException)
            {


            }
            catch (PermissionException)
            {


            }
            catch (Exception ex)
            {



                ex.Message.ToString();


            }
        }

        /// <summary>
        /// Single-button dialog with no callback to the caller; pressing the button just closes it.
        /// </summary>
        public static void AlertDialog(string maintitle, string message, string btntext, Activity act)
        {
            AlertDialog alertDialog = new AlertDialog.Builder(act).Create();
            alertDialog.SetMessage(message);
            alertDialog.SetTitle(maintitle);
            alertDialog.SetButton(btntext, HandllerNotingButton);
            alertDialog.Show();
        }
        static void HandllerNotingButton(object sender, DialogClickEventArgs e)
        {
            var dialog = sender as AlertDialog;
            var clickedButton = dialog.GetButton(e.Which);
        }

        public static void SendEmail(string subject, Android.Content.Context c, Activity act)
        {
            // The progress bar is looked up in the calling activity's layout, so the activity must
            // contain lin_topprogress or this line throws.
            var layProgress = act.FindViewById<LinearLayout>(Resource.Id.lin_topprogress);
            layProgress.Visibility = ViewStates.Visible;


            // The support address is written out here as well as in Appemail; changing one does
            // not change the other.
            var email = new Intent(Android.Content.Intent.ActionSend);
            email.PutExtra(Android.Content.Intent.ExtraEmail, new string[] { "support@mail.example" });
            email.PutExtra(Android.Content.Intent.ExtraSubject, subject);
            email.PutExtra(Android.Content.Intent.ExtraText, "");
            // The message/rfc822 type makes the chooser offer mail apps.
            email.SetType("message/rfc822");
            act.StartActivity(Intent.CreateChooser(email, subject));
            // Hidden right after the chooser starts, not after the mail is sent.
            layProgress.Visibility = ViewStates.Gone;




        }
        /// <summary>
        /// Opens the system share sheet with the link and a fixed title; it finishes once the sheet
        /// request returns.
        /// </summary>
        public static async Task ShareUri(string uri)
        {


            var msg = new ShareTextRequest
            {
                Uri = uri,
                Title = "Jalvator - Allergy Tracking ,SOS, SMS & Sharing"
            };

            await Share.RequestAsync(msg);
        }
        /// <summary>
        /// i is a menu Tag from BindMenu, and page is passed to each opened screen as the "pid"
        /// extra. Tags 11 and 12, and any other value without a case, do nothing. c must be an
        /// Activity, or the casts fail.
        /// </summary>
        public static void CallMenuclick(int i, Android.Content.Context c, int page)
        {

            switch (i)
            {
                case 1:
                {

                        var intent = new Intent(c, typeof(AllergyTrackingListing));
                        intent.PutExtra("pid", page);
                        (c as Activity).StartActivity(intent);
                        (c as Activity).OverridePendingTransition(global::Android.Resource.Animation.FadeIn, global::Android.Resource.Animation.FadeOut);
                    }
                    break;
                case 2:
                    {

                        var intent = new Intent(c, typeof(AllergyTrackingLog));
                        intent.PutExtra("pid", page);
                        (c as Activity).StartActivity(intent);
                        (c as Activity).OverridePendingTransition(global::Android.Resource.Animation.FadeIn, global::Android.Resource.Animation.FadeOut);
                    }
                    break;
                case 3:
                    {

                        var intent = new Intent(c, typeof(Allergycard));
                        intent.PutExtra("pid", page);
                        (c as Activity).StartActivity(intent);
                        (c as Activity).OverridePendingTransition(global::Android.Resource.Animation.FadeIn, global::Android.Resource.Animation.FadeOut);
                    }
                    break;
                case 4:
                    {

                        var intent = new Intent(c, typeof(Map));
                        intent.PutExtra("pid", page);
                        (c as Activity).StartActivity(intent);
                        (c as Activity).OverridePendingTransition(global::Android.Resource.Animation.FadeIn, global::Android.Resource.Animation.FadeOut);
                    }

                    break;
                case 5:
                    {

                        var intent = new Intent(c, typeof(onboarding));
                        intent.PutExtra("pid", page);
                        (c as Activity).StartActivity(intent);
                        (c as Activity).OverridePendingTransition(global::Android.Resource.Animation.FadeIn, global::Android.Resource.Animation.FadeOut);
                    }
                    break;
                case 6:
                    {
                        var intent = new Intent(c, typeof(InApp));
                        intent.PutExtra("pid", page);
                        (c as Activity).StartActivity(intent);
                        (c as Activity).OverridePendingTransition(global::Android.Resource.Animation.FadeIn, global::Android.Resource.Animation.FadeOut);
                    }
                    break;
                case 7:
                    {
                        var intent = new Intent(c, typeof(Suggest));
                        intent.PutExtra("pid", page);
                        (c as Activity).StartActivity(intent);
                        (c as Activity).OverridePendingTransition(global::Android.Resource.Animation.FadeIn, global::Android.Resource.Animation.FadeOut);

                    }
                    break;

                case 8:
                    {


                        // The store is opened only when a network is reported; otherwise the
                        // no-internet dialog appears.
                        if (Common.IsNetworkAvailable((Activity)c))
                        {
                            // market: links need a store app. If none can handle it, StartActivity
                            // throws and the catch below makes the tap do nothing.
                            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + (c as Activity).PackageName.ToString()));
                            try
                            {
                                (c as Activity).StartActivity(intent);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else
                        {
                            Common.AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok", (Activity)c);
                        }

                    }
                    break;
                case 9:
                    {

                        if (Common.IsNetworkAvailable((Activity)c))
                        {

                            var uri = Android.Net.Uri.Parse("market://details?id=" + (c as Activity).PackageName.ToString());
                            // Shares the web store address rather than the market: link, so people
                            // without the store app can open it. The task is not awaited.
                            Common.ShareUri("https://play.google.com/store/apps/details?id=" + (c as Activity).PackageName.ToString());
                        }
                        else
                        {
                            Common.AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok", (Activity)c);
                        }

                    }
                    break;
                case 10:
                    {
                        var intent = new Intent(c, typeof(about));
                        intent.PutExtra("pid", page);
                        (c as Activity).StartActivity(intent);
                        (c as Activity).OverridePendingTransition(global::Android.Resource.Animation.FadeIn, global::Android.Resource.Animation.FadeOut);

                    }


                    break;

            }
        }

        /// <summary>
        /// page names the screen to return to: 0 and 1 go to Dashboard, 2 to AllergyListing, 3 to
        /// Friends, 4 to Network, and any other value does nothing. The current activity is not
        /// finished here.
        /// </summary>
        public static void BackClick(Context c, int page)
        {
            switch (page)
            {
                case 0:
                    {
                        var intent = new Intent(c, typeof(Dashboard));


                        (c as Activity).StartActivity(intent);
                        (c as Activity).OverridePendingTransition(global::Android.Resource.Animation.FadeIn, global::Android.Resource.Animation.FadeOut);
                        
                        break;
                    }
                case 1://Send back to Dashboard Screen
                    {
                        var intent = new Intent(c, typeof(Dashboard));


                        (c as Activity).StartActivity(intent);
                        (c as Activity).OverridePendingTransition(global::Android.Resource.Animation.FadeIn, global::Android.Resource.Animation.FadeOut);
                        break;
                    }
                case 2:
                    {
                        var intent = new Intent(c, typeof(AllergyListing));
                        (c as Activity).StartActivity(intent);
                        (c as Activity).OverridePendingTransition(global::Android.Resource.Animation.FadeIn, global::Android.Resource.Animation.FadeOut);
                        break;
                    }
                case 3:
                    {
                        var intent = new Intent(c, typeof(Friends));


                        (c as Activity).StartActivity(intent);
                        (c as Activity).OverridePendingTransition(global::Android.Resource.Animation.FadeIn, global::Android.Resource.Animation.FadeOut);
                        break;
                    }
                case 4:
                    {
                        var intent = new Intent(c, typeof(Network));


                        (c as Activity).StartActivity(intent);
                        (c as Activity).OverridePendingTransition(global::Android.Resource.Animation.FadeIn, global::Android.Resource.Animation.FadeOut);
                        break;
                    }
                    

            }
        }

        /// <summary>
        /// Builds the side menu in display order; each Tag equals its position and is what
        /// CallMenuclick switches on.
        /// </summary>
        public static List<Structuremenu> BindMenu()
        {
            List<Structuremenu> slist = new List<Structuremenu>();

            // Runs to 13, but only 1–12 have cases, so the list always holds twelve items.
            for (int i = 1; i <= 13; i++)
            {
                switch (i)
                {
                    case 1:
                        {

                            slist.Add(new Structuremenu { Tag = i, Name = "Allergy Tracking", Img = "" });
                        }

                        break;
                    case 2:
                        {
                            slist.Add(new Structuremenu { Tag = i, Name = "Allergy Tracking Log", Img = "" });
                        }
                        break;
                    case 3:
                        {
                            slist.Add(new Structuremenu { Tag = i, Name = "Allergy Card", Img = "" });
                        }
                        break;
                    case 4:
                        {
                            slist.Add(new Structuremenu { Tag = i, Name = "Nearest Chemists / Hospitals", Img = "" });
                        }
                        break;
                    case 5:
                        {
                            slist.Add(new Structuremenu { Tag = i, Name = "Tutorial", Img = "" });
                        }
                        break;
                    case 6:
                        {
                            slist.Add(new Structuremenu { Tag = i, Name = "Complete JalvaTor Version", Img = "" });
                        }
                        break;
                    case 7:
                        {
                            slist.Add(new Structuremenu { Tag = i, Name = "Suggest, Problem & Question", Img = "" });
                        }
                        break;
                    case 8:
                        {
                            slist.Add(new Structuremenu { Tag = i, Name = "Rate and Review", Img = "" });
                        }
                        break;
                    case 9:
                        {
                            slist.Add(new Structuremenu { Tag = i, Name = "Share with friend", Img = "" });
                        }
                        break;
                    case 10:
                        {
                            slist.Add(new Structuremenu { Tag = i, Name = "Terms & Condition", Img = "" });
                        }
                        break;
                    case 11:
                        {
                            // Items 11 and 12 have empty names and no CallMenuclick case.
                            slist.Add(new Structuremenu { Tag = i, Name = "", Img = "" });
                        }
                        break;
                    case 12:
                        {
                            slist.Add(new Structuremenu { Tag = i, Name = "", Img = "" });
                        }
                        break;


                }
            }

            // Img is empty for every item, so any icons must come from elsewhere.
            return slist;
        }



    }
}
