// Stand-in for Android.App, Android.Content, Android.OS and their neighbours: activities, intents, dialogs and
// preferences behave as on a phone, run by StandIn.Phone on one UI thread.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using StandIn;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string SendSms = "android.permission.SEND_SMS";
            public const string ReadContacts = "android.permission.READ_CONTACTS";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
        }
    }
    public static class Resource
    {
        public static class Animation { public const int FadeIn = 0x010a0000, FadeOut = 0x010a0001, SlideInLeft = 0x010a0002, SlideOutRight = 0x010a0003; }
        public static class Layout { public const int SimpleSpinnerItem = 0x01090008, SimpleSpinnerDropDownItem = 0x01090009; }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute { }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public Java.Lang.Object Get(string key) => Values.TryGetValue(key, out var v) ? Java.Lang.Object.Wrap(v) : null;
    }
    public enum BuildVersionCodes { M = 23, Q = 29, R = 30 }
    public static class Build
    {
        /// <summary>
        /// SdkInt is fixed at R (30) in this stub, unlike Android, which reports the API level of
        /// the device it runs on.
        /// </summary>
        public static class VERSION { public static BuildVersionCodes SdkInt => BuildVersionCodes.R; }
    }
    public class Looper
    {
        public static Looper MyLooper() => Phone.OnUiThread ? Phone.MainLooper : null;
        /// <summary>
        /// Prepare does nothing in this stub, unlike Android, which gives the calling thread a
        /// looper of its own; here MyLooper stays null off the UI thread.
        /// </summary>
        public static void Prepare() { }
    }
    public interface IBinder { }
}

