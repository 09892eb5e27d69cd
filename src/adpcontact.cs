/*
 * Binds phone contacts to rows that show a name, number and photo, plus one action button chosen
 * by the contact's status. The add button asks for confirmation and then sends a friend request to
 * the service. The invite button opens the messaging app with a prepared invitation, first asking
 * for SMS permission on newer Android versions. The number to invite is kept in a field, so the
 * permission result callback can open the message after a grant. The service reply decides which
 * alert is shown; a successful request reopens the contact list.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.IO;
using Plugin.Geolocator;
using Koush;
using Android.Net;
using Android.Content.PM;

namespace com.JalvaTor.com
{
    public class adpcontact : BaseAdapter<stcontact>
    {
        private Android.App.Activity context;
        private System.Collections.Generic.List<stcontact> list;

        Dialog dialog;
        private int requserid=0;
        string strlongtitute = "";
        string strlatitute = "";

        public adpcontact(Android.App.Activity _context, List<stcontact> _list) : base()
        {
            this.context = _context;
            this.list = _list;
        }

        public override int Count
        {
            get
            {
                return list.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override stcontact this[int index]
        {
            get
            {
                return list[index];
            }
        }

        /// <summary>
        /// Rows are recycled, so the tag, click handlers, image and the visibility of all four
        /// buttons are reset for every row.
        /// </summary>
        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.adpcontactcell, parent, false);
            stcontact section = this[position];

            TextView name = view.FindViewById<TextView>(Resource.Id.txtname);
            TextView number = view.FindViewById<TextView>(Resource.Id.txtnumber);
            ImageView imgurl = view.FindViewById<ImageView>(Resource.Id.imgurl);

            Button btnaddcontact1 = view.FindViewById<Button>(Resource.Id.btnaddcontact);
            btnaddcontact1.Click -= Btnaddcontact_Click;
            btnaddcontact1.Click += Btnaddcontact_Click;
            // The add button stores the contact's id, which the confirmation's OK handler later
            // reads back as the user to request.
            btnaddcontact1.Tag = section.id;

            Button btnrnotregister = view.FindViewById<Button>(Resource.Id.btnrnotregister);
            Button btninvite = view.FindViewById<Button>(Resource.Id.btninvite);
            btninvite.Click -= Btninvite_Click;
            btninvite.Click += Btninvite_Click;
            // The invite button stores the phone number, which becomes the smsto: recipient.
            btninvite.Tag = section.phone;
            Button btnrequestsend = view.FindViewById<Button>(Resource.Id.btnrequestsend);

            name.Text = section.name;
            number.Text = section.phone;
            UrlImageViewHelper.Cleanup(context);
            // A non-empty image value is loaded as a remote drawable, and an empty one shows the
            // default profile picture.
            if (section.image.Length > 0)
            {
                UrlImageViewHelper.SetUrlDrawable(imgurl, section.image.ToString());
            }
            else
            {
                imgurl.SetImageResource(Resource.Drawable.profil);
            }
            // Status picks exactly one visible button: 0 shows add, 3 shows invite, 4 shows
            // request sent, and any other value shows not registered. For example, status 2 shows
            // only the not-registered button.
            if (section.status == 0)
            {
                btnaddcontact1.Visibility = ViewStates.Visible;
                btnrnotregister.Visibility = ViewStates.Gone;
                btninvite.Visibility = ViewStates.Gone;
                btnrequestsend.Visibility = ViewStates.Gone;
            }
            else if (section.status == 3)
            {
                btnaddcontact1.Visibility = ViewStates.Gone;
                btnrnotregister.Visibility = ViewStates.Gone;
                btninvite.Visibility = ViewStates.Visible;
                btnrequestsend.Visibility = ViewStates.Gone;
            }
            else if (section.status == 4)
            {
                btnaddcontact1.Visibility = ViewStates.Gone;
                btnrnotregister.Visibility = ViewStates.Gone;
                btninvite.Visibility = ViewStates.Gone;
                btnrequestsend.Visibility = ViewStates.Visible;
            }
            else
            {
                btnaddcontact1.Visibility = ViewStates.Gone;
                btnrnotregister.Visibility = ViewStates.Visible;
                btninvite.Visibility = ViewStates.Gone;
                btnrequestsend.Visibility = ViewStates.Gone;
            }
            return view;
        }

        /// <summary>
        /// Number from the latest invite tap, kept so OnRequestPermissionsResult can open the
        /// message once permission is granted.
        /// </summary>
        string strnumbernew = "";

        /// <summary>
        /// Before Android 6.0 (API 23) it returns true, since permissions are granted at install
        /// time. On later versions it returns true only if SEND_SMS is already granted. Otherwise
        /// it starts the permission request with code 1 and returns false.
        /// </summary>
        private bool isSMSpermission()
        {
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.M)
            {
                if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(context, Android.Manifest.Permission.SendSms) == Permission.Granted)
                {                 
                    return true;
                }
                else
                {
                    // The request runs asynchronously; its answer arrives through
                    // OnRequestPermissionsResult with request code 1.
                    AndroidX.Core.App.ActivityCompat.RequestPermissions(context, new String[] { Android.Manifest.Permission.SendSms }, 1);
                }
                return false;
            }
            return true;
        }
        private void sendSMS(string strnumber)
        {
            // An smsto: URI with ACTION_SENDTO opens a messaging app with the recipient and the
            // sms_body text filled in; the user still sends the message from that app.
            Android.Net.Uri uri = Android.Net.Uri.Parse("smsto:" + strnumber);
            Intent intent = new Intent(Intent.ActionSendto, uri);
            intent.PutExtra("sms_body", "Hi Checkout Jalvator and join me on my network. I use it to keep my family and friends in touch when i need them during emergencies. Get it for free at http://invite.example/and1");
            this.context.StartActivity(intent);
        }

        /// <summary>
        /// Public method, not an override, so it runs only when the caller passes the result to it.
        /// Results are forwarded to Xamarin.Essentials first, then code 1 with a single grant opens
        /// the message for strnumbernew.
        /// </summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            switch (requestCode)
            {
                case 1:
                    {
                        if (grantResults.Length == 1 && grantResults[0] == Permission.Granted)
                        {                            
                            sendSMS(strnumbernew);                           
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// The number is saved before the permission check, so a grant received later goes to the
        /// same contact. Both branches open the message composer; when permission is missing, the
        /// check also shows the permission prompt.
        /// </summary>
        private void Btninvite_Click(object sender, EventArgs e)
        {            
            string strnumber=((Button)sender).Tag.ToString();
            strnumbernew = strnumber;
            if (isSMSpermission())
            {
                sendSMS(strnumber);               
            }
            else
            {
                sendSMS(strnumber);               
            }
           
        }

        /// <summary>
        /// Checks network first, then asks for confirmation. The contact id is read from the
        /// sender's tag only when OK is pressed, inside the lambda that captures sender.
        /// </summary>
        private void Btnaddcontact_Click(object sender, EventArgs e)
        {

            if (Common.IsNetworkAvailable(context))
            {
                try
                {
                    Android.App.AlertDialog.Builder builder = new AlertDialog.Builder(context);
                    builder.SetTitle("Friend Request");
                    builder.SetMessage(" Are you sure you want to send a request ?");

                    builder.SetPositiveButton("OK", (senderAlert, args) =>
                    {                       
                        string strrequserid = ((Button)sender).Tag.ToString();

                        // A tag that does not give a positive number (for example "0") is reported
                        // as an error instead of sending a request.
                        if (Common.ConvertToInt(strrequserid) > 0)
                        {
                            InsertFriend(strrequserid);
                        }
                        else
                        {
                            AlertDialog("Error", "Your request can't send. kindly check internet connection", "Ok");
                        }

                    });


                    builder.SetNegativeButton("Cancel", (senderAlert, args) =>
                    {
                        close();
                    });

                    builder.Create().Show();
                }
                catch (Exception)
                {
                    AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");
                }
            }
            else
            {
                AlertDialog("Check internet connectivity", "It seems internet is not working and we are unable to connect with our server", "Ok");
                return;
            }


        }

        /// <summary>
        /// Async void with all work inside try, so network, parse and key-lookup failures all end
        /// in the no-internet alert instead of escaping.
        /// </summary>
        public async void InsertFriend(string requserID)
        {
            try
            {
                close();
                // The request goes out as GET insertFriendRequest?userid={session
                // user}&requestuserid={tapped contact id}.
                string url = Common.GetServiceURL() + "insertFriendRequest?userid=" + Common.ConvertToInt(Common.Getsession("userid")).ToString() + "&requestuserid=" + requserID;

                string text = await (new System.Net.Http.HttpClient()).GetStringAsync(url);

                // Reads the array under insertFriendRequest in the first element of the response;
                // an empty array shows nothing.
                JArray arry = (JArray)JArray.Parse(text)[0]["insertFriendRequest"];
                string strstatus = "";
                if (arry.Count > 0)
                {
                    strstatus = arry[0]["status"].ToString();
                    // "-1" means the other user has already sent a request, "0" means failure, and
                    // any other status, including unexpected text, is treated as success.
                    if (strstatus == "-1")
                    {
                        AlertDialog("Alert", "You have already recieved friend request from this user. Kindly accept or reject the request.", "Ok");
                    }
                    else if (strstatus == "0")
                    {
                        AlertDialog("Error", "Your friend request cannot be completed.", "Ok");
                    }
                    else
                    {

                        Android.App.AlertDialog.Builder builder = new AlertDialog.Builder(context);
                        builder.SetTitle("Success");
                        builder.SetMessage("Your friend request was sent successfully.");
                        builder.SetPositiveButton("OK", (senderAlert, args) =>
                        {
                            // On success, OK starts ContactList again with the extra temp set to
                            // "1", so the screen reloads with the updated statuses.
                            var intent = new Intent(this.context, typeof(ContactList));
                            intent.PutExtra("temp", "1");
                            this.context.StartActivity(intent);
                            this.context.OverridePendingTransition(global::Android.Resource.Animation.SlideInLeft, global::Android.Resource.Animation.SlideOutRight);
                       
                        });

                        builder.Create().Show();
                    }
                }
            }
            catch (Exception)
            {
                AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
            }

        }

        /// <summary>
        /// Plain one-button alert; its handler adds no behaviour beyond the button closing the
        /// alert.
        /// </summary>
        void AlertDialog(String maintitle, String message, String btntext)
        {
            AlertDialog alert = new AlertDialog.Builder(context).Create();
            alert.SetMessage(message);
            alert.SetTitle(maintitle);
            alert.SetButton(btntext, HandllerNotingButton);
            alert.Show();
        }

        void HandllerNotingButton(object sender, DialogClickEventArgs e)
        {
            var thedialog = sender as AlertDialog;
            var button = thedialog.GetButton(e.Which);
        }

        /// <summary>
        /// Called on Cancel and at the start of InsertFriend; an exception from Hide is caught and
        /// ignored.
        /// </summary>
        void close()
        {
            try
            {
                this.dialog.Hide();

            }
            catch (Exception)
            {
            }
        }
    }
}
