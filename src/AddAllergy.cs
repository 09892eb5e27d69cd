/*
 * Runs the screen where a logged-in user records an allergy together with one emergency contact.
 * It also hosts an SOS countdown and a bottom navigation bar. OnCreate loads the allergy-type and
 * country spinners from the web service and wires every click handler. The severity and
 * contact-type handlers store their choices in fields that saveALlergy later validates and sends.
 * Saving takes two requests in a fixed order: the allergy is written first, and the id it returns
 * is attached to the emergency-contact request. The SOS panel first checks that the user has a
 * contact, then counts down ten seconds on a timer whose ticks are marshalled to the UI thread,
 * and then sends the alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using com.JalvaTor.com;
using Newtonsoft.Json.Linq;
using static Android.Renderscripts.Allocation;
using Android.Graphics;
using System.Timers;
using static Android.Provider.ContactsContract;
using Calligraphy;
using Application = Android.App.Application;
using Context = Android.Content.Context;
using Android.Gms.Ads;
using Android.Runtime;
using Color = Android.Graphics.Color;

namespace com.JalvaTor.com
{
    [Activity(Label = "AddAllergy", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, WindowSoftInputMode = Android.Views.SoftInput.AdjustPan)]
    public class AddAllergy : Activity
    {
        /// <summary>
        /// Static, so the last value written by any AddAllergy instance stays visible for the rest
        /// of the process. It is set alongside severity in bindallergyseverity.
        /// </summary>
        public static string imagestring = "";
        public static string AllergyTypeImage = "";
        /// <summary>
        /// The severity label ("Mild" to "Severe") that saveALlergy sends as the level parameter.
        /// It is static, so it keeps whatever was chosen on an earlier screen until
        /// bindallergyseverity overwrites it.
        /// </summary>
        public static string strseverity = "";
        /// <summary>
        /// The label of the chosen emergency contact type, written by bindshare together with
        /// sharetype.
        /// </summary>
        public static string strsharetype = "";
        /// <summary>
        /// 0 means no severity has been picked, and saveALlergy rejects that. bindallergyseverity
        /// sets it to a value from 1 to 5.
        /// </summary>
        int severity = 0;
        /// <summary>
        /// 0 means no contact type has been picked. Values 1 to 4 stand for hospital, doctor,
        /// family and friend, and the value is sent as contactto.
        /// </summary>
        int sharetype = 0;
        /// <summary>
        /// Toggled between 0 and 1 by Imgon_Click and sent as isshared.
        /// </summary>
        int Isshare = 0;
        public int Selected_ContactId;
        /// <summary>
        /// Starts at 0 and is replaced by the status value that insertUpdateAllergy returns. A
        /// second save from the same instance therefore sends that returned id instead of 0.
        /// </summary>
        int allergyid = 0;
        /// <summary>
        /// ID and Name are parallel lists for the allergy-type spinner, so a spinner position
        /// indexes both. Index 0 holds the placeholder entry with id "0".
        /// </summary>
        List<string> ID;
        List<string> Name;
        List<string> Code;
        /// <summary>
        /// ID1, Name1 and Code1 are parallel lists for the country spinner. Index 0 holds the
        /// "Code" placeholder with id "0" and code "0".
        /// </summary>
        List<string> ID1;
        List<string> Name1;
        List<string> Code1;
        /// <summary>
        /// Drives the SOS countdown with one tick per second. FnStartTimer replaces it on every
        /// start.
        /// </summary>
        System.Timers.Timer Timer;
        InitCircularProgressClass initCircularProgressBar;
        /// <summary>
        /// The countdown start value. The progress shown is t - secondUpdate, so with t = 10 the
        /// ring runs from 9 down to 0.
        /// </summary>
        int t = 10;
        /// <summary>
        /// Counts the timer ticks since the countdown began. It is reset to 0 on start, on cancel
        /// and after sending.
        /// </summary>
        int secondUpdate = 0;
        /// <summary>
        /// The three selection fields are filled by the spinner ItemSelected handlers and read in
        /// saveALlergy. They stay empty until a spinner reports a selection.
        /// </summary>
        string strselectcountryid = "";
        string strselectAllergyID = "";
        string strselectcountrycode = "";
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.addallergy);
            // Set after the layout is inflated, so at runtime the window resizes for the keyboard
            // instead of using the AdjustPan mode declared in the Activity attribute.
            Window.SetSoftInputMode(Android.Views.SoftInput.AdjustResize);
            Spinner spinnercountry = FindViewById<Spinner>(Resource.Id.Spinnercountry);
            spinnercountry.ItemSelected += (s, e) => {
                string text = spinnercountry.SelectedItem.ToString();
                if (text.Equals("Select Country"))
                {
                }
            };
            // Any stored user id that converts to zero or less is sent to Login, and none of the
            // handlers below are wired.
            if (Common.ConvertToInt(Common.Getsession("userid")) > 0)
            {

                // Both loaders are async void, so each returns at its first await. The handlers
                // below are therefore wired while the lists are still downloading, and the
                // spinners get their adapters only when each request finishes.
                bindspinner();
                bindAllergylist();
                


                // All five severity labels share one handler, which tells them apart by each
                // view's Tag.
                FindViewById<TextView>(Resource.Id.txtmild).Click += Txtmild_Click;
                FindViewById<TextView>(Resource.Id.txtlow).Click += Txtmild_Click;
                FindViewById<TextView>(Resource.Id.txtmedium).Click += Txtmild_Click;
                FindViewById<TextView>(Resource.Id.txthigh).Click += Txtmild_Click;
                FindViewById<TextView>(Resource.Id.txtsevere).Click += Txtmild_Click;

                // Typing in or tapping the contact-name field scrolls the parent ScrollView to a
                // fixed vertical offset of 700 pixels.
                EditText edtname = FindViewById<EditText>(Resource.Id.txtname);
                edtname.KeyPress += Txtname_KeyPress;

                edtname.Click += Txtname_Click;


                // All four contact-type labels share one handler, which tells them apart by Tag.
                FindViewById<TextView>(Resource.Id.txthospital).Click += Txthospital_Click;
                FindViewById<TextView>(Resource.Id.txtdoctor).Click += Txthospital_Click;
                FindViewById<TextView>(Resource.Id.txtfamily).Click += Txthospital_Click;
                FindViewById<TextView>(Resource.Id.txtfriends).Click += Txthospital_Click;


                // The image toggles the share flag. Its Tag carries the current state between
                // clicks.
                FindViewById<ImageView>(Resource.Id.imgon).Click += Imgon_Click;
                FindViewById<TextView>(Resource.Id.txtback).Click += Txtback_Click;
                FindViewById<TextView>(Resource.Id.txtdone).Click += Txtdone_Click;




                FindViewById<LinearLayout>(Resource.Id.lnsos).Click += Lnsos_Click;
                // The four bottom navigation tabs share one handler. Their Tags "1" to "4" choose
                // the destination.
                FindViewById<LinearLayout>(Resource.Id.l1).Click += L1_Click;
                FindViewById<LinearLayout>(Resource.Id.l2).Click += L1_Click;
                FindViewById<LinearLayout>(Resource.Id.l3).Click += L1_Click;
                FindViewById<LinearLayout>(Resource.Id.l4).Click += L1_Click;

                // Tapping the background layout hides the soft keyboard.
                FindViewById<LinearLayout>(Resource.Id.lnmain).Click += Lnmain_Click;

                LinearLayout lnadpnl = FindViewById<LinearLayout>(Resource.Id.lnadpnl);
                // The ad panel is hidden when either the ad-free flag or the premium flag equals
                // 1. Otherwise a banner request is built and loaded.
                if (Common.ConvertToInt(Common.Getsession("isadfree")) == 1 || Common.ConvertToInt(Common.Getsession("ispremium")) == 1)
                {
                    lnadpnl.Visibility = Android.Views.ViewStates.Gone;
                }
                else
                {
                    AdView adView = FindViewById<AdView>(Resource.Id.addwindow);
                    var adRequest = new AdRequest.Builder();
                    adView.LoadAd(adRequest.Build());
                }
            }
            else
            {
                // Users who are not logged in are sent to Login with a slide transition.
                var Act = new Intent(this, typeof(Login));
                this.StartActivity(Act);
                this.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
            }


        }

        private void Txtname_KeyPress(object sender, View.KeyEventArgs e)
        {
            // Scrolls to the same fixed offset as Txtname_Click on every key press.
            ScrollView scrollView2 = FindViewById<ScrollView>(Resource.Id.scrvwparent);
            scrollView2.ScrollTo(0, 700);
        }

        private void Lnmain_Click(object sender, EventArgs e)
        {
            try
            {
                // Hiding the keyboard needs the focused view's window token, so the method returns
                // early when nothing has focus. Any exception is swallowed, so a failure leaves
                // the keyboard as it was.
                InputMethodManager inputManager = (InputMethodManager)this.GetSystemService(Context.InputMethodService);

                // check if no view has focus:
                var v = this.CurrentFocus;
                if (v == null)
                    return;

                inputManager.HideSoftInputFromWindow(CurrentFocus.WindowToken, HideSoftInputFlags.NotAlways);
            }
            catch (Exception exx)
            { }
        }

        /// <summary>
        /// The expected response is a JSON array whose first object holds, in its first property,
        /// an array of entries with Name and typeId. Both breaks stop after that first property, so
        /// later objects and properties are ignored. For example, the response
        /// [{"k":[{"Name":"A","typeId":"7"}]}] yields Name = ["Select Type of allergy","A"] and ID
        /// = ["0","7"].
        /// </summary>
        public async void bindAllergylist()
        {
            Name = new List<string>();
            ID = new List<string>();
            Code = new List<string>();
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    string strurl = Common.GetServiceURL() + "getAllergyTypeList";
                    var httpClient = new HttpClient();
                    var mdocs = await httpClient.GetStringAsync(strurl);
                    JArray o1 = JArray.Parse(mdocs);
                    foreach (var it in o1)
                    {
                        JObject results = (JObject)it;
                        foreach (var item in results)
                        {
                            JToken[] vlist = item.Value.ToArray();
                            // The placeholder is added inside the loop, so it lands at index 0
                            // only when the response has at least one object with one property.
                            // Otherwise the lists stay empty.
                            Name.Add("Select Type of allergy");
                            ID.Add("0");
                            for (int j = 0; j < vlist.Length; j++)
                            {
                                Name.Add(vlist[j]["Name"].ToString());
                                ID.Add(vlist[j]["typeId"].ToString());
                            }
                            break;

                        }
                        break;
                    }

                }
                catch (Exception e)
                {
                    // A failed request or a parse error shows the no-internet dialog. The spinner
                    // below is still bound to whatever the lists held when the exception occurred.
                    AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
                }
            }

            // This code also runs when the network check fails, in which case the adapter wraps
            // empty lists.
            ArrayAdapter aDataAdapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleSpinnerItem, Name);
            aDataAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            Spinner spnallergy = FindViewById<Spinner>(Resource.Id.Spinnerallgy);
            spnallergy.Adapter = aDataAdapter;
            // set spinner items
            spnallergy.ItemSelected += SpinnerAllergy_ItemSelected;
        }
        /// <summary>
        /// Maps the spinner position to its id through the parallel ID list. The placeholder at
        /// position 0 yields "0".
        /// </summary>
        private void SpinnerAllergy_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            strselectAllergyID = ID[e.Position].ToString();
        }

        /// <summary>
        /// Loads countries with the same response shape as bindAllergylist. Each entry is shown as
        /// "Name ( countryCode )", while Code1 keeps the bare code and ID1 the countryid.
        /// Exceptions here are swallowed with no dialog.
        /// </summary>
        public async void bindspinner()
        {
            Name1 = new List<string>();
            ID1 = new List<string>();
            Code1 = new List<string>();
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    string strurl = Common.GetServiceURL() + "getCountryList";
                    var httpClient = new HttpClient();
                    var mdocs = await httpClient.GetStringAsync(strurl);
                    JArray o1 = JArray.Parse(mdocs);
                    foreach (var it in o1)
                    {
                        JObject results = (JObject)it;
                        foreach (var item in results)
                        {
                            JToken[] vlist = item.Value.ToArray();
                            Name1.Add("Code");
                            ID1.Add("0");
                            Code1.Add("0");
                            for (int j = 0; j < vlist.Length; j++)
                            {
                                Name1.Add(vlist[j]["Name"].ToString() + " ( "+vlist[j]["countryCode"].ToString()+" )");
                                ID1.Add(vlist[j]["countryid"].ToString());
                                Code1.Add(vlist[j]["countryCode"].ToString());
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

            Spinner spcountry = FindViewById<Spinner>(Resource.Id.Spinnercountry);
            var aDataAdapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleSpinnerItem, Name1);
            aDataAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spcountry.Adapter = aDataAdapter;
            spcountry.ItemSelected += Spinner_ItemSelected;
        }
        
        /// <summary>
        /// Stores both the id and the code for the chosen position. Position 0 gives "0" for each.
        /// </summary>
        private void Spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            strselectcountryid = ID1[e.Position].ToString();
            strselectcountrycode = Code1[e.Position].ToString();
        }

        /// <summary>
        /// Returns the first position whose item text equals myString. When nothing matches it
        /// returns 0, the same index as the placeholder entries.
        /// </summary>
        private int getIndex(Spinner spinner, String myString)
        {
            int index = 0;
            for (int i = 0; i < spinner.Adapter.Count; i++)
            {
                if (spinner.GetItemAtPosition(i).ToString().Equals(myString))
                {
                    index = i;
                    break; // terminate loop
                }
            }
            return index;
        }

        /// <summary>
        /// Asks the service whether the user has an SOS contact. The result comes from the
        /// "checksoscontact" array under the first element of the response. Status "1" opens the
        /// panel and starts the countdown, any other status shows a warning, and an empty array
        /// does nothing.
        /// </summary>
        private async void Lnsos_Click(object sender, EventArgs e)
        {
            try
            {
                string url = Common.GetServiceURL() + "checksoscontact?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString();
                var httpClient = new HttpClient();
                var json = await httpClient.GetStringAsync(url);
                var jsonarray = (JArray)JArray.Parse(json).First["checksoscontact"];
                if (jsonarray.Count > 0)
                {
                    if (jsonarray[0]["status"].ToString() == "1")
                    {
                        FnInitializeCircleBar();
                        FnStartTimer();
                        FindViewById<LinearLayout>(Resource.Id.sospnl).Visibility = Android.Views.ViewStates.Visible;
                        // The handler is removed before it is added, so opening the panel
                        // repeatedly leaves exactly one cancel handler attached.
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

        /// <summary>
        /// Stops the countdown without sending the alert. It hides the panel, disables the timer,
        /// looks the progress view up again and resets both the counter and the displayed progress
        /// to 0.
        /// </summary>
        private void Btncancel_Click(object sender, EventArgs e)
        {
            FindViewById<LinearLayout>(Resource.Id.sospnl).Visibility = Android.Views.ViewStates.Gone;
            Timer.Enabled = false;
            initCircularProgressBar.ClearAnimation();
            initCircularProgressBar = null;
            initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.sosview);
            secondUpdate = 0;
            initCircularProgressBar.SetProgress(secondUpdate);

        }
        /// <summary>
        /// Both the ring and its inner circular bar get a maximum of 10, matching t. Progress
        /// starts full at 10.
        /// </summary>
        private void FnInitializeCircleBar()
        {
            initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.sosview);
            initCircularProgressBar.SetMax(10);
            initCircularProgressBar.ClearAnimation();
            initCircularProgressBar.SetTextSize(60f);
            initCircularProgressBar.SetTextColor(Color.ParseColor("#000000"));
            initCircularProgressBar.SetTextTypeFaceBold();
            initCircularProgressBar.SetProgress(10);
            //inner circle
            initCircularProgressBar.GetCircularProgressBar().SetCircleWidth(40f);
            initCircularProgressBar.GetCircularProgressBar().SetMax(10);
            initCircularProgressBar.GetCircularProgressBar().SetPrimaryColor(Color.ParseColor("#2caab3"));
            initCircularProgressBar.GetCircularProgressBar().SetBackgroundColor(Color.ParseColor("#da2724"));
        }
        private void FnStartTimer()
        {
            // Disables any earlier timer before replacing it, so only one countdown ticks and a
            // restart begins again from zero.
            if (Timer != null) Timer.Enabled = false;
            secondUpdate = 0;
            Timer = new System.Timers.Timer();
            //interval in milisecond
            Timer.Interval = 1000;
            Timer.Elapsed += OnTimedEvent;
            Timer.Enabled = true;
        }
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the progress update is
        /// posted to the UI thread before it touches any views.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            RunOnUiThread(FnUpdateProgress);
        }
        /// <summary>
        /// Traced with t = 10: tick 1 shows 9, and tick 10 shows 0. Tick 11 hides the panel, stops
        /// the timer, resets the counter and calls sendsos, so the alert goes out about eleven
        /// seconds after the countdown starts.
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
                FindViewById<LinearLayout>(Resource.Id.sospnl).Visibility = Android.Views.ViewStates.Gone;
                Timer.Enabled = false;
                initCircularProgressBar.ClearAnimation();
                initCircularProgressBar = null;
                initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.sosview);
                secondUpdate = 0;
                initCircularProgressBar.SetProgress(secondUpdate);
                sendsos();
            }
        }
        /// <summary>
        /// Sends the user id with the latitude and longitude stored in the session, each
        /// URL-escaped. Status "1" ends silently. Any other status or an empty "sendSosEmail" array
        /// shows an error, and an exception shows the no-internet dialog.
        /// </summary>
        public async void sendsos()
        {
            try
            {
                string lat = Common.Getsession("Latitude");
                string lon = Common.Getsession("Longitude");
                string url = Common.GetServiceURL() + "sendSosEmail?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString() + "&lat=" + Uri.EscapeDataString(Common.ConvertToString(lat)) + "&lng=" + Uri.EscapeDataString(Common.ConvertToString(lon));
                var httpClient = new HttpClient();
                var json = await httpClient.GetStringAsync(url);
                JArray jsonarray = (JArray)JArray.Parse(json).First["sendSosEmail"];
                if (jsonarray.Count > 0)
                {
                    string str = jsonarray[0]["status"].ToString();
                    if (str == "1")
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
        /// Opens the screen that matches the tab's Tag. A Tag outside "1" to "4" does nothing.
        /// </summary>
        private void L1_Click(object sender, EventArgs e)
        {
            string tag = ((LinearLayout)sender).Tag.ToString();
            if (tag == "1")
            {
                var Act = new Intent(this, typeof(Dashboard));
                this.StartActivity(Act);
                this.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
            }
            if (tag == "2")
            {
                var Act = new Intent(this, typeof(AllergyListing));
                this.StartActivity(Act);
                this.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
            }
            if (tag == "3")
            {
                var Act = new Intent(this, typeof(Friends));
                this.StartActivity(Act);
                this.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);

            }

            if (tag == "4")
            {
                var Act = new Intent(this, typeof(Network));
                this.StartActivity(Act);
                this.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
            }
        }


        private void Txtdone_Click(object sender, EventArgs e)
        {
            saveALlergy();
        }
        /// <summary>
        /// The checks run in a fixed order, and the first failure shows its warning and returns, so
        /// the user sees only one message at a time. Once every check passes, the allergy is saved,
        /// then the emergency contact is saved using the returned allergy id. A dialog titled
        /// "success" then leads to the allergy list.
        /// </summary>
        public async void saveALlergy()
        {

            EditText txtdesc = FindViewById<EditText>(Resource.Id.txtdesc);
            EditText txtnotes = FindViewById<EditText>(Resource.Id.txtnotes);
            EditText txtrecmad = FindViewById<EditText>(Resource.Id.txtrecmad);
            EditText txtcode = FindViewById<EditText>(Resource.Id.txtcode);
            Spinner spnallg = FindViewById<Spinner>(Resource.Id.Spinnerallgy);
            EditText txtname = FindViewById<EditText>(Resource.Id.txtname);

            // A spinner with no selection falls back to its placeholder text, so it fails the same
            // check as an explicit placeholder choice.
            string strtxtallergy = spnallg.SelectedItem?.ToString() ?? "Select Type of allergy";
            string strspn = FindViewById<Spinner>(Resource.Id.Spinnercountry).SelectedItem?.ToString() ?? "Code";



            string strallegytype = FindViewById<Spinner>(Resource.Id.Spinnerallgy).SelectedItem?.ToString();
            EditText txtphone = FindViewById<EditText>(Resource.Id.txtnumber);
            EditText txtemail = FindViewById<EditText>(Resource.Id.txtemail);
            LinearLayout pg = FindViewById<LinearLayout>(Resource.Id.paAllergy);
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    if (strtxtallergy.Equals("Select Type of allergy"))
                    {
                        AlertDialog("Warning", "Please select allergy type.", "ok");
                        return;
                    }

                    if (severity == 0)
                    {
                        AlertDialog("Warning", "Please select allergy severity.", "ok");
                        return;
                    }
                    else if (txtdesc.Text == string.Empty)
                    {
                        AlertDialog("Warning", "Please enter a short description for your allergy.", "ok");
                        return;
                    }
                    else if (txtnotes.Text == string.Empty)
                    {
                        AlertDialog("Warning", "Please enter notes for your allergy.", "ok");
                        return;
                    }
                    else if (txtrecmad.Text == string.Empty)
                    {
                        AlertDialog("Warning", "Please enter recommended medication.", "ok");
                        return;
                    }
                    else if (sharetype == 0)
                    {
                        AlertDialog("Warning", "Please select emergency contact type.", "ok");
                        return;
                    }
                    else if (txtname.Text == string.Empty)
                    {
                        AlertDialog("Warning", "Please enter emergency contact name.", "ok");
                        return;
                    }
                    else if (strspn.Equals("Code"))
                    {
                        AlertDialog("Warning", "Please select proper country code.", "ok");
                        return;
                    }
                    else if (txtphone.Text == string.Empty)
                    {
                        AlertDialog("Warning", "Please enter your mobile number.", "ok");
                        return;
                    }

                    if (Common.ConvertToString(txtemail.Text) == string.Empty)
                    {
                        AlertDialog("Warning", "Please enter a valid email-id.", "Ok");
                        return;
                    }
                    else if (!Common.IsValidEmail(Common.ConvertToString(txtemail.Text)))
                    {
                        AlertDialog("Warning", "Please enter a valid email-id.", "Ok");
                        return;
                    }

                    // The progress panel stays visible until both requests finish or an exception
                    // is caught.
                    pg.Visibility = Android.Views.ViewStates.Visible;
                    // Every free-text value is URL-escaped. The allergy type is sent as the id
                    // chosen in the spinner, and the level is sent as the static severity label.
                    string url = Common.GetServiceURL() + "insertUpdateAllergy?allergytype=" + Uri.EscapeDataString(Common.ConvertToString(strselectAllergyID)) + "&shortdesc=" + Uri.EscapeDataString(Common.ConvertToString(txtdesc.Text)) + "&notes=" + Uri.EscapeDataString(Common.ConvertToString(txtnotes.Text)) + "&recomed=" + Uri.EscapeDataString(Common.ConvertToString(txtrecmad.Text)) + "&userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString() + "&allergyid=" + allergyid.ToString() + "&isshared=" + Isshare + "&level=" + Uri.EscapeDataString(Common.ConvertToString(strseverity));
                    var httpClient = new HttpClient();
                    var mdocs = await httpClient.GetStringAsync(url);
                    JArray codesallist = (JArray)JToken.Parse(mdocs).First["inserallergy"];
                    if (codesallist.Count > 0)
                    {
                        // The status field of the first "inserallergy" entry is taken as the
                        // allergy id. If the array is empty, allergyid keeps its previous value.
                        allergyid = Common.ConvertToInt(codesallist[0]["status"].ToString());
                    }

                    // The chosen country id is copied into txtcode and is also sent as the
                    // countrycode parameter below.
                    txtcode.Text = strselectcountryid;
                    // emergencyid=0 is always sent here. contactto carries the contact-type number
                    // from 1 to 4.
                    string strurl = Common.GetServiceURL() + "insertUpdateEmmergency?allergyid=" + allergyid + "&emergencyid=0&contactto=" + sharetype + "&contactname=" + Uri.EscapeDataString(Common.ConvertToString(txtname.Text)) + "&contactphone=" + Uri.EscapeDataString(Common.ConvertToString(txtphone.Text)) + "&countrycode=" + Uri.EscapeDataString(Common.ConvertToString(strselectcountryid)) + "&contactemail=" + Uri.EscapeDataString(Common.ConvertToString(txtemail.Text)) + "&userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString() + "&extuserid=0&isextemergencyid=0";
                    var httpClient1 = new HttpClient();
                    var mdocs1 = await httpClient1.GetStringAsync(strurl);
                    JArray codesellist = (JArray)JToken.Parse(mdocs1).First["insertemmergency"];
                    if (codesellist.Count > 0)
                    {
                        // A status greater than zero counts as success. Zero, a negative value or
                        // text that does not convert all lead to the error dialog.
                        int strresult = Common.ConvertToInt(codesellist[0]["status"].ToString());
                        if (strresult > 0)
                        {
                            AlertDialog("success", "Your allergy was added successfully.", "ok");
                        }
                        else
                        {
                            AlertDialog("Error", "We were unable to add the new allergy.", "ok");
                        }
                    }
                    else
                    {
                        AlertDialog("Error", "We were unable to add the new allergy.", "ok");
                    }
                    pg.Visibility = Android.Views.ViewStates.Gone;
                }
                catch (Exception ex)
                {
                    // Any exception during validation or either request only hides the progress
                    // panel and shows no message.
                    pg.Visibility = Android.Views.ViewStates.Gone;
                }
            }
            else
            {
                AlertDialog("Fail", "Check internet connection.", "ok");
                pg.Visibility = Android.Views.ViewStates.Gone;
            }
        }
        /// <summary>
        /// Only the exact lowercase title "success" attaches the handler that navigates to the
        /// allergy list. Every other title gets a button that just closes the dialog.
        /// </summary>
        private void AlertDialog(string maintitle, string message, string btntext)
        {
            Android.App.AlertDialog alert = new Android.App.AlertDialog.Builder(this).Create();
            alert.Window.SetGravity(GravityFlags.Center);
            alert.SetMessage(message);
            alert.SetTitle(maintitle);
            if (maintitle == "success")
            {
                alert.SetButton(btntext, handllerSuccess);
            }
            else
            {
                alert.SetButton(btntext, handllerNotingButton);
            }
            alert.Show();
        }
        /// <summary>
        /// Opens the allergy list when the success dialog's button is pressed.
        /// </summary>
        void handllerSuccess(object sender, DialogClickEventArgs e)
        {
            var Act = new Intent(this, typeof(AllergyListing));
            this.StartActivity(Act);
            this.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
        }
        /// <summary>
        /// The button returned by GetButton is discarded. The dialog closes through the default
        /// behaviour of an AlertDialog button.
        /// </summary>
        void handllerNotingButton(Object sender, DialogClickEventArgs e)
        {
            (sender as Android.App.AlertDialog).GetButton(e.Which);
        }

        private void Txtback_Click(object sender, EventArgs e)
        {
            var Act = new Intent(this, typeof(AllergyListing));
            this.StartActivity(Act);
            this.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);

        }

        /// <summary>
        /// Tag "1" means the toggle is off: a click shows the on image, sets Isshare to 1 and
        /// changes the Tag to "2". Any other Tag switches it back off.
        /// </summary>
        private void Imgon_Click(object sender, EventArgs e)
        {
            ImageView img = FindViewById<ImageView>(Resource.Id.imgon);
            if (((ImageView)sender).Tag.ToString() == "1")
            {
                img.SetImageResource(Resource.Drawable.on_click);
                Isshare = 1;
                img.Tag = "2";
            }
            else
            {
                img.SetImageResource(Resource.Drawable.off_click);
                Isshare = 0;
                img.Tag = "1";
            }
        }

        /// <summary>
        /// Records the chosen contact type and then scrolls the form to the same fixed offset used
        /// for the name field.
        /// </summary>
        private void Txthospital_Click(object sender, EventArgs e)
        {
            string tag = ((TextView)sender).Tag.ToString();
            bindshare(tag);
            FindViewById<EditText>(Resource.Id.txtname).Click += Txtname_Click;



            FindViewById<ScrollView>(Resource.Id.scrvwparent).ScrollTo(0, 700);

        }

        private void Txtname_Click(object sender, EventArgs e)
        {
            ScrollView scrollView2 = FindViewById<ScrollView>(Resource.Id.scrvwparent);
            scrollView2.ScrollTo(0, 700);
        }


        /// <summary>
        /// Every label is reset to the normal background first, so only the matched one ends up
        /// highlighted. A tag matches either by number or by name, ignoring case; for example
        /// "family" sets sharetype to 3. A tag that matches nothing leaves all labels normal and
        /// keeps the previous sharetype.
        /// </summary>
        public void bindshare(string tag)
        {

            TextView txthospital = FindViewById<TextView>(Resource.Id.txthospital);
            TextView txtdoctor = FindViewById<TextView>(Resource.Id.txtdoctor);
            TextView txtfamily = FindViewById<TextView>(Resource.Id.txtfamily);
            TextView txtfriend = FindViewById<TextView>(Resource.Id.txtfriends);

            txthospital.SetBackgroundResource(Resource.Drawable.icon_normal);
            txtdoctor.SetBackgroundResource(Resource.Drawable.icon_normal);
            txtfamily.SetBackgroundResource(Resource.Drawable.icon_normal);
            txtfriend.SetBackgroundResource(Resource.Drawable.icon_normal);

            if (tag == "1" || tag.ToUpper() == "HOSPITAL")
            {
                sharetype = 1;
                strsharetype = "Hospital";
                txthospital.SetBackgroundResource(Resource.Drawable.medium);
            }
            if (tag == "2" || tag.ToUpper() == "DOCTOR")
            {
                sharetype = 2;
                strsharetype = "Doctor";
                txtdoctor.SetBackgroundResource(Resource.Drawable.medium);
            }
            if (tag == "3" || tag.ToUpper() == "FAMILY")
            {
                sharetype = 3;
                strsharetype = "Family";
                txtfamily.SetBackgroundResource(Resource.Drawable.medium);
            }
            if (tag == "4" || tag.ToUpper() == "FRIEND")
            {
                sharetype = 4;
                strsharetype = "Friend";
                txtfriend.SetBackgroundResource(Resource.Drawable.medium);
            }
        }

        /// <summary>
        /// Reads the clicked label's Tag and passes it on, so one handler serves all five severity
        /// levels.
        /// </summary>
        private void Txtmild_Click(object sender, EventArgs e)
        {
            string tag = ((TextView)sender).Tag.ToString();
            bindallergyseverity(tag);
        }
        /// <summary>
        /// Works the same way as bindshare but with five levels, each highlighted with its own
        /// drawable. For example, tag "4" or "high" sets severity to 4, strseverity to "High" and
        /// imagestring to "A4". An unmatched tag resets every highlight but keeps the previous
        /// values.
        /// </summary>
        public void bindallergyseverity(string tag)
        {

            TextView txtmild = FindViewById<TextView>(Resource.Id.txtmild);
            TextView txtlow = FindViewById<TextView>(Resource.Id.txtlow);
            TextView txtmedium = FindViewById<TextView>(Resource.Id.txtmedium);
            TextView txthigh = FindViewById<TextView>(Resource.Id.txthigh);
            TextView txtsevere = FindViewById<TextView>(Resource.Id.txtsevere);
            txtmild.SetBackgroundResource(Resource.Drawable.icon_normal);
            txtlow.SetBackgroundResource(Resource.Drawable.icon_normal);
            txtmedium.SetBackgroundResource(Resource.Drawable.icon_normal);
            txthigh.SetBackgroundResource(Resource.Drawable.icon_normal);
            txtsevere.SetBackgroundResource(Resource.Drawable.icon_normal);

            if (tag == "1" || tag.ToUpper() == "MILD")
            {
                imagestring = "A1";
                severity = 1;
                strseverity = "Mild";
                txtmild.SetBackgroundResource(Resource.Drawable.mild);
            }
            if (tag == "2" || tag.ToUpper() == "LOW")
            {
                imagestring = "A2";
                severity = 2;
                strseverity = "Low";
                txtlow.SetBackgroundResource(Resource.Drawable.low);
            }
            if (tag == "3" || tag.ToUpper() == "MEDIUM")
            {
                imagestring = "A3";
                severity = 3;
                strseverity = "Medium";
                txtmedium.SetBackgroundResource(Resource.Drawable.medium);
            }
            if (tag == "4" || tag.ToUpper() == "HIGH")
            {
                imagestring = "A4";
                severity = 4;
                strseverity = "High";
                txthigh.SetBackgroundResource(Resource.Drawable.high_active);
            }
            if (tag == "5" || tag.ToUpper() == "SEVERE")
            {
                imagestring = "A5";
                severity = 5;
                strseverity = "Severe";
                txtsevere.SetBackgroundResource(Resource.Drawable.severe);
            }
        }
       
    }
}
