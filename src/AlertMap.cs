/*
 * Shows one alert location on a Google map, in portrait mode only. OnCreate reads the longitude
 * and latitude strings passed as intent extras. SetUpMap then asks the map fragment for its map
 * asynchronously. When OnMapReady is called back, it parses those strings, centres the camera on
 * the point at zoom 15 and drops a marker there. The other members cover menu navigation by tag, a
 * coarse location-provider lookup, a routine that plots the xmldata points, and a one-button alert
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using Android.Locations;
using System.Net.Http;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Plugin.Geolocator.Abstractions;

namespace com.JalvaTor.com
{
    [Activity(Label = "AlertMap", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AlertMap : Activity, IOnMapReadyCallback
    {

        public class Data
        {
            public string Lat { get; set; }
            public string Lon { get; set; }
        }
        /// <summary>
        /// Points plotted by AddMarkersToMap, each as its own cyan marker.
        /// </summary>
        List<Data> xmldata = new List<Data>();
        GoogleMap GMap;
        Position p = new Position();
        GoogleMap googleMap1;
        string locationProvider;
        LatLng current = new LatLng(0, 0);
        Android.Locations.LocationManager locationManager;
        string strlongtitude = "";
        string strlatitude = "";
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.AlertLocationMap);
            // Both extras must be present, because GetStringExtra returns null for a missing key
            // and ToString on null throws. These are the keys that adpnetworkalert puts on the
            // intent.
            strlongtitude = Intent.GetStringExtra("longtitute").ToString();
            strlatitude = Intent.GetStringExtra("latititude").ToString();
            FindViewById<TextView>(Resource.Id.txtback).Click += Txtback_Click;
            // This call comes after both coordinate strings are stored, because OnMapReady reads
            // them.
            SetUpMap();
        }
        private void Txtback_Click(object sender, EventArgs e)
        {
            Intent myIntent = new Intent(this, typeof(Network));
            this.StartActivity(myIntent);
            this.OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }
        private void L1_Click(object sender, EventArgs e)
        {

            // The sender's Tag picks the destination: "1" Dashboard, "2" AllergyListing, "3"
            // Friends, "4" Network. Any other tag starts nothing.
            string Tag = ((LinearLayout)sender).Tag.ToString();

            if (Tag == "1")
            {

                Intent myIntent = new Intent(this, typeof(Dashboard));
                this.StartActivity(myIntent);
                this.OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }

            if (Tag == "2")
            {

                Intent myIntent = new Intent(this, typeof(AllergyListing));
                this.StartActivity(myIntent);
                this.OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }

            if (Tag == "3")
            {

                Intent myIntent = new Intent(this, typeof(Friends));
                this.StartActivity(myIntent);
                this.OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }

            if (Tag == "4")
            {

                Intent myIntent = new Intent(this, typeof(Network));
                this.StartActivity(myIntent);
                this.OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }

        }
        private void InitializeLocationManager()
        {
            locationManager = (Android.Locations.LocationManager)GetSystemService(Context.LocationService);
            Criteria criteriaForLocationService = new Criteria
            {
                Accuracy = Accuracy.Coarse
            };
            // Only enabled providers (second argument true) that meet coarse accuracy are
            // returned. The first one is taken; an empty list leaves locationProvider as an empty
            // string.
            IList<string> acceptableLocationProviders = locationManager.GetProviders(criteriaForLocationService, true);

            if (acceptableLocationProviders.Any())
            {
                locationProvider = acceptableLocationProviders.First();
            }
            else
            {
                locationProvider = String.Empty;
            }

        }
        void SetUpMap()
        {
            // GMap is assigned only in OnMapReady, so the map is requested only while none has
            // arrived.
            if (GMap == null)
            {
                FragmentManager.FindFragmentById<MapFragment>(Resource.Id.map).GetMapAsync(this);

            }

        }
        public void OnMapReady(GoogleMap googleMap)
        {
            GMap = googleMap;
            GMap.UiSettings.ZoomControlsEnabled = true;
            LatLng latlng = new LatLng(Convert.ToDouble(strlatitude), Convert.ToDouble(strlongtitude));
            // Zoom 15 is street level; MoveCamera jumps to the new position without animating.
            CameraUpdate cameraPosition = CameraUpdateFactory.NewLatLngZoom(latlng, 15);
            GMap.MoveCamera(cameraPosition);
            MarkerOptions marker = new MarkerOptions().SetPosition(latlng).SetTitle("Chennai");
            GMap.AddMarker(marker);

        }
      
       

        void AddMarkersToMap()
        {
            MarkerOptions markerOpt1 = new MarkerOptions();
            for (int i = 0; i < xmldata.Count; i++)
            {
                LatLng latLng = new LatLng(Convert.ToDouble(xmldata[i].Lat), Convert.ToDouble(xmldata[i].Lon));
                // Each point gets a fresh options object, so every marker keeps its own position.
                markerOpt1 = new MarkerOptions();
                markerOpt1.SetPosition(latLng).SetIcon(BitmapDescriptorFactory.DefaultMarker(BitmapDescriptorFactory.HueCyan));
                googleMap1.AddMarker(markerOpt1);
            }

            // This reuses the options object from the last loop pass, or the one created before
            // the loop when xmldata is empty. Its position, title, snippet and icon are
            // overwritten for the red current-location marker; markers already added keep their
            // own values.
            markerOpt1.SetPosition(current)
         .SetTitle("My location").SetSnippet("My location").SetIcon(BitmapDescriptorFactory.DefaultMarker(BitmapDescriptorFactory.HueRed));

            googleMap1.AddMarker(markerOpt1);



            // The camera centres on current, which starts at (0, 0).
            CameraUpdate cameraPosition = CameraUpdateFactory.NewLatLngZoom(current, 15);
            googleMap1.MoveCamera(cameraPosition);
        }
        private void AlertDialog(string maintitle, string message, string btntext)
        {
            Android.App.AlertDialog alertDialog = new Android.App.AlertDialog.Builder(this).Create();
            alertDialog.Window.SetGravity(Android.Views.GravityFlags.Center);
            alertDialog.SetMessage(message);
            alertDialog.SetTitle(maintitle);
            // HandllerNotingButton is the single button's click listener.
            alertDialog.SetButton(btntext, HandllerNotingButton);
            alertDialog.Show();
        }
        private async void HandllerNotingButton(object sender, DialogClickEventArgs e)
        {
            // Finds the pressed button through e.Which and attaches BtnClicked_Click to its Click
            // event.
            Android.App.AlertDialog alertDialog = sender as Android.App.AlertDialog;
            Android.Widget.Button button = alertDialog.GetButton(e.Which);
            button.Click += BtnClicked_Click;

        }
        private void BtnClicked_Click(object sender, EventArgs e)
        {




        }
    }
}
