using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Telephony;
using Android.Views;
using Android.Widget;
using Extensions;
using static Android.Views.ViewGroup;

namespace com.JalvaTor.com
{
    [Activity(Label = "ForgetPassword", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class ForgetPassword : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ForgetPassword);
        }
    }
}
