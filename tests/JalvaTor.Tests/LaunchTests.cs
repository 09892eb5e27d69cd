/*
 * Checks launch routing. The first launch after a reset shows presignup, whose next and skip lead
 * to Login. A second launch then opens Login directly, so the first run's state carries over
 * between launches.
 */
using com.JalvaTor.com;
using StandIn;
using Xunit;

namespace JalvaTor.Tests;

[Collection("phone")]
public class LaunchTests
{
    public LaunchTests(World world) => Phone.Reset();

    [Fact]
    public void FirstLaunchShowsTheIntroThenLaterLaunchesOpenLogin()
    {
        Phone.Launch();
        Assert.True(Phone.WaitFor(() => Phone.Current is presignup));
        Phone.Click("txtnext");
        Phone.Click("txtskip");
        Assert.IsType<Login>(Phone.Current);

        Phone.Launch();
        Assert.True(Phone.WaitFor(() => Phone.Current is Login));
        Assert.Empty(Phone.Crashes);
    }
}
