/*
 * Finds chemists or hospitals near the user by handing a geo: URI with a search word to the
 * phone's maps app. The position comes from the session. OnCreate asks Common.getGeodetail for it
 * when a coordinate is missing, and Search reads the session again at tap time and refuses to go
 * on while either value is empty.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

namespace com.JalvaTor.com
{
    [Activity(Label = "Map", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Map : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Map);
            if (Common.Getsession("Latitude") == string.Empty || Common.Getsession("Longitude") == string.Empty)
            {
                Common.getGeodetail(this);
            }
            FindViewById<TextView>(Resource.Id.txtback).Click += Txtback_Click;
            FindViewById<Button>(Resource.Id.btnchemists).Click += (s, e) => { Search("chemists"); };
            FindViewById<Button>(Resource.Id.btnhospitals).Click += (s, e) => { Search("hospitals"); };
        }
        // the search itself is handed over to the phone's maps app
        private void Search(string place)
        {
            // Commas become dots, so a coordinate stored as 52,37 still forms a valid URI such as
            // geo:52.37,4.89?q=chemists.
            string latitude = Common.Getsession("Latitude").Replace(",", ".");
            string longitude = Common.Getsession("Longitude").Replace(",", ".");
            if (latitude == string.Empty || longitude == string.Empty)
            {
                Common.AlertDialog("Location", "We could not find your current location. Please turn on location and try again.", "Ok", this);
                return;
            }
            Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("geo:" + latitude + "," + longitude + "?q=" + place));
            try
            {
                // Throws when no installed app handles the intent; the catch turns that into an
                // alert instead of a crash.
                StartActivity(intent);
            }
            catch (Exception)
            {
                Common.AlertDialog("Map", "No app on this phone can show the map.", "Ok", this);
            }
        }
        private void Txtback_Click(object sender, EventArgs e)
        {
            int pid = Intent.GetIntExtra("pid", 0);
            Common.BackClick(this, pid);
        }
    }
}
