using com.JalvaTor.com;
using JalvaTor.Service;
using StandIn;
using Xunit;

namespace JalvaTor.Tests;

// What a person does again and again, through the screens as the app joins them.
public static class Steps
{
    static int next = 5550100;

    /// <summary>
    /// Numbers are unique for the whole run because the service's store keeps users across tests.
    /// The first call gives 985550101, the next 985550102.
    /// </summary>
    public static string NewPhone() => "98" + Interlocked.Increment(ref next);

    // Reads the SMS the service sent to this phone, as the person would on their handset.
    public static string Sms(Store store, string phone)
    {
        // This uses the store's own phone comparison. First throws if no user has this number.
        lock (store) return store.Users.First(u => Store.SamePhone(u.Phone, phone)).SmsCode;
    }

    // From a fresh launch: the intro, Login, Register (a photo taken if asked), the SMS code, the Dashboard. Returns the new user's id.
    public static int SignUp(World world, string first, string phone, bool photo = false)
    {
        ToLogin();
        Phone.Click("txtregister");
        if (photo) { Phone.Click("lnphoto"); Assert.NotNull(Phone.Find("ProductProfileImage1")); } // the camera's picture shows
        Register(first, first.ToLowerInvariant() + phone + "@example.com", phone);
        return Verify(world, phone);
    }

    // On Register: the form filled in (India, password secret123), sent, and Yes on the number confirmation.
    public static void Register(string first, string email, string phone)
    {
        Phone.Type("registerfirstname", first);
        Phone.Type("registerlastname", "Tester");
        Phone.Type("registeremail", email);
        Phone.Type("registerpassword", "secret123");
        Phone.Type("editText6", "secret123");
        Phone.Item("spnewcountrycode", 4);
        Phone.Type("registernumber", phone);
        Phone.Click("Btnsubmit");
        // Yes confirms the number; the service then sends the SMS code.
        Phone.Press("Yes");
    }

    // To Login (launching the app unless it is there), a signed-up user's number, the SMS code, the Dashboard.
    public static int SignIn(World world, string phone)
    {
        // On Login already, the app is not launched again.
        if (Phone.Current is not Login) ToLogin();
        Phone.Item("spnewcountrycode", 4);
        Phone.Type("registernumber", phone);
        Phone.Click("Btnsubmit");
        return Verify(world, phone);
    }

    // The SMS page: the code the service sent, then the Dashboard with the session set. Returns the user id.
    static int Verify(World world, string phone)
    {
        Assert.True(Phone.WaitFor(() => Phone.Current is SMSvarificationpage), Phone.Screen());
        Phone.Type("txtsmscode", Sms(world.Store, phone));
        Phone.Click("btnsumbit");
        Assert.True(Phone.WaitFor(() => Phone.Current is Dashboard), Phone.Screen());
        // The app keeps the user id in its session as text.
        return Common.ConvertToInt(Common.Getsession("userid"));
    }

    // Launches the app and goes past the intro, if it shows, to Login.
    public static void ToLogin()
    {
        Phone.Launch();
        // The splash shows first; checking for the intro before it has gone would miss it.
        Assert.True(Phone.WaitFor(() => Phone.Current is not splash));
        // The intro shows only on the first launch after a reset.
        if (Phone.Current is presignup) Phone.Click("txtskip");
        Assert.True(Phone.WaitFor(() => Phone.Current is Login));
    }

    public static string Text(string path) => ((Android.Widget.TextView)Phone.Find(path)).Text;

    // The text on screen (views and dialogs, "Title: message" for a dialog) holds this.
    public static void Sees(string text) { var screen = Phone.Screen(); Assert.True(screen.Contains(text), text + " not in:\n" + screen); }

    // Dashboard's side menu: the menu button, then entry n (0 Allergy Tracking, 1 Log, 2 Allergy Card, 3 Chemists / Hospitals).
    public static void Menu(int n)
    {
        Assert.IsType<Dashboard>(Phone.Current);
        Phone.Click("imenu");
        Phone.Item("left_drawer_list", n);
    }

    // On AllergyListing: AddAllergy filled in (type = row of the type list, severity = its button id, the contact's
    // e-mail c<number>@example.com unless given, shared: the share switch on) and saved.
    public static void AddAllergy(int type, string severity, string desc, string contact, string number, string email = null, bool shared = false)
    {
        Phone.Click("txtdone");
        Phone.Item("Spinnerallgy", type);
        Phone.Click(severity);
        Phone.Type("txtdesc", desc);
        Phone.Type("txtnotes", "Notes on " + desc);
        Phone.Type("txtrecmad", "Cetirizine");
        if (shared) Phone.Click("imgon");
        Phone.Click("txtfamily");
        Phone.Type("txtname", contact);
        Phone.Item("Spinnercountry", 4);
        Phone.Type("txtnumber", number);
        Phone.Type("txtemail", email ?? "c" + number + "@example.com");
        Phone.Click("txtdone");
        Sees("success: Your allergy was added successfully.");
        Phone.Press("ok");
        Assert.IsType<AllergyListing>(Phone.Current);
    }

    // While this runs the service can't be reached (the app's addresses point at a closed port), as when it is down or
    // the phone has no signal; the app's requests started in it have failed when it returns.
    public static void ServerDown(Action action)
    {
        var server = Environment.GetEnvironmentVariable("JALVATOR_SERVER");
        // Port 1 on loopback is closed, so every request fails at once.
        Environment.SetEnvironmentVariable("JALVATOR_SERVER", "http://127.0.0.1:1");
        // Settle runs while the port is still closed, so requests started in the action fail
        // rather than reach the restored service.
        try { action(); Phone.Settle(); }
        finally { Environment.SetEnvironmentVariable("JALVATOR_SERVER", server); }
    }

    // The alert a screen shows when its request to the service fails.
    public const string NoInternet = "Check internet connectivity: It seems internet is not working and we are unable to connect with our server";

    // A call to the service as the app makes it (GET JalvaTor.asmx/<call>), for what a test sets up around the screens.
    public static string Service(string call) => new HttpClient().GetStringAsync(Common.GetServiceURL() + call).Result;
}
