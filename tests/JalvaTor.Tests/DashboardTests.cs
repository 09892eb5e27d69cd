/*
 * Checks what the dashboard shows and opens after sign-up: the three counters, the weather readout
 * and its unit switch, air-quality colouring, every side-menu entry, the feedback form and the
 * purchase screen. State the UI can't easily create, such as a second user, requests and shares,
 * goes straight to the service through Steps.Service. Expected values come from the service,
 * Weather.Forecast or world.Store. Every read of world.Store in this class happens under a lock on
 * it.
 */
using System.Text.Json;
using Android.Widget;
using com.JalvaTor.com;
using JalvaTor.Service;
using Newtonsoft.Json.Linq;
using StandIn;
using Xunit;
using static JalvaTor.Tests.Steps;

namespace JalvaTor.Tests;

[Collection("phone")]
public class DashboardTests
{
    readonly World world;
    public DashboardTests(World world) { this.world = world; Phone.Reset(); }

    /// <summary>
    /// Parses the reply as a JSON array and returns [0][key][0].status. For these insert calls,
    /// that status is then used as the new record's id: the friend's user id, the allergy id or the
    /// request id.
    /// </summary>
    static string Status(string call, string key) => JArray.Parse(Steps.Service(call))[0][key][0]["status"].ToString();

