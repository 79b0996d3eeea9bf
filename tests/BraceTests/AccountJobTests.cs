/*
 * Drives the app through Phone against StandInServer for the account jobs: password reset, profile
 * edit, refresh with the external links, log out and account deletion. Each test first signs up a
 * new account on the server, then opens phones on a temp folder of its own. A phone is disposed
 * before the next one opens on the same folder, which lets a test check what that folder keeps for
 * the next start, such as a saved login. Outcomes are read from phone.Screen, phone.Page and
 * StandInServer.Store.
 */
using BraceUtils;
using Xunit;

namespace BraceTests;

/// <summary>
/// Jobs 4 to 8 through the phone stand-in against the server stand-in: password reset, user edit,
/// refresh and links, log out, delete account.
/// </summary>
[Collection("AppState")]
public class AccountJobTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a folder of its own for its
    /// phones.
    /// </summary>
    private readonly string data = Directory.CreateTempSubdirectory("phone").FullName;

    /// <summary>
    /// Runs before each test: it points the app at the server, clears AppInstance and resets the
    /// PostRequestor queue, so every test starts logged out.
    /// </summary>
    public AccountJobTests() => StandInServer.Use();

    [Fact]
    public void PasswordResetRefusesAMalformedMailThenMailsANewPassword()
    {
        // SignUp returns a unique mail whose password is "password1".
        string mail = StandInServer.SignUp();
        using var phone = new Phone(data);
        phone.Tap("Forgot your password?");
        // A value with no '@' is refused with a toast, and the page stays on the reset form.
        phone.Type("Email", "coach.example.org");
        phone.Tap("Send new password");
        Assert.Contains("toast: Invalid email address", phone.Screen);
        Assert.Equal("PasswordResetPage", phone.Page);

        phone.Type("Email", mail);
        phone.Tap("Send new password");
        Assert.Contains("Password sent", phone.Screen);
        phone.Tap("Popup background");
        Assert.Equal("LoginPage", phone.Page);

        // The new password is read from the last mail the server sent to this address, as the last
        // space-separated word of its body.
        string password = StandInServer.Store.Mails.Last(m => m.To == mail).Body.Split(' ').Last();
        phone.LogIn(mail);
        // Without the mailed password the login is refused.
        Assert.Contains("toast: Access denied", phone.Screen);
        phone.LogIn(mail, password);
        Assert.Equal("UserMenuPage", phone.Page);
    }

    [Fact]
    public void UserEditChangesTheNameAndThePasswordForTheNextLogin()
    {
        string mail = StandInServer.SignUp();
        using var phone = new Phone(data);
        phone.LogIn(mail);
        phone.Tap("fa_pen_to_square");
        phone.Type("Name", "Mister");
        phone.Tap("Save changes");
        Assert.Contains("toast: Profile updated", phone.Screen);

        phone.Tap("Edit Name");
        phone.Tap("Password");
        // The label with two leading spaces is a different target from the "Password" tapped just
        // before.
        phone.Type("  Password", "short");
        phone.Type("Confirm password", "short");
        phone.Tap("Save changes");
        // "short" has five characters, below the minimum named in the toast, so nothing is saved.
        Assert.Contains("toast: The password must be 8 to 30 characters long", phone.Screen);
        phone.Type("  Password", "password2");
        phone.Type("Confirm password", "password2");
        phone.Tap("Save changes");
        Assert.Contains("toast: Profile updated", phone.Screen);

        phone.Tap("fa_angle_left");
        Assert.Contains("  Mister\n", phone.Screen);
        phone.Tap("Log out");
        phone.Tap("Log out");
        phone.LogIn(mail);
        // After the change, the old password is refused.
        Assert.Contains("toast: Access denied", phone.Screen);
        phone.LogIn(mail, "password2");
        Assert.Equal("UserMenuPage", phone.Page);
        Assert.Contains("  Mister\n", phone.Screen);
    }

    [Fact]
    public void RefreshDownloadsWhatChangedElsewhereAndLinksOpenTheAppsSite()
    {
        string mail = StandInServer.SignUp();
        using var phone = new Phone(data);
        phone.Tap("Sign up");
        Assert.Contains("browser: " + AppConfig.TERM_OF_SERVICE_URL + "\n", phone.Tap("Read the terms of use"));
        phone.Tap("fa_angle_left");
        phone.LogIn(mail);

        // The name and team are changed directly in the server's store, under its lock; the app
        // sees them only after the refresh.
        lock (StandInServer.Store.Lock)
        {
            var user = StandInServer.Store.Users[mail];
            user.Name = "Renamed";
            user.Teams.Add(new BraceServer.Team { Id = StandInServer.Store.NextId(), Name = "Juniors", StartDate = new DateTime(2026, 8, 1), CreationDate = DateTime.Now });
        }
        phone.Tap("fa_refresh");
        Assert.Contains("  Renamed\n", phone.Screen);
        // The Teams row now counts the one team added on the server.
        Assert.Matches(@"tap Teams\n  1\n", phone.Screen);

        Assert.Contains("browser: " + AppConfig.WEBSITE_URL + "\n", phone.Tap("Website"));
        Assert.Contains("browser: " + AppConfig.DOCU_URL + "\n", phone.Tap("Guide"));
        Assert.Contains("browser: " + AppConfig.ABOUT_US_URL + "\n", phone.Tap("About us"));
        // Opening the three links leaves the app on the user menu.
        Assert.Equal("UserMenuPage", phone.Page);
    }

    [Fact]
    public void LogOutReturnsToLoginAndForgetsTheSavedLogin()
    {
        string mail = StandInServer.SignUp();
        using (var phone = new Phone(data))
        {
            phone.LogIn(mail);
            phone.Tap("Log out");
            phone.Tap("Log out");
            Assert.Equal("LoginPage", phone.Page);
        }
        // A new phone on the same folder opens on the login page, so log out removed the saved
        // login.
        using (var phone = new Phone(data))
            Assert.Equal("LoginPage", phone.Page);
    }

    [Fact]
    public void DeleteAccountReturnsToLoginAndTheLoginIsRefused()
    {
        string mail = StandInServer.SignUp();
        // This phone only logs in; the second phone on the same folder opens straight on the user
        // menu.
        using (var phone = new Phone(data))
            phone.LogIn(mail);

        using (var phone = new Phone(data))
        {
            Assert.Equal("UserMenuPage", phone.Page);
            phone.Tap("Delete account");
            phone.Tap("Delete my account");
            phone.Tap("Yes, delete everything");
            Assert.Equal("LoginPage", phone.Page);
            phone.LogIn(mail);
            Assert.Contains("toast: Access denied", phone.Screen);
        }
        // The account is gone from the server's store as well.
        Assert.False(StandInServer.Store.Users.ContainsKey(mail));
    }
}
