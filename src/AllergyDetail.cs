/*
 * Shows the allergy entries that another user has shared with the signed-in user, for one allergy
 * type. OnCreate splits the "IDs" intent extra into the sharer id and the type id and keeps them
 * in fields. It then passes them to BindAllergyDetail, which requests the shared entries from the
 * service and binds them to a ListView through adpAllergyDetail. The back text and the bottom bar
 * buttons start other activities. All of this runs only when the session holds a positive user id;
 * otherwise the layout stays empty and no handlers are attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;
using Newtonsoft.Json.Linq;
using Plugin.Geolocator;
using static Android.App.ActivityManager;

namespace com.JalvaTor.com
{
    [Activity(Label = "AllergyDetail", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AllergyDetail : Activity
    {
        /// <summary>
        /// Rebuilt on every BindAllergyDetail call; the adapter is given this same list.
        /// </summary>
        List<StructureAllergyDetail> mitems;
        adpAllergyDetail asa;
        /// <summary>
        /// Filled from the "IDs" extra in OnCreate and passed on to BindAllergyDetail.
        /// </summary>
        int sharebyid, typeID;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.allergydetail);
            // Setup runs only for a positive session user id; otherwise the screen shows its bare
            // layout with no data and no click handlers.
            if (Common.ConvertToInt(Common.Getsession("userid")) > 0)
            {
                // The extra is expected as "sharerId~typeId", so "15~3" gives sharebyid 15 and
                // typeID 3; an extra without "~" leaves one element, and ids[1] then throws.
                var ids = Intent.GetStringExtra("IDs").Split(new string[] { "~" }, StringSplitOptions.None);
                sharebyid = Common.ConvertToInt(ids[0].ToString());
                typeID = Common.ConvertToInt(ids[1].ToString());
                // BindAllergyDetail is async void and returns at its first await, so the handlers
                // below are attached before the list arrives.
                BindAllergyDetail(sharebyid, typeID);
                TextView txtback = FindViewById<TextView>(Resource.Id.txtback);
                LinearLayout lbtnhome = FindViewById<LinearLayout>(Resource.Id.lbtnhome);
                LinearLayout lbtnallergy = FindViewById<LinearLayout>(Resource.Id.lbtnallergy);
                LinearLayout lbtnfriends = FindViewById<LinearLayout>(Resource.Id.lbtnfriends);
                LinearLayout lbtnmore = FindViewById<LinearLayout>(Resource.Id.lbtnmore);
                txtback.Click += Txtback_Click;
                lbtnhome.Click += L1_Click;
                lbtnallergy.Click += L1_Click;
                lbtnfriends.Click += L1_Click;
                lbtnmore.Click += L1_Click;
            }
        }
        /// <summary>
        /// Dispatches on the Tag string set in the layout: "1" Dashboard, "2" AllergyListing, "3"
        /// Friends, "4" Network; any other tag does nothing. This activity is not finished, so the
        /// new one is stacked above it.
        /// </summary>
        private void L1_Click(object sender, EventArgs e)
        {
            var lbtntype = ((LinearLayout)sender).Tag.ToString();
            if (lbtntype == "1")
            {
                var i = new Intent(this, typeof(Dashboard));
                StartActivity(i);
                OverridePendingTransition(Android.Resource.Animation.FadeIn,
                    Android.Resource.Animation.FadeOut);
            }
            if (lbtntype == "2")
            {
                var i = new Intent(this, typeof(AllergyListing));
                StartActivity(i);
                OverridePendingTransition(Android.Resource.Animation.FadeIn,
                    Android.Resource.Animation.FadeOut);
            }
            if (lbtntype == "3")
            {
                var i = new Intent(this, typeof(Friends));
                StartActivity(i);
                OverridePendingTransition(Android.Resource.Animation.FadeIn,
                    Android.Resource.Animation.FadeOut);
            }
            if (lbtntype == "4")
            {
                var i = new Intent(this, typeof(Network));
                StartActivity(i);
                OverridePendingTransition(Android.Resource.Animation.FadeIn,
                    Android.Resource.Animation.FadeOut);
            }
        }
        /// <summary>
        /// Back opens Network as a new activity instead of finishing this one.
        /// </summary>
        private void Txtback_Click(object sender, EventArgs e)
        {
            var i = new Intent(this, typeof(Network));
            StartActivity(i);
            OverridePendingTransition(Android.Resource.Animation.FadeIn,
                Android.Resource.Animation.FadeOut);
        }
        /// <summary>
        /// The GET request carries the sharer, the current session user and the type; the reply
        /// must be a JSON array whose first object holds a "getshareAllergyDetail" array.
        /// </summary>
        public async void BindAllergyDetail(int sharebyid, int typeid)
        {
            LinearLayout lnshareallegry = FindViewById<LinearLayout>(Resource.Id.lnshareallegry);
            if (Common.IsNetworkAvailable(this))
            {
                // Failures in the request, in parsing, or from a missing key (null.ToString()) are
                // caught below and show no message.
                try
                {
                    var serviceUrl = Common.GetServiceURL() + "getshareAllergyDetail?shareByUserId=" + sharebyid.ToString() + "&sharedToUserID=" + Common.ConvertToInt(Common.Getsession("userid")).ToString() + "&allergyType=" + typeid.ToString();
                    var json = await new HttpClient().GetStringAsync(serviceUrl);
                    // For example, [{"getshareAllergyDetail":[{...},{...}]}] yields a two-element
                    // token.
                    var objResult = JArray.Parse(json).First["getshareAllergyDetail"];
                    mitems = new List<StructureAllergyDetail>();
                    // For an empty result the adapter is not set and lnshareallegry keeps the
                    // visibility it already had.
                    if (objResult.Count() > 0)
                    {
                        for (int i = 0; i <= objResult.Count() - 1; i++)
                        {
                            mitems.Add(new StructureAllergyDetail
                            {
                                AllerrgyID = Common.ConvertToInt(objResult[i]["allergyId"].ToString()),
                                TypeID = objResult[i]["TypeId"].ToString(),
                                allergyType = objResult[i]["allergyType"].ToString(),
                                allergyLevel = objResult[i]["allergyLevel"].ToString(),
                                isshared = Common.ConvertToInt(objResult[i]["isshared"].ToString()),
                                image = objResult[i]["image"].ToString(),
                                recomed = objResult[i]["recomed"].ToString(),
                                notes = objResult[i]["notes"].ToString(),
                        shortDesc = objResult[i]["shortDesc"].ToString()
                    });
                        }
                        ListView lblsallergy = FindViewById<ListView>(Resource.Id.lblsallergy);
                        lblsallergy.Adapter = asa = new adpAllergyDetail(this, mitems);
                        if (mitems.Count > 0)
                        {
                            lnshareallegry.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            lnshareallegry.Visibility = ViewStates.Gone;
                        }
                    }

                }
                catch (Exception e) { }
            }
            else
            {
                // When there is no network, only this dialog is shown and no request is made.
                AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");
            }
        }
        /// <summary>
        /// Click callback for the dialog's single button; the dialog closes as AlertDialog buttons
        /// do by default.
        /// </summary>
        void handllerNotingButton(object sender, DialogClickEventArgs e)
        {
            AlertDialog diag = sender as AlertDialog;
            Button b = diag.GetButton(e.Which);
        }
        /// <summary>
        /// Builds a one-button dialog with the PauseDialog1 style, centred on screen.
        /// </summary>
        void AlertDialog(string maintitle, string message, string btntext)
        {

            AlertDialog dialog = new AlertDialog.Builder(this, Resource.Style.PauseDialog1).Create(); // Alert Dialog

            dialog.Window.SetGravity(GravityFlags.Center); // set position on the screen, 
            dialog.SetMessage(message);
            dialog.SetTitle(maintitle);
            dialog.SetButton(btntext, handllerNotingButton);

            dialog.Show();
        }
    }
}
