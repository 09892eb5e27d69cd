// Stand-in for the device-bound parts of Android (network, contacts, location) and of the libraries the app uses:
// Xamarin.Essentials, Plugin.Geolocator, DeviceInfo.Plugin, Xamarin.InAppBilling (always unpaid), Google Play services
// ads (never load) and maps (keep what they are given), Koush UrlImageViewHelper. Plain, with state held by StandIn.Phone.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Views;
using Android.Widget;
using StandIn;

namespace Android.Net
{
    public class Uri
    {
        readonly string value;
        Uri(string value) { this.value = value; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => value;
    }
    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => Phone.Connected ? new NetworkInfo() : null;
    }
    public class NetworkInfo { public bool IsConnected => Phone.Connected; }
}
namespace Android.Net.Wifi { public class WifiManager { } }
namespace Android.Telephony { public class SmsManager { } }
namespace Android.Text.Method { public class PasswordTransformationMethod { } }
namespace Android.Media { public class MediaPlayer { } }
namespace Android.Icu.Util { public class ULocale { } }
namespace Android.Renderscripts { public class Allocation { } }

namespace Android.Provider
{
    public class ContactsContract
    {
        public static class Data { public static class InterfaceConsts { public const string Id = "_id"; } }
        public static class ContactsColumns { public const string DisplayName = "display_name", HasPhoneNumber = "has_phone_number"; }
        public class CommonDataKinds
        {
            public static class Phone
            {
                public const string Number = "data1";
                public static Android.Net.Uri ContentUri => Android.Net.Uri.Parse("content://com.android.contacts/data/phones");
            }
        }
    }
    public static class MediaStore { public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE"; }
}

namespace Android.Database
{
    public interface ICursor
    {
        bool MoveToFirst();
        bool MoveToNext();
        string GetString(int columnIndex);
        int GetColumnIndex(string columnName);
    }
    // The phone's contacts as the contacts provider answers them: id, name, number, has-number.
    class ContactsCursor : Java.Lang.Object, ICursor
    {
        static readonly string[] Columns = { "_id", "display_name", "data1", "has_phone_number" };
        readonly List<(string Name, string Number)> rows;
        int position = -1;
        public ContactsCursor(List<(string Name, string Number)> rows) { this.rows = rows; }
        public bool MoveToFirst() { position = 0; return rows.Count > 0; }
        public bool MoveToNext() => ++position < rows.Count;
        public int GetColumnIndex(string columnName) => Array.IndexOf(Columns, columnName);
        /// <summary>
        /// Any other column index, including the -1 an unknown column name gives, reads "1" in this
        /// stub, where an Android cursor throws; ids are the row numbers counted from 1.
        /// </summary>
        public string GetString(int columnIndex) => columnIndex switch
        {
            0 => (position + 1).ToString(),
            1 => rows[position].Name,
            2 => rows[position].Number,
            _ => "1"
        };
    }
}

namespace Android.Locations
{
    public enum Accuracy { Fine = 1, Coarse = 2 }
    public class Criteria { public Accuracy Accuracy { get; set; } }
    public class LocationManager : Java.Lang.Object
    {
        /// <summary>
        /// Always the single "network" provider in this stub, whatever the criteria, unlike
        /// Android, which filters by them and by what is enabled.
        /// </summary>
        public IList<string> GetProviders(Criteria criteria, bool enabledOnly) => new List<string> { "network" };
    }
    public class Address
    {
        public override string ToString() => Phone.AddressLine;
    }
    public class Geocoder
    {
        public Geocoder(Context context) { }
        /// <summary>
        /// Coordinates and maxResults are ignored in this stub: the answer is always one address
        /// reading Phone.AddressLine, unlike Android, which looks the point up.
        /// </summary>
        public Task<IList<Address>> GetFromLocationAsync(double latitude, double longitude, int maxResults) =>
            Task.FromResult<IList<Address>>(new List<Address> { new Address() });
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : global::Android.Views.ViewGroup
    {
        internal readonly HashSet<View> Open = new HashSet<View>();
        public DrawerLayout(Context context) : base(context) { }
        public event EventHandler<DrawerClosedEventArgs> DrawerClosed;
        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;
        public void OpenDrawer(View drawerView) { if (Open.Add(drawerView)) DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs()); }
        public void CloseDrawer(View drawerView) { if (Open.Remove(drawerView)) DrawerClosed?.Invoke(this, new DrawerClosedEventArgs()); }
        public bool IsDrawerOpen(View drawerView) => Open.Contains(drawerView);
        public class DrawerClosedEventArgs : EventArgs { }
        public class DrawerOpenedEventArgs : EventArgs { }
    }
}

namespace AndroidX.ViewPager.Widget
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
    }
    public class ViewPager : global::Android.Views.ViewGroup
    {
        PagerAdapter adapter;
        readonly Dictionary<int, View> pages = new Dictionary<int, View>();
        public ViewPager(Context context) : base(context) { }
        public int CurrentItem { get; private set; }
        public PagerAdapter Adapter { get => adapter; set { adapter = value; pages.Clear(); SetCurrentItem(0, false); } }
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            CurrentItem = item;
            // Only a FragmentPagerAdapter gets pages in this stub; with any other adapter the
            // pager shows nothing, unlike Android, which asks the adapter to instantiate each
            // item.
            if (!pages.TryGetValue(item, out var page) && adapter is global::AndroidX.Fragment.App.FragmentPagerAdapter fpa)
            {
                var fragment = fpa.GetItem(item);
                fragment.Activity = Context as global::Android.App.Activity;
                pages[item] = page = fragment.CreateView(new LayoutInflater(Context), this);
            }
            RemoveAllViews();
            if (page != null) AddView(page);
        }
    }
}

