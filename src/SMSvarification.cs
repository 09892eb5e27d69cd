/*
 * Verifies a phone number with an SMS code. The launching intent passes a "~"-separated string,
 * which fills the fields in OnCreate. Submit compares the typed code with smscode. It continues
 * only when strstatus is above 1, and then stores the user id and a small-device flag in session,
 * calls Common.ConnectProduct and opens Dashboard. Resend asks the service for a new code and
 * replaces struserid and smscode, so a later Submit checks against the newest code. Back goes to
 * Register when an email was passed and to Login otherwise.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Widget;
using System;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace com.JalvaTor.com
{
    [Activity(Label = "SMSvarificationpage", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyTheme")]
    public class SMSvarificationpage : Activity
    {
        /// <summary>
        /// Sent to the service as the "countrycode" query value when a code is resent; filled from
        /// the third "~" part.
        /// </summary>
        string strcode = "";
        string strnumber = "";
        /// <summary>
        /// The expected verification code; Submit compares the typed text against it, and Resend
        /// overwrites it.
        /// </summary>
        string smscode = "";
        string struserid = "";
        /// <summary>
        /// Kept as text: "-1" means the email is already taken, and a numeric value above 1 lets
        /// Submit proceed.
        /// </summary>
        string strstatus = "";
        /// <summary>
        /// An empty value, from a sixth part with nothing in it, makes Back open Login instead of
        /// Register.
        /// </summary>
        string stremail = "";
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.SMSvarification);
            string codedetails = Intent.GetStringExtra("codedetails");
            // The extra must hold at least six parts, in this order: user id, SMS code, country
            // code, number, status, email. For example "7~1234~1~5550100~2~" gives status "2" and
            // an empty email. Fewer parts make the indexing below throw, and a missing extra makes
            // Split throw on null.
            string[] code = codedetails.Split("~");
            struserid = code[0].ToString();
            smscode = code[1].ToString();
            strcode = code[2].ToString();
            strnumber = code[3].ToString();
            strstatus = code[4].ToString();
            stremail = code[5].ToString();

            FindViewById<TextView>(Resource.Id.txtnumber).Text = strnumber.ToString();
            FindViewById<ImageView>(Resource.Id.imgback).Click += Imgback_Click; ;
            FindViewById<Button>(Resource.Id.btnsumbit).Click += Btnsumbit_Click;
            FindViewById<Button>(Resource.Id.btnresend).Click += Btnresend_Click;
        }
        private async void Btnresend_Click(object sender, EventArgs e)
        {
            try
            {
                string email = "";
                // The number is URL-escaped, while the flag and user id are fixed as 1 and 0. The
                // email value is always empty here, so the query ends with "email=".
                string url = Common.GetServiceURL() + "reqsmscode?phone=" + Uri.EscapeDataString(strnumber) + "&countrycode=" + strcode + "&flag=1&userid=0&email=" + email;
                HttpClient httpClient = new HttpClient(); var response = await httpClient.GetStringAsync(url);
                // The reply must be a JSON array whose first element has a "getallalerts" array. A
                // parse error or a missing key lands in the catch and shows the no-internet
                // dialog.
                JArray getallalerts = (JArray)JArray.Parse(response).First["getallalerts"];
                if (getallalerts.Count > 0)
                {
                    int status = Common.ConvertToInt(getallalerts[0]["status"].ToString());
                    // Replacing both values keeps them in step, so the session gets the user id
                    // that belongs to the newest code. strstatus is left unchanged.
                    struserid = getallalerts[0]["userid"].ToString();
                    smscode = (getallalerts[0]["smscode"].ToString());

                }
            }
            catch (Exception)
            {
                AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
            }
        }
        /// <summary>
        /// Checks run in this order: network, then an email-taken status of "-1", then status above
        /// 1, then the code itself. A status of 0 or 1, or one that isn't numeric, passes the first
        /// checks but shows no message and does nothing.
        /// </summary>
        private void Btnsumbit_Click(object sender, EventArgs e)
        {
            EditText txtsmscode = FindViewById<EditText>(Resource.Id.txtsmscode);
            if (Common.IsNetworkAvailable(this))
            {

                try
                {
                    if (strstatus == "-1")
                    {
                        AlertDialog("Error", "your request Email " + stremail + " is already taken.", "ok");
                    }
                    else
                    {
                        if (Common.ConvertToInt(strstatus) > 1)
                        {
                            // The empty check comes first, but both failures show the same
                            // message; the comparison below is exact, with no trimming or case
                            // folding.
                            if (txtsmscode.Text == string.Empty)
                            {
                                AlertDialog("Error", "Please check your verification code.", "ok");
                                return;
                            }
                            else if (txtsmscode.Text != smscode)
                            {
                                AlertDialog("Error", "Please check your verification code.", "ok");
                                return;
                            }
                            // The user id is stored only after the code matches, so a wrong code
                            // never sets a session.
                            Common.Setsession("userid", struserid);

                            DisplayMetrics displayMetrics = this.Resources.DisplayMetrics;
                            // Height in dp is pixels divided by density. For example, 1184 px at
                            // density 2.0 gives 592 dp, which is marked as a small device ("1").
                            // 1920 px at density 3.0 gives 640 dp, which is not small ("0").
                            int height = ConvertPixelsToDp(displayMetrics.HeightPixels);
                            if (height < 640)
                            {
                                Common.Setsession("smalldevice", "1");
                            }
                            else
                            {
                                Common.Setsession("smalldevice", "0");
                            }


                            Common.ConnectProduct(this);
                            var intent = new Intent(this, typeof(Dashboard));
                            this.StartActivity(intent);
                            OverridePendingTransition(Resource.Animation.activity_open_translate, Resource.Animation.activity_close_scale);
                        }
                    }
                }
                catch (Exception)
                {
                    AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");

                }

            }
            else
            {
                AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");
                return;
            }
        }
        private int ConvertPixelsToDp(float pixelValue)
        {
            // The cast to int truncates toward zero, so 639.9 dp counts as 639 and still counts as
            // small.
            return (int)((pixelValue) / Resources.DisplayMetrics.Density);
        }
        private void Imgback_Click(object sender, EventArgs e)
        {
            // stremail comes from Split and is never null, so Length is always readable here.
            if (stremail.Length > 0)
            {
                Intent intent = new Intent(this, typeof(Register));
                this.StartActivity(intent);
                OverridePendingTransition(Resource.Animation.activity_open_translate, Resource.Animation.activity_close_scale);
            }
            else
            {
                Intent intent = new Intent(this, typeof(Login));
                this.StartActivity(intent);
                OverridePendingTransition(Resource.Animation.activity_open_translate, Resource.Animation.activity_close_scale);
            }
        }
        /// <summary>
        /// Builds a single-button dialog with the default theme. Pressing the button closes the
        /// dialog as usual, and the handler below adds no behaviour.
        /// </summary>
        private void AlertDialog(string maintitle, string message, string btntext)
        {
            AlertDialog alert = new AlertDialog.Builder(this).Create();
            alert.SetMessage(message);
            alert.SetTitle(maintitle);
            alert.SetButton(btntext, HandllerNotingButton);
            alert.Show();
        }
        /// <summary>
        /// Only reads the clicked button; no navigation or state change follows.
        /// </summary>
        void HandllerNotingButton(object sender, DialogClickEventArgs e)
        {
            var dialog = sender as AlertDialog;
            var which = e.Which;
            Button clickedButton = dialog.GetButton(e.Which);
        }
    }
}
