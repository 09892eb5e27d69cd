/*
 * Portrait-locked activity whose creation only runs the base Activity setup; it sets no content
 * view and wires no controls.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Java.Net;
using Newtonsoft.Json.Linq;

namespace com.JalvaTor.com
{
    [Activity(Label = "Numberverification", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Numberverification : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);       

        }
        
    }
}