namespace AndroidX.Fragment.App
{
    public class Fragment : Java.Lang.Object
    {
        internal global::Android.App.Activity Activity;
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState) => null;
        internal View CreateView(LayoutInflater inflater, ViewGroup container) => OnCreateView(inflater, container, null);
        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
    }
    public class FragmentManager { }
    public class FragmentActivity : global::Android.App.Activity
    {
        public FragmentManager SupportFragmentManager { get; } = new FragmentManager();
    }
    public abstract class FragmentPagerAdapter : global::AndroidX.ViewPager.Widget.PagerAdapter
    {
        protected FragmentPagerAdapter(FragmentManager fm) { }
        public abstract Fragment GetItem(int position);
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        /// <summary>
        /// Nothing is asked of the user in this stub: every permission comes back Granted in a
        /// posted callback, unlike Android, which shows the request and reports the user's choice.
        /// </summary>
        public static void RequestPermissions(global::Android.App.Activity activity, string[] permissions, int requestCode) =>
            Phone.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions,
                permissions.Select(p => global::Android.Content.PM.Permission.Granted).ToArray()));
    }
}
namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static global::Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => global::Android.Content.PM.Permission.Granted;
    }
}
namespace AndroidX.Core.View { public class ViewCompat { } }
namespace AndroidX.AppCompat.App { public class AppCompatActivity { } }

namespace Android.Gms.Common { public class GoogleApiAvailability { } }
namespace Android.Gms.Ads
{
    public class AdRequest
    {
        public class Builder { public AdRequest Build() => new AdRequest(); }
    }
    public class AdView : View
    {
        public AdView(Context context) : base(context) { }
        /// <summary>
        /// Does nothing in this stub, so no banner ad ever appears.
        /// </summary>
        public void LoadAd(AdRequest request) { }
    }
    public class AdListener { public virtual void OnAdClosed() { } }
    public class InterstitialAd
    {
        public InterstitialAd(Context context) { }
        public string AdUnitId { get; set; }
        public AdListener AdListener { get; set; }
        /// <summary>
        /// Never true in this stub, because LoadAd does nothing and Show shows nothing, unlike the
        /// Google Mobile Ads library, which loads and shows interstitials.
        /// </summary>
        public bool IsLoaded => false;
        public void LoadAd(AdRequest request) { }
        public void Show() { }
    }
}
namespace Android.Gms.Maps
{
    using Android.Gms.Maps.Model;
    public interface IOnMapReadyCallback { void OnMapReady(GoogleMap googleMap); }
    public class MapFragment : Java.Lang.Object
    {
        public GoogleMap Map { get; } = new GoogleMap();
        public void GetMapAsync(IOnMapReadyCallback callback) => Phone.Post(() => callback.OnMapReady(Map));
    }
    public class UiSettings { public bool ZoomControlsEnabled { get; set; } }
    public class CameraUpdate { internal LatLng Target; internal float Zoom; }
    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate { Target = latLng, Zoom = zoom };
    }
    public class GoogleMap
    {
        public readonly List<MarkerOptions> Markers = new List<MarkerOptions>();
        public LatLng Camera { get; private set; }
        public UiSettings UiSettings { get; } = new UiSettings();
        /// <summary>
        /// Only the target is kept in this stub; the zoom from the update is dropped.
        /// </summary>
        public void MoveCamera(CameraUpdate update) => Camera = update.Target;
        public Marker AddMarker(MarkerOptions options) { Markers.Add(options); return new Marker(); }
    }
}
namespace Android.Gms.Maps.Model
{
    public class LatLng
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
        public override string ToString() => FormattableString.Invariant($"{Latitude},{Longitude}");
    }
    public class BitmapDescriptor { }
    public class Marker { }
    public static class BitmapDescriptorFactory
    {
        public const float HueCyan = 180f, HueRed = 0f;
        public static BitmapDescriptor DefaultMarker(float hue) => new BitmapDescriptor();
    }
    public class MarkerOptions
    {
        public LatLng Position { get; private set; }
        public string Title { get; private set; }
        public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        /// <summary>
        /// Snippet and icon are ignored in this stub, unlike the Maps library, which shows them on
        /// the marker.
        /// </summary>
        public MarkerOptions SetSnippet(string snippet) => this;
        public MarkerOptions SetIcon(BitmapDescriptor icon) => this;
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle) { }
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults) { }
    }
    public enum GeolocationAccuracy { Default, Lowest, Low, Medium, High, Best }
    public class GeolocationRequest { public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout) { } }
    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
    public static class Geolocation
    {
        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Phone.LocationOn
            ? Task.FromResult(new Location { Latitude = Phone.Latitude, Longitude = Phone.Longitude })
            : Task.FromException<Location>(new FeatureNotEnabledException());
    }
    public class Placemark { public string FeatureName { get; set; } }
    public static class Geocoding
    {
        /// <summary>
        /// The address is ignored in this stub: the answer is always the phone's own position,
        /// unlike Xamarin.Essentials, which geocodes the text.
        /// </summary>
        public static Task<IEnumerable<Location>> GetLocationsAsync(string address) =>
            Task.FromResult<IEnumerable<Location>>(new[] { new Location { Latitude = Phone.Latitude, Longitude = Phone.Longitude } });
        /// <summary>
        /// The coordinates are ignored in this stub: the one placemark always carries
        /// Phone.Locality.
        /// </summary>
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(double latitude, double longitude) =>
            Task.FromResult<IEnumerable<Placemark>>(new[] { new Placemark { FeatureName = Phone.Locality } });
    }
    public class ShareTextRequest
    {
        public string Uri { get; set; }
        public string Title { get; set; }
    }
    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Phone.HandOver(new Intent(Intent.ActionSend).PutExtra(Intent.ExtraText, request.Uri).PutExtra(Intent.ExtraSubject, request.Title));
            return Task.CompletedTask;
        }
    }
    public class FeatureNotSupportedException : Exception { }
    public class FeatureNotEnabledException : Exception { }
    public class PermissionException : Exception { }
    public static class Permissions { }
}

