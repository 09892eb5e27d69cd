/*
 * Resets a forgotten password in two steps. Step one fills the country lists through
 * Login.bindcountry, then asks Login.RequestSmsCode to send a code, keeping the returned user id,
 * code and number. Step two compares the code the user typed with the stored one. If they match,
 * it opens ResetPassword with "userid~number".
 */
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Telephony;
using Android.Views;
using Android.Widget;
using static Android.Views.ViewGroup;
using System;
using System.Collections.Generic;

namespace com.JalvaTor.com
{
    [Activity(Label = "ForgetPassword", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ForgetPassword : Activity
    {
        /// <summary>
        /// Country ids and names filled by Login.bindcountry. The same lists are passed to
        /// RequestSmsCode.
        /// </summary>
        List<string> ID, Name;
        /// <summary>
        /// Set by step one. Before that they are all empty.
        /// </summary>
        string struserid = "", smscode = "", strnumber = "";
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ForgetPassword);
            ID = new List<string>();
            Name = new List<string>();
            Login.bindcountry(this, ID, Name);
            FindViewById<ImageView>(Resource.Id.Imgback).Click += Imgback_Click;
            FindViewById<Button>(Resource.Id.Btnsubmit).Click += Btnsubmit_Click;
            FindViewById<Button>(Resource.Id.btnsumbit).Click += Btnsumbit_Click;
        }
        // step 1: country + phone -> SMS code (reqsmscode, as Login)
        private async void Btnsubmit_Click(object sender, EventArgs e)
        {
            string codedetails = await Login.RequestSmsCode(this, ID, Name);
            // A null result leaves the code-entry panel hidden.
            if (codedetails != null)
            {
                // Reads fields 0, 1 and 3 of the "~"-separated result. Field 2 is not used here.
                var details = codedetails.Split('~');
                struserid = details[0];
                smscode = details[1];
                strnumber = details[3];
                FindViewById<LinearLayout>(Resource.Id.lncode).Visibility = ViewStates.Visible;
            }
        }
        // step 2: the code received -> ResetPassword ("userid~phone")
        private void Btnsumbit_Click(object sender, EventArgs e)
        {
            EditText txtsmscode = FindViewById<EditText>(Resource.Id.txtsmscode);
            // Before step one succeeds the stored code is empty, and empty input is rejected, so
            // nothing can get past this check.
            if (txtsmscode.Text == string.Empty || txtsmscode.Text != smscode)
            {
                Common.AlertDialog("Error", "Please check your verification code.", "ok", this);
                return;
            }
            Intent intent = new Intent(this, typeof(ResetPassword));
            intent.PutExtra("codedetails", struserid + "~" + strnumber);
            StartActivity(intent);
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }
        private void Imgback_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(Login));
            this.StartActivity(intent);
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }
    }
}
