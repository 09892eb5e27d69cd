/*
 * Lists the signed-in user's allergies as cards. OnCreate sends a user without a positive session
 * id to Login. Otherwise BindAllergyCard fetches getAllergybyUser, turns the rows into
 * StructureAllergyDetail items and binds them to the lblsallergy list through adpAllergyDetail,
 * showing the notice when there are none. A missing network and any error during fetch or parse
 * both end in the no-internet alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json.Linq;

namespace com.JalvaTor.com
{
    [Activity(Label = "Allergycard", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Allergycard : Activity
    {
        List<StructureAllergyDetail> mitems;
        adpAllergyDetail asa;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Allergycard);
            if (Common.ConvertToInt(Common.Getsession("userid")) > 0)
            {
                FindViewById<TextView>(Resource.Id.txtback).Click += Txtback_Click;
                BindAllergyCard();
            }
            else
            {
                var i = new Intent(this, typeof(Login));
                StartActivity(i);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
        }
        /// <summary>
        /// Public and async void, so a caller cannot await it. It builds a fresh list on each call,
        /// so calling it again reloads rather than appends.
        /// </summary>
        public async void BindAllergyCard()
        {
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    var serviceUrl = Common.GetServiceURL() + "getAllergybyUser?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString();
                    var json = await new HttpClient().GetStringAsync(serviceUrl);
                    mitems = new List<StructureAllergyDetail>();
                    // Only the first object of the top-level array and only its first property are
                    // read, since both loops break after one pass. That property's name is
                    // ignored, and its value must hold the rows. An empty top-level array leaves
                    // mitems empty, so the notice shows.
                    foreach (JObject dbitem in JArray.Parse(json))
                    {
                        foreach (KeyValuePair<string, JToken> dbitem2 in dbitem)
                        {
                            var objResult = dbitem2.Value.ToArray();
                            // Keys are matched case-sensitively, so allergyId and TypeId must keep
                            // the service's spelling. TypeID stays a string, while AllerrgyID is
                            // converted to an int.
                            for (int i = 0; i <= objResult.Count() - 1; i++)
                            {
                                mitems.Add(new StructureAllergyDetail
                                {
                                    AllerrgyID = Common.ConvertToInt(Common.ConvertToString(objResult[i]["allergyId"])),
                                    TypeID = Common.ConvertToString(objResult[i]["TypeId"]),
                                    allergyType = Common.ConvertToString(objResult[i]["allergyType"]),
                                    allergyLevel = Common.ConvertToString(objResult[i]["allergyLevel"]),
                                    shortDesc = Common.ConvertToString(objResult[i]["shortDesc"]),
                                    notes = Common.ConvertToString(objResult[i]["notes"]),
                                    recomed = Common.ConvertToString(objResult[i]["recomed"]),
                                    image = Common.ConvertToString(objResult[i]["image"])
                                });
                            }
                            break;
                        }
                        break;
                    }
                    FindViewById<ListView>(Resource.Id.lblsallergy).Adapter = asa = new adpAllergyDetail(this, mitems);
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
