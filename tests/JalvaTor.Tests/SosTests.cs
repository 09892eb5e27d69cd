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
        lock (world.Store) return world.Store.Outbox.Where(m => m.StartsWith("To: " + address)).ToList();
    }

    [Fact]
    public void SosFromTheDashboardMailsTheEmergencyContactThePositionAfterTheCountdown()
    {
        var phone = Steps.NewPhone();
        Steps.SignUp(world, "Sam", phone);
        var contact = "ravi" + phone + "@example.com";
        Phone.Click("l2");
        Steps.AddAllergy(6, "txtmedium", "Birch pollen", "Ravi", Steps.NewPhone(), contact);
        Phone.Click("lbtnhome");

        Phone.Click("lnsos");
        Assert.Contains("  circular (InitCircularProgressClass)", Phone.Screen());
        Assert.Empty(MailsTo(contact));
        Assert.True(Phone.WaitFor(() => MailsTo(contact).Count > 0, 15000));
        Assert.Contains($"Position: {Phone.Latitude}, {Phone.Longitude}", MailsTo(contact).Single());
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

    // Every screen with the SOS button: the countdown starts and Cancel stops it, so nothing is ever sent.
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

        Thread.Sleep(12000);
        Assert.Empty(MailsTo(contact));
        Assert.Empty(Phone.Crashes);
    }
}
