/*
 * Drives the app's allergy-tracking screens through the Steps helpers, on the one phone and
 * service that World shares across the "phone" collection. NewTracker signs up a fresh user, gives
 * them a Pollen allergy and opens the add form; AddTracker fills and saves that form, so every
 * test but the validation one starts from one saved tracker. Tests read screen text by view path,
 * check the service's Store directly under its lock, and end by asserting the phone recorded no
 * crashes.
 */
using System.Globalization;
using Android.Widget;
using com.JalvaTor.com;
using StandIn;
using Xunit;
using static JalvaTor.Tests.Steps;

namespace JalvaTor.Tests;

// Allergy tracking from the Dashboard's side menu: AllergyTrackingListing, AddAllergyTracking, AllergyTrackingLog.
[Collection("phone")]
public class TrackingTests
{
    readonly World world;
    /// <summary>
    /// xUnit builds a new instance for each test, so the phone is reset before every test while
    /// World lives for the whole collection.
    /// </summary>
    public TrackingTests(World world) { this.world = world; Phone.Reset(); }

    // A new user with one allergy (Pollen), on AddAllergyTracking reached from the side menu's "Allergy Tracking".
    int NewTracker()
    {
        // NewPhone gives a different number on each call, so this sign-up never matches an earlier
        // user in the shared Store.
        var me = SignUp(world, "Asha", NewPhone());
        // AddAllergy must start on AllergyListing, so this Dashboard button has to lead there.
        Phone.Click("l2");
        AddAllergy(6, "txtmedium", "Pollen", "Mum", "9811111111");
        Phone.Click("lbtnhome");
        Menu(0);
        Assert.IsType<AllergyTrackingListing>(Phone.Current);
        Sees("You have not added any allergy tracking yet.");
        Phone.Click("txtdone");
        Assert.Equal("Add Allergy Tracking", Text("txtheader_main"));
        return me;
    }

    /// <summary>
    /// Opens the field's picker, sets the date as yyyy-MM-dd, then switches to the time and sets it
    /// as HH:mm, and confirms with button1; the field then reads dd/MM/yyyy HH:mm.
    /// </summary>
    static void Pick(string field, string date, string time)
    {
        Phone.Click(field);
        Phone.Type("datePicker1", date);
        Phone.Click("txt_time_change");
        Phone.Type("timePicker", time);
        Phone.Click("button1");
    }

    // From AllergyTrackingListing: a tracker for Pollen on 1 May 2024, 09:30 to 18:45, High, saved.
    int AddTracker()
    {
        var me = NewTracker();
        // Row 1 is the user's one allergy; with no row picked, saving is refused, as the
        // validation test shows.
        Phone.Item("SpinnerAllergy", 1);
        Pick("txt_startdatetime", "2024-05-01", "09:30");
        Pick("txt_enddatetime", "2024-05-01", "18:45");
        Phone.Click("txt_High");
        Phone.Type("edit_symptoms", "Sneezing");
        Phone.Type("edit_medication", "Cetirizine");
        Phone.Type("edit_notes", "Garden");
        Phone.Click("txt_done");
        Sees("success: Your allergy tracking was added successfully.");
        Phone.Press("ok");
        Assert.IsType<AllergyTrackingListing>(Phone.Current);
        return me;
    }

