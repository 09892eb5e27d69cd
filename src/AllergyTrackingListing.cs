/*
 * Lists the signed-in user's allergy trackers and opens AddAllergyTracking either for a tapped row
 * or for a new entry. OnCreate checks the session user id first: a positive id wires the back,
 * done and list handlers and starts the async load, and any other value only starts Login.
 * BindAllergyTracking awaits GetAllergyTrackerList, which downloads and parses the rows. It then
 * keeps the adapter in ap so the item-click handler can look rows up by position.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json.Linq;

namespace com.JalvaTor.com
{
    [Activity(Label = "AllergyTrackingListing", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AllergyTrackingListing : Activity
    {
        List<StructureAllergytrackinglisting> mitems;
        /// <summary>
        /// Assigned only when a load succeeds. Before that the list has no rows to tap, so
        /// Lstracking_ItemClick is not reached while this is still null.
        /// </summary>
        adpAllergytrackinglisting ap;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.AllergyTrackingListing);
            // Only a positive user id counts as signed in; otherwise no handler is wired and
            // nothing is loaded.
            if (Common.ConvertToInt(Common.Getsession("userid")) > 0)
            {
                FindViewById<TextView>(Resource.Id.txtback).Click += Txtback_Click;
                FindViewById<TextView>(Resource.Id.txtdone).Click += Txtdone_Click;
                FindViewById<ListView>(Resource.Id.lstracking).ItemClick += Lstracking_ItemClick;
                BindAllergyTracking();
            }
            else
            {
                var i = new Intent(this, typeof(Login));
                StartActivity(i);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
        }
        /// <summary>
        /// async void, so OnCreate does not wait and the list starts empty. Failures are caught
        /// inside because no caller could observe them.
        /// </summary>
        private async void BindAllergyTracking()
        {
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    mitems = await GetAllergyTrackerList();
                    FindViewById<ListView>(Resource.Id.lstracking).Adapter = ap = new adpAllergytrackinglisting(this, mitems);
                    // Zero rows shows the notice; one or more rows hides it.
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
        // all trackers of the signed-in user (key "GetAllergyTrackerList"); also used by AllergyTrackingLog
        public static async Task<List<StructureAllergytrackinglisting>> GetAllergyTrackerList()
        {
            // The tracker id parameter is left empty, so only the session's user id narrows the
            // request.
            var serviceUrl = Common.GetServiceURL() + "GetAllergyTrackerList?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString() + "&allergytrakingid=";
            using var client = new HttpClient();
            var json = await client.GetStringAsync(serviceUrl);
            // Expects a top-level array whose first object holds the rows under
            // GetAllergyTrackerList. An empty array or a missing key throws here, and both callers
            // turn that into the no-internet alert.
            var objResult = (JArray)JArray.Parse(json).First["GetAllergyTrackerList"];
            var list = new List<StructureAllergytrackinglisting>();
            for (int i = 0; i < objResult.Count; i++)
            {
                // JObject lookups are case-sensitive, so keys such as allergyid and
                // allergyTrakingId must match the service's spelling exactly.
                list.Add(new StructureAllergytrackinglisting
                {
                    allergyTrakingId = Common.ConvertToInt(Common.ConvertToString(objResult[i]["allergyTrakingId"])),
                    AllerrgyID = Common.ConvertToInt(Common.ConvertToString(objResult[i]["allergyid"])),
                    allergytype = Common.ConvertToString(objResult[i]["allergytype"]),
                    shortDesc = Common.ConvertToString(objResult[i]["shortDesc"]),
                    startDate = Common.ConvertToString(objResult[i]["startDate"]),
                    startTime = Common.ConvertToString(objResult[i]["startTime"]),
                    endDate = Common.ConvertToString(objResult[i]["endDate"]),
                    endTime = Common.ConvertToString(objResult[i]["endTime"]),
                    startendDatetime = Common.ConvertToString(objResult[i]["startendDatetime"]),
                    symptoms = Common.ConvertToString(objResult[i]["symptoms"]),
                    severity = Common.ConvertToString(objResult[i]["severity"]),
                    medication = Common.ConvertToString(objResult[i]["medication"]),
                    notes = Common.ConvertToString(objResult[i]["notes"])
                });
            }
            return list;
        }
        private void Lstracking_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var i = new Intent(this, typeof(AddAllergyTracking));
            // The tracker id, not the allergy id, goes out under the extra named AllerrgyID.
            i.PutExtra("AllerrgyID", ap[e.Position].allergyTrakingId.ToString());
            StartActivity(i);
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }
        private void Txtdone_Click(object sender, EventArgs e)
        {
            // No extra is put, so AddAllergyTracking starts without AllerrgyID, unlike a row tap.
            var i = new Intent(this, typeof(AddAllergyTracking));
            StartActivity(i);
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }
        private void Txtback_Click(object sender, EventArgs e)
        {
            int pid = Intent.GetIntExtra("pid", 0);
            Common.BackClick(this, pid);
        }
    }
}
