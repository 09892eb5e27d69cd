/*
 * Drives a portrait registration screen. On creation it loads a country list from the web service
 * into a spinner, wires the back, photo and submit buttons, and tries to store the device's
 * location in the session. Submitting validates the form in a fixed order, asks the user to
 * confirm the dialing code and phone number, and on "Yes" calls getsms. getsms registers the user,
 * requests an SMS code, and opens SMSvarificationpage with a "~"-joined detail string. The spinner
 * selection sets strselectcountryid and strselectcountrycode, and the camera result fills bp,
 * which getsms later uploads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views.InputMethods;
using Android.Widget;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;


namespace com.JalvaTor.com
{
    [Activity(Label = "Register", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Register : Activity
    {
        /// <summary>
        /// Filled from the reqsmscode reply and passed on in the codedetails extra.
        /// </summary>
        int smscode, userid;
        Dialog dialog;
        /// <summary>
        /// Set only by Spinner_ItemSelected; both stay empty until a spinner item is selected.
        /// </summary>
        string strselectcountryid = "", strselectcountrycode = "";
        /// <summary>
        /// Parallel lists: index i of Name, ID and Code describes the same spinner row, and index 0
        /// is the "Code" placeholder.
        /// </summary>
        List<string> ID, Name, Code;
        /// <summary>
        /// Camera thumbnail set in OnActivityResult; it stays null until a photo is taken.
        /// </summary>
        public Bitmap bp;
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Create your application here
            SetContentView(Resource.Layout.Register);

            // Xamarin.Essentials has to be initialised with the activity before Geolocation is
            // used below.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            // bindspinner is async void, so it returns at its first await and OnCreate carries on
            // while the country list loads.
            bindspinner();

            Spinner spinner = FindViewById<Spinner>(Resource.Id.spnewcountrycode);
            spinner.ItemSelected += (s, e) =>
            {
                if (spinner.SelectedItem.ToString().Equals(spinner.SelectedItem.ToString()))
                {
                }
            };

            FindViewById<ImageView>(Resource.Id.Imgback).Click += Imgback_Click;
            FindViewById<LinearLayout>(Resource.Id.lnphoto).Click += Lnphoto_Click;
            FindViewById<Button>(Resource.Id.Btnsubmit).Click += Btnsubmit_Click;
            hidekeyboard();
            try
            {
                // Waits up to 10 seconds for a medium-accuracy fix. Only a non-null result writes
                // Latitude and Longitude into the session, so earlier session values stay when no
                // location is found.
                var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(10)));

                if (location != null)
                {
                    var gps = "GPS: Latitude-" + location.Latitude + " Longitude-" + location.Longitude;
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
                // Every location failure is swallowed, so registration goes on without
                // coordinates.
                var message = ex.Message.ToString();
                // Unable to get location
            }
        }
        /// <summary>
        /// Fetches the JSON country list, fills Name, ID and Code, then binds Name to the spinner.
        /// Only the first property of the first array element is read: its value is taken as the
        /// array of countries, and both loops exit through break after it.
        /// </summary>
        public async void bindspinner()
        {
            Name = new List<string>();
            ID = new List<string>();
            Code = new List<string>();
            try
            {
                // Without a network the lists stay empty and the spinner is bound with no rows.
                if (Common.IsNetworkAvailable(this))
                {
                    var url = Common.GetServiceURL() + "getCountryList";
                    var httpClient = new HttpClient();
                    var content = await httpClient.GetStringAsync(url);
                    var getCountry = JArray.Parse(content);
                    // Loop through all rows...
                    foreach (var CountryList in getCountry)
                    {
                        foreach (var countrydetail in (JObject)CountryList)
                        {
                            var countrydetails = countrydetail.Value.ToArray();

                            // Placeholder row at index 0, which Btnsubmit_Click rejects by its
                            // text "Code".
                            Name.Add("Code");
                            ID.Add("0");
                            Code.Add("0");

                            for (int i = 0; i < countrydetails.Length; i++)
                            {
                                // The display text joins name and dialing code, so Name "India"
                                // with countryCode "+91" shows as "India ( +91 )".
                                Name.Add(countrydetails[i]["Name"] + " ( " + countrydetails[i]["countryCode"] + " )");
                                ID.Add(countrydetails[i]["countryid"].ToString());
                                Code.Add(countrydetails[i]["countryCode"].ToString());
                            }
                            break;
                        }
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, whether network, parse or a missing key, shows the no-internet
                // alert. The adapter below is still bound with whatever rows were added before the
                // failure.
                AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
            }
            ArrayAdapter<string> adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, Name);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            Spinner spinner = FindViewById<Spinner>(Resource.Id.spnewcountrycode);
            spinner.Adapter = adapter;
            // The handler indexes ID and Code by position, so it relies on those lists staying
            // aligned with Name.
            spinner.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(Spinner_ItemSelected);
        }

        private void Spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // e.Position picks the same row from the parallel lists, and position 0 gives id "0"
            // and code "0".
            strselectcountryid = ID[e.Position].ToString();
            strselectcountrycode = Code[e.Position].ToString();

        }
        /// <summary>
        /// Returns the first adapter position whose text equals myString, or 0 when nothing
        /// matches, the same value a match on the first row gives.
        /// </summary>
        private int getIndex(Spinner spinner, string myString)
        {
            var index = 0;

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
        /// Checks run in order and the first failure shows a warning and returns. The order is
        /// first name, last name, email format, password present and at least 8 characters,
        /// confirmation present and at least 8, both equal, a real country selected, then a phone
        /// number.
        /// </summary>
        private void Btnsubmit_Click(object sender, EventArgs e)
        {
            EditText txtfirstname = FindViewById<EditText>(Resource.Id.registerfirstname);
            EditText txtlastname = FindViewById<EditText>(Resource.Id.registerlastname);
            EditText txtEmail = FindViewById<EditText>(Resource.Id.registeremail);
            EditText txtpassword = FindViewById<EditText>(Resource.Id.registerpassword);
            EditText txtconpass = FindViewById<EditText>(Resource.Id.editText6);
            EditText txtcountryccode = FindViewById<EditText>(Resource.Id.txtcountrycode);
            EditText txtphone = FindViewById<EditText>(Resource.Id.registernumber);
            var newcountrycode = FindViewById<Spinner>(Resource.Id.spnewcountrycode);
            var selectcountrycode = Common.ConvertToString(newcountrycode.SelectedItem);

            // if validation failed, then display alert message
            if (txtfirstname.Text == string.Empty)
            {
                AlertDialog("Warning", "Please enter your firstname.", "ok");
                return;
            }
            if (txtlastname.Text == string.Empty)
            {
                AlertDialog("Warning", "Please enter your lastname.", "ok");
                return;
            }
            if (Common.IsValidEmail(Common.ConvertToString(txtEmail.Text)) == false)
            {
                AlertDialog("Warning", "Please enter valid email", "Ok");
                return;
            }
            if (txtpassword.Text == string.Empty)
            {
                AlertDialog("Warning", "Password must be atleast 8 characters long.", "ok");
                return;

            }
            if (txtpassword.Text.Length < 8)
            {
                AlertDialog("Warning", "Password must be atleast 8 characters long.", "ok");
                return;
            }
            if (txtconpass.Text == string.Empty)
            {
                AlertDialog("Warning", "Confirm password doesn't match with your entered password.", "ok");
                return;
            }
            if (txtconpass.Text.Length < 8)
            {
                AlertDialog("Warning", "Password must be atleast 8 characters long.", "ok");
                return;
            }
            if (txtpassword.Text != txtconpass.Text)
            {
                AlertDialog("Warning", "Confirm password doesn't match with your entered password.", "ok");
                return;
            }
            // Rejects the "Code" placeholder row as well as an empty selection.
            if (selectcountrycode.Equals("Code") || selectcountrycode == string.Empty)
            {
                AlertDialog("Warning", "Please select proper country code.", "ok");
                return;

            }
            if (txtphone.Text == string.Empty)
            {
                AlertDialog("Warning", "Please enter your mobile number.", "ok");
                return;
            }
            var loading = FindViewById<LinearLayout>(Resource.Id.loading);
            loading.Visibility = Android.Views.ViewStates.Visible;
            // txtcountryccode receives the country id, not the dialing code.
            txtcountryccode.Text = strselectcountryid;
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
            alert.SetTitle("NUMBER CONFIRMATION");
            // The message pairs the selected dialing code with the typed phone number so the user
            // can check both.
            alert.SetMessage(strselectcountrycode + " " + txtphone.Text + "\n Is the phone number provided above correct?");
            alert.SetPositiveButton("Yes", (senderAlert, args) =>
            {
                // The country id in strselectcountryid, not the dialing code, is what getsms sends
                // as the country code.
                getsms(txtfirstname.Text, txtlastname.Text, txtEmail.Text, txtpassword.Text, strselectcountryid, txtphone.Text);
            });
            alert.SetNegativeButton("Cancel", (senderAlert, args) =>
            {
                close();
            });
            Dialog dialog = alert.Create();
            dialog.Show();
            // Show returns without waiting for the user's choice, so the loading overlay is hidden
            // at once; getsms shows it again on "Yes".
            loading.Visibility = Android.Views.ViewStates.Gone;
        }
        /// <summary>
        /// Registers the user through insertUpdateUser, then requests an SMS code through
        /// reqsmscode, awaiting the two GETs one after the other. The status from the first reply
        /// becomes the userid parameter of the second. On success it opens SMSvarificationpage. Any
        /// exception shows the no-internet alert.
        /// </summary>
        public async void getsms(string strfirstname, string strlastname, string stremail, string strpass, string strcode, string strphone)
        {
            var loading1 = FindViewById<LinearLayout>(Resource.Id.loading);
            loading1.Visibility = Android.Views.ViewStates.Visible;
            try
            {
                int status = 0;
                var url = Common.GetServiceURL() + "insertUpdateUser?fname=" + Uri.EscapeDataString(strfirstname) + "&lname=" + Uri.EscapeDataString(strlastname) + "&email=" + Uri.EscapeDataString(stremail) + "&phone=" + Uri.EscapeDataString(strphone) + "&password=" + Uri.EscapeDataString(strpass) + "&userId=0&countrycode=" + strcode + "&deviceid=0";
                var httpClient = new HttpClient();
                var content = await httpClient.GetStringAsync(url);
                var result = JArray.Parse(content);
                // Expects an array whose first element holds an "inseruser" array; if the key is
                // missing an exception is thrown and handled by the catch.
                var insertuser = (JArray)result.First["inseruser"];

                if (insertuser.Count > 0)
                {


                    status = Common.ConvertToInt(Convert.ToString(insertuser[0]["status"]));

                    // The -1 branch and the else branch issue the same reqsmscode request and
                    // build the same extra, so the status changes only the values sent.
                    if (status.ToString() == "-1")
                    {
                        var url1 = Common.GetServiceURL() + "reqsmscode?phone=" + Uri.EscapeDataString(strphone) + "&countrycode=" + strcode + "&flag=1&userid=" + status.ToString() + "&email=" + Uri.EscapeDataString(stremail);
                        var httpClient1 = new HttpClient();
                        var content1 = await httpClient1.GetStringAsync(url1);
                        var result1 = JArray.Parse(content1);
                        // An empty getallalerts means no code was issued: the user gets the "not
                        // registered" alert and no navigation happens.
                        var getallalerts = (JArray)result1.First["getallalerts"];

                        if (getallalerts.Count > 0)
                        {
                            var status1 = Convert.ToString(getallalerts[0]["status"]);

                            userid = Common.ConvertToInt(Convert.ToString(getallalerts[0]["userid"]));

                            smscode = Common.ConvertToInt(Convert.ToString(getallalerts[0]["smscode"]));

                        }
                        else
                        {
                            loading1.Visibility = Android.Views.ViewStates.Gone;
                            AlertDialog("Error", "Your mobile number " + strcode + " " + strphone + " is not registered with us.", "Ok");
                            return;
                        }
                        loading1.Visibility = Android.Views.ViewStates.Gone;
                        Intent intent = new Intent(this, typeof(SMSvarificationpage));
                        // Six "~"-separated fields in order: userid, smscode, country id, phone,
                        // insert status, email. For userid 12, code 4321, country 5, phone 555,
                        // status -1 and email a@b, this gives "12~4321~5~555~-1~a@b".
                        var codedetails = userid.ToString() + "~" + smscode.ToString() + "~" + strcode + "~" + strphone + "~" + status.ToString() + "~" + stremail;
                        intent.PutExtra("codedetails", codedetails);
                        StartActivity(intent);
                        OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
                    }
                    else
                    {
                        var url1 = Common.GetServiceURL() + "reqsmscode?phone=" + Uri.EscapeDataString(strphone) + "&countrycode=" + strcode + "&flag=1&userid=" + status.ToString() + "&email=" + Uri.EscapeDataString(stremail);
                        var httpClient1 = new HttpClient();
                        var content1 = await httpClient1.GetStringAsync(url1);
                        var result1 = JArray.Parse(content1);
                        var getallalerts = (JArray)result1.First["getallalerts"];

                        if (getallalerts.Count > 0)
                        {
                            var status1 = Convert.ToString(getallalerts[0]["status"]);

                            userid = Common.ConvertToInt(Convert.ToString(getallalerts[0]["userid"]));

                            smscode = Common.ConvertToInt(Convert.ToString(getallalerts[0]["smscode"]));

                        }
                        else
                        {
                            loading1.Visibility = Android.Views.ViewStates.Gone;
                            AlertDialog("Error", "Your mobile number " + strcode + " " + strphone + " is not registered with us.", "Ok");
                            return;
                        }
                        loading1.Visibility = Android.Views.ViewStates.Gone;
                        Intent intent = new Intent(this, typeof(SMSvarificationpage));
                        var codedetails = userid.ToString() + "~" + smscode.ToString() + "~" + strcode + "~" + strphone + "~" + status.ToString() + "~" + stremail;
                        intent.PutExtra("codedetails", codedetails);
                        StartActivity(intent);
                        OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
                    }

                    // Reached only after navigation to the verification page has already started.
                    loading1.Visibility = Android.Views.ViewStates.Gone;
                }
                else
                {
                    loading1.Visibility = Android.Views.ViewStates.Gone;
                    AlertDialog("Error", "Your mobile number " + strcode + " " + strphone + " is not registered with us.", "Ok");

                    return;



                }


                // Runs after StartActivity and is not awaited; a status of -1 names the file
                // "-1.Jpg". When no photo was taken bp is null, and SaveImageReq's catch absorbs
                // the resulting NullReferenceException.
                SaveImageReq(bp, status.ToString() + ".Jpg");
                loading1.Visibility = Android.Views.ViewStates.Gone;
            }
            catch (Exception)
            {
                loading1.Visibility = Android.Views.ViewStates.Gone;
                AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
            }
        }
        /// <summary>
        /// Any exception from hiding the dialog field is swallowed.
        /// </summary>
        private void close()
        {
            try
            {
                dialog.Hide();
            }
            catch (Exception ex)
            {

            }
        }
        private void Lnphoto_Click(object sender, EventArgs e)
        {
            Intent cameraIntent = new Intent(Android.Provider.MediaStore.ActionImageCapture);
            // Request code 0 is the value OnActivityResult checks for.
            this.StartActivityForResult(cameraIntent, 0);
        }
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == 0 && resultCode == Android.App.Result.Ok)
            {

                var imgphoto = (ImageView)FindViewById(Resource.Id.ProductProfileImage1);
                imgphoto.Visibility = Android.Views.ViewStates.Visible;
                // The capture intent was started without an output URI, so the result carries a
                // thumbnail Bitmap in the "data" extra.
                imgphoto.SetImageBitmap(((Bitmap)data.Extras.Get("data")));
                var imgplaceholder = (ImageView)FindViewById(Resource.Id.ProductProfileImage2);
                imgplaceholder.Visibility = Android.Views.ViewStates.Gone;
                // Kept for SaveImageReq, which getsms calls after registration.
                bp = ((Bitmap)data.Extras.Get("data"));


            }
        }
        private void hidekeyboard()
        {
            try
            {
                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                // When nothing has focus, CurrentFocus is null and the resulting exception is
                // swallowed.
                imm.HideSoftInputFromWindow(CurrentFocus.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.NotAlways);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Compresses the bitmap into memory as JPEG at quality 100 and posts it as the multipart
        /// field "photo" under the given file name, which is also passed in the query string. All
        /// errors are ignored.
        /// </summary>
        private async void SaveImageReq(Bitmap bp, string name)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                bp.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, 100, ms);
                using (var httpClient = new HttpClient())
                {
                    // Compress leaves the stream at its end, so it is rewound for StreamContent to
                    // send the JPEG from the first byte.
                    ms.Position = 0;
                    using (var formData = new MultipartFormDataContent())
                    {
                        formData.Add(new StreamContent(ms), "photo", name);

                        await httpClient.PostAsync(Common.ServerURL("http://photos.example/JalvaTor.Ashx?name=" + name), formData);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        private void Imgback_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(Login));
            this.StartActivity(intent);
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }

        /// <summary>
        /// Builds and shows a one-button dialog. The button handler only looks up the button, so
        /// tapping it simply dismisses the dialog.
        /// </summary>
        private void AlertDialog(string maintitle, string message, string btntext)
        {
            AlertDialog alert = new AlertDialog.Builder(this).Create();
            alert.SetMessage(message);
            alert.SetTitle(maintitle);
            alert.SetButton(btntext, HandllerNotingButton);
            alert.Show();
        }
        private void HandllerNotingButton(object sender, DialogClickEventArgs e)
        {
            var dialog = sender as AlertDialog;
            var button = dialog.GetButton(e.Which);
        }
    }
}
