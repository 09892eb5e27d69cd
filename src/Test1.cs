/*
 * Collects a new allergy record and its emergency contact from a logged-in user, and can also run
 * a countdown that ends in an SOS request. OnCreate checks the session user id. If it is set,
 * OnCreate fills the allergy-type and country spinners from the web service and attaches shared
 * tap handlers; otherwise it opens Login. The severity, contact-type and share taps store their
 * choice in fields that saveALlergy checks. saveALlergy then sends two GET requests in a fixed
 * order, because the allergy id returned by the first goes into the second. The SOS countdown uses
 * a System.Timers.Timer whose ticks are moved to the UI thread, and sendsos is called once the
 * count passes t.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Linq;
using Newtonsoft.Json.Linq;
using static Android.Widget.AdapterView;
using Android.Gms.Ads;
using Android.Graphics;

namespace com.JalvaTor.com
{
    /// <summary>
    /// The instance fields hold the user's current choices between taps and are read when the form
    /// is submitted; the static strings are shared by every instance of the activity and keep their
    /// last values.
    /// </summary>
    [Activity(Label = "Test1")]
    public class Test1 : Activity
    {
        /// <summary>
        /// Filled by Spinner_ItemSelected from ID1, sent as the emergency contact's countrycode and
        /// also written into the txtcountrycode field.
        /// </summary>
        string strselectcountryid="";
        /// <summary>
        /// Holds the ID entry at the selected position, which is "0" when the placeholder row is
        /// chosen; it is sent as the allergytype parameter.
        /// </summary>
        string strselectAllergyID = "";
        /// <summary>
        /// A severity or sharetype of 0 means nothing is chosen yet, and saveALlergy rejects that.
        /// bindallergyseverity sets severity to 1-5 and bindshare sets sharetype to 1-4. Isshare is
        /// switched between 0 and 1 by Imgon_Click.
        /// </summary>
        Int32 severity = 0, sharetype = 0,Isshare=0;
        public static string imagestring = "", AllergyTypeImage = "", strseverity = "", strsharetype = "";
        /// <summary>
        /// Starts at 0 and is replaced by the status value returned from insertUpdateAllergy, so a
        /// second save from the same screen sends the earlier id.
        /// </summary>
        int allergyid = 0;
        public int Selected_ContactId=0;
        /// <summary>
        /// Name/ID and Name1/ID1 are parallel lists: the spinner position indexes both lists, and
        /// index 0 is always the placeholder row.
        /// </summary>
        List<string> ID, Name, Code,ID1, Name1, Code1;
        protected override async void OnCreate(Bundle savedInstanceState)
        {
             
            base.OnCreate(savedInstanceState);

            // The layout must be inflated before any FindViewById call below, or those lookups
            // find nothing.
            SetContentView(Resource.Layout.Test1);
            var spinner = FindViewById<Spinner>(Resource.Id.spinner1);
            spinner.ItemSelected +=
            delegate (object sender, ItemSelectedEventArgs e)
            {
                if (spinner.SelectedItem.ToString().Equals(spinner.SelectedItem.ToString()))
                {
                }
            };



            // A user id that is missing or not above zero counts as logged out.
            if (Common.ConvertToInt(Common.Getsession("userid")) > 0)
            {
                // Both loaders are async void and are not awaited, so their requests overlap and
                // OnCreate finishes before the spinners are filled. The click handlers below are
                // attached at once.
                bindspinner();
                bindAllergylist();
                // The five severity views share one handler; each view's Tag chooses the level.
                FindViewById<TextView>(Resource.Id.txtani).Click += Txtmild_Click;
                FindViewById<TextView>(Resource.Id.txtdrug).Click += Txtmild_Click;

                FindViewById<TextView>(Resource.Id.txtfood).Click += Txtmild_Click;

                FindViewById<TextView>(Resource.Id.txtother).Click += Txtmild_Click;
                FindViewById<TextView>(Resource.Id.txtinsect).Click += Txtmild_Click;

                // The four contact-type views share one handler, keyed by Tag in the same way.
                FindViewById<TextView>(Resource.Id.txtmild).Click += Txthospital_Click;
                FindViewById<TextView>(Resource.Id.txtdoctor).Click += Txthospital_Click;
                FindViewById<TextView>(Resource.Id.txtfamily).Click += Txthospital_Click;
                FindViewById<TextView>(Resource.Id.txtfriend).Click += Txthospital_Click;
                FindViewById<ImageView>(Resource.Id.imgon).Click += Imgon_Click;
                FindViewById<TextView>(Resource.Id.txtback).Click += Txtback_Click;
                FindViewById<TextView>(Resource.Id.txtdone).Click += Txtdone_Click;
                FindViewById<LinearLayout>(Resource.Id.lnsos).Click += Lnsos_Click;
                // The four navigation layouts share L1_Click, which picks the target screen from
                // each layout's Tag.
                FindViewById<LinearLayout>(Resource.Id.L1).Click += L1_Click;
                FindViewById<LinearLayout>(Resource.Id.L2).Click += L1_Click;
                FindViewById<LinearLayout>(Resource.Id.L3).Click += L1_Click;
                FindViewById<LinearLayout>(Resource.Id.L4).Click += L1_Click;
                LinearLayout lnfreead = FindViewById<LinearLayout>(Resource.Id.lnfreead);
                // Either flag equal to 1 hides the ad container; otherwise a default ad request is
                // loaded into the AdView.
                if (Common.ConvertToInt(Common.Getsession("isadfree")) == 1 || Common.ConvertToInt(Common.Getsession("ispremium")) == 1)
                {
                    lnfreead.Visibility = ViewStates.Gone;
                }
                else
                {
                    var ads = FindViewById<AdView>(Resource.Id.adview);
                    AdRequest.Builder builder = new AdRequest.Builder();
                    ads.LoadAd(builder.Build());
                }
            }
            else
            {
                Intent intent = new Intent(this, typeof(Login));
                StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }

        }
        /// <summary>
        /// Rebuilds the allergy-type lists from getAllergyTypeList. Only the first property of the
        /// first object in the returned array is read, and it must hold an array of items with Name
        /// and typeId. For example, [{"k":[{"Name":"Food","typeId":"3"}]}] yields Name
        /// ["Name","Food"] and ID ["0","3"].
        /// </summary>
        public async void bindAllergylist()
        {
            Name = new List<string>();
            ID = new List<string>(); Code = new List<string>();
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    string url = Common.GetServiceURL() + "getAllergyTypeList";
                    var result = await new HttpClient().GetStringAsync(url);
                    var arr = JArray.Parse(result);
                    foreach (JObject obj in arr)
                    {

                        // The two breaks stop after the first property of the first object, so any
                        // later entries in the response are ignored.
                        foreach (var pair in obj)
                        {
                            var objResult = pair.Value.ToArray();
                            Name.Add("Name");
                            ID.Add("0");
                            for (int ct = 0; ct < (objResult.Length); ct++)
                            {
                                Name.Add(objResult[ct]["Name"].ToString());
                                ID.Add(objResult[ct]["typeId"].ToString());
                            }
                            break;
                        }
                        break;

                    }


                }
                catch (System.Exception)
                {
                    // Any failure here, including a JSON shape that doesn't match, shows the
                    // no-internet dialog. The lists keep whatever was added before the failure.
                    AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");

                }
            }

            // The adapter is bound even when there is no network, in which case the spinner has no
            // items and saveALlergy falls back to the "Name" placeholder.
            ArrayAdapter<string> adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, Name);

            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            Spinner spinner = FindViewById<Spinner>(Resource.Id.spiAllergyType);
            spinner.Adapter = adapter;
            spinner.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(SpinnerAllergy_ItemSelected);
        }
        void SpinnerAllergy_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // e.Position indexes ID, which lines up with Name, so position 0 gives the placeholder
            // id "0".
            strselectAllergyID = ID[e.Position].ToString();

        }
        /// <summary>
        /// Same pattern as bindAllergylist, reading getCountryList. Each row is shown as "Name (
        /// countryCode )" under a "Code" placeholder. Failures are caught with no message, and the
        /// lists keep what was already added.
        /// </summary>
        public async void bindspinner()
        {
            Name1 = new List<string>(); ID1 = new List<string>();
            Code1 = new List<string>();
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    string url = Common.GetServiceURL() + "getCountryList";
                    var result = await new HttpClient().GetStringAsync(url);
                    var arr = JArray.Parse(result);
                    foreach (JObject obj in arr)
                    {

                        foreach (var pair in obj)
                        {
                            var objResult = pair.Value.ToArray();
                            Name1.Add("Code");
                            ID1.Add("0");
                            Code1.Add("0");
                            for (int ct = 0; ct < (objResult.Length); ct++)
                            {
                                // For example, Name "Canada" with countryCode "1" is shown as
                                // "Canada ( 1 )". The matching countryid goes into ID1 at the same
                                // index.
                                Name1.Add(objResult[ct]["Name"].ToString()+" ( "+objResult[ct]["countryCode"].ToString()+" )");
                                ID1.Add(objResult[ct]["countryid"].ToString());
                                Code1.Add(objResult[ct]["countryCode"].ToString());
                            }
                            break;
                        }
                        break;

                    }


                }
                catch (System.Exception)
                {


                }
            }

            // spinner1 already has the anonymous ItemSelected handler from OnCreate; this adds
            // Spinner_ItemSelected next to it.
            Spinner spinner = FindViewById<Spinner>(Resource.Id.spinner1);
            ArrayAdapter<string> adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, Name1);

            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

            spinner.Adapter = adapter;
            spinner.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(Spinner_ItemSelected);

        }
        void Spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // The position indexes ID1, which lines up with Name1, so the placeholder row gives
            // "0".
            strselectcountryid = ID1[e.Position].ToString();

        }
        /// <summary>
        /// Linear search for the first item whose text equals myString. It returns 0 when nothing
        /// matches, which looks the same as a match at position 0.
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
        /// Length of the SOS countdown in timer ticks (one per second), also used as the progress
        /// bar maximum.
        /// </summary>
        int t = 10;
        /// <summary>
        /// Sets up the bar, starts the timer, then shows the overlay. Removing the cancel handler
        /// before adding it keeps a single subscription when SOS is tapped more than once.
        /// </summary>
        private void Lnsos_Click(object sender, EventArgs e)
        {

            FnInitializeCircleBar();

            FnStartTimer();
            FindViewById<LinearLayout>(Resource.Id.lnsleep).Visibility = ViewStates.Visible;
            FindViewById<Button>(Resource.Id.btncan).Click -= Btncancel_Click;
            FindViewById<Button>(Resource.Id.btncan).Click += Btncancel_Click;
        }
        /// <summary>
        /// Hides the overlay, stops the timer and resets the bar and counter to 0, so sendsos is
        /// not reached.
        /// </summary>
        private void Btncancel_Click(object sender, EventArgs e)
        {
            FindViewById<LinearLayout>(Resource.Id.lnsleep).Visibility = ViewStates.Gone;
            Timer.Enabled = false;
            initCircularProgressBar.ClearAnimation();
            // The view is fetched again by the same id, so the field points to the same view after
            // the reset.
            initCircularProgressBar = null;
            initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.myCircle);
            secondUpdate = 0;
            initCircularProgressBar.SetProgress(secondUpdate);
        }
        /// <summary>
        /// Timer, bar and counter are shared by FnStartTimer, FnUpdateProgress and Btncancel_Click,
        /// which all run on the UI thread.
        /// </summary>
        private System.Timers.Timer Timer;
        private InitCircularProgressClass initCircularProgressBar;
        private int secondUpdate;
        /// <summary>
        /// Sets the maximum to t on both the wrapper and its inner circular bar, and starts the
        /// progress at 0.
        /// </summary>
        private void FnInitializeCircleBar()
        {

            initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.myCircle);

            initCircularProgressBar.SetMax(t);

            initCircularProgressBar.ClearAnimation();

            initCircularProgressBar.SetTextSize(60.0f);

            initCircularProgressBar.SetTextColor(Color.ParseColor("#000000"));

            initCircularProgressBar.SetTextTypeFaceBold();

            initCircularProgressBar.SetProgress(0);

            initCircularProgressBar.GetCircularProgressBar().SetCircleWidth(40);

            initCircularProgressBar.GetCircularProgressBar().SetMax(t);

            initCircularProgressBar.GetCircularProgressBar().SetPrimaryColor(Color.ParseColor("#2caab3"));

            initCircularProgressBar.GetCircularProgressBar().SetBackgroundColor(Color.ParseColor("#da2724"));

        }
        private void FnStartTimer()
        {
            // Disables any earlier timer so a repeated tap doesn't leave two countdowns ticking.
            if (Timer != null) Timer.Enabled = false;
            secondUpdate = 0;
            Timer = new System.Timers.Timer();

            // 1000 ms, so each tick is one second of the countdown.
            Timer.Interval = 1000;

            Timer.Elapsed += OnTimedEvent;
             
            Timer.Enabled = true;

        }
        /// <summary>
        /// Elapsed is raised on a thread-pool thread, and views may only be changed on the UI
        /// thread, so the update is posted there.
        /// </summary>
        private void OnTimedEvent(object sender,
                                  System.Timers.ElapsedEventArgs e) => RunOnUiThread(new Action(FnUpdateProgress));
        /// <summary>
        /// With t = 10, ticks 1 to 10 show 9 down to 0. Tick 11 goes past t, so the overlay is
        /// hidden, the timer is stopped, the bar is reset and sendsos runs, about eleven seconds
        /// after the tap.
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
                FindViewById<LinearLayout>(Resource.Id.lnsleep).Visibility = ViewStates.Gone;
                Timer.Enabled = false;
                initCircularProgressBar.ClearAnimation();
                initCircularProgressBar = null;
                initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.myCircle);
                secondUpdate = 0;
                initCircularProgressBar.SetProgress(secondUpdate);
                sendsos();
            }
        }
        /// <summary>
        /// Sends the session user id and the stored latitude and longitude in the query string. The
        /// response must be an array whose first element has a sendSosEmail array. A first status
        /// of "1" shows nothing; any other status or an empty array shows an error. A network or
        /// parse failure shows the no-internet dialog.
        /// </summary>
        public async void sendsos()
        {
            try
            {
                string lat = Common.Getsession("Latitude");
                string lng = Common.Getsession("Longitude");
            
                string _URL = Common.GetServiceURL() + "sendSosEmail?userid=" + Common.ConvertToInt(Common.Getsession("userid")) + "&lat="+lat+"&lng="+lng;
                var result = await new HttpClient().GetStringAsync(_URL);
                var Jarr1 = JArray.Parse(result);
                JArray sosresult = (JArray)Jarr1.First["sendSosEmail"];
                if (sosresult.Count > 0)
                {
                    if (sosresult[0]["status"].ToString() == "1")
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
        /// nothing. Each layout must have a Tag, since ToString is called on it.
        /// </summary>
        private void L1_Click(object sender, EventArgs e)
        {
            string tag = ((LinearLayout)sender).Tag.ToString();
            if (tag == "1")
            {
                Intent intent = new Intent(this, typeof(Dashboard));
                StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
            if (tag == "2")
            {
                Intent intent = new Intent(this, typeof(AllergyListing));
                StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }

            if (tag == "3")
            {
                Intent intent = new Intent(this, typeof(Friends));
                StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
            if (tag == "4")
            {
                Intent intent = new Intent(this, typeof(Network));
                StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
        }
        private void Txtdone_Click(object sender, EventArgs e)
        {
            saveALlergy();

        }
        /// <summary>
        /// Checks run in a fixed order, and the first failing one shows a warning and returns
        /// before any request is made. The allergy is then saved, and its returned id is used to
        /// save the emergency contact.
        /// </summary>
        public async void saveALlergy()
        {
            var txtshort =
  FindViewById<EditText>(Resource.Id.txtshort);

            var txtnotes =
      FindViewById<EditText>(Resource.Id.txtnotes);
            var txtrecommed = FindViewById<EditText>(Resource.Id.txtrecommed);
            var code = FindViewById<EditText>(Resource.Id.txtcountrycode);
            Spinner spinner = FindViewById<Spinner>(Resource.Id.spiAllergyType);
            var txtname = FindViewById<EditText>(Resource.Id.txtsharename);

            // When a spinner has no selection, the "Name" and "Code" fallbacks match the
            // placeholder rows, so the type and country-code checks below reject them.
            string txtallergytype = spinner.SelectedItem?.ToString() ?? "Name";
            string countrycode = FindViewById<Spinner>(Resource.Id.spinner1).SelectedItem?.ToString() ?? "Code";
            string allergytype = spinner.SelectedItem?.ToString();
            var Number = FindViewById<EditText>(Resource.Id.txtnumber);
            EditText txtemail = FindViewById<EditText>(Resource.Id.txtemail);
            LinearLayout pg = FindViewById<LinearLayout>(Resource.Id.pgr);
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    // Rejects either placeholder text as "no allergy type chosen".
                    if (txtallergytype.Equals("Ex: pill,capsule,syrup etc.") || txtallergytype.Equals("Name"))
                    { AlertDialog("Warning", "Please select allergy type.", "ok"); return; }
                    if (severity == 0)
                    { AlertDialog("Warning", "Please select allergy severity.", "ok"); return; }
                    if (txtshort.Text == string.Empty) { AlertDialog("Warning", "Please enter a short description for your allergy.", "ok"); return; }
                    if (txtnotes.Text == string.Empty) { AlertDialog("Warning", "Please enter notes for your allergy.", "ok"); return; }
                    if (txtrecommed.Text == string.Empty) { AlertDialog("Warning", "Please enter recommended medication.", "ok"); return; }
                    if (sharetype == 0) { AlertDialog("Warning", "Please select emergency contact type.", "ok"); return; }
                    if (txtname.Text == string.Empty) { AlertDialog("Warning", "Please enter emergency contact name.", "ok"); return; }
                    if (countrycode.Equals("Code"))
                    { AlertDialog("Warning", "Please select proper country code.", "ok"); return; }
                    if (Number.Text == string.Empty) { AlertDialog("Warning", "Please enter your mobile number.", "ok"); return; }
                    // An empty email and one that fails Common.IsValidEmail both show the same
                    // warning.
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
                    // The progress overlay is shown only once every check has passed.
                    pg.Visibility = ViewStates.Visible;

                    // Free-text fields are URL-escaped. The selected type id, severity name, share
                    // flag and current allergyid are sent as they are.
                    string _URL = Common.GetServiceURL()+ "insertUpdateAllergy?allergytype="+ strselectAllergyID + "&shortdesc="+Uri.EscapeDataString(Common.ConvertToString(txtshort.Text))+ "&notes="+Uri.EscapeDataString(Common.ConvertToString(txtnotes.Text))+ "&recomed="+Uri.EscapeDataString(Common.ConvertToString(txtrecommed.Text))+ "&userid="+Common.ConvertToInt(Common.Getsession("userid"))+ "&allergyid="+allergyid+ "&isshared="+Isshare+"&level="+strseverity;
                    var result = await new HttpClient().GetStringAsync(_URL);
                    var Jarr1 = JArray.Parse(result);
                    JArray allergyresult = (JArray)Jarr1.First["inserallergy"];
                    if (allergyresult.Count > 0)
                    {
                        // The status field of the first row is taken as the allergy id. If the
                        // array is empty, allergyid keeps its previous value.
                        allergyid = Common.ConvertToInt(allergyresult[0]["status"].ToString());
                    }
                    code.Text = strselectcountryid;
                    // This request needs the allergyid from the call above, so the two calls must
                    // stay in this order.
                    _URL = Common.GetServiceURL()+ "insertUpdateEmmergency?allergyid="+allergyid+ "&emergencyid=0&contactto="+sharetype+ "&contactname="+Uri.EscapeDataString(Common.ConvertToString(txtname.Text))+ "&contactphone="+Uri.EscapeDataString(Common.ConvertToString(Number.Text))+ "&countrycode="+strselectcountryid+ "&contactemail="+Uri.EscapeDataString(txtemail.Text)+ "&userid="+Common.ConvertToInt(Common.Getsession("userid"))+ "&extuserid=0&isextemergencyid=0";
                    result = await new HttpClient().GetStringAsync(_URL);
                    Jarr1 = JArray.Parse(result);
                    JArray emergencyresult = (JArray)Jarr1.First["insertemmergency"];
                    if (emergencyresult.Count > 0)
                    {
                        var status = Common.ConvertToInt(emergencyresult[0]["status"].ToString());
                        // A positive status uses the exact title "success", which makes
                        // AlertDialog attach handllerSuccess, so tapping the button opens
                        // AllergyListing.
                        if (status > 0)
                            AlertDialog("success", "Your allergy was added successfully.", "ok");
                        else
                            AlertDialog("Error", "We were unable to add the new allergy.", "ok");
                      

                    }
                    else
                    {

                        AlertDialog("Error", "We were unable to add the new allergy.", "ok");
                    }
                    pg.Visibility = ViewStates.Gone;

                }
                catch (System.Exception)
                {
                    // Any failure in either request only hides the progress overlay; no message is
                    // shown.
                    pg.Visibility = ViewStates.Gone;
                    return;
                }
            }
            else
            {
                AlertDialog("Fail", "Check internet connection.", "ok"); pg.Visibility = ViewStates.Gone;
            }
        }
        /// <summary>
        /// Only the exact lowercase title "success" gets the navigating handler; every other title
        /// gets handllerNotingButton.
        /// </summary>
        private void AlertDialog(string maintitle, string message, string btntext)
        {
            var dialog = new AlertDialog.Builder(this).Create();
            dialog.Window.SetGravity(Android.Views.GravityFlags.Center);
            dialog.SetMessage(message);
            dialog.SetTitle(maintitle);
            if (maintitle == "success")
            {
                dialog.SetButton(btntext, handllerSuccess);
            }
            else
            {
                dialog.SetButton(btntext, handllerNotingButton);
            }
            dialog.Show();
        }
        /// <summary>
        /// Opens the allergy list after the user acknowledges a successful save.
        /// </summary>
        private void handllerSuccess(object sender, DialogClickEventArgs e)
        {
            Intent intent = new Intent(this, typeof(AllergyListing));
            StartActivity(intent);
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);

        }
        /// <summary>
        /// Used for warnings and errors: it only looks up the pressed button, so tapping it just
        /// closes the dialog.
        /// </summary>
        private void handllerNotingButton(object sender, DialogClickEventArgs e)
        {
            (sender as AlertDialog).GetButton(e.Which);
        }
        private void Txtback_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(AllergyListing));
            StartActivity(intent);
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }
        /// <summary>
        /// Reads the Tag of the tapped view and updates the view found by id, which is the same
        /// view. Tag "1" switches to the offb image with Isshare 1 and sets Tag "2"; any other tag
        /// switches back to on with Isshare 0.
        /// </summary>
        private void Imgon_Click(object sender, EventArgs e)
        {
            ImageView imgon = FindViewById<ImageView>(Resource.Id.imgon);
            if (((ImageView)sender).Tag.ToString() == "1")
            {
                imgon.SetImageResource(Resource.Drawable.offb);
                Isshare = 1;
                imgon.Tag = "2";
            }
            else
            {
                imgon.SetImageResource(Resource.Drawable.on);
                Isshare = 0;
                imgon.Tag = "1";
            }
        }
        private void Txthospital_Click(object sender, EventArgs e)
        {
            string tag = ((TextView)sender).Tag.ToString();
            bindshare(tag);
        }
        /// <summary>
        /// Resets all four contact-type backgrounds, then highlights the one that matches. The tag
        /// can be a number or a case-insensitive name, such as "2" or "doctor" giving sharetype 2.
        /// An unknown tag leaves none highlighted and sharetype unchanged. The hospital choice uses
        /// the txtmild view.
        /// </summary>
        public void bindshare(string tag)
        {

            var txtdoctor = FindViewById<TextView>(Resource.Id.txtdoctor);
            var txthospital = FindViewById<TextView>(Resource.Id.txtmild);
            var txtfamily = FindViewById<TextView>(Resource.Id.txtfamily);
            var txtfriend = FindViewById<TextView>(Resource.Id.txtfriend);
            txtdoctor.SetBackgroundResource(Resource.Drawable.roundcdrolbtn);
            txthospital.SetBackgroundResource(Resource.Drawable.roundcdrolbtn);
            txtfamily.SetBackgroundResource(Resource.Drawable.roundcdrolbtn);
            txtfriend.SetBackgroundResource(Resource.Drawable.roundcdrolbtn);
            if (tag == "1" || tag.ToUpper() == "HOSPITAL")
            {
                sharetype = 1;
                strsharetype = "Hospital";
                txthospital.SetBackgroundResource(Resource.Drawable.san);
            }
            if (tag == "2" || tag.ToUpper() == "DOCTOR")
            {   
                sharetype = 2;
                strsharetype = "Doctor";
                txtdoctor.SetBackgroundResource(Resource.Drawable.san);
            }
            if (tag == "3" || tag.ToUpper() == "FAMILY")
            {
                sharetype = 3;
                strsharetype = "Family";
                txtfamily.SetBackgroundResource(Resource.Drawable.san);
            }
            if (tag == "4" || tag.ToUpper() == "FRIEND")
            {
                sharetype = 4;
                strsharetype = "Friend";

                txtfriend.SetBackgroundResource(Resource.Drawable.san);
            }

        }
        private void Txtmild_Click(object sender, EventArgs e)
        {
            string tag = ((TextView)sender).Tag.ToString();
            bindallergyseverity(tag);
        }
        /// <summary>
        /// Resets all five backgrounds, then highlights the matching level with its own drawable.
        /// For example, tag "4" or "high" sets severity 4, strseverity "High" and imagestring "A4".
        /// The local names don't match the view ids they are looked up by, and an unknown tag
        /// leaves the earlier severity in place.
        /// </summary>
        public void bindallergyseverity(string tag)
        {

            var txtmild = FindViewById<TextView>(Resource.Id.txtani);
            var txtlow = FindViewById<TextView>(Resource.Id.txtdrug);
            var txtmedium = FindViewById<TextView>(Resource.Id.txtfood);
            var txthigh = FindViewById<TextView>(Resource.Id.txtother);
            var txtsevere = FindViewById<TextView>(Resource.Id.txtinsect);
            txtmild.SetBackgroundResource(Resource.Drawable.roundcdrolbtn);
            txtlow.SetBackgroundResource(Resource.Drawable.roundcdrolbtn);
            txtmedium.SetBackgroundResource(Resource.Drawable.roundcdrolbtn);
            txthigh.SetBackgroundResource(Resource.Drawable.roundcdrolbtn);
            txtsevere.SetBackgroundResource(Resource.Drawable.roundcdrolbtn);
            if (tag == "1" || tag.ToUpper() == "MILD")
            {
                imagestring = "A1";
                severity = 1;
                strseverity = "Mild";
                txtmild.SetBackgroundResource(Resource.Drawable.sgreen);
            }
            if (tag == "2" || tag.ToUpper() == "LOW")
            {
                imagestring = "A2";
                severity = 2;
                strseverity = "Low";
                txtlow.SetBackgroundResource(Resource.Drawable.syellow);
            }
            if (tag == "3" || tag.ToUpper() == "MEDIUM")
            {
                imagestring = "A3";
                severity = 3;
                strseverity = "Medium";
                txtmedium.SetBackgroundResource(Resource.Drawable.san);
            }
            if (tag == "4" || tag.ToUpper() == "HIGH")
            {
                imagestring = "A4";
                severity = 4;
                strseverity = "High";
                txthigh.SetBackgroundResource(Resource.Drawable.sorange);
            }
            if (tag == "5" || tag.ToUpper() == "SEVERE")
            {
                imagestring = "A5";
                severity = 5;
                strseverity = "Severe";
                txtsevere.SetBackgroundResource(Resource.Drawable.sred);
            }

        }

        
    }
}
