/*
 * Shows the signed-in user's phone contacts as matched by a server, plus a footer menu, an
 * optional banner ad and an SOS countdown. OnCreate sends a user with no positive session user id
 * to Login. Otherwise getcontact reads the device's phone numbers into the comma-separated list
 * field, and synccontact posts that field and binds the server's reply to the list view, so
 * getcontact must run before synccontact. For SOS, a tap asks the server whether emergency
 * contacts exist, then shows an overlay with a one-second timer counting down t seconds;
 * cancelling stops it, and letting it run out calls sendsos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Gms.Ads;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using Newtonsoft.Json.Linq;


namespace com.JalvaTor.com
{
    [Activity(Label = "ContactList", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ContactList : Activity
    {
        /// <summary>
        /// Rows bound to the list view; each sync response replaces the whole list rather than
        /// adding to it.
        /// </summary>
        List<stcontact> mitems = new List<stcontact>();
        /// <summary>
        /// Entries of the form name#phone joined by commas, built by getcontact and posted by
        /// synccontact; it starts empty, so a sync before any successful read posts an empty
        /// string.
        /// </summary>
        string list = "";
        adpcontact adc;
        /// <summary>
        /// Drives the SOS countdown; FnStartTimer creates it, and its Elapsed event fires on a
        /// thread-pool thread.
        /// </summary>
        System.Timers.Timer Timer;
        private InitCircularProgressClass initCircularProgressBar;
        /// <summary>
        /// Ticks elapsed in the current countdown; reset to 0 on start, cancel and finish.
        /// </summary>
        int secondUpdate;
        /// <summary>
        /// Countdown length in ticks, also used as the progress bar's maximum.
        /// </summary>
        int t = 10;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState); SetContentView(Resource.Layout.contactlist);
            // Only a session user id that converts to a number above zero counts as signed in.
            if (Common.ConvertToInt(Common.Getsession("userid")) > 0)
            {
            FindViewById<TextView>(Resource.Id.txtback).Click += Txtback_Click;
            FindViewById<Button>(Resource.Id.btnfindinvite).Click += Btnfindinvite_Click;
            FindViewById<LinearLayout>(Resource.Id.lnsos).Click += Lnsos_Click;
            var ln=FindViewById<LinearLayout>(Resource.Id.footer);
            // All four footer items share L1_Click, which picks the target screen from each
            // layout's Tag.
            FindViewById<LinearLayout>(Resource.Id.lndailyvitamin).Click += L1_Click;
                FindViewById<LinearLayout>(Resource.Id.lnal).Click += L1_Click;
                FindViewById<LinearLayout>(Resource.Id.lnfriends).Click += L1_Click;
                FindViewById<LinearLayout>(Resource.Id.lnfind).Click += L1_Click;
                // An extra "temp" equal to "1" reads and syncs contacts at once; a missing extra
                // counts as "0", so the list stays empty until the button is pressed.
                string v = Intent.GetStringExtra("temp") ?? "0";
                if (v == "1")
            {

                    getcontact();
                    synccontact();
                }
            

                // A value of 1 in either session flag hides the footer layout; otherwise a banner
                // ad request is sent to the AdView.
                int isadfree = Common.ConvertToInt(Common.Getsession("isadfree"));
            int ispremium = Common.ConvertToInt(Common.Getsession("ispremium"));
            if (isadfree == 1 || ispremium == 1)
            {
                ln.Visibility =ViewStates.Gone;
            }
            else
            {


                AdView adView = FindViewById<AdView>(Resource.Id.adView);
                var adRequest = new AdRequest.Builder();
                adView.LoadAd(adRequest.Build());

            }

        }
        else
        {
            // Opens Login without finishing this activity.
            var myIntent = new Intent(this, typeof(Login));
                StartActivity(myIntent);
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }
    }


        public override void OnBackPressed()
        {
            // FinishAffinity closes this activity and those below it in the task that share its
            // affinity, so back leaves that stack instead of returning to the previous screen.
            FinishAffinity();
        }
        private void L1_Click(object sender, EventArgs e)
        {
            LinearLayout layout = (LinearLayout)sender;
            String tag = layout.Tag.ToString();

            // The tag is compared as text; values other than "1" to "4" do nothing.
            if (tag == "1")
            {
                var myIntent = new Intent(this, typeof(Dashboard));
                StartActivity(myIntent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);

            }
            if (tag == "2")
            {
                var myIntent = new Intent(this, typeof(AllergyListing));
                StartActivity(myIntent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
            if (tag == "3")
            {
                var myIntent = new Intent(this, typeof(Friends));
                StartActivity(myIntent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
            if (tag == "4")
            {
                var myIntent = new Intent(this, typeof(Network));
                StartActivity(myIntent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
        }

        /// <summary>
        /// Request code 1 matches the ReadContacts request in iscontactpermission; only a single
        /// granted result re-runs the read and the sync, so a denial leaves the list as it was.
        /// Code 2 is accepted and ignored.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            switch (requestCode)
            {
                case 1:
                    {
                        if (grantResults.Length == 1 && grantResults[0] == Android.Content.PM.Permission.Granted)
                        {
                            getcontact();
                            synccontact();
                        }
                    }
                    break;
                case 2:
                    break;
                default:
                    base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                    break;
            }
        }
        private async void Lnsos_Click(object sender, EventArgs e)
        {
            try
            {

                // The reply is a JSON array whose first element holds a "checksoscontact" array;
                // status "1" in its first entry means the user has emergency contacts. An empty
                // array does nothing, and any network, parse or key error shows the no-internet
                // dialog.
                string surl = Common.GetServiceURL() + "checksoscontact?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString();
                HttpClient myHttpClient = new HttpClient();
                string responseString1 = await myHttpClient.GetStringAsync(surl);
                JArray result = JArray.Parse(responseString1);
                JArray jArrayContact = (JArray)result.First["checksoscontact"];
                if (jArrayContact.Count > 0)
                {
                    if (jArrayContact[0]["status"].ToString() == "1")
                    {
                        FnInitializeCircleBar();
                        FnStartTimer();
                        FindViewById<LinearLayout>(Resource.Id.lndialog).Visibility = ViewStates.Visible;
                        // Removing the handler before adding it keeps exactly one handler attached
                        // however often SOS is tapped.
                        FindViewById<Button>(Resource.Id.btnsoscancel).Click -= Btncancel_Click;
                        FindViewById<Button>(Resource.Id.btnsoscancel).Click += Btncancel_Click;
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
        /// Handles the dialog's only button; the dialog object and button are fetched but not used
        /// further.
        /// </summary>
        private void handllerNotingButton(object sender, DialogClickEventArgs e)
        {
            var dialog = sender as AlertDialog;
            var button = dialog.GetButton(e.Which);
        }
        /// <summary>
        /// Builds and shows a centred one-button dialog in darkDialogTheme; SOS results, sync
        /// errors and network errors all route here.
        /// </summary>
        private void AlertDialog(string maintitle, string message, string btntext)
        {

            var alert = new Android.App.AlertDialog.Builder(this, Resource.Style.darkDialogTheme).Create();
            alert.Window.SetGravity(GravityFlags.Center);
            alert.SetMessage(message);
            alert.SetTitle(maintitle);


            alert.SetButton(btntext, new EventHandler<DialogClickEventArgs>(handllerNotingButton));
            alert.Show();

        }
        /// <summary>
        /// Cancel hides the overlay, stops the timer and resets the bar to zero without calling
        /// sendsos, so nothing is sent; the bar is looked up again by id so the field still points
        /// at the same view.
        /// </summary>
        private void Btncancel_Click(object sender, EventArgs e)
        {
            FindViewById<LinearLayout>(Resource.Id.lndialog).Visibility = ViewStates.Gone;
            Timer.Enabled = false;
            initCircularProgressBar.ClearAnimation();
            initCircularProgressBar = null;
            initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.simpleCircularProgressBar);
            secondUpdate = 0;
            this.initCircularProgressBar.SetProgress(secondUpdate);
        }
        /// <summary>
        /// Sets both the bar's maximum and its starting progress to t, so the ring starts full and
        /// empties as the countdown runs.
        /// </summary>
        private void FnInitializeCircleBar()
        {
            this.initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.simpleCircularProgressBar);
            this.initCircularProgressBar.SetMax(t);
            this.initCircularProgressBar.ClearAnimation();
            this.initCircularProgressBar.SetTextSize(60);
            this.initCircularProgressBar.SetTextColor(Android.Graphics.Color.ParseColor("#000000"));
            this.initCircularProgressBar.SetTextTypeFaceBold();
            this.initCircularProgressBar.SetProgress(t);
            this.initCircularProgressBar.GetCircularProgressBar().SetCircleWidth(40);
            this.initCircularProgressBar.GetCircularProgressBar().SetMax(t);
            this.initCircularProgressBar.GetCircularProgressBar().SetPrimaryColor(Android.Graphics.Color.ParseColor("#2caab3"));
            this.initCircularProgressBar.GetCircularProgressBar().SetBackgroundColor(Android.Graphics.Color.ParseColor("#da2724"));
        }
        private void FnStartTimer()
        {
            // Disabling an earlier timer before replacing it stops an old countdown from ticking
            // alongside the new one.
            if (Timer != null) Timer.Enabled = false;
            secondUpdate = 0;
            Timer = new System.Timers.Timer();
            Timer.Interval = 1000;
            Timer.Elapsed += OnTimedEvent;
            Timer.Enabled = true;
        }
        private void OnTimedEvent(Object sender, System.Timers.ElapsedEventArgs e)
        {
            // The timer fires off the UI thread, so the view update is posted back to it.
            RunOnUiThread(new System.Action(FnUpdateProgress));
        }
        /// <summary>
        /// Each tick adds one to secondUpdate and shows t - secondUpdate remaining. With t = 10,
        /// ticks 1 to 10 show 9 down to 0; tick 11 exceeds t, hides the overlay, resets the bar and
        /// calls sendsos, so the alert goes out about 11 seconds after the start.
        /// </summary>
        public void FnUpdateProgress()
        {
            secondUpdate++;
            if (secondUpdate <= t)
            {
                this.initCircularProgressBar.SetProgress(t - secondUpdate);
            }
            else
            {
                FindViewById<LinearLayout>(Resource.Id.lndialog).Visibility = ViewStates.Gone;
                Timer.Enabled = false;
                this.initCircularProgressBar.ClearAnimation();
                this.initCircularProgressBar = null;
                this.initCircularProgressBar = (InitCircularProgressClass)FindViewById(Resource.Id.simpleCircularProgressBar);
                secondUpdate = 0;
                this.initCircularProgressBar.SetProgress(secondUpdate);
                this.sendsos();

            }

        }
        /// <summary>
        /// Sends the user id and the latitude and longitude last stored in the session as query
        /// parameters. Status "1" in the first entry of the "sendSosEmail" array shows nothing;
        /// another status or an empty array shows an error; any exception shows the no-internet
        /// dialog.
        /// </summary>
        public async void sendsos()
        {
            try
            {
                string lat = Common.Getsession("Latitude");
                string lng = Common.Getsession("Longitude");
                string surl = Common.GetServiceURL() + "sendSosEmail?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString() + "&lat=" + lat + "&lng=" + lng;
                HttpClient myHttpClient = new HttpClient();
                string responseString1 = await myHttpClient.GetStringAsync(surl);
                JArray result = JArray.Parse(responseString1);
                JArray sosresult = (JArray)result.First["sendSosEmail"];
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

        private void Btnfindinvite_Click(object sender, EventArgs e)
        {
            // Read before sync, because synccontact posts whatever list holds.
            getcontact();
            synccontact();
        }
        private void Txtback_Click(object sender, EventArgs e)
        {
            var myIntent = new Intent(this, typeof(Friends));
            StartActivity(myIntent);
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }
        private async void synccontact()
        {
            LinearLayout lnprogress = FindViewById<LinearLayout>(Resource.Id.lnprogress);
            // The progress overlay stays up during the post and is hidden on both success and
            // failure.
            lnprogress.Visibility = ViewStates.Visible;
            try
            {
                var client = new HttpClient();
                string url = Common.ServerURL("http://sync.example/syncno.aspx?");
                // The form body carries the list string and the session user id.
                var formData = new FormUrlEncodedContent(new[]
    {
                            new KeyValuePair<string, string>("contactlist", list),

                          new KeyValuePair<string, string>("userid", Common.Getsession("userid").ToString()),
                    });
                var response = await client.PostAsync(url, formData);
                string result = await response.Content.ReadAsStringAsync();
                mitems = new List<stcontact>();
                // The reply is a JSON array of objects, and every property value of each object is
                // read as an array of contact records, so records under any key are collected.
                // Each record needs userId, first_name, last_name, phone, image and isaccept; a
                // userId or isaccept that is not an integer drops into the catch and shows the
                // no-internet dialog.
                foreach (JObject root in JArray.Parse(result))
                {
                    foreach (KeyValuePair<String, JToken> contactdetail in root)
                    {
                        JToken[] contactdetails = contactdetail.Value.ToArray();
                        for (int h = 0; h < contactdetails.Length; h++)
                        {
                            mitems.Add(new stcontact()
                            {
                                id = int.Parse(contactdetails[h]["userId"].ToString()),
                                name = contactdetails[h]["first_name"].ToString() + " " + contactdetails[h]["last_name"].ToString(),
                                phone = contactdetails[h]["phone"].ToString(),
                                image = contactdetails[h]["image"].ToString(),
                                status = int.Parse(contactdetails[h]["isaccept"].ToString())
                            });
                        }
                    }
                }
                ListView lstcontact = FindViewById<ListView>(Resource.Id.lstcontact);
                // A new adapter is built for each sync and kept in adc.
                lstcontact.Adapter = adc = new adpcontact(this, mitems);
                var lp = lstcontact.LayoutParameters;
                // Height is 30 pixels per row: 5 contacts give 150.
                lp.Height = (mitems.Count * 30);
                lstcontact.LayoutParameters = lp;
                lnprogress.Visibility = ViewStates.Gone;
            }
            catch (Exception)
            {
                lnprogress.Visibility = ViewStates.Gone;
                AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
            }
        }
        private bool iscontactpermission()
        {
            // From API 23 on, ReadContacts is a runtime permission; when missing it is requested
            // with code 1 and false is returned, and the answer arrives in
            // OnRequestPermissionsResult. Older versions grant it at install, so they return true.
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.M)
            {
                if (CheckSelfPermission(Android.Manifest.Permission.ReadContacts) != Android.Content.PM.Permission.Granted)
                {
                    ActivityCompat.RequestPermissions(this, new String[] { Android.Manifest.Permission.ReadContacts }, 1);
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }
        private void getcontact()
        {
            // Without permission nothing is read and list keeps its previous value.
            if (iscontactpermission())
            {
                List<LocalContact> _contacts = new List<LocalContact>();
                // Cleared so each read builds a fresh list instead of appending to the last one.
                list = "";
                string[] projection = new[] { ContactsContract.Data.InterfaceConsts.Id, ContactsContract.ContactsColumns.DisplayName, ContactsContract.CommonDataKinds.Phone.Number, ContactsContract.ContactsColumns.HasPhoneNumber };
                Android.Net.Uri uri = ContactsContract.CommonDataKinds.Phone.ContentUri;
                // Gives the calling thread a Looper if it lacks one before the loader is created.
                if (Looper.MyLooper() == null)
                {
                    Looper.Prepare();

                }

                // LoadInBackground runs the query synchronously on the calling thread, here the
                // thread that called getcontact.
                ICursor phones = (ICursor)new CursorLoader(Android.App.Application.Context, uri, projection, null, null, null).LoadInBackground();

                if (phones.MoveToFirst())
                {
                    do
                    {
                        String isphone = phones.GetString(phones.GetColumnIndex(projection[3]));
                        String phone = phones.GetString(phones.GetColumnIndex(projection[2])).Trim();
                        String displayname = phones.GetString(phones.GetColumnIndex(projection[1])).Trim();
                        phone = System.Text.RegularExpressions.Regex.Replace(phone, @"\s+", "");
                        // Only rows with HasPhoneNumber "1" are kept, and numbers containing * or
                        // # are skipped.
                        if (isphone == "1" && !System.Text.RegularExpressions.Regex.IsMatch(phone, @"[*#]"))
                        {
                            // Formatting characters are stripped: "+1 (555) 123-4567" becomes
                            // "15551234567".
                            phone = phone.Replace(" ", "");
                            phone = phone.Replace("(", "");
                            phone = phone.Replace(")", "");
                            phone = phone.Replace(" ", "");
                            phone = phone.Replace("-", "");
                            phone = phone.Replace(",", "");
                            phone = phone.Replace("+", "");
                            // Numbers are de-duplicated after normalising, so the first name seen
                            // for a number wins; numbers shorter than 8 characters and blank names
                            // are dropped.
                            if (!_contacts.Any(x => x.phone == phone) && phone.Length >= 8 && displayname.Trim().Length > 0)
                            {
                                // Commas separate entries and # separates name from number, so
                                // commas in names become spaces: "Smith, A" with 0612345678 gives
                                // "Smith  A#0612345678".
                                displayname = displayname.Replace(",", " ");
                                list += list.Length > 0 ? "," + displayname + "#" + phone : (displayname + "#" + phone);
                                _contacts.Add(new LocalContact()
                                {
                                    id = phones.GetString(phones.GetColumnIndex(projection[0])),
                                    name = displayname,
                                    phone = phone,
                                    isphone = isphone
                                }
                                     );
                            }
                        }

                    } while (phones.MoveToNext());
                }


            }

        }

    }
    /// <summary>
    /// A device contact row as read by getcontact, kept only to de-duplicate numbers during one
    /// read.
    /// </summary>
    public class LocalContact
    {

        public string id { get; set; }
        public string name { get; set; }
        public string phone { get; set; }
        /// <summary>
        /// The HasPhoneNumber column as text; stored rows always hold "1".
        /// </summary>
        public string isphone { get; set; }
    }
}
