using System.Globalization;
using BraceServerInterface;
using BraceUtils;
using Xunit;

namespace BraceTests;

/// <summary>
/// Jobs 1 to 3 through the phone stand-in against the server stand-in: start, sign up, log in.
/// </summary>
[Collection("AppState")]
public class StartJobTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts with an empty phone
    /// directory.
    /// </summary>
    private readonly string data = Directory.CreateTempSubdirectory("phone").FullName;

    public StartJobTests() => StandInServer.Use();

    [Fact]
    public void LoginPageShowsItsTextsInTheUsersLanguage()
    {
        var culture = CultureInfo.DefaultThreadCurrentUICulture;
        // The UI culture is switched before the Phone is created, so the login page is built with
        // Italian texts. The finally block restores the culture for later tests.
        CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("it-IT");
        try
        {
            using var phone = new Phone(data);
            Assert.Equal("LoginPage", phone.Page);
            Assert.Contains("[1] entry Il tuo indirizzo email", phone.Screen);
            Assert.Contains("tap Accedi", phone.Screen);
            Assert.Contains("tap Password dimenticata?", phone.Screen);
            Assert.DoesNotContain("###", phone.Screen);
        }
        finally
        {
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }
    }

    [Fact]
    public void StartOpensLoginThenTheSavedLoginOnlineAndOffline()
    {
        string mail = StandInServer.SignUp();
        using (var phone = new Phone(data))
        {
            Assert.Equal("LoginPage", phone.Page);
            phone.LogIn(mail);
            Assert.Equal("UserMenuPage", phone.Page);
        }

        // A team made elsewhere meanwhile: the next start downloads it.
        AppInstance.Instance.UserMail = mail;
        AppInstance.Instance.UserPassword = "password1";
        AppInstance.Instance.TeamsMaxNumber = 3;
        new TeamRequestor().CreateTeam(StandInServer.Form(("NAME", "Juniors"), ("DATE", new DateTime(2026, 8, 1))));
        StandInServer.Fetch();

        using (var phone = new Phone(data))
        {
            Assert.Equal("UserMenuPage", phone.Page);
            // Screen lines print a tap label followed by its indented value, here a team count of
            // 1.
            Assert.Matches(@"tap Teams\n  1\n", phone.Screen);
        }

        // Offline the saved login still opens the user menu, with what was saved.
        Environment.SetEnvironmentVariable("BRACE_SERVER", "http://127.0.0.1:9");
        using (var phone = new Phone(data))
        {
            Assert.Equal("UserMenuPage", phone.Page);
            Assert.Matches(@"tap Teams\n  1\n", phone.Screen);
        }

        // A login that never reached the server is not kept.
        string other = Directory.CreateTempSubdirectory("phone").FullName;
        // A fresh directory holds no saved login, so this one has to reach the unreachable server.
        // It fails with a toast, and the next start over the same directory shows the login page
        // again.
        using (var phone = new Phone(other))
        {
            phone.LogIn(mail);
            Assert.Contains("toast: ", phone.Screen);
        }
        using (var phone = new Phone(other))
            Assert.Equal("LoginPage", phone.Page);
    }

    [Fact]
    public void SignUpChecksTheFormThenMakesTheAccount()
    {
        string mail = $"new{Guid.NewGuid():N}@example.org";
        using var phone = new Phone(data);
        phone.Tap("Sign up");
        phone.Type("Email", mail);
        phone.Type("Name", "Coach");
        // The label is matched with its leading spaces, as it appears on the screen.
        phone.Type("  Password", "password1");
        phone.Type("Confirm password", "password2");
        phone.Tap("Terms of use", "check");
        phone.Tap("Create account");
        Assert.Contains("toast: The passwords do not match", phone.Screen);
        Assert.Equal("SubscriptionPage", phone.Page);

        phone.Type("Confirm password", "password1");
        phone.Tap("Create account");
        Assert.Contains("Your account has been created", phone.Screen);
        // Dismissing the success popup returns to the login page.
        phone.Tap("Popup background");
        Assert.Equal("LoginPage", phone.Page);

        phone.LogIn(mail);
        Assert.Equal("UserMenuPage", phone.Page);
    }

    [Fact]
    public void LogInRefusesAWrongPasswordThenOpensTheUserMenu()
    {
        string mail = StandInServer.SignUp();
        using var phone = new Phone(data);
        phone.LogIn(mail, "password2");
        Assert.Contains("toast: Access denied", phone.Screen);
        Assert.Equal("LoginPage", phone.Page);

        phone.LogIn(mail);
        Assert.Equal("UserMenuPage", phone.Page);
        Assert.Contains("  Coach\n", phone.Screen);
        // Screen lines are numbered in brackets, so the pattern allows any number before the
        // Players tap. A new account shows zero teams and zero players.
        Assert.Matches(@"tap Teams\n  0\n\[\d+\] tap Players\n  0\n", phone.Screen);
    }
}