    [Fact]
    public void CountersShowFriendsAndAllergiesSharedEachWay()
    {
        int me = Steps.SignUp(world, "Ada", Steps.NewPhone());
        Phone.Click("l2");
        Steps.AddAllergy(6, "txtmedium", "Birch pollen", "Ravi", Steps.NewPhone(), "ravi@example.com");
        string phone = Steps.NewPhone();
        string friend = Status($"insertUpdateUser?userId=0&fname=Bo&lname=Lee&email=bo{phone}@example.com&phone={phone}&password=secret123&countrycode=4", "inseruser");
        string theirs = Status($"insertUpdateAllergy?userid={friend}&allergyid=0&allergytype=10&shortdesc=Peanuts&notes=&recomed=&isshared=1&level=High", "inserallergy");
        string request = Status($"insertFriendRequest?userid={me}&requestuserid={friend}", "insertFriendRequest");
        Steps.Service($"acceptrejectFriendRequest?requestid={request}&isaccept=1");
        int mine;
        // The UI path doesn't report the new allergy's id, so it is read from the store. Single
        // also fails if more or fewer than one allergy was saved for Ada.
        lock (world.Store) mine = world.Store.Allergies.Single(a => a.UserId == me).Id;
        // Each side shares one allergy with the other after the request is accepted. With one
        // friend and one own allergy, all three counters expect "1".
        Steps.Service($"shareAllergy?userid={me}&uids={friend}&alleryids={mine}");
        Steps.Service($"shareAllergy?userid={friend}&uids={me}&alleryids={theirs}");

        Phone.Click("lbtnhome");
        Assert.Equal(new[] { "1", "1", "1" }, new[] { Text("txtmyfriend"), Text("txtmyallergies"), Text("txtsharedallergies") });
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void WeatherShowsTheForecastInFahrenheitAndSwitchesToCelsius()
    {
        Steps.SignUp(world, "Wes", Steps.NewPhone());
        // The expected values come from the same forecast for the phone's position, using
        // currently and daily.data[0].
        var now = JsonDocument.Parse(Weather.Forecast($"{Phone.Latitude},{Phone.Longitude}")).RootElement;
        var today = now.GetProperty("daily").GetProperty("data")[0];
        // Math.Round rounds halves to even. For example, 71.6 becomes 72, while 72.5 stays 72.
        int[] f = new[] { now.GetProperty("currently").GetProperty("temperature").GetDouble(), today.GetProperty("temperatureMin").GetDouble(),
            today.GetProperty("temperatureMax").GetDouble() }.Select(t => (int)Math.Round(t)).ToArray();
        var wind = now.GetProperty("currently").GetProperty("windSpeed").GetDouble();
        string[] Shown() => new[] { Text("curr_temp"), Text("mincurtemp"), Text("maxcurtemp"), Text("txtwind") };

        Assert.Equal(now.GetProperty("currently").GetProperty("summary").GetString(), Text("txtclear"));
        // Temperatures get a trailing degree sign. Wind is shown unrounded as " : <speed> mph".
        Assert.Equal(f.Select(t => t + "°").Append($" : {wind} mph"), Shown());
        Phone.Click("imgc");
        // Celsius is derived from the already-rounded Fahrenheit using integer division, which
        // truncates toward zero. For example, 72 gives 40*5/9 = 22, and 30 gives -10/9 = -1. Wind
        // converts at 1.60934 and is rounded to 2 places, so 10 mph becomes 16.09 km/h.
        Assert.Equal(f.Select(t => (t - 32) * 5 / 9 + "°").Append($" : {Math.Round(wind * 1.60934, 2)} km/h"), Shown());
        Phone.Click("imgf");
        Assert.Equal(f.Select(t => t + "°").Append($" : {wind} mph"), Shown());
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void AirQualityIsColouredByItsRangeAndExplainedByItsInfo()
    {
        Steps.SignUp(world, "Aki", Steps.NewPhone());
        string[] colours = { "#009966", "#FFBA00", "#FF9933", "#CC0033", "#660099", "#7E0023" };
        // For each position, the service's range r must be 1 to 6, and it picks colours[r-1].
        // Range 1 is #009966 and range 6 is #7E0023.
        foreach (var (lat, lng) in new[] { (13.33, 74.77), (10.37, 70.53), (14.44, 76.36), (10.74, 71.06), (13.7, 75.3), (11.85, 72.65) })
        {
            (Phone.Latitude, Phone.Longitude) = (lat, lng);
            // imgref refreshes the reading after the position changes, so the number and colour
            // follow the new point.
            Phone.Click("imgref");
            var aqi = JArray.Parse(Steps.Service($"getaqidata?latitude={lat}&longitude={lng}"))[0]["getaqidata"][0];
            Assert.Equal((string)aqi["aqi"], Text("txtaqiunmber"));
            Assert.Equal(colours[(int)aqi["range"] - 1], ((TextView)Phone.Find("txtaqiunmber")).TextColor.ToString());
            Assert.Equal(colours[(int)aqi["range"] - 1], ((TextView)Phone.Find("txtaqiname")).TextColor.ToString());
        }
        Phone.Click("imgqiinfo");
        Assert.Single(Phone.Dialogs);
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void EachMenuEntryOpensItsScreenOrHandsOverAndTheCrossClosesTheMenu()
    {
        Steps.SignUp(world, "Meg", Steps.NewPhone());
        Phone.Click("imenu");
        Phone.Click("left_drawer_list/0/imgcancel");
        // After the cross, row 0's name is no longer part of the screen dump.
        Assert.DoesNotContain("left_drawer_list/0/txtname", Phone.Screen());

        // Index i is the drawer position. Entries 7 and 8 are null because they hand over instead
        // of opening a screen, and their hand-overs are checked after the loop.
        var screens = new[] { typeof(AllergyTrackingListing), typeof(AllergyTrackingLog), typeof(Allergycard), typeof(Map), typeof(onboarding),
            typeof(InApp), typeof(Suggest), null, null, typeof(about) };
        for (int i = 0; i < screens.Length; i++)
        {
            Phone.Click("imenu");
            Phone.Item("left_drawer_list", i);
            if (screens[i] == null) continue;
            // WaitFor allows the screen to open asynchronously. The failure message carries the
            // index and the screen dump.
            Assert.True(Phone.WaitFor(() => Phone.Current.GetType() == screens[i]), i + ": " + Phone.Screen());
            if (i == 9) Assert.Contains("url:http://terms-host.example/termscondition.html", Phone.Screen());
            Phone.Back();
            Assert.IsType<Dashboard>(Phone.Current);
        }
        // The first hand-over is read from Data as a market: URI. The second is read from its
        // ExtraText, because there Data is null.
        Assert.Equal(new[] { "market://details?id=com.JalvaTor.com", "https://play.google.com/store/apps/details?id=com.JalvaTor.com" },
            Phone.HandedOver.Select(h => h.Data?.ToString() ?? h.GetStringExtra(Android.Content.Intent.ExtraText)));

        // The tutorial, read to its end, goes back to the screen it was opened from.
        Phone.Click("l2");
        Phone.Click("imenu");
        Phone.Item("left_drawer_list", 4);
        // Nine txtnext taps, then txtgetstarted. The test expects the tutorial to return to
        // AllergyListing, the screen l2 opened.
        for (int page = 1; page < 10; page++) Phone.Click("txtnext");
        Phone.Click("txtgetstarted");
        Assert.IsType<AllergyListing>(Phone.Current);
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void FeedbackIsSentOnceEveryFieldIsValid()
    {
        Steps.SignUp(world, "Fay", Steps.NewPhone());
        Phone.Click("imenu");
        Phone.Item("left_drawer_list", 6);
        // Taps submit and expects the warning text followed by a newline in the dump, then
        // dismisses the warning with ok.
        void Refused(string message)
        {
            Phone.Click("btnsubmit");
            Assert.Contains("Warning: " + message + "\n", Phone.Screen());
            Phone.Press("ok");
        }
        // Validation runs in the order description, email, name. An empty email and a malformed
        // one give messages that differ only by the final period.
        Refused("Please enter a description for your feedback");
        // txtdoctor picks the feedback type, which is stored as "Problem".
        Phone.Click("txtdoctor");
        Phone.Type("txtdescription", "The map opens slowly");
        Refused("Please enter valid email.");
        Phone.Type("txtemail", "fay@");
        Refused("Please enter valid email");
        Phone.Type("txtemail", "fay@example.com");
        Refused("Please enter your name.");
        // Nothing is stored while any field is invalid.
        lock (world.Store) Assert.DoesNotContain(world.Store.Feedbacks, x => x.Email == "fay@example.com");
        Phone.Type("txtname", "Fay");
        Phone.Click("btnsubmit");
        Assert.Contains("Success: Your feedback was submitted successfully.", Phone.Screen());
        lock (world.Store)
        {
            var sent = world.Store.Feedbacks.Single(x => x.Email == "fay@example.com");
            Assert.Equal(("Problem", "The map opens slowly", "Fay"), (sent.Type, sent.Desc, sent.Name));
        }
        Phone.Press("ok");
        // After success and dismissal, the form is cleared.
        Assert.Equal("", Text("txtdescription"));
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void PurchaseIsNotGrantedWhileUnpaid()
    {
        Steps.SignUp(world, "Pia", Steps.NewPhone());
        Phone.Click("imenu");
        Phone.Item("left_drawer_list", 5);
        Phone.Click("btnbuyadfree");
        // Buying ad-free only hands over a request with sku alle_001. and shows no dialog. The
        // isadfree session value is not "1" because no purchase exists.
        Assert.Contains("sku=alle_001.", Phone.HandedOver.Single().ToString());
        Assert.DoesNotContain("[dialog]", Phone.Screen());
        Assert.NotEqual("1", Common.Getsession("isadfree"));

        // Recording alle_002. as already bought makes the premium tap answer with the
        // already-purchased notice.
        Phone.Purchases.Add("alle_002.");
        Phone.Click("btnbuypremium");
        Assert.Contains("Purchase: You have already purchase this feature", Phone.Screen());
        Phone.Press("Ok");
        Phone.Click("txtback");
        // With nothing bought for ad-free, the ad view still shows after going back.
        Assert.Contains("  adView (AdView)", Phone.Screen());
        Assert.Empty(Phone.Crashes);
    }
}