namespace Android.Util
{
    /// <summary>
    /// Fixed 1080 by 1920 pixels at density 3 in this stub, unlike Android, which reports the real
    /// screen's size and density.
    /// </summary>
    public class DisplayMetrics { public int HeightPixels = 1920, WidthPixels = 1080; public float Density = 3f; }
    public static class Base64 { }
    public interface IAttributeSet { string GetAttributeValue(string name); }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Portrait = 1 }
    [Flags] public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }
    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.Content.Res
{
    public class Resources { public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics(); }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity", LocationService = "location", InputMethodService = "input_method";
        public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();
        public string PackageName => "com.JalvaTor.com";
        public Java.Lang.Object GetSystemService(string name) => name switch
        {
            ConnectivityService => new Android.Net.ConnectivityManager(),
            LocationService => new Android.Locations.LocationManager(),
            InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
            _ => null
        };
        /// <summary>
        /// Every permission reads Granted in this stub, unlike Android, which answers Denied until
        /// the user has allowed it.
        /// </summary>
        public Android.Content.PM.Permission CheckSelfPermission(string permission) => Android.Content.PM.Permission.Granted;
        public string GetString(int resId) => Layouts.String(resId);
        public virtual void StartActivity(Intent intent) => Phone.StartActivity(intent);
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionSend = "android.intent.action.SEND", ActionView = "android.intent.action.VIEW", ActionSendto = "android.intent.action.SENDTO";
        public const string ExtraEmail = "android.intent.extra.EMAIL", ExtraSubject = "android.intent.extra.SUBJECT", ExtraText = "android.intent.extra.TEXT";
        public Type Component { get; }
        public string Action { get; }
        public Android.Net.Uri Data { get; }
        public string Type { get; private set; }
        public Android.OS.Bundle Extras { get; } = new Android.OS.Bundle();
        public Intent(Context context, Type type) { Component = type; }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent PutExtra(string key, string value) { Extras.Values[key] = value; return this; }
        public Intent PutExtra(string key, int value) { Extras.Values[key] = value; return this; }
        public Intent PutExtra(string key, string[] value) { Extras.Values[key] = value; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public static Intent CreateChooser(Intent target, string title) =>
            new Intent("android.intent.action.CHOOSER").PutExtra("android.intent.extra.TITLE", title).PutTarget(target);
        Intent PutTarget(Intent target) { Extras.Values["android.intent.extra.INTENT"] = target; return this; }
        public string GetStringExtra(string key) => Extras.Values.TryGetValue(key, out var v) ? v as string : null;
        public int GetIntExtra(string key, int defaultValue) => Extras.Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public override string ToString() =>
            string.Join(" ", new[] { Component?.Name ?? Action, Data?.ToString(), Type }.Where(s => s != null)) +
            string.Concat(Extras.Values.Select(e => $" {e.Key}={(e.Value is string[] a ? string.Join(",", a) : e.Value)}"));
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }
    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    public class CursorLoader
    {
        public CursorLoader(Context context, Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) { }
        public Java.Lang.Object LoadInBackground() => new Android.Database.ContactsCursor(Phone.Contacts.ToList());
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => Phone.Preferences;
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public bool NoHistory { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    public enum Result { Canceled = 0, Ok = -1 }
    public class ActivityManager { }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        internal View ContentView;
        public Activity() { }
        public Intent Intent { get; internal set; }
        public Window Window { get; } = new Window();
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public Android.App.Legacy.FragmentManager FragmentManager => new Android.App.Legacy.FragmentManager(this);
        public View CurrentFocus => ContentView;
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults) { }
        public virtual void OnBackPressed() => Finish();
        internal void Create() { OnCreate(null); OnStart(); OnResume(); }
        internal void Resume() => OnResume();
        internal void Result(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
        public void SetContentView(int layoutResID) => ContentView = LayoutInflater.Inflate(layoutResID, null);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public View FindViewById(int id) => ContentView?.FindViewById(id);
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            Phone.StartActivity(intent);
            // The camera (a device, not rebuilt) answers with a small picture under "data", as a camera app does.
            if (intent.Action == Android.Provider.MediaStore.ActionImageCapture)
                Phone.Post(() => Result(requestCode, Android.App.Result.Ok, new Intent(intent.Action) { Extras = { Values = { ["data"] = new Android.Graphics.Bitmap() } } }));
        }
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }
        public void Finish() => Phone.Finish(this, false);
        public void FinishAffinity() => Phone.Finish(this, true);
        public void RunOnUiThread(Action action) => Phone.RunOnUiThread(action);
        /// <summary>
        /// No window feature is applied in this stub and the answer is always true.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures feature) => true;
    }

    public class Dialog
    {
        internal Context Owner;
        public Dialog(Context context) { Owner = context; }
        public Window Window { get; } = new Window();
        public bool IsShowing => Phone.Dialogs.Contains(this);
        public void Show() { if (!IsShowing) Phone.Dialogs.Add(this); }
        public void Hide() => Phone.Dialogs.Remove(this);
        public void Dismiss() => Hide();
        /// <summary>
        /// Ignored in this stub, so a touch outside never cancels the dialog, unlike Android.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }
    }

    public class AlertDialog : Dialog
    {
        public const int ButtonPositive = -1, ButtonNegative = -2;
        internal string Title, Message;
        internal View View;
        internal readonly SortedDictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons = new();
        internal AlertDialog(Context context) : base(context) { }
        public void SetMessage(string message) => Message = message;
        public void SetTitle(string title) => Title = title;
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => Buttons[ButtonPositive] = (text, handler);
        public void SetView(View view) => View = view;
        /// <summary>
        /// Returns a fresh Button that only carries the text, so changes to it never reach the
        /// dialog, unlike Android, which hands back the dialog's own button.
        /// </summary>
        public Button GetButton(int whichButton) => Buttons.ContainsKey(whichButton) ? new Button(Owner) { Text = Buttons[whichButton].Text } : null;
        internal void Press(int which)
        {
            Hide();
            Buttons[which].Handler?.Invoke(this, new DialogClickEventArgs(which));
        }

        public class Builder
        {
            readonly AlertDialog dialog;
            public Builder(Context context) { dialog = new AlertDialog(context); }
            /// <summary>
            /// The theme is ignored in this stub.
            /// </summary>
            public Builder(Context context, int themeResId) : this(context) { }
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons[ButtonPositive] = (text, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons[ButtonNegative] = (text, handler); return this; }
            public AlertDialog Create() => dialog;
        }
    }
}

namespace Android.App.Legacy
{
    public class FragmentManager
    {
        readonly Activity activity;
        internal FragmentManager(Activity activity) { this.activity = activity; }
        public T FindFragmentById<T>(int id) where T : class => (activity.FindViewById(id) as FragmentView)?.Fragment as T;
    }
}
