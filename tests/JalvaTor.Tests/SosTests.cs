using com.JalvaTor.com;
using StandIn;
using Xunit;

namespace JalvaTor.Tests;

[Collection("phone")]
public class SosTests
{
    readonly World world;
    public SosTests(World world) { this.world = world; Phone.Reset(); }

    List<string> MailsTo(string address)
    {
        // The store is shared with the running service, so it is read under its own lock. Mails
        // are picked out by their To line.
        lock (world.Store) return world.Store.Outbox.Where(m => m.StartsWith("To: " + address)).ToList();
    }

    [Fact]
    public void SosFromTheDashboardMailsTheEmergencyContactThePositionAfterTheCountdown()
    {
        var phone = Steps.NewPhone();
        Steps.SignUp(world, "Sam", phone);
        var contact = "ravi" + phone + "@example.com";
        Phone.Click("l2");
        // This allergy's contact is the emergency contact the SOS mail goes to. Its address holds
        // this test's fresh number, so no other test's mail matches.
        Steps.AddAllergy(6, "txtmedium", "Birch pollen", "Ravi", Steps.NewPhone(), contact);
        Phone.Click("lbtnhome");

        Phone.Click("lnsos");
        // Straight after the tap the countdown shows and nothing has been mailed yet.
        Assert.Contains("  circular (InitCircularProgressClass)", Phone.Screen());
        Assert.Empty(MailsTo(contact));
        // The mail goes only when the countdown ends, so this waits up to 15000 ms.
        Assert.True(Phone.WaitFor(() => MailsTo(contact).Count > 0, 15000));
        Assert.Contains($"Position: {Phone.Latitude}, {Phone.Longitude}", MailsTo(contact).Single());
        // Once the mail is sent, the SOS panel is gone from the Dashboard.
        Assert.DoesNotContain("lnsosview", Phone.Screen());
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void WithoutEmergencyContactsSosOnlyWarns()
    {
        Steps.SignUp(world, "Nia", Steps.NewPhone());
        Phone.Click("lnsos");
        Assert.Contains("Warning: Currently you dont have any emergency contacts for full benefit of SOS feature.", Phone.Screen());
        Phone.Press("ok");
        Assert.DoesNotContain("lnsosview", Phone.Screen());
        Assert.Empty(Phone.Crashes);
    }

    // Every screen with the SOS button, the service out of reach: a tap shows the notice and starts no countdown; a
    // countdown started with the service up that ends while it is down shows the notice too, on each screen left behind.
    [Fact]
    public void SosWithTheServiceDownTellsTheUserOnEveryScreen()
    {
        Steps.SignUp(world, "Ola", Steps.NewPhone());
        Phone.Click("l2");
        Steps.AddAllergy(6, "txtmedium", "Wasp sting", "Ravi", Steps.NewPhone(), shared: true);

        void Sos(string sos, string panel)
        {
            // With the service down this tap's request fails, so the notice shows and no countdown
            // panel opens. The second tap, with the service back, does open it.
            Steps.ServerDown(() => Phone.Click(sos));
            Steps.Sees(Steps.NoInternet);
            Phone.Press("Ok");
            // The two spaces and the parenthesis match the panel's own line in Screen(), not text
            // that merely holds its id.
            Assert.DoesNotContain($"  {panel} (", Phone.Screen());
            Phone.Click(sos);
            // This countdown is left running; it ends later with the service down.
            Assert.Contains($"  {panel} (", Phone.Screen());
        }
        Phone.Click("lbtnhome");
        Sos("lnsos", "lnsosview");                  // Dashboard
        Phone.Click("l3");
        Sos("l5", "l33");                           // Friends
        Phone.Click("isearchsmall");
        Sos("lnsos", "lndialog");                   // ContactList
        Phone.Click("lnfind");
        Sos("lnemergency", "lnsos");                // Network
        Phone.Click("lnallergies");
        Sos("lnsos", "lnsospopup");                 // AllergyListing
        Phone.Click("lsallergy/0/imgshare");
        Sos("lnsos", "lnsosplay");                  // ShareYourAllergy
        Phone.Click("txtback");
        Phone.Click("txtdone");
        Sos("lnsos", "sospnl");                     // AddAllergy
        Phone.Click("txtback");
        Phone.Item("lsallergy", 0);
        Sos("lnsos", "lnpopsos");                   // AllergylistingDetails
        Phone.Click("txtedit");
        Sos("lnsos", "lphone");                     // EditAllergy
        Phone.Back();
        Phone.Click("imgadd");
        Phone.Click("btnspecificdays");
        Sos("Lnsos", "Lay2");                       // AddExistingContact
        // These two screens start their countdown without a request, so they get no failed tap,
        // only a running countdown.
        Open(typeof(Test1));                        // these two start the countdown with no request
        Phone.Click("lnsos");
        Open(typeof(test));
        Phone.Click("lnsos");

        // the twelve countdowns end with the service down: one notice more on each screen, the top one's in view
        int shown = Phone.Dialogs.Count;
        // Ten countdowns from Sos plus those on Test1 and test make twelve. The service stays down
        // until all have ended, so every one fails.
        Steps.ServerDown(() => Assert.True(Phone.WaitFor(() => Phone.Dialogs.Count >= shown + 12, 15000)));
        // Exactly twelve: no countdown may show its notice twice.
        Assert.Equal(shown + 12, Phone.Dialogs.Count);
        Steps.Sees(Steps.NoInternet);
        Assert.Empty(Phone.Crashes);
    }

    // Opens a screen no other screen starts (Test1, test), as the app would with an Intent.
    static void Open(Type screen)
    {
        Phone.Run(() => Phone.Current.StartActivity(new Android.Content.Intent(Phone.Current, screen)));
        Assert.True(Phone.WaitFor(() => Phone.Current.GetType() == screen));
    }

    // Every screen with the SOS button: the countdown starts (a second tap starts it afresh) and one Cancel stops it, so
    // nothing is ever sent.
    [Fact]
    public void CancelStopsTheCountdownOnEveryScreenWithSos()
    {
        var phone = Steps.NewPhone();
        Steps.SignUp(world, "Lea", phone);
        var contact = "ravi" + phone + "@example.com";
        Phone.Click("l2");
        Steps.AddAllergy(6, "txtmedium", "Wasp sting", "Ravi", Steps.NewPhone(), contact, shared: true);

        void Sos(string sos, string panel, string cancel)
        {
            Phone.Click(sos);
            // The second tap restarts the countdown, and a single Cancel must still stop it.
            Phone.Click(sos);
            Assert.Contains($"  {panel} (", Phone.Screen());
            Phone.Click(cancel);
            Assert.DoesNotContain($"  {panel} (", Phone.Screen());
        }
        Phone.Click("lbtnhome");
        Sos("lnsos", "lnsosview", "button1");                 // Dashboard
        Phone.Click("l3");
        Sos("l5", "l33", "btncancel");                        // Friends
        Phone.Click("isearchsmall");
        Sos("lnsos", "lndialog", "btnsoscancel");             // ContactList
        Phone.Click("lnfind");
        Sos("lnemergency", "lnsos", "btncancel");             // Network
        Phone.Click("lnallergies");
        Sos("lnsos", "lnsospopup", "btncancel");              // AllergyListing
        Phone.Click("lsallergy/0/imgshare");
        Sos("lnsos", "lnsosplay", "btncancel");               // ShareYourAllergy
        Phone.Click("txtback");
        Phone.Click("txtdone");
        Sos("lnsos", "sospnl", "btncancel");                  // AddAllergy
        Phone.Click("txtback");
        Phone.Item("lsallergy", 0);
        Sos("lnsos", "lnpopsos", "btncancel");                // AllergylistingDetails
        Phone.Click("txtedit");
        Sos("lnsos", "lphone", "Btncancel");                  // EditAllergy
        Phone.Back();
        Phone.Click("imgadd");
        Phone.Click("btnspecificdays");
        Sos("Lnsos", "Lay2", "Btncancel");                    // AddExistingContact
        Open(typeof(Test1));
        Sos("lnsos", "lnsleep", "btncan");                    // Test1
        Open(typeof(test));
        Sos("lnsos", "pgsos", "btncancel");                   // test

        // This leaves time for any countdown that survived Cancel to end and mail the contact.
        Thread.Sleep(12000);
        Assert.Empty(MailsTo(contact));
        Assert.Empty(Phone.Crashes);
    }
}
