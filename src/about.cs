/*
 * Shows a portrait-only screen that loads a terms page into a web view when Common reports a
 * network, and otherwise shows an alert dialog. The back control reads an integer "pid" from the
 * intent that started this activity and passes it to Common.BackClick along with this activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Locations;
using System.Net.Http;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Gms.Common;
using Newtonsoft.Json.Linq;
using Android.Graphics;
using Android.Webkit;
using Newtonsoft.Json;
using Android.Gms.Ads;
using System.IO;
using Android.Provider;
using Xamarin.InAppBilling;
using System.Runtime;

namespace com.JalvaTor.com
{
    [Activity(Label = "about",ScreenOrientation =Android.Content.PM.ScreenOrientation.Portrait)]
    public class about : Activity
    {
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.aboutlayout);

            var aboutmainlayout = FindViewById<LinearLayout>(Resource.Id.aboutmainlayoyt);
            aboutmainlayout.Visibility = ViewStates.Visible;
            TextView Txtback = FindViewById<TextView>(Resource.Id.aboutbackbtn);
            Txtback.Click += Txtback_Click;
            

            // Only this check decides between loading the web view and showing the alert; no retry
            // happens later.
            if (Common.IsNetworkAvailable(this))
            {
               
              var webview = FindViewById<WebView>(Resource.Id.about_webview);
                webview.LoadUrl("http://terms-host.example/termscondition.html");

            }
            else
            {
                AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");
                aboutmainlayout.Visibility = ViewStates.Gone;
            }
            // This runs after both branches, so the main layout ends up hidden whichever path was
            // taken.
            aboutmainlayout.Visibility = ViewStates.Gone;

        }

        /// <summary>
        /// Builds a one-button dialog wired to handllerNotingButton; the dialog is held only in a
        /// local variable.
        /// </summary>
        void AlertDialog(String maintitle, String message, String btntext)
        {
            AlertDialog aleritdialog = new AlertDialog.Builder(this).Create();

            aleritdialog.SetMessage(message);
            aleritdialog.SetTitle(maintitle);
            aleritdialog.SetButton(btntext, handllerNotingButton);
            aleritdialog.Show();
        }

        /// <summary>
        /// The platform closes an AlertDialog button's dialog after its click handler returns.
        /// </summary>
        private void handllerNotingButton(object sender, DialogClickEventArgs e)
        {
            AlertDialog d = sender as AlertDialog;
            d.GetButton(e.Which);
        }

        private void Txtback_Click(object sender, EventArgs e)
        {
            // When the starting intent has no "pid" extra, 0 is used and passed on unchanged.
            int pid = Intent.GetIntExtra("pid",0);
            Common.BackClick(this, pid);
        }
    }
}
