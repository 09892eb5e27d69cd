/*
 * Lets a signed-in user edit one allergy record, and also runs an SOS countdown. In edit mode,
 * bindAllergylist fills the allergy-type spinner first and then calls getAllergyData, which fills
 * the form and selects the spinner entry that matches the saved record. Severity labels, the share
 * toggle and the spinner set fields that saveALlergy checks and sends to the insertUpdateAllergy
 * service. The SOS button starts a ten-second timer and sends the SOS when it runs out. The cancel
 * button stops it first. Dialogs titled "success" go to the allergy listing, and any other title
 * just closes.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.Net.Wifi;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using static Android.Views.ViewGroup;
using Android.Text;
using Android.Telephony;
using Android.Locations;

namespace com.JalvaTor.com
{
    /// <summary>
    /// Portrait-only activity. Fields hold the form state between the event handlers and the async
    /// service calls.
    /// </summary>
    [Activity(Label = "EditAllergy", ScreenOrientation = ScreenOrientation.Portrait)]
    public class EditAllergy : Activity
    {
        /// <summary>
        /// Set only by bindallergyseverity, from "A1" to "A5". strseverity receives the matching
        /// level name ("Mild" to "Severe"), which saveALlergy sends as the level parameter.
        /// </summary>
        public static string imagestring = "";
        public static string AllergyTypeImage = "";
        /// <summary>
        /// Type id sent as the allergytype parameter. It is set from the loaded record's TypeId, or
        /// by the spinner handler, which gives "0" for the placeholder entry.
        /// </summary>
        string strselectAllergyID = "";
        /// <summary>
        /// Severity from 1 to 5. Zero means no level has been chosen yet, and saveALlergy refuses
        /// to save in that case.
        /// </summary>
        int severity = 0;
        int sharetype = 0;
        public static string strseverity = "";
        public static string strsharetype = "";
        /// <summary>
        /// Share flag, 0 or 1, sent as isshared. The loaded record and the toggle image both set
        /// it.
        /// </summary>
        int Isshare = 0;
        public int Selected_ContactId = 0;
        /// <summary>
        /// AllergyID and frdcount come from the intent extra. AllergyID is replaced by the id the
        /// server returns after a save.
        /// </summary>
        int AllergyID = 0;
        int frdcount = 0;
        /// <summary>
        /// Parallel lists indexed by spinner position. Index 0 is the placeholder, with ID "0".
        /// </summary>
        List<string> ID = null;
        List<string> Name = null;
        List<string> Code = null;
        /// <summary>
        /// SOS countdown state: secondUpdate counts ticks of the one-second timer up to t.
        /// </summary>
        System.Timers.Timer Timer;
        InitCircularProgressClass initCircularProgressBar;
        int secondUpdate;
        /// <summary>
        /// Countdown length in seconds. It is also the progress bar's maximum and its starting
        /// value.
        /// </summary>
        int t = 10;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.AddEditAllergy);
            // The extra has the form "allergyId~friendCount". For example, "12~3" gives AllergyID
            // 12 and frdcount 3. Txtback_Click builds the same format when it goes back.
            string Allergysstring = Intent.GetStringExtra("AllerrgyID");
            var strA = Allergysstring.Split('~');
            AllergyID = Common.ConvertToInt(strA[0].ToString());
            frdcount = Common.ConvertToInt(strA[1].ToString());
            // Only a session with a positive user id gets the form. Otherwise the user is sent to
            // Login.
            if (Common.ConvertToInt(Common.Getsession("userid")) > 0)
            {
                TextView hd = FindViewById<TextView>(Resource.Id.txthd);
                // A positive id means edit mode. The header changes, and the spinner and record
                // are loaded in the background.
                if (AllergyID > 0)
                {
                    hd.Text = "Edit Allergy";
                    //bind allergy data
                    bindAllergylist();
                }

                // All five severity labels share one handler. It reads each label's Tag ("1" to
                // "5") to tell them apart.
                TextView txtMild = FindViewById<TextView>(Resource.Id.txtMild);
                txtMild.Click += Txtmild_Click;
                TextView txtLow = FindViewById<TextView>(Resource.Id.txtLow);
                txtLow.Click += Txtmild_Click;
                TextView txtMedieum = FindViewById<TextView>(Resource.Id.txtMedieum);
                txtMedieum.Click += Txtmild_Click;
                TextView txthigh = FindViewById<TextView>(Resource.Id.txthigh);
                txthigh.Click += Txtmild_Click;
                TextView txtSevere = FindViewById<TextView>(Resource.Id.txtSevere);
                txtSevere.Click += Txtmild_Click;

                ImageView imgon = FindViewById<ImageView>(Resource.Id.imgon);
                imgon.Click += Imgon_Click;

                TextView txtback = FindViewById<TextView>(Resource.Id.txtback);
                txtback.Click += Txtback_Click;
                TextView txtdone = FindViewById<TextView>(Resource.Id.txtdone);
                txtdone.Click += Txtdone_Click;

                // The four navigation layouts share L1_Click, which switches on their Tag. The SOS
                // layout has its own handler.
                LinearLayout L1 = FindViewById<LinearLayout>(Resource.Id.l1);
                L1.Click += L1_Click;
                LinearLayout L2 = FindViewById<LinearLayout>(Resource.Id.l2);
                L2.Click += L1_Click;
                LinearLayout L3 = FindViewById<LinearLayout>(Resource.Id.l3);
                L3.Click += L1_Click;
                LinearLayout L4 = FindViewById<LinearLayout>(Resource.Id.l4);
                L4.Click += L1_Click;
                LinearLayout L5 = FindViewById<LinearLayout>(Resource.Id.lnsos);
                L5.Click += Lnsos_Click;

                LinearLayout adMobView = FindViewById<LinearLayout>(Resource.Id.admob);
                // Ad-free or premium sessions hide the ad container. Every other session loads a
                // banner request.
                if (Common.ConvertToInt(Common.Getsession("isadfree")) == 1 || Common.ConvertToInt(Common.Getsession("ispremium")) == 1)
                {
                    adMobView.Visibility = ViewStates.Gone;
                }
                else
                {
                    AdView mAdView = FindViewById<AdView>(Resource.Id.adView);
                    AdRequest.Builder adRequest = new AdRequest.Builder();
                    mAdView.LoadAd(adRequest.Build());
                }
            }
            else
            {
                // With no signed-in user, the Login screen opens instead of the form.
                Intent intent = new Intent(this, typeof(Login));
                StartActivity(intent);
                OverridePendingTransition(Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out);
            }
        }
        /// <summary>
        /// Asks the service whether the user has SOS contacts. With status "1", it sets up the
        /// circular bar, starts the countdown and shows the phone panel. Any other status shows a
        /// warning. An empty result does nothing, and any exception shows the no-internet dialog.
        /// </summary>
        private async void Lnsos_Click(object sender, EventArgs e)
        {
            try
            {
                string API_URL = Common.GetServiceURL() + "checksoscontact?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString();
                var json = await new HttpClient().GetStringAsync(API_URL);
                JArray result = (JArray)JArray.Parse(json).First["checksoscontact"];

                if (result.Count > 0)
                {
                    if (result[0]["status"].ToString() == "1")
                    {
                        FnInitializeCircleBar();
                        FnStartTimer();
                        LinearLayout lphone = FindViewById<LinearLayout>(Resource.Id.lphone);
                        lphone.Visibility = ViewStates.Visible;
                        Button Btncancel = FindViewById<Button>(Resource.Id.Btncancel);
                        // Removing the handler before adding it keeps exactly one cancel
                        // subscription, even if SOS is tapped several times.
                        Btncancel.Click -= Btncancel_Click;
                        Btncancel.Click += Btncancel_Click;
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
        /// Cancels the countdown without sending. It hides the panel, stops the timer and resets
        /// the bar to 0, the same reset FnUpdateProgress does before sending.
        /// </summary>
        private void Btncancel_Click(object sender, EventArgs e)
        {
            LinearLayout lphone = FindViewById<LinearLayout>(Resource.Id.lphone);
            lphone.Visibility = ViewStates.Gone;
            Timer.Enabled = false;
            initCircularProgressBar.ClearAnimation();
            initCircularProgressBar = null;
            initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.actBarView);
            secondUpdate = 0;
            initCircularProgressBar.SetProgress(secondUpdate);
        }
        /// <summary>
        /// Sets up the bar with maximum t and a full starting value of t. The countdown then lowers
        /// it by one each second.
        /// </summary>
        private void FnInitializeCircleBar()
        {
            initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.actBarView);
            initCircularProgressBar.SetMax(t);
            initCircularProgressBar.ClearAnimation();
            initCircularProgressBar.SetTextSize(60);
            initCircularProgressBar.SetTextColor(Android.Graphics.Color.ParseColor("#000000"));
            initCircularProgressBar.SetTextTypeFaceBold();
            initCircularProgressBar.SetProgress(t);
            initCircularProgressBar.GetCircularProgressBar().SetCircleWidth(40);
            initCircularProgressBar.GetCircularProgressBar().SetMax(t);
            initCircularProgressBar.GetCircularProgressBar().SetPrimaryColor(Android.Graphics.Color.ParseColor("#2caab3"));
            initCircularProgressBar.GetCircularProgressBar().SetBackgroundColor(Android.Graphics.Color.ParseColor("#da2724"));
        }
        /// <summary>
        /// Stops any timer that is already running, so repeated SOS taps do not stack tick
        /// handlers. It then restarts the count at zero with a new timer that fires every 1000 ms.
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
        /// System.Timers raises Elapsed off the UI thread, so the view update is posted to the UI
        /// thread.
        /// </summary>
        private void OnTimedEvent(Object sender, System.Timers.ElapsedEventArgs e)
        {
            RunOnUiThread(FnUpdateProgress);
        }
        /// <summary>
        /// Each tick adds one to secondUpdate. While it stays at or below t, the bar shows the
        /// seconds left. For example, tick 3 shows 7 and tick 10 shows 0. Tick 11 takes the else
        /// branch: it resets everything as cancel does and then sends the SOS, so the send happens
        /// about eleven seconds after the start.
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
                LinearLayout lphone = FindViewById<LinearLayout>(Resource.Id.lphone);
                lphone.Visibility = ViewStates.Gone;
                Timer.Enabled = false;
                initCircularProgressBar.ClearAnimation();
                initCircularProgressBar = null;
                initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.actBarView);
                secondUpdate = 0;
                initCircularProgressBar.SetProgress(secondUpdate);
                // Reached only when the countdown finishes without the cancel button being
                // pressed.
                sendsos();
            }
        }
        //SOS email API
        public async void sendsos()
        {
            try
            {
                string Latitude = Common.Getsession("Latitude");
                string Longitude = Common.Getsession("Longitude");
                // Latitude and longitude are appended to the query string exactly as they are
                // stored in the session.
                string API_URL = Common.GetServiceURL() + "sendSosEmail?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString() + "&lat=" + Latitude + "&lng=" + Longitude;
                var json = await new HttpClient().GetStringAsync(API_URL);
                JArray result = (JArray)JArray.Parse(json).First["sendSosEmail"];
                if (result.Count == 0 || result[0]["status"].ToString() != "1")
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
        /// Fills the form from the getAllergybyId record and shows the progress layout during the
        /// request. An empty result leaves the form as it was. Exceptions only hide the progress
        /// layout. With no network, a connectivity dialog appears instead.
        /// </summary>
        public async void getAllergyData(int AllergyID)
        {
            LinearLayout pg = FindViewById<LinearLayout>(Resource.Id.pg);
            if (Common.IsNetworkAvailable(this))
            {
                pg.Visibility = ViewStates.Visible;
                try
                {
                    string API_URL = Common.GetServiceURL() + "getAllergybyId?allergyid=" + AllergyID.ToString();
                    var json = await new HttpClient().GetStringAsync(API_URL);
                    JArray result = (JArray)JArray.Parse(json).First["allergybyid"];

                    EditText Txtshortdesc = FindViewById<EditText>(Resource.Id.txtshortdesc);
                    EditText edtNotes = FindViewById<EditText>(Resource.Id.edtNotes);
                    EditText Txtmedcine = FindViewById<EditText>(Resource.Id.Txtmedcine);
                    ImageView imgon = FindViewById<ImageView>(Resource.Id.imgon);

                    if (result.Count > 0)
                    {
                        Txtshortdesc.Text = result[0]["shortDesc"].ToString();
                        edtNotes.Text = result[0]["notes"].ToString();
                        Txtmedcine.Text = result[0]["recomed"].ToString();

                        //share allergy type
                        if (result[0]["isshared"].ToString() == "1")
                        {
                            imgon.SetImageResource(Resource.Drawable.on_click);
                            Isshare = 1;
                        }
                        else
                        {
                            imgon.SetImageResource(Resource.Drawable.off_click);
                            Isshare = 0;
                        }

                        // The level arrives as a name such as "High", which bindallergyseverity
                        // matches without regard to case.
                        bindallergyseverity(result[0]["allergyLevel"].ToString());

                        //bind spinner value                       
                        Spinner spinAllergytype = FindViewById<Spinner>(Resource.Id.spinallergy);
                        // Selects the spinner entry by its display name. The record's TypeId is
                        // then stored directly as the id to send.
                        spinAllergytype.SetSelection(getIndex(spinAllergytype, result[0]["allergyType"].ToString()));
                        strselectAllergyID = result[0]["TypeId"].ToString();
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
            }
        }
        /// <summary>
        /// Returns the first position whose text equals myString. With no match it returns 0, which
        /// is the placeholder position once bindAllergylist has filled the spinner.
        /// </summary>
        private int getIndex(Spinner spinner, string myString)
        {
            int index = 0;
            for (int i = 0; i < spinner.Adapter.Count; i++)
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
        /// Opens a screen chosen by the layout's Tag: "1" for Dashboard, "2" for AllergyListing,
        /// "3" for Friends, "4" for Network. Any other tag does nothing.
        /// </summary>
        private void L1_Click(object sender, EventArgs e)
        {
            string strtag = ((LinearLayout)sender).Tag.ToString();
            if (strtag == "1") //home
            {
                Intent intent = new Intent(this, typeof(Dashboard));
                StartActivity(intent);
                OverridePendingTransition(Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out);
            }
            if (strtag == "2") //allergy listing
            {
                Intent intent = new Intent(this, typeof(AllergyListing));
                StartActivity(intent);
                OverridePendingTransition(Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out);
            }
            if (strtag == "3") //friends
            {
                Intent intent = new Intent(this, typeof(Friends));
                StartActivity(intent);
                OverridePendingTransition(Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out);
            }
            if (strtag == "4") //network
            {
                Intent intent = new Intent(this, typeof(Network));
                StartActivity(intent);
                OverridePendingTransition(Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out);
            }
        }
        private void Txtdone_Click(object sender, EventArgs e)
        {
            saveALlergy();
        }
        /// <summary>
        /// Checks the form in a fixed order: type, severity, short description, notes, medication.
        /// It stops at the first failure with a warning. Only then does it send the save request.
        /// Other inputs looked up here are not used.
        /// </summary>
        public async void saveALlergy()
        {
            EditText txtshortdesc = FindViewById<EditText>(Resource.Id.txtshortdesc);
            EditText txtnotes = FindViewById<EditText>(Resource.Id.edtNotes);
            EditText txtmadicine = FindViewById<EditText>(Resource.Id.Txtmedcine);
            EditText txtallergyname = FindViewById<EditText>(Resource.Id.Txtallergyname);
            Spinner spinAllergy = FindViewById<Spinner>(Resource.Id.spinallergy);
            EditText txtcontact = FindViewById<EditText>(Resource.Id.txtContact);
            // A spinner with no selected item counts as the placeholder, so the type check fails
            // first.
            string strAllergytype = spinAllergy.SelectedItem?.ToString() ?? "Select Type of allergy";
            EditText txtemail = FindViewById<EditText>(Resource.Id.txtEmailerrer);
            EditText txtemailc = FindViewById<EditText>(Resource.Id.txtAddEmail);
            LinearLayout pg = FindViewById<LinearLayout>(Resource.Id.pg);
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    if (strAllergytype.Equals("Select Type of allergy"))
                    {
                        AlertDialog("Warning", "Please select allergy type.", "ok");
                        return;
                    }
                    else
                    {
                        if (severity == 0)
                        {
                            AlertDialog("Warning", "Please select allergy severity.", "ok");
                            return;
                        }
                        else
                        {
                            if (txtshortdesc.Text == String.Empty)
                            {
                                AlertDialog("Warning", "Please enter a short description for your allergy.", "ok");
                                return;
                            }
                            else
                            {
                                if (txtnotes.Text == String.Empty)
                                {
                                    AlertDialog("Warning", "Please enter notes for your allergy.", "ok");
                                    return;
                                }
                                else
                                {
                                    if (txtmadicine.Text == String.Empty)
                                    {
                                        AlertDialog("Warning", "Please enter recommended medication.", "ok");
                                        return;
                                    }
                                    else
                                    {
                                        pg.Visibility = ViewStates.Visible;

                                        // Only the three free-text fields are escaped. The type
                                        // id, user id, allergy id, share flag and level are
                                        // numbers or fixed names.
                                        string API_URL = Common.GetServiceURL() + "insertUpdateAllergy?allergytype=" + strselectAllergyID + "&shortdesc=" + Uri.EscapeDataString(Common.ConvertToString(txtshortdesc.Text)) + "&notes=" + Uri.EscapeDataString(Common.ConvertToString(txtnotes.Text)) + "&recomed=" + Uri.EscapeDataString(Common.ConvertToString(txtmadicine.Text)) + "&userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString() + "&allergyid=" + AllergyID.ToString() + "&isshared=" + Isshare.ToString() + "&level=" + strseverity;
                                        var json = await new HttpClient().GetStringAsync(API_URL);
                                        JArray result = (JArray)JArray.Parse(json).First["inserallergy"];
                                        if (result.Count > 0)
                                        {
                                            // The returned status is used as the allergy id, so
                                            // later saves from this screen send that id.
                                            AllergyID = Common.ConvertToInt(result[0]["status"].ToString());
                                            // The exact title "success" makes AlertDialog attach
                                            // the handler that opens AllergyListing.
                                            AlertDialog("success", "Your allergy was updated successfully.", "ok");
                                        }
                                        else
                                        {
                                            AlertDialog("Error", "We are unable to edit the allergy.", "ok");
                                            pg.Visibility = ViewStates.Gone;
                                        }
                                        pg.Visibility = ViewStates.Gone;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failed request or parse only hides the progress layout. No message is
                    // shown.
                    pg.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");
                pg.Visibility = ViewStates.Gone;
            }
        }
        /// <summary>
        /// Builds a centered dialog with one button. The handler depends only on whether the title
        /// is exactly "success".
        /// </summary>
        private void AlertDialog(string maintitle, string message, string btntext)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            AlertDialog alert1 = alert.Create();
            alert1.Window.SetGravity(GravityFlags.Center);
            alert1.SetMessage(message);
            alert1.SetTitle(maintitle);
            if (maintitle == "success")
            {
                alert1.SetButton(btntext, handllerSuccess);
            }
            else
            {
                alert1.SetButton(btntext, handllerNotingButton);
            }
            alert1.Show();
        }
        /// <summary>
        /// Runs on the success dialog's button and opens the allergy listing.
        /// </summary>
        private void handllerSuccess(object sender, DialogClickEventArgs e)
        {
            Intent intent = new Intent(this, typeof(AllergyListing));
            StartActivity(intent);
            OverridePendingTransition(Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out);
        }
        private void handllerNotingButton(object sender, DialogClickEventArgs e)
        {
            var dialog = (Android.App.AlertDialog)sender;
            var button = dialog.GetButton(e.Which);
        }
        /// <summary>
        /// Goes back to the details screen. It rebuilds the "id~count" extra, including any id the
        /// last save returned.
        /// </summary>
        private void Txtback_Click(object sender, EventArgs e)
        {
            string allid = AllergyID.ToString() + "~" + frdcount.ToString();
            Intent intent = new Intent(this, typeof(AllergylistingDetails));
            intent.PutExtra("AllerrgyID", allid);
            StartActivity(intent);
            OverridePendingTransition(Resource.Animation.abc_fade_in, Resource.Animation.abc_fade_out);
        }
        /// <summary>
        /// The Tag tracks the toggle. "1" means off, so a tap turns sharing on and sets the Tag to
        /// "2". Any other Tag turns sharing off and sets it back to "1".
        /// </summary>
        private void Imgon_Click(object sender, EventArgs e)
        {
            ImageView imgon = FindViewById<ImageView>(Resource.Id.imgon);
            string tag = ((ImageView)sender).Tag.ToString();
            if (tag == "1")
            {
                imgon.SetImageResource(Resource.Drawable.on_click);
                Isshare = 1;
                imgon.Tag = "2";
            }
            else
            {
                imgon.SetImageResource(Resource.Drawable.off_click);
                Isshare = 0;
                imgon.Tag = "1";
            }
        }
        /// <summary>
        /// Passes the tapped label's Tag, "1" to "5", as the severity to apply.
        /// </summary>
        private void Txtmild_Click(object sender, EventArgs e)
        {
            string tag = ((TextView)sender).Tag.ToString();
            bindallergyseverity(tag);
        }
        /// <summary>
        /// Rebuilds the type lists from getAllergyTypeList, binds them to the spinner and then
        /// loads the record. Loading the record after binding lets getIndex find the saved type
        /// name.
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
                    string API_URL = Common.GetServiceURL() + "getAllergyTypeList";
                    JArray array = JArray.Parse(await new HttpClient().GetStringAsync(API_URL));
                    // Only the first property of the first object in the response is read. That
                    // property's array is the type list.
                    foreach (JObject root in array)
                    {
                        foreach (KeyValuePair<String, JToken> pair in root)
                        {

                            var objResult = pair.Value.ToArray();
                            // A placeholder goes in at index 0 with id "0", so list indexes match
                            // spinner positions.
                            Name.Add("Select Type of allergy");
                            ID.Add("0");
                            for (int i = 0; i < objResult.Length; i++)
                            {
                                Name.Add(objResult[i]["Name"].ToString());
                                ID.Add(objResult[i]["typeId"].ToString());
                            }
                            break;
                        }
                        break;
                    }
                }
                catch (Exception ex)
                {
                    AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
                }
            }
            // The adapter is bound even when the fetch failed or there was no network. In that
            // case the spinner may be empty.
            ArrayAdapter<string> adap = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, Name);
            adap.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            Spinner spinAllergytype = FindViewById<Spinner>(Resource.Id.spinallergy);
            spinAllergytype.Adapter = adap;
            spinAllergytype.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(SpinnerAllergy_ItemSelected);
            getAllergyData(AllergyID);
        }
        /// <summary>
        /// Maps the chosen position to its id through the parallel ID list. Position 0 gives "0".
        /// </summary>
        private void SpinnerAllergy_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            strselectAllergyID = ID[e.Position].ToString();
        }
        //allergy severity
        public void bindallergyseverity(string tag)
        {
            // Resets all five labels to the normal background, then highlights the one that
            // matches.
            TextView txtMild = FindViewById<TextView>(Resource.Id.txtMild);
            TextView txtLow = FindViewById<TextView>(Resource.Id.txtLow);
            TextView txtMedieum = FindViewById<TextView>(Resource.Id.txtMedieum);
            TextView txthigh = FindViewById<TextView>(Resource.Id.txthigh);
            TextView txtSevere = FindViewById<TextView>(Resource.Id.txtSevere);

            //normal img bakground
            txtMild.SetBackgroundResource(Resource.Drawable.icon_normal);
            txtLow.SetBackgroundResource(Resource.Drawable.icon_normal);
            txtMedieum.SetBackgroundResource(Resource.Drawable.icon_normal);
            txthigh.SetBackgroundResource(Resource.Drawable.icon_normal);
            txtSevere.SetBackgroundResource(Resource.Drawable.icon_normal);

            // The tag may be a number or a level name in any case. For example, "medium" becomes
            // "MEDIUM", giving severity 3, "Medium" and "A3". A tag that matches nothing leaves
            // every label normal and keeps the previous severity values.
            if (tag == "1" || tag.ToUpper() == "MILD") //mild
            {
                imagestring = "A1";
                severity = 1;
                strseverity = "Mild";
                txtMild.SetBackgroundResource(Resource.Drawable.mild);
            }
            if (tag == "2" || tag.ToUpper() == "LOW") //low
            {
                imagestring = "A2";
                severity = 2;
                strseverity = "Low";
                txtLow.SetBackgroundResource(Resource.Drawable.low);
            }
            if (tag == "3" || tag.ToUpper() == "MEDIUM") //medium
            {
                imagestring = "A3";
                severity = 3;
                strseverity = "Medium";
                txtMedieum.SetBackgroundResource(Resource.Drawable.medium);
            }
            if (tag == "4" || tag.ToUpper() == "HIGH") //high
            {
                imagestring = "A4";
                severity = 4;
                strseverity = "High";
                txthigh.SetBackgroundResource(Resource.Drawable.high_active);
            }
            if (tag == "5" || tag.ToUpper() == "SEVERE") //severe
            {
                imagestring = "A5";
                severity = 5;
                strseverity = "Severe";
                txtSevere.SetBackgroundResource(Resource.Drawable.severe);
            }
        }
    }
}
