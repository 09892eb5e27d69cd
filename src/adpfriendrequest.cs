/*
 * Lists pending friend requests, each with Accept and Reject buttons. GetView stores the request's
 * Request_ID in both buttons' Tag. A click reads the id back and asks for confirmation in an alert
 * dialog; OK calls acceptfrdrequest or rejectfrdrequest. Those send an HTTP GET to the service
 * with isaccept set to 1 or 0 and read a status from the JSON reply. They then show either a
 * success dialog, whose OK opens Friends, or an error dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json.Linq;
using Koush;

namespace com.JalvaTor.com
{
    public class adpfriendrequest : BaseAdapter<StructureFriendRequest>
    {
        Activity context;
        List<StructureFriendRequest> list;
        /// <summary>
        /// Holds the last bound item's Request_ID; the click handlers take their id from the
        /// button's Tag instead.
        /// </summary>
        int requestid;
        /// <summary>
        /// close() hides this field; the click handlers build their dialogs in local variables of
        /// their own.
        /// </summary>
        Dialog dialog;
        public adpfriendrequest(Activity _context, List<StructureFriendRequest> _list)
        {
            context = _context;
            list = _list;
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

        public override StructureFriendRequest this[int index]
        {
            get
            {
                return list[index];
            }
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = convertView;
            if (row == null)
            { row = context.LayoutInflater.Inflate(Resource.Layout.FriendRequestListView1, parent, false); }
            StructureFriendRequest item = this[position];
            row.FindViewById<TextView>(Resource.Id.txtusername).Text = item.Fristname.ToString() + " " + item.LastName.ToString();
            UrlImageViewHelper.SetUrlDrawable(row.FindViewById<ImageView>(Resource.Id.imageViewprofile), item.Image.ToString());
            // Removing each handler before adding it keeps it attached only once, even when a
            // recycled row is bound again.
            row.FindViewById<Button>(Resource.Id.btnAccept).Click -= Btnaccept_Click;
            row.FindViewById<Button>(Resource.Id.btnReject).Click -= Btnreject_Click;
            row.FindViewById<Button>(Resource.Id.btnAccept).Click += Btnaccept_Click;
            row.FindViewById<Button>(Resource.Id.btnReject).Click += Btnreject_Click;
            // The int is stored boxed and the handlers unbox it with an (int) cast, so Request_ID
            // must stay an int.
            row.FindViewById<Button>(Resource.Id.btnAccept).Tag = item.Request_ID;
            row.FindViewById<Button>(Resource.Id.btnReject).Tag = item.Request_ID;
            requestid = item.Request_ID;
            return row;

        }
        private async void Btnreject_Click(object sender, EventArgs e)
        {
            // The OK lambda captures this local, so the confirmed action uses the id of the tapped
            // row.
            int requestid = (int)((View)sender).Tag;
            // While no network is reported, the click does nothing.
            if (Common.IsNetworkAvailable(context))
            {
                try
                {


                    Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(context);
                    alert.SetTitle("Reject Friend Request");
                    alert.SetMessage("Are you sure you want to reject friend request?");
                    // OK sends the rejection; Cancel calls close.
                    alert.SetPositiveButton("OK", (senderAlert, args) =>
                    {
                        rejectfrdrequest(requestid);

                    });
                    alert.SetNegativeButton("Cancel", (senderAlert, args) =>
                    {
                        close();
                    });
                    Dialog dialog = alert.Create();
                    dialog.Show();
                }
                catch (Exception ex)
                {

                }
            }

        }
        /// <summary>
        /// Hides the dialog field and discards any exception this raises.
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
        /// Listener for the single button shown by AlertDialog below; it only looks up the button
        /// that was pressed.
        /// </summary>
        private void handllerNotingButton(object sender, DialogClickEventArgs e)
        {
            Android.App.AlertDialog alertDialog = sender as Android.App.AlertDialog;
            Android.Widget.Button button = alertDialog.GetButton(e.Which);

        }
        private void AlertDialog(string maintitle, string message, string btntext)
        {
            // The dialog is built with the MyDialogTheme style and shows one button.
            Android.App.AlertDialog alertDialog = new Android.App.AlertDialog.Builder(context, Resource.Style.MyDialogTheme).Create();
            alertDialog.Window.SetGravity(Android.Views.GravityFlags.Center);
            alertDialog.SetMessage(message);
            alertDialog.SetTitle(maintitle);
            alertDialog.SetButton(btntext, handllerNotingButton);
            alertDialog.Show();
        }
        private async void Btnaccept_Click(object sender, EventArgs e)
        {
            int requestid = (int)((View)sender).Tag;
            if (Common.IsNetworkAvailable(context))
            {
                try
                {

                    Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(context);
                    alert.SetTitle("Accept Friend Request");
                    alert.SetMessage("Are you sure you want to accept friend request?");
                    alert.SetPositiveButton("OK", (senderAlert, args) =>
                    {
                        acceptfrdrequest(requestid);

                    });
                    alert.SetNegativeButton("Cancel", (senderAlert, args) =>
                    {
                        close();

                    });
                    Dialog dialog = alert.Create();
                    dialog.Show();
                }
                catch (Exception ex)
                {

                }
            }

        }
        public async void rejectfrdrequest(int requestid)
        {
            try
            {
                // For requestid 42, the URL ends with
                // "acceptrejectFriendRequest?requestid=42&isaccept=0".
                string serviceurl = Common.GetServiceURL() + "acceptrejectFriendRequest?requestid=" + requestid + "&isaccept=0";

                string status = "";
                HttpClient client = new HttpClient();
                // GetStringAsync throws on a failed request or a non-success status. The catch
                // below turns every exception, parse errors included, into the no-internet dialog.
                var json = await client.GetStringAsync(serviceurl);
                var jsonArray = JArray.Parse(json); //parse as array  
                // The expected reply is an array whose first object's first property holds a list
                // of objects with a "status" field. For example, [{"data":[{"status":"1"}]}]
                // yields "1". The breaks limit reading to that first object and property, and the
                // last status in the list wins.
                foreach (JObject root in jsonArray)
                {
                    foreach (KeyValuePair<String, JToken> app in root)
                    {
                        JToken[] li = app.Value.ToArray<JToken>();

                        for (int j = 0; j < li.Length; j++)
                        {
                            status = li[j]["status"].ToString();
                        }
                        break;
                    }
                    break;
                }
                // Only the exact string "1" counts as success. An empty array leaves status as ""
                // and leads to the error dialog.
                if (status == "1")
                {
                    Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(context);
                    alert.SetTitle("Success");
                    alert.SetMessage("Your friend request was rejected successfully.");
                    alert.SetPositiveButton("OK", (senderAlert, args) =>
                    {
                        // OK on the success dialog opens the Friends screen.
                        Intent myIntent = new Intent(context, typeof(Friends));
                        context.StartActivity(myIntent);
                        context.OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);

                    });


                    Dialog dialog = alert.Create();
                    dialog.Show();
                }
                else
                {
                    AlertDialog("Error", "We were unable to reject the friend request.", "OK");
                }
            }
            catch (Exception)
            {
                AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
            }
        }
        public async void acceptfrdrequest(int requestid)
        {
            try
            {

                // The request and parsing are the same as in rejectfrdrequest, but with
                // isaccept=1.
                string serviceurl = Common.GetServiceURL() + "acceptrejectFriendRequest?requestid=" + requestid + "&isaccept=1";

                string status = "";
                HttpClient client = new HttpClient();
                var json = await client.GetStringAsync(serviceurl);
                var jsonArray = JArray.Parse(json); //parse as array  
                foreach (JObject root in jsonArray)
                {
                    foreach (KeyValuePair<String, JToken> app in root)
                    {
                        JToken[] li = app.Value.ToArray<JToken>();

                        for (int j = 0; j < li.Length; j++)
                        {
                            status = li[j]["status"].ToString();
                        }
                        break;
                    }
                    break;
                }
                // Again only "1" counts as success; anything else, including an empty reply array,
                // shows the error dialog.
                if (status == "1")
                {
                    Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(context);
                    alert.SetTitle("Success");
                    alert.SetMessage("Your friend request was accepted successfully.");
                    alert.SetPositiveButton("OK", (senderAlert, args) =>
                    {
                        Intent myIntent = new Intent(context, typeof(Friends));
                        context.StartActivity(myIntent);
                        context.OverridePendingTransition(Android.Resource.Animation.FadeIn, Android.Resource.Animation.FadeOut);

                    });


                    Dialog dialog = alert.Create();
                    dialog.Show();
                }
                else
                {
                    AlertDialog("Error", "We were unable to accept the friend request.", "OK");
                }
            }
            catch (Exception)
            {
                AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
            }
        }
        private void Imgcls_Click(object sender, EventArgs e)
        {

        }
    }
}
