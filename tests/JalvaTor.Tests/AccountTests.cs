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
        var id = Steps.SignUp(world, "Asha", phone, photo: true);
        Assert.True(id > 1);
        lock (world.Store)
        {
            Assert.True(world.Store.Photos.ContainsKey(id + ".Jpg"));
            Assert.EndsWith("/photos/" + id + ".Jpg", world.Store.Users.Single(u => u.Id == id).Image);
        }

        // The same e-mail with another number: the SMS page says it is taken, and no account is made.
        Steps.ToLogin();
        Phone.Click("txtregister");
        Steps.Register("Asha", $"asha{phone}@example.com", Steps.NewPhone());
        Assert.IsType<SMSvarificationpage>(Phone.Current);
        Phone.Click("btnsumbit");
        Steps.Sees($"your request Email asha{phone}@example.com is already taken.");
        lock (world.Store) Assert.Single(world.Store.Users, u => u.FirstName == "Asha" && u.Email == $"asha{phone}@example.com");
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void LogOutReturnsToLoginAndTheUserSignsInAgain()
    {
        var phone = Steps.NewPhone();
        var id = Steps.SignUp(world, "Bela", phone);
        Phone.Click("Llogout");
        Phone.Press("Cancel");
        Assert.IsType<Dashboard>(Phone.Current);
        Phone.Click("Llogout");
        Assert.Contains("Log Out: Would you like to log out?", Phone.Screen());
        Phone.Press("Log Out");
        Assert.IsType<Login>(Phone.Current);
        Assert.Equal("", Common.Getsession("userid"));
        Phone.Back();
        Assert.Null(Phone.Current); // Back leaves the app, not for the signed-out Dashboard

        Phone.Launch(); // log-out cleared the preferences, so splash shows the intro again
        Assert.True(Phone.WaitFor(() => Phone.Current is presignup));
        Phone.Click("txtskip");
        Assert.Equal(id, Steps.SignIn(world, phone));
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void SignInRefusesAnUnknownNumberAndAWrongSmsCode()
    {
        var phone = Steps.NewPhone();
        Steps.SignUp(world, "Chen", phone);
        Phone.Launch();
        Assert.True(Phone.WaitFor(() => Phone.Current is Login));
        var unknown = Steps.NewPhone();
        Phone.Item("spnewcountrycode", 4);
        Phone.Type("registernumber", unknown);
        Refused("Btnsubmit", $"Your mobile number 4 {unknown} is not registered with us.");

        Phone.Type("registernumber", phone);
        Phone.Click("Btnsubmit");
        Phone.Type("txtsmscode", "1");
        Refused("btnsumbit", "Please check your verification code.");
        Assert.IsType<SMSvarificationpage>(Phone.Current);
        Steps.ServerDown(() => Phone.Click("btnresend"));
        Steps.Sees(Steps.NoInternet);
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void ForgotPasswordSetsANewOneAfterTheSmsCodeAndSignInStillWorks()
    {
        var phone = Steps.NewPhone();
        var id = Steps.SignUp(world, "Dara", phone);
        Phone.Launch();
        Assert.True(Phone.WaitFor(() => Phone.Current is Login));
        Phone.Click("txtforgetpassword");
        Phone.Item("spnewcountrycode", 4);
        Phone.Type("registernumber", phone);
        Phone.Click("Btnsubmit");
        Phone.Type("txtsmscode", "1");
        Refused("btnsumbit", "Please check your verification code.");
        Phone.Type("txtsmscode", Steps.Sms(world.Store, phone));
        Phone.Click("btnsumbit");
        Assert.IsType<ResetPassword>(Phone.Current);
        Phone.Type("registerpassword", "new&secret9");
        Phone.Type("resetconpass", "new&secret9");
        Phone.Click("Btnsubmit");
        Assert.IsType<Login>(Phone.Current);
        lock (world.Store) Assert.Equal("new&secret9", world.Store.Users.Single(u => u.Id == id).Password);
        Assert.Equal(id, Steps.SignIn(world, phone));
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void RegisterTellsWhenTheServiceFailsAndSendsThePasswordWhole()
    {
        Steps.ToLogin();
        Steps.ServerDown(() => Phone.Click("txtregister")); // no country list
        Steps.Sees(Steps.NoInternet);
        Phone.Press("Ok");
        Refused("Btnsubmit", "Please enter your firstname.");
        Phone.Back();
        Phone.Click("txtregister");
        var phone = Steps.NewPhone();
        Steps.ServerDown(() => Steps.Register("Fay", $"fay{phone}@example.com", phone));
        Steps.Sees(Steps.NoInternet);
        Assert.Equal(Android.Views.ViewStates.Gone, Phone.Current.FindViewById(Resource.Id.loading).Visibility);
        Phone.Press("Ok");

        Phone.Type("registerpassword", "p&ss#word9");
        Phone.Type("editText6", "p&ss#word9");
        Phone.Click("Btnsubmit");
        Phone.Press("Yes");
        Assert.IsType<SMSvarificationpage>(Phone.Current);
        lock (world.Store) Assert.Equal(("p&ss#word9", "4"), world.Store.Users.Where(u => u.Phone == phone).Select(u => (u.Password, u.CountryId)).Single());
        Assert.Empty(Phone.Crashes);
    }

    [Fact]
    public void LoginAndRegisterRefuseIncompleteForms()
    {
        Phone.Launch();
        Assert.True(Phone.WaitFor(() => Phone.Current is presignup));
        Phone.Click("txtskip");
        Refused("Btnsubmit", "Please select proper country code.");
        Phone.Item("spnewcountrycode", 4);
        Refused("Btnsubmit", "Please enter your mobile number.");

        Phone.Click("txtregister");
        Refused("Btnsubmit", "Please enter your firstname.");
        Phone.Type("registerfirstname", "Eve");
        Refused("Btnsubmit", "Please enter your lastname.");
        Phone.Type("registerlastname", "Tester");
        Phone.Type("registeremail", "eve.example.com");
        Refused("Btnsubmit", "Please enter valid email");
        Phone.Type("registeremail", "eve@example.com");
        Phone.Type("registerpassword", "short");
        Refused("Btnsubmit", "Password must be atleast 8 characters long.");
        Phone.Type("registerpassword", "secret123");
        Phone.Type("editText6", "secret124");
        Refused("Btnsubmit", "Confirm password doesn't match with your entered password.");
        Phone.Type("editText6", "secret123");
        Refused("Btnsubmit", "Please select proper country code.");
        Phone.Item("spnewcountrycode", 4);
        Refused("Btnsubmit", "Please enter your mobile number.");
        lock (world.Store) Assert.DoesNotContain(world.Store.Users, u => u.Email == "eve@example.com");
        Assert.Empty(Phone.Crashes);
    }

    // Taps the button and expects the dialog with this message, then closes it.
    static void Refused(string button, string message)
    {
        Phone.Click(button);
        Assert.Contains(": " + message, Phone.Screen());
        Phone.Press("ok");
    }
}
