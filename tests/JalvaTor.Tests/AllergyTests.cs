using Android.Widget;
using com.JalvaTor.com;
using StandIn;
using Xunit;
using static JalvaTor.Tests.Steps;

namespace JalvaTor.Tests;

// My allergies and their emergency contacts: AllergyListing, AddAllergy, AllergylistingDetails, EditAllergy, the contact popups.
[Collection("phone")]
public class AllergyTests
{
    readonly World world;
    /// <summary>
    /// Phone is static and shared by every test class. The "phone" collection keeps these classes
    /// from running in parallel, and each test starts from a reset phone.
    /// </summary>
    public AllergyTests(World world) { this.world = world; Phone.Reset(); }

    // A new user on AllergyListing, with one allergy (Insect sting, Medium) whose first contact is Mum.
    int OneAllergy()
    {
        var me = SignUp(world, "Asha", NewPhone());
        Phone.Click("l2");
        AddAllergy(2, "txtmedium", "Bee sting", "Mum", "9811111111");
        return me;
    }

    [Fact]
    public void TwoAddedAllergiesAreBothListed()
    {
        var me = OneAllergy();
        AddAllergy(5, "txtmild", "Peanuts", "Sam", "9833333333");
        // The listing keeps insertion order, so the first added allergy is row 0.
        Assert.Equal(new[] { "Bee sting", "Peanuts" }, new[] { Text("lsallergy/0/shortdesc"), Text("lsallergy/1/shortdesc") });
        Assert.Equal(new[] { "Medium", "Mild" }, new[] { Text("lsallergy/0/severity"), Text("lsallergy/1/severity") });
        Assert.Equal(Resource.Drawable.bee_icon, ((ImageView)Phone.Find("lsallergy/0/imgurl")).ImageResource);
        // Contacts are read under the store's lock, as everywhere here, because the service writes
        // the same lists.
        lock (world.Store) Assert.Equal(new[] { "Mum", "Sam" }, world.Store.Contacts.Where(c => c.UserId == me).Select(c => c.Name));
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void AddAllergyRefusesEachMissingFieldWithItsMessage()
    {
        var me = SignUp(world, "Asha", NewPhone());
        Phone.Click("l2");
        // On the listing, txtdone opens AddAllergy. On the form the same id is Done.
        Phone.Click("txtdone");
        // Each step fills only the field the previous message named. This pins the order of
        // validation: reordering the checks breaks this test.
        void Refused(string message) { Phone.Click("txtdone"); Sees("Warning: " + message); Phone.Press("ok"); }
        Refused("Please select allergy type.");
        Phone.Item("Spinnerallgy", 5);
        Refused("Please select allergy severity.");
        Phone.Click("txthigh");
        Refused("Please enter a short description for your allergy.");
        Phone.Type("txtdesc", "Peanuts");
        Refused("Please enter notes for your allergy.");
        Phone.Type("txtnotes", "Hives");
        Refused("Please enter recommended medication.");
        Phone.Type("txtrecmad", "Cetirizine");
        Refused("Please select emergency contact type.");
        Phone.Click("txtdoctor");
        Refused("Please enter emergency contact name.");
        Phone.Type("txtname", "Dr Rao");
        // The country spinner still at position 0 counts as no country.
        Refused("Please select proper country code.");
        Phone.Item("Spinnercountry", 4);
        Refused("Please enter your mobile number.");
        Phone.Type("txtnumber", "9822222222");
        // An empty email and one with no dot after the @ get the same message.
        Refused("Please enter a valid email-id.");
        Phone.Type("txtemail", "rao@example");
        Refused("Please enter a valid email-id.");
        lock (world.Store) Assert.DoesNotContain(world.Store.Allergies, a => a.UserId == me);
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void AllergyFormsWhoseTypeListFailedToLoadSaySoAndRefuseToSave()
    {
        OneAllergy();
        // With no type list loaded, no type can be picked, so Done must fail on the type check.
        void Unloaded() // the form was opened while the service was down
        {
            Sees(NoInternet);
            Phone.Press("Ok");
            Phone.Click("txtdone");
            Sees("Warning: Please select allergy type.");
            Phone.Press("ok");
        }
        ServerDown(() => Phone.Click("txtdone")); // AddAllergy
        Unloaded();
        // Back on the listing, open row 0, then its edit form.
        Phone.Click("txtback");
        Phone.Item("lsallergy", 0);
        ServerDown(() => Phone.Click("txtedit")); // EditAllergy
        Unloaded();
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void SeverityContactTypeAndShareButtonsShowTheirDrawables()
    {
        SignUp(world, "Asha", NewPhone());
        Phone.Click("l2");
        Phone.Click("txtdone");
        var severities = new[] { ("txtmild", Resource.Drawable.mild), ("txtlow", Resource.Drawable.low),
            ("txtmedium", Resource.Drawable.medium), ("txthigh", Resource.Drawable.high_active), ("txtsevere", Resource.Drawable.severe) };
        foreach (var (id, drawable) in severities)
        {
            Phone.Click(id);
            // Only the clicked severity shows its drawable and the other four revert to
            // icon_normal. High uses high_active.
            Assert.Equal(severities.Select(s => s.Item1 == id ? drawable : Resource.Drawable.icon_normal),
                severities.Select(s => Phone.Find(s.Item1).BackgroundResource));
        }
        var contactTypes = new[] { "txthospital", "txtdoctor", "txtfamily", "txtfriends" };
        foreach (var id in contactTypes)
        {
            Phone.Click(id);
            // Every selected contact type shares the medium drawable.
            Assert.Equal(contactTypes.Select(c => c == id ? Resource.Drawable.medium : Resource.Drawable.icon_normal),
                contactTypes.Select(c => Phone.Find(c).BackgroundResource));
        }
        // The share toggle starts off, so the first click shows on_click.
        Phone.Click("imgon");
        Assert.Equal(Resource.Drawable.on_click, ((ImageView)Phone.Find("imgon")).ImageResource);
        Phone.Click("imgon");
        Assert.Equal(Resource.Drawable.off_click, ((ImageView)Phone.Find("imgon")).ImageResource);
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void AnAllergyIsShownWithItsContactAndEditedAsListed()
    {
        var me = OneAllergy();
        Phone.Item("lsallergy", 0);
        Assert.Equal(new[] { "Bee sting", "Insect sting", "Medium", "Notes on Bee sting", "Cetirizine" },
            new[] { "txtdsc", "txtallergrtime", "txtlevel", "txtnote", "txtrecomed" }.Select(Text));
        Assert.Equal("Mum", Text("lstemergancycontact/0/txtname"));
        Assert.Equal("+91 9811111111", Text("lstemergancycontact/0/txtphone"));
        Phone.Click("txtedit");
        Assert.Equal("Edit Allergy", Text("txthd"));
        Phone.Type("txtshortdesc", "Wasp sting");
        Phone.Type("edtNotes", "March to May, dust & mites");
        Phone.Item("spinallergy", 10); // Food, picked after typing: the typed text and the new type are both kept
        Phone.Click("txthigh");
        Phone.Click("txtdone");
        Sees("success: Your allergy was updated successfully.");
        Phone.Press("ok");
        Assert.Equal("Wasp sting", Text("lsallergy/0/shortdesc"));
        Assert.Equal("High", Text("lsallergy/0/severity"));
        // Spinner position 10 is stored as TypeId 10. The "&" in the notes must reach the store
        // intact rather than split the request.
        lock (world.Store) Assert.Equal((10, "March to May, dust & mites"), world.Store.Allergies.Where(a => a.UserId == me).Select(a => (a.TypeId, a.Notes)).Single());
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void AContactIsAddedEditedAndDeleted()
    {
        OneAllergy();
        Phone.Item("lsallergy", 0);
        Phone.Click("imgadd");
        // btndaysinterval opens the new-contact form. btnspecificdays, used below, opens
        // AddExistingContact.
        Phone.Click("btndaysinterval");
        Phone.Click("txtdoctor");
        Phone.Type("txtcontactname", "Dr Rao");
        Phone.Item("spincountry", 4);
        Phone.Type("txtnumber", "9822222222");
        Phone.Type("txtemail", "rao@example.com");
        Phone.Click("imgright");
        Sees("success: Allergy Emmergency contact added successfully.");
        Phone.Press("ok");
        Assert.Equal("Dr Rao", Text("lstemergancycontact/1/txtname"));

        Phone.Click("lstemergancycontact/1/imgedit");
        Assert.Equal("9822222222", Text("txtnumber"));
        // Country position 4 shows as India (+91). The edit form reloads the saved country.
        Assert.Equal("India ( +91 )", ((Spinner)Phone.Find("spcode")).SelectedItem.ToString());
        Phone.Type("txtname", "Dr Rao Jr"); // the country untouched: it is kept
        Phone.Click("imgright");
        // A successful edit returns straight to the details screen with no dialog to dismiss.
        Assert.IsType<AllergylistingDetails>(Phone.Current);
        Assert.Equal("Dr Rao Jr", Text("lstemergancycontact/1/txtname"));
        Assert.Equal("+91 9822222222", Text("lstemergancycontact/1/txtphone"));
        Phone.Click("lstemergancycontact/1/imgedit");
        Phone.Item("spcode", 0);
        Phone.Click("imgright");
        Sees("Warning: Please select proper country code.");
        Phone.Press("ok");
        // Position 3 is sent as +44.
        Phone.Item("spcode", 3); // another country picked is what is sent
        Phone.Click("imgright");
        Assert.Equal("+44 9822222222", Text("lstemergancycontact/1/txtphone"));

        Phone.Click("lstemergancycontact/1/imgdelete");
        Sees("Delete Contact: Are you sure you want to delete this conctact ?");
        Phone.Press("Delete");
        // After the delete, Mum is row 0 again and no Dr Rao row remains.
        Assert.Equal("Mum", Text("lstemergancycontact/0/txtname"));
        Assert.DoesNotContain("Dr Rao", Phone.Screen());
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void AContactOfAnotherAllergyIsAddedAsAnExistingContact()
    {
        OneAllergy();
        AddAllergy(5, "txtmild", "Peanuts", "Sam", "9833333333");
        Phone.Item("lsallergy", 0);
        Phone.Click("imgadd");
        Phone.Click("btnspecificdays");
        Assert.IsType<AddExistingContact>(Phone.Current);
        Assert.Equal("Sam", Text("listview2/0/txtname"));
        Phone.Check("listview2/0/chkcheck");
        // Phone.Check toggles, so a kept tick would be cleared by the next Check.
        Phone.Click("txtback"); // left without Done: the tick is not kept for the next visit
        Phone.Click("imgadd");
        Phone.Click("btnspecificdays");
        Assert.False(((CheckBox)Phone.Find("listview2/0/chkcheck")).Checked);
        Phone.Click("txtdone"); // nothing ticked: nothing is added
        Assert.IsType<AddExistingContact>(Phone.Current);
        Phone.Check("listview2/0/chkcheck");
        Phone.Click("txtdone");
        Assert.IsType<AllergylistingDetails>(Phone.Current);
        Assert.Equal("Sam", Text("lstemergancycontact/1/txtname"));
        Assert.Equal("+91 9833333333", Text("lstemergancycontact/1/txtphone"));
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void ContactsThatCantBeLoadedOrSavedAreToldAndNothingCrashes()
    {
        var me = OneAllergy();
        AddAllergy(5, "txtmild", "Peanuts", "Sam", "9833333333");
        ServerDown(() => Phone.Item("lsallergy", 0)); // the contact list can't be loaded
        Sees(NoInternet);
        Phone.Press("Ok");

        Phone.Click("txtback");
        Phone.Item("lsallergy", 0);
        Phone.Click("lstemergancycontact/0/imgdelete");
        ServerDown(() => Phone.Press("Delete"));
        Sees(NoInternet);
        Phone.Press("Ok");

        Phone.Click("imgadd");
        ServerDown(() => Phone.Click("btnspecificdays")); // the existing contacts can't be loaded
        Sees(NoInternet);
        Phone.Press("Ok");
        Phone.Click("txtback");
        Phone.Click("imgadd");
        Phone.Click("btnspecificdays");
        Phone.Check("listview2/0/chkcheck");
        ServerDown(() => Phone.Click("txtdone"));
        Sees(NoInternet);
        Phone.Press("Ok");
        Assert.IsType<AddExistingContact>(Phone.Current);

        Phone.Click("txtback");
        Phone.Click("imgadd");
        // With the country list unloaded, the spinner has nothing to pick, so the save fails on
        // the country even with a name typed.
        ServerDown(() => Phone.Click("btndaysinterval")); // no country list to pick from
        Phone.Click("txtdoctor");
        Phone.Type("txtcontactname", "Dr Rao");
        Phone.Click("imgright");
        Sees("Warning: Please select proper country code.");
        Phone.Press("ok");
        Phone.Click("imgcan");
        Phone.Click("imgadd");
        Phone.Click("btndaysinterval");
        Phone.Type("txtcontactname", "Dr Rao");
        Phone.Item("spincountry", 4);
        Phone.Type("txtnumber", "9822222222");
        Phone.Type("txtemail", "rao@example.com");
        // The allergy is removed behind the open form, so the service refuses the contact and the
        // app must show an error rather than crash.
        lock (world.Store) world.Store.Allergies.RemoveAll(a => a.UserId == me && a.ShortDesc == "Bee sting"); // deleted meanwhile
        Phone.Click("imgright");
        Sees("Error: We were unable to add the emergency contact.");
        Assert.Empty(Phone.Crashes);
    }
}
