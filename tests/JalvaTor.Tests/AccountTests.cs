using com.JalvaTor.com;
using StandIn;
using Xunit;

namespace JalvaTor.Tests;

[Collection("phone")]
public class AccountTests
{
    readonly World world;
    public AccountTests(World world) { this.world = world; Phone.Reset(); }

    [Fact]
    public void SignUpVerifiesTheSmsCodeAndOpensTheDashboard()
    {
        var phone = Steps.NewPhone();
        var id = Steps.SignUp(world, "Asha", phone);
        Assert.True(id > 1);
        Assert.Empty(Phone.Crashes);
    }
}
