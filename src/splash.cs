/*
 * The launcher screen has no layout. After a one-second delay it records whether the device is
 * small and opens presignup on the first run or Login after that. NoHistory keeps it out of the
 * back stack, and the started flag makes sure the delay and routing run once per instance.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Widget;
using Android.Preferences;
using System.Text;
using System.Threading.Tasks;

namespace com.JalvaTor.com
{
    [Activity(MainLauncher = true, Icon = "@drawable/icansnew", NoHistory = true, Theme = "@style/MyTheme.Splash", ScreenOrientation = ScreenOrientation.Portrait)]

    public class splash : Activity
    {
        private ISharedPreferences prefs;
        private bool started;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        protected override void OnResume()
        {
            base.OnResume();
            if (started) return; // one startup task, also when OnResume runs again during the delay
            started = true;
            // The task is created without starting and blocks a thread-pool thread for 1000 ms.
            // The continuation uses the UI synchronization context captured here, so reading
            // Resources and calling StartActivity happen on the main thread.
            Task startupWork = new Task(() => { Task.Delay(1000).Wait(); });
            startupWork.ContinueWith(t =>
            {
                DisplayMetrics displayMetrics = this.Resources.DisplayMetrics;
                // Same pixel-to-dp rule as the verification screen: below 640 dp sets
                // "smalldevice" to "1", otherwise "0".
                int height = ConvertPixelsToDp(displayMetrics.HeightPixels);
                if (height < 640)
                {
                    Common.Setsession("smalldevice", "1");
                }
                else
                {
                    Common.Setsession("smalldevice", "0");
                }
                AppPreferences ap = new AppPreferences(Android.App.Application.Context);
                string checkStr = ap.getAccessKey();
                // An empty string is the default for a key that was never saved, and that marks
                // the first run. Saving "1" sends later launches to Login.
                if (checkStr == "")
                {
                    ap.saveAccessKey("1"); //Save Preference
                    this.StartActivity(new Intent(Android.App.Application.Context, typeof(presignup)));
                }
                else
                {
                    this.StartActivity(new Intent(Android.App.Application.Context, typeof(Login)));
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
            // Started only after the continuation is attached, so the continuation always follows
            // the delay.
            startupWork.Start();

        }
        private int ConvertPixelsToDp(float pixelValue)
        {
            return (int)((pixelValue) / Resources.DisplayMetrics.Density);
        }
        /// <summary>
        /// Wraps the app's default shared preferences and reads and writes a single string key that
        /// records whether onboarding happened.
        /// </summary>
        public class AppPreferences
        {
            private ISharedPreferences mSharedPrefs;
            private ISharedPreferencesEditor mPrefsEditor;
            private Context mContext;
            private static string PREFERENCE_ACCESS_KEY = "isonboarding";
            public AppPreferences(Context context)
            {
                this.mContext = context;
                mSharedPrefs = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(mContext);
                mPrefsEditor = mSharedPrefs.Edit();
            }

            public void saveAccessKey(string key)
            {
                mPrefsEditor.PutString(PREFERENCE_ACCESS_KEY, key);
                // Commit writes synchronously, and its success result is not checked.
                mPrefsEditor.Commit();
            }
            public string getAccessKey()
            {
                return mSharedPrefs.GetString(PREFERENCE_ACCESS_KEY, "");
            }
        }
    }
}
