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
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace com.JalvaTor.com
{
    [Activity(Label = "ForgetPassword", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ForgetPassword : Activity
    {
        List<string> ID, Name;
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
            EditText txtphone = FindViewById<EditText>(Resource.Id.registernumber);
            int position = Name.IndexOf(Common.ConvertToString(FindViewById<Spinner>(Resource.Id.spnewcountrycode).SelectedItem));
            if (position <= 0)
            {
                AlertDialog("Warning", "Please select proper country code.", "ok");
                return;
            }
            if (txtphone.Text == string.Empty)
            {
                AlertDialog("Warning", "Please enter your mobile number.", "ok");
                return;
            }
            if (!Common.IsNetworkAvailable(this))
            {
                AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
                return;
            }
            string strcode = ID[position];
            string strphone = txtphone.Text;
            try
            {
                var url = Common.GetServiceURL() + "reqsmscode?phone=" + strphone + "&countrycode=" + strcode + "&flag=1&userid=0&email=";
                var content = await new HttpClient().GetStringAsync(url);
                var getallalerts = (JArray)JArray.Parse(content).First["getallalerts"];
                if (getallalerts.Count > 0 && Common.ConvertToInt(Convert.ToString(getallalerts[0]["userid"])) > 0)
                {
                    struserid = Convert.ToString(getallalerts[0]["userid"]);
                    smscode = Convert.ToString(getallalerts[0]["smscode"]);
                    strnumber = strphone;
                    FindViewById<LinearLayout>(Resource.Id.lncode).Visibility = ViewStates.Visible;
                }
                else
                {
                    AlertDialog("Error", "Your mobile number " + strcode + " " + strphone + " is not registered with us.", "Ok");
                }
            }
            catch (Exception)
            {
                AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
            }
        }
        // step 2: the code received -> ResetPassword ("userid~phone")
        private void Btnsumbit_Click(object sender, EventArgs e)
        {
            EditText txtsmscode = FindViewById<EditText>(Resource.Id.txtsmscode);
            if (txtsmscode.Text == string.Empty || txtsmscode.Text != smscode)
            {
                AlertDialog("Error", "Please check your verification code.", "ok");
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
            var btn = sender as AlertDialog;
            var button = btn.GetButton((int)e.Which);
        }
    }
}
