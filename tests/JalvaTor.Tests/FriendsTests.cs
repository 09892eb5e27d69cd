/*
 * Runs multi-user flows on one phone: users sign up in turn with a reset in between, and As later
 * switches to another user by resetting and signing in. Contacts are cleared in the constructor,
 * so a sync sees only the contacts each test adds. Api calls the service's HTTP API directly. Last
 * then reads the newest record's id under the store lock, so it must run right after the Api call
 * that created that record. Befriend and Allergy combine the two.
 */
using com.JalvaTor.com;
using StandIn;
using Xunit;
using static JalvaTor.Tests.Steps;

namespace JalvaTor.Tests;

// Two (or three) people on one phone: each signs in on a fresh install in turn.
[Collection("phone")]
public class FriendsTests
{
    readonly World world;
    public FriendsTests(World world) { this.world = world; Phone.Reset(); Phone.Contacts.Clear(); }

    /// <summary>
    /// Asserts that the session being left had no crashes before Reset starts the next one.
    /// </summary>
    void As(string phone) { Assert.Empty(Phone.Crashes); Phone.Reset(); Steps.SignIn(world, phone); }
    /// <summary>
    /// ThrowsAny accepts ArgumentException or any subclass that Phone.Find throws for an absent
    /// path.
    /// </summary>
    static void Gone(string path) => Assert.ThrowsAny<ArgumentException>(() => Phone.Find(path));

    // Setup the other jobs cover, through the service's HTTP API as the app calls it.
    static void Api(string call) => new HttpClient().GetStringAsync(Common.GetServiceURL() + call).Wait();
    int Last<T>(List<T> records, Func<T, int> id) { lock (world.Store) return id(records.Last()); }
    void Befriend(int from, int to)
    {
        Api($"insertFriendRequest?userid={from}&requestuserid={to}");
        // The request just inserted is the last one in the store, and its id is what gets
        // accepted.
        Api($"acceptrejectFriendRequest?requestid={Last(world.Store.Requests, r => r.Id)}&isaccept=1");
    }
    int Allergy(int user, string desc)
    {
        // The allergy is created shared with level High, notes "Swells" and the recommendation
        // "EpiPen". These values are read back in the sharing test.
        Api($"insertUpdateAllergy?userid={user}&allergyid=0&allergytype=2&shortdesc={desc}&notes=Swells&recomed=EpiPen&isshared=1&level=High");
        return Last(world.Store.Allergies, a => a.Id);
    }

    void FindFriends()
    {
        Phone.Click("l3");
        Phone.Click("isearchbig");
        Phone.Click("btnfindinvite");
    }