namespace Plugin.Geolocator
{
    using Plugin.Geolocator.Abstractions;
    public static class CrossGeolocator { public static IGeolocator Current { get; } = new Locator(); }
    class Locator : IGeolocator
    {
        public double DesiredAccuracy { get; set; }
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false) =>
            Task.FromResult(new Position { Latitude = Phone.Latitude, Longitude = Phone.Longitude });
    }
}
namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
    }
}

namespace DeviceInfo.Plugin
{
    public interface IDeviceInfo { string Id { get; } }
    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new Device();
        /// <summary>
        /// A fixed id in this stub, the same on every run, unlike the plugin, which reads the
        /// device's own identifier.
        /// </summary>
        class Device : IDeviceInfo { public string Id => "standin-device"; }
    }
}

namespace Xamarin.InAppBilling
{
    // The store always answers unpaid: no purchase exists unless a test's own call puts one in Phone.Purchases.
    public delegate void OnConnectedDelegate();
    public static class ItemType { public const string InAppPurchase = "inapp"; }
    public class Product { public string ProductId { get; set; } }
    public class Purchase
    {
        public string ProductId { get; set; }
        public override string ToString() => ProductId;
    }
    public class InAppBillingServiceConnection
    {
        readonly global::Android.App.Activity activity;
        public InAppBillingServiceConnection(global::Android.App.Activity activity, string publicKey) { this.activity = activity; }
        public event OnConnectedDelegate OnConnected;
        public InAppBillingHandler BillingHandler { get; private set; }
        public void Connect() => Phone.Post(() => { BillingHandler = new InAppBillingHandler(activity); OnConnected?.Invoke(); });
    }
    public class InAppBillingHandler
    {
        readonly global::Android.App.Activity activity;
        internal InAppBillingHandler(global::Android.App.Activity activity) { this.activity = activity; }
        public IList<Purchase> GetPurchases(string itemType) => Phone.Purchases.Select(p => new Purchase { ProductId = p }).ToList();
        public Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType) =>
            Task.FromResult<IList<Product>>(skuList.Select(s => new Product { ProductId = s }).ToList());
        // The store's purchase screen is started for a result; unpaid, the person comes back without buying (result Canceled).
        public void BuyProduct(Product product)
        {
            Phone.HandOver(new Intent("com.android.vending.billing.PURCHASE").PutExtra("sku", product.ProductId));
            Phone.Post(() => activity.Result(1001, global::Android.App.Result.Canceled, null));
        }
        public void HandleActivityResult(int requestCode, global::Android.App.Result resultCode, Intent data) { }
    }
}

namespace Koush
{
    public static class UrlImageViewHelper
    {
        /// <summary>
        /// Only records the URL, which the screen text shows; no image is fetched, unlike the
        /// library, which downloads it into the view.
        /// </summary>
        public static void SetUrlDrawable(ImageView imageView, string url) => imageView.ImageUrl = url;
        public static void Cleanup(Context context) { }
    }
}
namespace Calligraphy { public class CalligraphyConfig { } }
