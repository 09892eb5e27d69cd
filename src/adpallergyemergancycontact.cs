/*
 * Lists the emergency contacts tied to an allergy and lets the user edit or delete each one
 * through server calls. GetView fills each row and stores the contact's ids in the tags of its
 * edit and delete icons. The click handlers parse those tags back into the EmergancyContactid,
 * AllergyID and extuserid fields, which the request builders then read. Editing opens a popup,
 * loads the country list into its spinner before fetching the contact, and on save validates the
 * form, sends an update and reopens AllergylistingDetails; deleting asks for confirmation first.
 * The popup view, the selected contact type and the chosen country id live in fields shared by all
 * these handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net.Http;
using Android.Net;
using Newtonsoft.Json.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Koush;
using static Android.Widget.RadioGroup;
using static Android.Widget.AdapterView;


namespace com.JalvaTor.com
{
    public class adpAllergyemergancycontact : BaseAdapter<Structureemergancycontact>
    {
        Android.App.Activity context;
        List<Structureemergancycontact> list;
        /// <summary>
        /// The edit popup and its inflated view are replaced on every edit click; clearall,
        /// Imgright_Click and Txthospital_Click find their controls through popEmecontact, so they
        /// only work after an edit popup has been opened.
        /// </summary>
        AlertDialog builderpopEmecontact;
        Android.Views.View popEmecontact;
        /// <summary>
        /// Selected contact type: 1 hospital, 2 doctor, 3 family, 4 friend, and 0 while nothing has
        /// been chosen; Imgright_Click refuses to save at 0, and clearall does not reset it, so it
        /// carries over between popups.
        /// </summary>
        int sharetype;
        /// <summary>
        /// Static, so the chosen type's display name is shared by every instance of this adapter
        /// and by any code that reads it.
        /// </summary>
        public static string strsharetype = "";
        Dialog dialog;

        int AllergyID = 0;
        int EmergancyContactid = 0;
        int extuserid = 0;

        string strlongtitute = "";
        string strlatitute = "";

        /// <summary>
        /// Country id of the spinner's current row, set by Spinner_ItemSelected and sent as the
        /// country code on save.
        /// </summary>
        string strselectcountryid = "";

        /// <summary>
        /// Parallel lists filled by bindspinner: entry i of ID and Code belongs to the spinner row
        /// showing Name[i], and row 0 is a placeholder.
        /// </summary>
        List<string> ID;
        List<string> Name;
        List<string> Code;
        public adpAllergyemergancycontact(Android.App.Activity _context, List<Structureemergancycontact> _list)
        {
            context = _context;
            list = _list;
        }

        public override int Count
        {
            get { return list.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Structureemergancycontact this[int index]
        {
            get { return list[index]; }
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {

            var view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.emergencycontactlistrow, parent, false);
            }

            Structureemergancycontact item = this[position];

            ImageView imgimage = view.FindViewById<ImageView>(Resource.Id.imgimage);

            ImageView imgdelete = view.FindViewById<ImageView>(Resource.Id.imgdelete);
            // The delete icon carries "emergencyId:extuserId", e.g. "15:0", which Imgdelete_Click
            // splits on the colon.
            imgdelete.Tag = @item.emergencyId + ":" + @item.extuserId;
            // Removing the handler before adding it keeps a recycled row from gaining another
            // subscription each time it is rebound, so one tap raises one dialog.
            imgdelete.Click -= Imgdelete_Click;
            imgdelete.Click += Imgdelete_Click;

            ImageView imgedit = view.FindViewById<ImageView>(Resource.Id.imgedit);
            // Contacts with isnodelete "1" hide the edit icon, while the delete icon stays visible
            // and wired either way.
            if (@item.isnodelete.ToString() == "1")
            {
                imgedit.Visibility = Android.Views.ViewStates.Gone;
            }
            else
            {
                imgedit.Visibility = Android.Views.ViewStates.Visible;
                // The edit tag's second part is the allergy id, not the external user id used by
                // the delete tag.
                imgedit.Tag = @item.emergencyId + ":" + @item.allergyId;
                imgedit.Click -= Imgedit_Click;
                imgedit.Click += Imgedit_Click;
            }


            TextView txtname = view.FindViewById<TextView>(Resource.Id.txtname);
            TextView txtnumber = view.FindViewById<TextView>(Resource.Id.txtphone);

            // A non-empty image URL wins; otherwise contactTo may be a name or its number, so
            // "DOCTOR" and "2" both give the doctor icon, and anything unmatched, friend included,
            // gets the friends icon.
            if (@item.image.ToString().Length>0) {
                UrlImageViewHelper.SetUrlDrawable(imgimage, @item.image.ToString());
            }
            else if (@item.contactTo.ToString().ToUpper() == "HOSPITAL" || @item.contactTo.ToString().ToUpper() == "1")
            {
                imgimage.SetImageResource(Resource.Drawable.iconhospital);
            }
            else if (@item.contactTo.ToString().ToUpper() == "DOCTOR" || @item.contactTo.ToString().ToUpper() == "2")
            {
                imgimage.SetImageResource(Resource.Drawable.icondoctor);
            }
            else if (@item.contactTo.ToString().ToUpper() == "FAMILY" || @item.contactTo.ToString().ToUpper() == "3")
            {
                imgimage.SetImageResource(Resource.Drawable.iconfamily);
            }
            else
            {
                imgimage.SetImageResource(Resource.Drawable.iconfriends);
            }

            txtname.Text = @item.contactName.ToString();
            // Joins code and phone with a space, e.g. "+1" and "5550100" show as "+1 5550100".
            txtnumber.Text = @item.contactCode.ToString() + " " + @item.contactPhone.ToString();

            return view;
        }

        


        /// <summary>
        /// Order matters: the tag is parsed and the popup shown, then bindspinner is awaited so the
        /// ID list is filled before getIndex reads it, then the controls are wired and the contact
        /// is fetched into them.
        /// </summary>
        private async void Imgedit_Click(object sender, EventArgs e)
        {

            popEmecontact = context.LayoutInflater.Inflate(Resource.Layout.addemergencycontact, null);
            builderpopEmecontact = new Android.App.AlertDialog.Builder(context).Create();
            builderpopEmecontact.SetView(popEmecontact);
            builderpopEmecontact.SetCanceledOnTouchOutside(false);




            // A tag of "15:7" gives contact id 15 and allergy id 7.
            string strval = ((Android.Views.View)sender).Tag.ToString();
            EmergancyContactid = Common.ConvertToInt(strval.Split(':')[0]);
            AllergyID = Common.ConvertToInt(strval.Split(':')[1]);

            builderpopEmecontact.Show();

            await bindspinner();

            ImageView imgright = popEmecontact.FindViewById<ImageView>(Resource.Id.imgright);
            // The popup view is newly inflated on each edit click, so these subscriptions attach
            // to fresh controls rather than piling up.
            imgright.Click += Imgright_Click;

            ImageView imgcan = popEmecontact.FindViewById<ImageView>(Resource.Id.imgdelete);
            imgcan.Click += Imgcan_Click1; ;



            TextView txthospital = popEmecontact.FindViewById<TextView>(Resource.Id.txthospital);
            txthospital.Click += Txthospital_Click;
            TextView txtdoctor = popEmecontact.FindViewById<TextView>(Resource.Id.txtdoctor);
            txtdoctor.Click += Txthospital_Click;
            TextView txtfamily = popEmecontact.FindViewById<TextView>(Resource.Id.txtfamily);
            txtfamily.Click += Txthospital_Click;
            TextView txtfriend = popEmecontact.FindViewById<TextView>(Resource.Id.txtfriend);
            txtfriend.Click += Txthospital_Click;

            Spinner spcode = popEmecontact.FindViewById<Spinner>(Resource.Id.spcode);
           
            EditText txtcode = popEmecontact.FindViewById<EditText>(Resource.Id.txtcode);
            EditText txtname = popEmecontact.FindViewById<EditText>(Resource.Id.txtname);
            EditText txtnumber = popEmecontact.FindViewById<EditText>(Resource.Id.txtnumber);
            EditText txtemail = popEmecontact.FindViewById<EditText>(Resource.Id.txtemail);

            if (Common.IsNetworkAvailable(context))
            {
                try
                {

                    string strurl = Common.GetServiceURL() + "getemergencybyid?Emergancyid=" + EmergancyContactid.ToString();
                    var json = await new HttpClient().GetStringAsync(strurl);

                    // The response is read as an array whose first object holds a property whose
                    // value is the list of contact records; the two breaks stop after that first
                    // property, and if the list holds several records each overwrites the fields,
                    // so the last one shows.
                    foreach (JObject result in JArray.Parse(json))
                    {
                        foreach (var item in result)
                        {


                            var items = item.Value.ToArray();
                            for (int i = 0; i < items.Length; i++)
                            {
                                // Fills the code field with the country id currently held in
                                // strselectcountryid; this record's countryId only moves the
                                // spinner further down.
                                txtcode.Text = strselectcountryid;
                                txtname.Text = @items[i]["contactName"].ToString();
                                txtnumber.Text = @items[i]["contactPhone"].ToString();
                                txtemail.Text = @items[i]["contactEmail"].ToString();

                                // All four type labels are reset before one is highlighted, so at
                                // most one shows as selected; the checks are separate ifs, but
                                // their values exclude one another.
                                txthospital.SetBackgroundResource(Resource.Drawable.textboardemergancy);
                                txtdoctor.SetBackgroundResource(Resource.Drawable.textboardemergancy);
                                txtfamily.SetBackgroundResource(Resource.Drawable.textboardemergancy);
                                txtfriend.SetBackgroundResource(Resource.Drawable.textboardemergancy);

                                var strshare = @items[i]["contactTo"].ToString();

                                if (strshare == "1" || strshare.ToUpper() == "HOSPITAL")
                                {
                                    sharetype = 1;
                                    strsharetype = "Hospital";
                                    txthospital.SetBackgroundResource(Resource.Drawable.textboardemergancyselcted);

                                }

                                if (strshare == "2" || strshare.ToUpper() == "DOCTOR")
                                {
                                    sharetype = 2;
                                    strsharetype = "Doctor";
                                    txtdoctor.SetBackgroundResource(Resource.Drawable.textboardemergancyselcted);

                                }

                                if (strshare == "3" || strshare.ToUpper() == "FAMILY")
                                {
                                    sharetype = 3;
                                    strsharetype = "Family";
                                    txtfamily.SetBackgroundResource(Resource.Drawable.textboardemergancyselcted);

                                }

                                if (strshare == "4" || strshare.ToUpper() == "FRIEND")
                                {
                                    sharetype = 4;
                                    strsharetype = "Friend";
                                    txtfriend.SetBackgroundResource(Resource.Drawable.textboardemergancyselcted);

                                }

                                // Moves the spinner to the row whose ID equals the record's
                                // countryId, or to row 0 if none does.
                                spcode.SetSelection(getIndex(spcode, @items[i]["countryId"].ToString()));

                            }




                            break;
                        }
                        break;
                    }
                }
                catch (Exception)
                {

                }
            }
            else
            {
                AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");
            }
        }

        /// <summary>
        /// Scans the ID list up to the adapter's count and returns the first match, or 0 (the
        /// placeholder) when none matches; for IDs "0","4","9" and the value "9" it returns 2.
        /// </summary>
        private int getIndex(Spinner spinner, string myString)
        {
            int index = 0;
            for (int i = 0; i < spinner.Adapter.Count; i++)
            {
                if (ID[i].Equals(myString))
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

       

        /// <summary>
        /// Rebuilds Name, ID and Code from getCountryList and attaches Name to the popup's spinner,
        /// so popEmecontact must be inflated first; without network or on any error the spinner
        /// gets whatever the lists hold, possibly nothing.
        /// </summary>
        public async System.Threading.Tasks.Task bindspinner()
        {
            Name = new List<string>();
            ID = new List<string>();
            Code = new List<string>();



            if (Common.IsNetworkAvailable(context))
            {
                try
                {

                    string strurl = Common.GetServiceURL() + "getCountryList";
                    var json = await new HttpClient().GetStringAsync(strurl);

                    foreach (JObject result in JArray.Parse(json))
                    {
                        foreach (var item in result)
                        {
                            // The placeholder row ("Code", ID "0") is added once, ahead of the
                            // countries, because the loop exits after the first property.
                            Name.Add("Code");
                            ID.Add("0");
                            Code.Add("0");


                            var items = item.Value.ToArray();
                            for (int i = 0; i < items.Length; i++)
                            {
                                // Each row shows the name followed by the code in brackets, e.g. "
                                // ( +1 )" after the name, while ID keeps the country id and Code
                                // the bare code.
                                Name.Add(@items[i]["Name"].ToString() + " ( "+ @items[i]["countryCode"].ToString()  + " )");
                                ID.Add(@items[i]["countryid"].ToString());
                                Code.Add(@items[i]["countryCode"].ToString());
                            }

                            break;
                        }
                        break;
                    }
                }
                catch (Exception)
                {

                }
            }

            var adapter = new ArrayAdapter<string>(context, Android.Resource.Layout.SimpleSpinnerItem, Name);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            Spinner spinner = popEmecontact.FindViewById<Spinner>(Resource.Id.spcode);
            spinner.Adapter = adapter;
            // Subscribes on the spinner just built, so selections update strselectcountryid for
            // this popup.
            spinner.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(Spinner_ItemSelected);

        }

        void Spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Maps the selected position back to its country id through the parallel list; picking
            // the placeholder row stores "0".
            strselectcountryid = ID[e.Position].ToString();
        }

        private void Imgcan_Click1(object sender, EventArgs e)
        {
            // Cancelling hides the popup and empties its fields; the popup view stays in the field
            // until the next edit click replaces it.
            builderpopEmecontact.Hide();
            clearall();
        }

        private async void Imgright_Click(object sender, EventArgs e)
        {

           
            TextView txthospital = popEmecontact.FindViewById<TextView>(Resource.Id.txthospital);
            TextView txtdoctor = popEmecontact.FindViewById<TextView>(Resource.Id.txtdoctor);
            TextView txtfamily = popEmecontact.FindViewById<TextView>(Resource.Id.txtfamily);
            TextView txtfriend = popEmecontact.FindViewById<TextView>(Resource.Id.txtfriend);

         
            EditText txtcode = popEmecontact.FindViewById<EditText>(Resource.Id.txtcode);
            EditText txtname = popEmecontact.FindViewById<EditText>(Resource.Id.txtname);
            EditText txtnumber = popEmecontact.FindViewById<EditText>(Resource.Id.txtnumber);
            EditText txtemail = popEmecontact.FindViewById<EditText>(Resource.Id.txtemail);

            if (Common.IsNetworkAvailable(context))
            {
                try
                {

                    // The checks run in order (type, name, country, number, email present, email
                    // format); the first failure shows a warning and returns with the popup still
                    // open, and all of it runs only when a network is reported.
                    if (sharetype == 0)
                    {
                        AlertDialog("Warning", "Please select emergency contact type.", "ok");
                        return;
                    }
                    if (txtname.Text== string.Empty)
                    {
                        AlertDialog("Warning", "Please enter emmergency contact name.", "ok");
                        return;
                    }
                    if (Common.ConvertToInt(strselectcountryid) == 0)
                    {
                        AlertDialog("Warning", "Please select proper country code.", "ok");
                        return;
                    }
                    if (txtnumber.Text == string.Empty)
                    {
                        AlertDialog("Warning", "Please enter your mobile number.", "ok");
                        return;
                    }
                    if (Common.ConvertToString(txtemail.Text) == string.Empty)
                    {
                        AlertDialog("Warning", "Please enter a valid email-id.", "Ok");
                        return;
                    }
                    if (!Common.IsValidEmail(Common.ConvertToString(txtemail.Text)))
                    {
                        AlertDialog("Warning", "Please enter a valid email-id.", "Ok");
                        return;
                    }


                    // The code field's text is what the request sends as countrycode, so it is set
                    // to the selected country id first.
                    txtcode.Text = strselectcountryid;

                    // Name, phone and email go through Uri.EscapeDataString so spaces or "&"
                    // cannot split the query; the ids and country code go in as they are, userid
                    // comes from the session, and extuserid and isextemergencyid are fixed at 0.
                    string strurl = Common.GetServiceURL() + "insertUpdateEmmergency?allergyid=" + AllergyID.ToString() + "&emergencyid=" + EmergancyContactid.ToString() + "&contactto=" + sharetype.ToString() + "&contactname=" + System.Uri.EscapeDataString(Common.ConvertToString(txtname.Text)) + "&contactphone=" + System.Uri.EscapeDataString(Common.ConvertToString(txtnumber.Text)) + "&countrycode=" + txtcode.Text + "&contactemail=" + System.Uri.EscapeDataString(Common.ConvertToString(txtemail.Text)) + "&userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString() + "&extuserid=0&isextemergencyid=0";
                    var json = await new HttpClient().GetStringAsync(strurl);

                    // Takes the "insertemmergency" array from the first element of the response.
                    JArray jsonarray = (JArray)JArray.Parse(json).First["insertemmergency"];

                    // Success needs a non-empty array whose first status is above 0; an empty
                    // array or a status of 0 or less reports failure.
                    if (jsonarray.Count > 0 && Common.ConvertToInt(jsonarray[0]["status"].ToString()) > 0)
                    {

                        var status = Common.ConvertToInt(jsonarray[0]["status"].ToString());

                        AlertDialog("success", "Your emergency contact was Updated successfully.", "ok");
                    }
                    else
                    {
                        AlertDialog("Error", "We were unable to update the emergency contact.", "ok");
                    }

                    // After either outcome the form is cleared, the popup hidden and the details
                    // screen started with "AllerrgyID" set to allergy id, "~" and
                    // AllergylistingDetails.frdcount, e.g. "7~3".
                    clearall();
                    builderpopEmecontact.Hide();

                    Intent intent = new Intent(context, typeof(AllergylistingDetails));
                    intent.PutExtra("AllerrgyID", AllergyID + "~" + AllergylistingDetails.frdcount);
                    context.StartActivity(intent);
                    context.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);


                }
                catch (Exception)
                {
                    // Any exception, whether from the request or from unexpected JSON, shows the
                    // common no-internet message.
                    AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
                }
            }
            else
            {
                AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");

            }

        }

        /// <summary>
        /// Shared by all four type labels: it compares the label's Tag with both the number and the
        /// upper-cased name, resets every background and highlights the match; a tag matching none
        /// leaves all unhighlighted and sharetype unchanged.
        /// </summary>
        private void Txthospital_Click(object sender, EventArgs e)
        {

            string strval = ((Android.Views.View)sender).Tag.ToString();

            TextView txthospital = popEmecontact.FindViewById<TextView>(Resource.Id.txthospital);
            TextView txtdoctor = popEmecontact.FindViewById<TextView>(Resource.Id.txtdoctor);
            TextView txtfamily = popEmecontact.FindViewById<TextView>(Resource.Id.txtfamily);
            TextView txtfriend = popEmecontact.FindViewById<TextView>(Resource.Id.txtfriend);

            txthospital.SetBackgroundResource(Resource.Drawable.textboardemergancy);
            txtdoctor.SetBackgroundResource(Resource.Drawable.textboardemergancy);
            txtfamily.SetBackgroundResource(Resource.Drawable.textboardemergancy);
            txtfriend.SetBackgroundResource(Resource.Drawable.textboardemergancy);


            if (strval == "1" || strval.ToUpper() == "HOSPITAL")
            {
                sharetype = 1;
                strsharetype = "Hospital";
          
                txthospital.SetBackgroundResource(Resource.Drawable.textboardemergancyselcted);
              
            }

            if (strval == "2" || strval.ToUpper() == "DOCTOR")
            {
                sharetype = 2;
                strsharetype = "Doctor";
                txtdoctor.SetBackgroundResource(Resource.Drawable.textboardemergancyselcted);
            
            }

            if (strval == "3" || strval.ToUpper() == "FAMILY")
            {
                sharetype = 3;
                strsharetype = "Family";
                txtfamily.SetBackgroundResource(Resource.Drawable.textboardemergancyselcted);
                
            }

            if (strval == "4" || strval.ToUpper() == "FRIEND")
            {
                sharetype = 4;
                strsharetype = "Friend";
                txtfriend.SetBackgroundResource(Resource.Drawable.textboardemergancyselcted);
                
            }
        }


        /// <summary>
        /// Empties the four text fields and un-highlights the type labels; sharetype, strsharetype
        /// and strselectcountryid keep their values.
        /// </summary>
        public void clearall()
        {

          
            TextView txthospital = popEmecontact.FindViewById<TextView>(Resource.Id.txthospital);
            TextView txtdoctor = popEmecontact.FindViewById<TextView>(Resource.Id.txtdoctor);
            TextView txtfamily = popEmecontact.FindViewById<TextView>(Resource.Id.txtfamily);
            TextView txtfriend = popEmecontact.FindViewById<TextView>(Resource.Id.txtfriend);

         
            EditText txtcode = popEmecontact.FindViewById<EditText>(Resource.Id.txtcode);
            EditText txtname = popEmecontact.FindViewById<EditText>(Resource.Id.txtname);
            EditText txtnumber = popEmecontact.FindViewById<EditText>(Resource.Id.txtnumber);
            EditText txtemail = popEmecontact.FindViewById<EditText>(Resource.Id.txtemail);

            txtcode.Text = "";
            txtname.Text = "";
            txtnumber.Text = "";
            txtemail.Text = "";

            txthospital.SetBackgroundResource(Resource.Drawable.textboardemergancy);
            txtdoctor.SetBackgroundResource(Resource.Drawable.textboardemergancy);
            txtfamily.SetBackgroundResource(Resource.Drawable.textboardemergancy);
            txtfriend.SetBackgroundResource(Resource.Drawable.textboardemergancy);
        }

       



        /// <summary>
        /// Splits the tag into contact id and external user id, then asks for confirmation; only
        /// the Delete button goes on to deletecontact.
        /// </summary>
        private void Imgdelete_Click(object sender, EventArgs e)
        {

            string strval = ((Android.Views.View)sender).Tag.ToString();
            EmergancyContactid = Common.ConvertToInt(strval.Split(':')[0]);
            extuserid = Common.ConvertToInt(strval.Split(':')[1]);


            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(context);
            alert.SetTitle("Delete Contact");
            alert.SetMessage("Are you sure you want to delete this conctact ?");
            alert.SetPositiveButton("Delete", (senderAlert, args) =>
            {

                deletecontact();
            });

            alert.SetNegativeButton("Cancel", (senderAlert, args) =>
            {
                close();
            });

            Dialog dialog = alert.Create();
            dialog.Show();
        }

        /// <summary>
        /// Uses the contact id and external user id from the tag but the allergy id from
        /// AllergylistingDetails.AllergyID; the status is read, but a non-empty "deleteemmergency"
        /// array alone decides success, which reopens the details screen with "allergyId~frdcount".
        /// </summary>
        public async void deletecontact()
        {

            try
            {
                string strurl = Common.GetServiceURL() + "deleteEmmergency?emergencyid=" + EmergancyContactid.ToString() + "&allergyid=" + AllergylistingDetails.AllergyID.ToString() + "&extuserId=" + extuserid.ToString();
                var json = await new HttpClient().GetStringAsync(strurl);





                int status = 0;

                JArray jsonarray = (JArray)JArray.Parse(json).First["deleteemmergency"];

                if (jsonarray.Count > 0)
                {

                    status = Common.ConvertToInt(jsonarray[0]["status"].ToString());

                    AlertDialog("Success", "Contact Delete Successfully.", "ok");

                    Intent intent = new Intent(context, typeof(AllergylistingDetails));
                    string allid = Common.ConvertToInt(AllergylistingDetails.AllergyID).ToString() + "~" + Common.ConvertToInt(AllergylistingDetails.frdcount).ToString();

                    intent.PutExtra("AllerrgyID", allid);
                    context.StartActivity(intent);
                    context.OverridePendingTransition(Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight);
                }
            }
            catch (Exception)
            {
                AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
            }

        }
        /// <summary>
        /// Hides the dialog field and swallows any exception, so calling it with no dialog showing
        /// has no visible effect.
        /// </summary>
        private void close()
        {
            try
            {
                dialog.Hide();
            }
            catch (Exception ex)
            {


            }
        }
        /// <summary>
        /// Only looks up the pressed button; the platform's default dismissal closes the box after
        /// the click.
        /// </summary>
        private void handllerNotingButton(object sender, DialogClickEventArgs e)
        {
            var getdialog = sender as Android.App.AlertDialog;
            var noutingButton = getdialog.GetButton(e.Which);
        }

        /// <summary>
        /// Shows a centred AppCompat-styled alert with one button labelled btntext and returns
        /// without waiting for the user.
        /// </summary>
        private void AlertDialog(String maintitle, String message, String btntext)
        {
            Android.App.AlertDialog alert = new Android.App.AlertDialog.Builder(context, Resource.Style.AppCompatAlertDialogStyle).Create();
            alert.Window.SetGravity(Android.Views.GravityFlags.Center);
            alert.SetMessage(message);
            alert.SetTitle(maintitle);
            alert.SetButton(btntext, handllerNotingButton);
            alert.Show();
        }


    }
}
