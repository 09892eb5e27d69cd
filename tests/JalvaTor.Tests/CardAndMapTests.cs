/*
 * Drives the side menu's card and map screens for a freshly signed-up user, then checks the
 * allergy rows shown and the geo: searches the map hands over. The constructor's Phone.Reset()
 * gives each test a clean phone. The "phone" collection keeps these tests from running in parallel
 * with the other classes that share the phone.
 */
using Android.Widget;
using com.JalvaTor.com;
using StandIn;
using Xunit;
using static JalvaTor.Tests.Steps;

namespace JalvaTor.Tests;

// The side menu's "Allergy Card" (Allergycard) and "Nearest Chemists / Hospitals" (Map).
[Collection("phone")]
public class CardAndMapTests
{
    readonly World world;
    public CardAndMapTests(World world) { this.world = world; Phone.Reset(); }

    /// <summary>
    /// Only hand-overs whose Data is a geo: URI count. Items with null Data map to null and fail
    /// the u?. test, so other hand-overs can't disturb the comparison.
    /// </summary>
    static IEnumerable<string> Searches() => Phone.HandedOver.Select(i => i.Data?.ToString()).Where(u => u?.StartsWith("geo:") == true);

    [Fact]
    public void TheAllergyCardListsMyAllergiesWithTheirLevels()
    {
        SignUp(world, "Asha", NewPhone());
        Phone.Click("l2");
        AddAllergy(2, "txthigh", "Bee sting", "Mum", "9811111111");
        AddAllergy(5, "txtmild", "Peanuts", "Sam", "9833333333");
        Phone.Click("lbtnhome");
        Menu(2);
        Assert.IsType<Allergycard>(Phone.Current);
        // Rows appear in the order the allergies were added: row 0 is Bee sting and row 1 is
        // Peanuts. A cell's path is list/index/view id.
        Assert.Equal(new[] { "Bee sting", "High", "Notes on Bee sting", "Cetirizine" },
            new[] { "txtallerggy", "txtpriority", "txtnotes", "txtemergency" }.Select(id => Text("lblsallergy/0/" + id)));
        Assert.Equal(new[] { "Peanuts", "Mild" }, new[] { Text("lblsallergy/1/txtallerggy"), Text("lblsallergy/1/txtpriority") });
        Phone.Click("txtback");
        Assert.IsType<Dashboard>(Phone.Current);
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void MapHandsOverASearchForChemistsAndForHospitalsAtMyPosition()
    {
        SignUp(world, "Asha", NewPhone());
        Menu(3);
        Assert.IsType<Map>(Phone.Current);
        Phone.Click("btnchemists");
        Phone.Click("btnhospitals");
        // Invariant formatting keeps '.' as the decimal separator whatever the test culture. For
        // example, 12.97 stays 12.97 and not 12,97.
        var at = FormattableString.Invariant($"geo:{Phone.Latitude},{Phone.Longitude}");
        // The order follows the clicks: chemists first, then hospitals.
        Assert.Equal(new[] { at + "?q=chemists", at + "?q=hospitals" }, Searches());
        Phone.Click("txtback");
        Assert.IsType<Dashboard>(Phone.Current);
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void MapWithoutAPositionSaysSo()
    {
        // This is set before sign-up, so the whole session runs with no position.
        Phone.LocationOn = false;
        SignUp(world, "Asha", NewPhone());
        Menu(3);
        Phone.Click("btnhospitals");
        Sees("Location: We could not find your current location. Please turn on location and try again.");
        // The warning replaces the search: nothing geo: is handed over at all.
        Assert.Empty(Searches());
        Assert.Empty(Phone.Crashes);
    }
}