    [Fact]
    public void AnAddedTrackerIsListedAndInTheLog()
    {
        AddTracker();
        Assert.Equal("Pollen", Text("lstracking/0/txtsymptom"));
        // Both ends are shown as dd/MM/yyyy HH:mm, joined by " - ", so 1 May 2024 at 09:30 reads
        // 01/05/2024 09:30.
        Assert.Equal("01/05/2024 09:30 - 01/05/2024 18:45", Text("lstracking/0/txtdatetime"));
        Assert.Equal("High", Text("lstracking/0/txtseverity"));
        Assert.Equal(Resource.Drawable.Pollen, ((ImageView)Phone.Find("lstracking/0/imgurl")).ImageResource);
        Phone.Click("txtback");
        Menu(1);
        Assert.IsType<AllergyTrackingLog>(Phone.Current);
        // The expected texts pair in order with the ids below: the medication shows in txtType and
        // the severity in btnpriority.
        Assert.Equal(new[] { "Pollen", "Sneezing", "Cetirizine", "Garden", "01/05/2024 09:30 - 01/05/2024 18:45", "High" },
            new[] { "txtAllergyname", "txtsymptoms", "txtType", "txtnotes", "txtstartdate", "btnpriority" }.Select(id => Text("lstracking/0/" + id)));
        Phone.Click("txtback");
        Assert.IsType<Dashboard>(Phone.Current);
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void ATrackerIsEditedInPlace()
    {
        var me = AddTracker();
        // Phone.Run reads and sets the culture where the app runs; the finally block restores it
        // so a failed step doesn't leave de-DE for later tests.
        var culture = Phone.Run(() => CultureInfo.CurrentCulture);
        Phone.Run(() => CultureInfo.CurrentCulture = new CultureInfo("de-DE")); // the phone's dates read 02.05.2024
        try
        {
            Phone.Item("lstracking", 0);
            Assert.Equal("Edit Allergy Tracking", Text("txtheader_main"));
            Assert.Equal("Sneezing", Text("edit_symptoms"));
            Assert.Equal("01/05/2024 18:45", Text("txt_enddatetime"));
            Phone.Type("edit_symptoms", "Itchy eyes");
            Pick("txt_enddatetime", "2024-05-02", "18:45");
            Phone.Click("txt_Low");
            Phone.Click("txt_done");
            Sees("success: Your allergy tracking was Update successfully.");
            Phone.Press("ok");
        }
        finally { Phone.Run(() => CultureInfo.CurrentCulture = culture); }
        Assert.Equal("Low", Text("lstracking/0/txtseverity"));
        // Single shows the edit changed the one record rather than adding another, and the stored
        // end date is 02/05/2024 although the phone used de-DE.
        lock (world.Store) Assert.Equal(("Itchy eyes", "02/05/2024"), world.Store.Trackers.Where(t => t.UserId == me).Select(t => (t.Symptoms, t.EndDate)).Single());
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void ATrackerIsDeleted()
    {
        var me = AddTracker();
        // The first delete is made while the service is unreachable, so the alert shows and the
        // row is still there for the retry.
        ServerDown(() => { Phone.Click("lstracking/0/imgdelete"); Phone.Press("Delete"); });
        Sees(NoInternet);
        Phone.Press("Ok");
        Phone.Click("lstracking/0/imgdelete");
        Sees("Delete Allergy Tracking: Are you sure you want to delete this allergy tracking ?");
        Phone.Press("Delete");
        Sees("You have not added any allergy tracking yet.");
        lock (world.Store) Assert.DoesNotContain(world.Store.Trackers, t => t.UserId == me);
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void AddTrackingRefusesAMissingStartAStartAfterTheEndAndNoAllergy()
    {
        var me = NewTracker();
        // Each refusal is an alert; dismissing it leaves the form open for the next attempt.
        void Refused(string message) { Sees(message); Phone.Press("ok"); }
        Phone.Click("txt_enddatetime");
        Refused("Warning: Please select Start date time first.");
        Phone.Click("txt_done");
        Refused("Warning: Please select allergy Detail."); // no allergy chosen
        Phone.Item("SpinnerAllergy", 1);
        Phone.Click("txt_done");
        Refused("Warning: Please enter Start date time.");
        // Same day, with start 18:45 and end 09:30, to reach the order check.
        Pick("txt_startdatetime", "2024-05-01", "18:45");
        Pick("txt_enddatetime", "2024-05-01", "09:30");
        Phone.Click("txt_done");
        Refused("Warning: Start date/time should not be greater than end date/time.");
        lock (world.Store) Assert.DoesNotContain(world.Store.Trackers, t => t.UserId == me);
        Assert.Empty(Phone.Crashes);
    }
}
