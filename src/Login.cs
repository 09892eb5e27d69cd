/*
 * Runs the phone-number sign-in: it fills the country spinner, asks the service for an SMS code
 * for the chosen country and number, and passes the reply to SMSvarificationpage. bindcountry and
 * RequestSmsCode are static and find views by id on the activity passed in, so any activity with
 * the same view ids can call them. They share the parallel lists ID and Name, where Name[i] labels
 * the country whose id is ID[i] and index 0 is a placeholder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Newtonsoft.Json.Linq;

namespace com.JalvaTor.com
{
    [Activity(Label = "Login", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Login : Activity
    {
        List<string> ID, Name;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.Login);
            ID = new List<string>();
            Name = new List<string>();
            // Not awaited (async void): the handlers below are wired while the countries still
            // load, and the spinner gets its adapter only when loading ends.
            bindcountry(this, ID, Name);
            FindViewById<Button>(Resource.Id.Btnsubmit).Click += Btnsubmit_Click;
            FindViewById<TextView>(Resource.Id.txtregister).Click += Txtregister_Click;
            FindViewById<TextView>(Resource.Id.txtforgetpassword).Click += Txtforgetpassword_Click;
        }
        // country spinner (spnewcountrycode) filled from getCountryList, placeholder "Code"; also used by ForgetPassword
        public static async void bindcountry(Activity act, List<string> ID, List<string> Name)
        {
            // Added first so the placeholder sits at index 0, which RequestSmsCode treats as no
            // country chosen.
            Name.Add("Code");
            ID.Add("0");
            try
            {
                // Without a network nothing is requested and no alert is shown; the spinner then
                // holds only the placeholder.
                if (Common.IsNetworkAvailable(act))
                {
                    var content = await new HttpClient().GetStringAsync(Common.GetServiceURL() + "getCountryList");
                    // Both loops break after one pass, so only the first property of the first
                    // top-level object is read. A row with Name A, countryCode 12 and countryid 7
                    // adds the label "A ( 12 )" and the id "7".
                    foreach (JObject CountryList in JArray.Parse(content))
                    {
                        foreach (KeyValuePair<string, JToken> countrydetail in CountryList)
                        {
                            var countrydetails = countrydetail.Value.ToArray();
                            for (int i = 0; i < countrydetails.Length; i++)
                            {
                                Name.Add(countrydetails[i]["Name"] + " ( " + countrydetails[i]["countryCode"] + " )");
                                ID.Add(countrydetails[i]["countryid"].ToString());
                            }
                            break;
                        }
                        break;
                    }
                }
            }
            catch (Exception)
            {
                Common.AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok", act);
            }
            // Reached after a caught failure too, so the spinner always gets at least the
            // placeholder.
            ArrayAdapter<string> adapter = new ArrayAdapter<string>(act, Android.Resource.Layout.SimpleSpinnerItem, Name);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            act.FindViewById<Spinner>(Resource.Id.spnewcountrycode).Adapter = adapter;
        }
        private async void Btnsubmit_Click(object sender, EventArgs e)
        {
            string codedetails = await RequestSmsCode(this, ID, Name);
            if (codedetails != null)
            {
                Intent intent = new Intent(this, typeof(SMSvarificationpage));
                intent.PutExtra("codedetails", codedetails);
                StartActivity(intent);
                OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
            }
        }
        // country and number checked as Register does, then reqsmscode; "userid~smscode~countryid~phone~status~" as Register
        // builds it, or null once the reason is shown (also used by ForgetPassword)
        public static async Task<string> RequestSmsCode(Activity act, List<string> ID, List<string> Name)
        {
            EditText txtphone = act.FindViewById<EditText>(Resource.Id.registernumber);
            // Maps the selected label back to its index in Name, and that index then picks the id
            // from ID. The placeholder gives 0 and a label missing from Name gives -1; both are
            // refused.
            int position = Name.IndexOf(Common.ConvertToString(act.FindViewById<Spinner>(Resource.Id.spnewcountrycode).SelectedItem));
            if (position <= 0)
            {
                Common.AlertDialog("Warning", "Please select proper country code.", "ok", act);
                return null;
            }
            if (txtphone.Text == string.Empty)
            {
                Common.AlertDialog("Warning", "Please enter your mobile number.", "ok", act);
                return null;
            }
            if (!Common.IsNetworkAvailable(act))
            {
                Common.AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok", act);
                return null;
            }
            string strcode = ID[position];
            string strphone = txtphone.Text;
            try
            {
                // flag=1, userid=0 and an empty email are fixed. The phone is URL-escaped, while
                // the country id is sent as stored.
                var url = Common.GetServiceURL() + "reqsmscode?phone=" + Uri.EscapeDataString(strphone) + "&countrycode=" + strcode + "&flag=1&userid=0&email=";
                var content = await new HttpClient().GetStringAsync(url);
                var getallalerts = (JArray)JArray.Parse(content).First["getallalerts"];
                // Success is a positive userid in the first row. No rows, or a userid of 0 or
                // less, means the number is unknown to the service.
                if (getallalerts.Count > 0 && Common.ConvertToInt(Convert.ToString(getallalerts[0]["userid"])) > 0)
                {
                    // userid 12, smscode 4321, country id 7, phone 5550100 and status 1 give
                    // "12~4321~7~5550100~1~", trailing tilde included.
                    return Convert.ToString(getallalerts[0]["userid"]) + "~" + Convert.ToString(getallalerts[0]["smscode"]) + "~" + strcode + "~" + strphone + "~" + Convert.ToString(getallalerts[0]["status"]) + "~";
                }
                else
                {
                    Common.AlertDialog("Error", "Your mobile number " + strcode + " " + strphone + " is not registered with us.", "Ok", act);
                }
            }
            catch (Exception)
            {
                Common.AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok", act);
            }
            return null;
        }
        public override void OnBackPressed()
        {
            // FinishAffinity closes this activity and the ones below it in the task. So back here
            // leaves the app instead of returning to the screen that opened Login.
            FinishAffinity();
        }
        private void Txtregister_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(Register));
            this.StartActivity(intent);
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }
        private void Txtforgetpassword_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(ForgetPassword));
            this.StartActivity(intent);
            OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);
        }
    }
}