    [Fact]
    public void ContactsSyncFindsAFriendWhoAcceptsTheRequest()
    {
        string asha = Steps.NewPhone(), ben = Steps.NewPhone();
        Steps.SignUp(world, "Asha", asha);
        Phone.Reset();
        // The contact is stored with a "+91 " prefix and its own name. It still matches Asha's
        // account, and the list shows her account name "Asha Tester".
        Phone.Contacts.Add(("Asha R", "+91 " + asha));
        Steps.SignUp(world, "Ben", ben);
        FindFriends();
        Assert.Equal("Asha Tester", Text("lstcontact/0/txtname"));
        Phone.Click("lstcontact/0/btnaddcontact");
        Phone.Press("OK");
        Sees("Success: Your friend request was sent successfully.");
        Phone.Press("OK");
        Assert.Equal("Request sent", Text("lstcontact/0/btnrequestsend"));

        As(asha);
        Phone.Click("l3");
        // The button text carries a trailing space.
        Assert.Equal("You Have 1 Friend Request ", Text("btnfrdlist"));
        Phone.Click("btnfrdlist");
        Assert.Equal("Ben Tester", Text("l7/0/txtusername"));
        Phone.Click("l7/0/btnAccept");
        Phone.Press("OK");
        Sees("Success: Your friend request was accepted successfully.");
        Phone.Press("OK");
        // Once no request is pending, the friend-request button is gone.
        Gone("btnfrdlist");
        Assert.Equal("Ben Tester", Text("l9/0/txtname"));

        As(ben);
        Phone.Click("l3");
        Assert.Equal("Asha Tester", Text("l9/0/txtname"));
        Phone.Click("isearchsmall");
        Phone.Click("btnfindinvite");
        // For a contact who is already a friend, the sync shows "Added".
        Assert.Equal("Added", Text("lstcontact/0/btnrnotregister"));
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void ARequestToMeIsAnsweredNotSentBackAndARejectedOneLeavesNoFriend()
    {
        string asha = Steps.NewPhone(), ben = Steps.NewPhone();
        int ia = Steps.SignUp(world, "Asha", asha);
        Phone.Reset();
        int ib = Steps.SignUp(world, "Ben", ben);
        // Ben's request to Asha exists before her session, so her own attempt to add Ben draws the
        // alert instead of sending a request back.
        Api($"insertFriendRequest?userid={ib}&requestuserid={ia}");
        Phone.Contacts.Add(("Ben", ben));

        As(asha);
        FindFriends();
        Phone.Click("lstcontact/0/btnaddcontact");
        Phone.Press("OK");
        Sees("Alert: You have already recieved friend request from this user. Kindly accept or reject the request.");
        Phone.Press("Ok");
        Phone.Click("txtback");
        Phone.Click("btnfrdlist");
        Phone.Click("l7/0/btnReject");
        Phone.Press("OK");
        Sees("Success: Your friend request was rejected successfully.");
        Phone.Press("OK");
        Gone("btnfrdlist");
        Phone.Find("lnodata");
        // A rejected request leaves no record in the store in either direction.
        lock (world.Store) Assert.DoesNotContain(world.Store.Requests, r => r.From == ib || r.To == ib);

        // A request answered elsewhere (another of Asha's phones) while it still shows here is not answered again.
        Api($"insertFriendRequest?userid={ib}&requestuserid={ia}");
        Phone.Click("l3");
        // The rejection goes through the API after l3 has loaded. The list opened next still shows
        // the request, and both of its buttons then report an error.
        Api($"acceptrejectFriendRequest?requestid={Last(world.Store.Requests, r => r.Id)}&isaccept=0");
        Phone.Click("btnfrdlist");
        Phone.Click("l7/0/btnReject");
        Phone.Press("OK");
        Sees("Error: We were unable to reject the friend request.");
        Phone.Press("OK");
        Phone.Click("l7/0/btnAccept");
        Phone.Press("OK");
        Sees("Error: We were unable to accept the friend request.");
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void SyncDropsShortAndRepeatedNumbersAndInvitesTheUnregisteredBySms()
    {
        // The first two numbers reduce to the same digits, 919999912345, so they show as one row.
        // "Short" and "Balance" are expected to be left out of the list entirely.
        Phone.Contacts.AddRange(new[]
        {
            ("Zed Nobody", "+91 (99) 999-12345"), ("Zed again", "919999912345"), ("Short", "12345"), ("Balance", "*123#45678")
        });
        Steps.SignUp(world, "Cara", Steps.NewPhone());
        FindFriends();
        Assert.Equal("919999912345", Text("lstcontact/0/txtnumber"));
        Gone("lstcontact/1/txtnumber");
        Phone.Click("lstcontact/0/btninvite");
        var sms = Assert.Single(Phone.HandedOver);
        // The invite is an SMS SENDTO hand-over to the kept number.
        Assert.Equal(("android.intent.action.SENDTO", "smsto:919999912345"), (sms.Action, sms.Data.ToString()));
        Assert.Contains("join me on my network", sms.GetStringExtra("sms_body"));
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void AnAllergySharedWithTickedFriendsOpensInTheirNetwork()
    {
        string asha = Steps.NewPhone(), ben = Steps.NewPhone(), cara = Steps.NewPhone();
        int ib = Steps.SignUp(world, "Ben", ben);
        Phone.Reset();
        int ic = Steps.SignUp(world, "Cara", cara);
        Phone.Reset();
        int ia = Steps.SignUp(world, "Asha", asha);
        // The allergy is created through the API, so it is row 0 of the list.
        int allergy = Allergy(ia, "Bee stings");
        Phone.Click("l2");
        Phone.Item("lsallergy", 0);
        Phone.Click("btnshare");
        // Sharing before any friendship only warns.
        Sees("Can not share allergy: you don't have any friend to share this allergy.");
        Phone.Press("Ok");
        Befriend(ia, ib);
        // Asha sends one request and receives the other, so both Ben and Cara become her friends.
        Befriend(ic, ia);

        Phone.Click("txtback");
        Phone.Click("lsallergy/0/imgshare");
        Phone.Click("txtdone");
        Sees("Warning: Please select atleast one friend from list.");
        Phone.Press("Ok");
        // Row 0 is Ben and row 1 is Cara.
        Assert.Equal("Cara Tester", Text("lstShareAllergy/1/txtname"));
        Phone.Check("lstShareAllergy/0/imgcheck");
        Phone.Check("lstShareAllergy/1/imgcheck");
        // Ticking row 0 twice unticks it, so only Cara (ic) gets the share.
        Phone.Check("lstShareAllergy/0/imgcheck");
        Phone.Click("txtdone");
        Sees("Success: Your allergy was shared successfully.");
        Phone.Press("Ok");
        Assert.IsType<AllergyListing>(Phone.Current);
        lock (world.Store) Assert.Equal(new[] { ic }, world.Store.Shares.Where(s => s.AllergyId == allergy).Select(s => s.To));

        Phone.Item("lsallergy", 0);
        Phone.Click("btnshare");
        // This second share, to Ben, is the one he sees later. Sharing from the details screen
        // returns to that screen.
        Phone.Check("lstShareAllergy/0/imgcheck");
        Phone.Click("txtdone");
        Phone.Press("Ok");
        Assert.IsType<AllergylistingDetails>(Phone.Current);

        As(ben);
        Phone.Click("l4");
        Assert.Equal("Asha Tester", Text("lstfriendallergies/0/txtname"));
        Phone.Click("lstfriendallergies/0/linearppl/0");
        Assert.IsType<AllergyDetail>(Phone.Current);
        Assert.Equal(("Bee stings", "High", "EpiPen"),
            (Text("lblsallergy/0/txtallerggy"), Text("lblsallergy/0/txtpriority"), Text("lblsallergy/0/txtemergency")));
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void AFriendsSosShowsAsAnAlertAndOpensOnTheMapWhereItWasSent()
    {
        string asha = Steps.NewPhone(), ben = Steps.NewPhone();
        int ia = Steps.SignUp(world, "Asha", asha);
        Phone.Click("l4");
        Sees("Your friends have not shared any allergies with you");
        Phone.Click("btnAlerts");
        Sees("You don't have any type of alert");

        Phone.Reset();
        (Phone.Latitude, Phone.Longitude) = (48.8584, 2.2945);
        int ib = Steps.SignUp(world, "Ben", ben);
        Befriend(ib, ia);
        Api($"insertUpdateEmmergency?emergencyid=0&allergyid={Allergy(ib, "Peanuts")}&contactto=3&contactname=Mum" +
            "&contactphone=9812345678&countrycode=5&contactemail=mum@example.com&extuserid=0");
        Phone.Click("lnsos");
        // Waits up to 20000 ms for the store to hold an alert from Ben.
        Assert.True(Phone.WaitFor(() => { lock (world.Store) return world.Store.Alerts.Any(a => a.From == ib); }, 20000));
        (Phone.Latitude, Phone.Longitude) = (12.9716, 77.5946);

        As(asha);
        Phone.Click("l4");
        Phone.Click("btnAlerts");
        Assert.Equal("Ben Tester", Text("lstFriendAlerts/0/txtname"));
        Phone.Click("lstFriendAlerts/0/image6");
        Assert.IsType<AlertMap>(Phone.Current);
        Sees("camera:48.8584,2.2945 markers:Chennai@48.8584,2.2945");
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void FindingAndAnsweringFriendsSaysWhenTheServiceIsOutOfReach()
    {
        string asha = Steps.NewPhone(), ben = Steps.NewPhone();
        int ia = Steps.SignUp(world, "Asha", asha);
        Phone.Reset();
        Phone.Contacts.Add(("Asha", asha));
        int ib = Steps.SignUp(world, "Ben", ben);
        // Asha's request to Ben gives him one request to accept while the service is down.
        Api($"insertFriendRequest?userid={ia}&requestuserid={ib}");
        FindFriends();
        // Only the wrapped action runs with the service unreachable. The later steps run with it
        // back.
        Steps.ServerDown(() => Phone.Click("btnfindinvite"));
        Sees(NoInternet);
        Phone.Press("Ok");
        // The progress view is removed after the failed sync.
        Gone("lnprogress");
        Steps.ServerDown(() => { Phone.Click("lstcontact/0/btnaddcontact"); Phone.Press("OK"); });
        Sees(NoInternet);
        Phone.Press("Ok");
        Phone.Click("txtback");
        Phone.Click("btnfrdlist");
        Steps.ServerDown(() => { Phone.Click("l7/0/btnAccept"); Phone.Press("OK"); });
        Sees(NoInternet);
        Assert.Empty(Phone.Crashes);
    }
}
