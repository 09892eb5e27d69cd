/*
 * Sells two in-app products through Xamarin.InAppBilling and records each one as a session flag.
 * OnCreate shows pg and, when the network is available, ConnectProduct opens a billing connection
 * whose OnConnected handler queries inventory into _products and hides pg. Btn1_Click maps the
 * tapped button's Tag to a product, refuses products already owned and launches BuyProduct. The
 * billing result comes back through OnActivityResult, where finalcall checks purchases again and
 * sets isadfree or ispremium, which other screens read to hide ads. The productId field carries
 * the choice from Btn1_Click to finalcall.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;
using Xamarin.InAppBilling;

namespace com.JalvaTor.com
{
    [Activity(Label = "InApp", ScreenOrientation = ScreenOrientation.Portrait)]
    public class InApp : Activity
    {
        /// <summary>
        /// Stays null until GetProductList completes; Btn1_Click treats null as an error.
        /// </summary>
        IList<Product> _products = null;
        public InAppBillingServiceConnection _serviceConnection;

        string prodcut_1 = "alle_001.";
        string prodcut_2 = "alle_002.";
        LinearLayout pg;

        /// <summary>
        /// Set by Btn1_Click and read again by finalcall after the purchase flow returns; 1 selects
        /// prodcut_1, and any other value selects prodcut_2.
        /// </summary>
        public int productId;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Set our view fro m the "main" layout resource
            SetContentView(Resource.Layout.InApp);


            pg = FindViewById<LinearLayout>(Resource.Id.pg);
            ((View)pg).Visibility = ViewStates.Visible;
            ((View)FindViewById<TextView>(Resource.Id.txtback)).Click += Txtback_Click;
            ((View)FindViewById<Button>(Resource.Id.btnbuyadfree)).Click += Btn1_Click;
            ((View)FindViewById<Button>(Resource.Id.btnbuypremium)).Click += Btn1_Click;
            ((View)pg).Visibility = ViewStates.Visible;
            // Without a network, the user sees a dialog and no billing connection is created.
            if (Common.IsNetworkAvailable(this))
            {
                try
                {
                    ConnectProduct();
                }
                catch (Exception ex)
                {
                    ((View)pg).Visibility = ViewStates.Gone;
                }
            }
            else
            {
                AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
                ((View)pg).Visibility = ViewStates.Gone;
                return;
            }
        }
        private async void ConnectProduct()
        {
            string base64EncodedPublicKey = "YOUR_BASE64_ENCODED_PUBLIC_KEY";
            _serviceConnection = new InAppBillingServiceConnection(this, base64EncodedPublicKey);
            // The handler is attached before Connect, so it is in place when the connection comes
            // up; GetProductList is started without being awaited.
            _serviceConnection.OnConnected += () =>
            {
                GetProductList();
            };

            try
            {
                _serviceConnection.Connect();
            }
            catch (Exception ex)
            {
                AlertDialog("Connection Failed", ex.Message.ToString(), "Ok");
                ((View)pg).Visibility = ViewStates.Gone;
            }
        }
        private void Bh_OnProductPurchasedError(int responseCode, string sku)
        {
            AlertDialog("Purchase Failed", "Payment Failed", "Ok");
            ((View)pg).Visibility = ViewStates.Gone;
        }
        private void Bh_OnProductPurchased(int response, Xamarin.InAppBilling.Purchase purchase, string purchaseData, string purchaseSignature)
        {
        }
        /// <summary>
        /// The result is handed to the billing handler before finalcall reads the purchase list;
        /// this happens for every request code.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            this._serviceConnection.BillingHandler.HandleActivityResult(requestCode, resultCode, data);
            finalcall();
        }
        /// <summary>
        /// Re-derives the product from productId and sets that product's session flag only if it
        /// now appears among the purchases. For example, productId 2, or 0, maps to prodcut_2 and
        /// sets ispremium. If nothing is found, pg is simply hidden.
        /// </summary>
        private void finalcall()
        {
            string productnow = "";

            if (productId == 1)
            {
                productnow = prodcut_1;
            }
            else
            {
                productnow = prodcut_2;
            }

            if (checkispurchase(productnow))
            {
                if (productnow == prodcut_1)
                {
                    Common.Setsession("isadfree", "1");
                }
                if (productnow == prodcut_2)
                {
                    Common.Setsession("ispremium", "1");
                }
                AlertDialog("Succeed", "Your purchase has been succesfull", "Ok");
            }

            ((View)pg).Visibility = ViewStates.Gone;
        }
        private async System.Threading.Tasks.Task GetProductList()
        {

            // Both product ids are queried together as the "inapp" type, and the result replaces
            // _products.
            var productIdss = new List<string>() { prodcut_1, prodcut_2 };

            _products = await this._serviceConnection.BillingHandler.QueryInventoryAsync(productIdss, "inapp");
            ((View)pg).Visibility = ViewStates.Gone;
        }

        private void Btn1_Click(object sender, EventArgs e)
        {
            if (Common.IsNetworkAvailable(this))
            {
                // Both buy buttons share this handler, and each button's Tag ("1" or otherwise)
                // picks the product.
                productId = Common.ConvertToInt(((View)(Button)sender).Tag.ToString());

                ((View)pg).Visibility = ViewStates.Visible;

                string productnow = "";

                if (productId == 1)
                {
                    productnow = prodcut_1;
                }
                else
                {
                    productnow = prodcut_2;
                }

                if (checkispurchase(productnow))
                {
                    AlertDialog("Purchase", "You have already purchase this feature", "Ok");

                    ((View)pg).Visibility = ViewStates.Gone;

                }
                else
                {

                    if (_products != null)
                    {
                        if (_products.Count > 0)
                        {
                            for (int i = 0; i < _products.Count; i++)
                            {
                                if (_products[i].ProductId == productnow)
                                {
                                    try
                                    {
                                        ((View)pg).Visibility = ViewStates.Gone;
                                        _serviceConnection.BillingHandler.BuyProduct(_products[i]);
                                    }
                                    catch (Exception ex)
                                    {
                                        AlertDialog("Error Purchase", ex.Message.ToString(), "Ok");

                                        ((View)pg).Visibility = ViewStates.Gone;
                                    }

                                    break;
                                }

                            }
                        }
                    }
                    else
                    {
                        AlertDialog("Error Product", "Purchase Item error", "Ok");
                        ((View)pg).Visibility = ViewStates.Gone;
                    }
                }
            }
            else
            {
                AlertDialog(Common.Nointernettitle(), Common.Nointernetdesc(), "Ok");
                return;
            }
        }
        /// <summary>
        /// Linear scan of the "inapp" purchases comparing ProductId with ls; an empty list returns
        /// false.
        /// </summary>
        bool checkispurchase(string ls)
        {
            bool isfound = false;

            IList<Purchase> dItems = _serviceConnection.BillingHandler.GetPurchases("inapp");


            if (dItems.Count > 0)
            {
                for (int i = 0; i < dItems.Count; i++)
                {
                    if (dItems[i].ProductId.ToString() == ls)
                    {
                        isfound = true;
                        break;
                    }
                }
            }
            return isfound;
        }
        void AlertDialog(string maintitle, string message, string btntext)
        {
            var alert = new AlertDialog.Builder(this).Create();

            alert.SetMessage(message);
            alert.SetTitle(maintitle);
            alert.SetButton(btntext, handllerNotingButton);

            alert.Show();
        }
        void handllerNotingButton(object sender, DialogClickEventArgs e)
        {
            (sender as AlertDialog).GetButton((int)e.Which);
        }
        /// <summary>
        /// Reads the "pid" extra, with 0 when it is absent, and passes it to Common.BackClick to
        /// choose where Back leads.
        /// </summary>
        private void Txtback_Click(object sender, EventArgs e)
        {
            int id = Intent.GetIntExtra("pid", 0);

            Common.BackClick(this, id);
        }
    }
}
