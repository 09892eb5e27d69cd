using com.JalvaTor.com;
using JalvaTor.Service;
using StandIn;
using Xunit;

namespace JalvaTor.Tests;

// What a person does again and again, through the screens as the app joins them.
public static class Steps
{
    static int next = 5550100;

    public static string NewPhone() => "98" + Interlocked.Increment(ref next);

    // Reads the SMS the service sent to this phone, as the person would on their handset.
    public static string Sms(Store store, string phone)
    {
        lock (store) return store.Users.First(u => Store.SamePhone(u.Phone, phone)).SmsCode;
    }

    // From a fresh launch: the intro, Login, Register, the SMS code, the Dashboard. Returns the new user's id.
    public static int SignUp(World world, string first, string phone)
    {
        Phone.Launch();
        Assert.True(Phone.WaitFor(() => Phone.Current is not splash));
        if (Phone.Current is presignup) Phone.Click("txtskip");
        Assert.True(Phone.WaitFor(() => Phone.Current is Login));
        Phone.Click("txtregister");
        Phone.Type("registerfirstname", first);
        Phone.Type("registerlastname", "Tester");
        Phone.Type("registeremail", first.ToLowerInvariant() + phone + "@example.com");
        Phone.Type("registerpassword", "secret123");
        Phone.Type("editText6", "secret123");
        Phone.Item("spnewcountrycode", 4);
        Phone.Type("registernumber", phone);
        Phone.Click("Btnsubmit");
        Phone.Press("Yes");
        Assert.True(Phone.WaitFor(() => Phone.Current is SMSvarificationpage));
        Phone.Type("txtsmscode", Sms(world.Store, phone));
        Phone.Click("btnsumbit");
        Assert.True(Phone.WaitFor(() => Phone.Current is Dashboard), Phone.Screen());
        return Common.ConvertToInt(Common.Getsession("userid"));
    }

    // A call to the service as the app makes it (GET JalvaTor.asmx/<call>), for what a test sets up around the screens.
    public static string Service(string call) => new HttpClient().GetStringAsync(Common.GetServiceURL() + call).Result;

    // From a screen with the bottom bar l2: AllergyListing → Add, an allergy with its first emergency contact
    // (shared: the share switch on); ends back on AllergyListing.
    public static void AddAllergy(string desc, string contactEmail, bool shared = false)
    {
        Phone.Click("l2");
        Phone.Click("txtdone");
        Phone.Item("Spinnerallgy", 6);
        Phone.Type("txtdesc", desc);
        Phone.Type("txtrecmad", "Cetirizine");
        Phone.Type("txtnotes", "Every spring");
        Phone.Click("txtmedium");
        if (shared) Phone.Click("imgon");
        Phone.Click("txtfamily");
        Phone.Type("txtname", "Ravi");
        Phone.Item("Spinnercountry", 4);
        Phone.Type("txtnumber", NewPhone());
        Phone.Type("txtemail", contactEmail);
        Phone.Click("txtdone");
        Phone.Press("ok");
        Assert.True(Phone.WaitFor(() => Phone.Current is AllergyListing), Phone.Screen());
    }
}
