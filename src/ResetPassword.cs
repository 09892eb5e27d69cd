/*
 * Lets a user set a new password. OnCreate splits the "codedetails" extra on "~" and keeps the
 * first field as the user id and the second as the phone number. Submitting checks the two
 * password fields, then calls the resetpassword service with the phone, the new password and the
 * user id. When the reply's status is "1" it returns to Login; otherwise an alert is shown and the
 * screen stays.
 */
using System;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Widget;
using Newtonsoft.Json.Linq;

namespace com.JalvaTor.com
{
    [Activity(Label = "ResetPassword", ScreenOrientation = ScreenOrientation.Portrait)]

    public class ResetPassword : Activity
    {
        string strnumber = "", struserid = "";
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Create your application here
            SetContentView(Resource.Layout.ResetPassword);
            // The extra must exist and hold at least two "~"-separated fields, or OnCreate throws.
            var codedetails = Intent.GetStringExtra("codedetails").Split(new string[] { "~" }, StringSplitOptions.None);
            struserid = Convert.ToString(codedetails[0]);
            strnumber = Convert.ToString(codedetails[1]);

            FindViewById<ImageView>(Resource.Id.Imgback).Click += Imgback_Click;
            FindViewById<Button>(Resource.Id.Btnsubmit).Click += Btnsubmit_Click;
        }

        /// <summary>
        /// The checks run in this order: password present and at least 8 characters, confirmation
        /// present and at least 8, then both equal. The first failure shows an alert and returns
        /// before any network call.
        /// </summary>
        private async void Btnsubmit_Click(object sender, EventArgs e)
        {
            EditText txtpassword = FindViewById<EditText>(Resource.Id.registerpassword);
            EditText txtconpass = FindViewById<EditText>(Resource.Id.resetconpass);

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

            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    // The confirmation text is sent, which equals the password once the checks
                    // pass; struserid goes into the URL unescaped.
                    var url = Common.GetServiceURL() + "resetpassword?phone=" + Uri.EscapeDataString(strnumber) + "&password=" + Uri.EscapeDataString(txtconpass.Text) + "&userid=" + struserid;

                    var httpClient = new HttpClient();
                    var content = await httpClient.GetStringAsync(url);
                    var result = JArray.Parse(content);
                    var resetpassword = (JArray)result.First["resetpassword"];

                    // Success needs a non-empty "resetpassword" array whose first status reads
                    // "1"; anything else shows the "Fail" alert.
                    if (resetpassword.Count > 0 && Convert.ToString(resetpassword[0]["status"]) == "1")
                    {
                        var status = Common.ConvertToInt(Convert.ToString(resetpassword[0]["status"]));
                        // Login starts right after this alert is shown, so the alert belongs to an
                        // activity that is being left.
                        AlertDialog("Success", "Your JalvaTor password has been successfully reset. Your are now ready to signin using new password.", "ok");
                        Intent intent = new Intent(this, typeof(Login));
                        this.StartActivity(intent);
                        OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
                    }
                    else
                    {
                        AlertDialog("Fail", "Not Reset password successfully.", "ok");
                    }
                }
                catch (Exception ex)
                {
                    // Every exception, including parse errors and missing keys, is reported as a
                    // connectivity problem.
                    AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");
                }
            }
            else
            {
                AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");
            }

        }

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
        private void Imgback_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(Login));
            this.StartActivity(intent);
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }
    }
}
