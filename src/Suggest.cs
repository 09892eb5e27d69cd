/*
 * An Android activity showing a feedback form with three category tabs and a submit button. Every
 * tab calls bindshare with its view Tag, which restyles the tabs and stores the category text in
 * the static strsharetype, and OnCreate selects the first category. On submit it checks
 * connectivity, validates description, email and name in that order, then sends them with the
 * category as an escaped GET query and reads back a JSON status. A status above zero clears the
 * form and reselects the first category; any other status, or any exception, shows a dialog
 * instead.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;
using Android.Telephony;
using Android.Webkit;
using System;
using Android.Net.Wifi;
using Android.Provider;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace com.JalvaTor.com
{
    [Activity(Label = "Suggest", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/MyTheme")]
    public class Suggest : Activity
    {
        int sharetype;
        /// <summary>
        /// Static, so the chosen category is shared by every Suggest instance and outlives the
        /// activity; the submit handler reads it, and OnCreate resets it through bindshare.
        /// </summary>
        public static string strsharetype = "";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.suggest);
            FindViewById<TextView>(Resource.Id.txtback).Click += Txtback_Click;
            FindViewById<TextView>(Resource.Id.txthospital).Click += Txthospital_Click;

            // All three tabs share one handler that passes the view's Tag to bindshare, so each
            // tab's Tag must be set to 1, 2, 3 or the matching category word.
            FindViewById<TextView>(Resource.Id.txtdoctor).Click += Txthospital_Click;
            FindViewById<TextView>(Resource.Id.txtother).Click += Txthospital_Click;
            bindshare("1");
            FindViewById<Button>(Resource.Id.btnsubmit).Click += Btnsubmit_Click;
        }

        private void Txtback_Click(object sender, EventArgs e)
        {
            // Reads 0 when the launching intent carries no pid extra.
            int pid = Intent.GetIntExtra("pid", 0);
            Common.BackClick(this, pid);
        }

        private async void Btnsubmit_Click(object sender, EventArgs e)
        {
            EditText txtdescription = FindViewById<EditText>(Resource.Id.txtdescription);
            EditText txtemail = FindViewById<EditText>(Resource.Id.txtemail);
            EditText txtname = FindViewById<EditText>(Resource.Id.txtname);
            // Connectivity is checked before validation, so offline users see the connectivity
            // dialog even when the fields are empty.
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    // The checks stop at the first failure, and only exact emptiness is rejected,
                    // so a description of two spaces passes.
                    if (txtdescription.Text == string.Empty)
                    {
                        this.AlertDialog("Warning", "Please enter a description for your feedback", "ok");
                        return;
                    }
                    if (txtemail.Text == string.Empty)
                    {
                        this.AlertDialog("Warning", "Please enter valid email.", "ok");
                        return;
                    }
                    if (!Common.IsValidEmail(Common.ConvertToString(txtemail.Text)))
                    {
                        this.AlertDialog("Warning", "Please enter valid email", "Ok");
                        return;
                    }
                    if (txtname.Text == string.Empty)
                    {
                        this.AlertDialog("Warning", "Please enter your name.", "ok");
                        return;
                    }

                    // Each value is percent-escaped so user text cannot break the query; for
                    // example, a description of a&b is sent as a%26b instead of starting a new
                    // parameter.
                    var url = Common.GetServiceURL() + "addfeedback?type=" + Uri.EscapeDataString(strsharetype ?? "") +
                               "&desc=" + Uri.EscapeDataString(txtdescription.Text ?? "") +
                               "&email=" + Uri.EscapeDataString(txtemail.Text ?? "") +
                               "&name=" + Uri.EscapeDataString(txtname.Text ?? "");
                    var httpclinet = new HttpClient();
                    // Throws on a non-success HTTP status or a network failure; the catch below
                    // turns that into the no-internet dialog.
                    var json = await httpclinet.GetStringAsync(url);


                    // Expects an array whose first element holds an addfeedback array, such as
                    // [{"addfeedback":[{"status":"1"}]}]; an empty outer array or a missing key
                    // makes the next lines throw, and the catch also reports that as no internet.
                    var jdata = JArray.Parse(json);

                    JArray addfeedback = (JArray)jdata.First["addfeedback"];
                    // Count is checked before indexing; a status of 1 counts as success, while 0
                    // shows the error dialog.
                    if (addfeedback.Count > 0 && Common.ConvertToInt(addfeedback[0]["status"].ToString()) > 0)
                    {

                        int _status = Common.ConvertToInt(addfeedback[0]["status"].ToString());

                        txtdescription.Text = "";
                        txtemail.Text = "";
                        txtname.Text = "";
                        // Returns the tabs and strsharetype to the first category after a
                        // successful send.
                        this.bindshare("1");
                        this.AlertDialog("Success", "Your feedback was submitted successfully.", "ok");
                    }
                    else
                    {
                        this.AlertDialog("Error", "Oops. Something must have gone wrong. We are unable to send the feedback right now.", "ok");
                    }

                }
                catch (Exception)
                {
                    this.AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
                }
            }
            else
            {
                this.AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");
            }
        }

        private void AlertDialog(string maintitle, string message, string btntext)
        {

            AlertDialog.Builder dialog = new AlertDialog.Builder(this);
            AlertDialog alert = dialog.Create();

            alert.SetMessage(message);

            alert.SetTitle(maintitle);

            alert.SetButton(btntext, HandllerNotingButton);

            alert.Show();
        }

        private void HandllerNotingButton(object sender, DialogClickEventArgs e)
        {
            if (sender is Android.App.AlertDialog)
            {

                AlertDialog dialog = (AlertDialog)sender;
                var clickedButton = dialog.GetButton(e.Which);
            }
        }

        private void Txthospital_Click(object sender, EventArgs e)
        {
            TextView txttag = (TextView)sender;
            string strtag = txttag.Tag.ToString();

            this.bindshare(strtag);
        }

        public void bindshare(string tag)
        {
            var txthospital = FindViewById<TextView>(Resource.Id.txthospital);
            var txtdoctor = FindViewById<TextView>(Resource.Id.txtdoctor);
            var txtother = FindViewById<TextView>(Resource.Id.txtother);

            // Backgrounds are reset first so only the matched branch changes them; an unmatched
            // tag keeps the reset look but leaves strsharetype unchanged, and a null tag throws at
            // ToUpper.
            txthospital.SetBackgroundResource(Resource.Drawable.tab_middle);
            txtdoctor.SetBackgroundResource(Resource.Drawable.tab_left);
            txtother.SetBackgroundResource(Resource.Drawable.tab_left);
            if (tag == "1" || tag.ToUpper() == "SUGGEST")
            {
                sharetype = 1;
                strsharetype = "Suggest";
                txthospital.SetBackgroundResource(Resource.Drawable.tab_middle);
            }
            if (tag == "2" || tag.ToUpper() == "PROBLEM")
            {
                sharetype = 2;
                strsharetype = "Problem";
                txthospital.SetBackgroundResource(Resource.Drawable.tab_left);
                txtdoctor.SetBackgroundResource(Resource.Drawable.tab_middle);
            }
            if (tag == "3" || tag.ToUpper() == "QUESTION")
            {
                sharetype = 3;
                strsharetype = "Question";
                txthospital.SetBackgroundResource(Resource.Drawable.tab_left);
                txtother.SetBackgroundResource(Resource.Drawable.tab_middle);
            }

        }

    }
}
