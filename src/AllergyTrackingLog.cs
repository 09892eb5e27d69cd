/*
 * Shows the signed-in user's trackers as a read-only log. It reuses
 * AllergyTrackingListing.GetAllergyTrackerList for the data and a separate log adapter for the
 * rows, with no item or add handlers. As in the listing, a non-positive session user id only
 * starts Login, and any fetch or parse failure shows the no-internet alert.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace com.JalvaTor.com
{
    [Activity(Label = "AllergyTrackingLog", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AllergyTrackingLog : Activity
    {
        List<StructureAllergytrackinglisting> mitems;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.AllergyTrackingLog);
            if (Common.ConvertToInt(Common.Getsession("userid")) > 0)
            {
                FindViewById<TextView>(Resource.Id.txtback).Click += Txtback_Click;
                BindAllergyTrackingLog();
            }
            else
            {
                var i = new Intent(this, typeof(Login));
                StartActivity(i);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
        }
        private async void BindAllergyTrackingLog()
        {
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    // Same request and parsing as the listing screen, so an empty or differently
                    // shaped answer fails here the same way and lands in the catch below.
                    mitems = await AllergyTrackingListing.GetAllergyTrackerList();
                    // No field keeps this adapter, since nothing on this screen looks rows up by
                    // position.
                    FindViewById<ListView>(Resource.Id.lstracking).Adapter = new adpAllergytrackinglistinglog(this, mitems);
                    FindViewById<TextView>(Resource.Id.txtnotice).Visibility = mitems.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                }
                catch (Exception)
                {
                    Common.AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok", this);
                }
            }
            else
            {
                Common.AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok", this);
            }
        }
        private void Txtback_Click(object sender, EventArgs e)
        {
            int pid = Intent.GetIntExtra("pid", 0);
            Common.BackClick(this, pid);
        }
    }
}
