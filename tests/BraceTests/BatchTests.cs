using BraceServerInterface;
using BraceUtils;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace BraceTests;

/// <summary>
/// The server stand-in, started once for the test run on a free loopback port.
/// </summary>
public static class StandInServer
{
    private static readonly Lazy<WebApplication> server = new(() => BraceServer.Server.Start("http://127.0.0.1:0"));

    public static string Address => server.Value.Urls.First();

    /// <summary>
    /// The stand-in's data (users, their teams, the mails it sent).
    /// </summary>
    public static BraceServer.Store Store => (BraceServer.Store)server.Value.Services.GetService(typeof(BraceServer.Store));

    /// <summary>
    /// Points the app at the stand-in and starts from an empty state.
    /// </summary>
    public static void Use()
    {
        Environment.SetEnvironmentVariable("BRACE_SERVER", Address);
        AppInstance.AppDataDirectory = Directory.CreateTempSubdirectory("brace").FullName;
        AppInstance.ClearInstance();
        PostRequestor.Instance.Reset();
    }

    /// <summary>
    /// Sends the queued batch and waits for its replies.
    /// </summary>
    public static void Fetch() => PostRequestor.Instance.FetchResponse().Wait();

    public static MyDictionary Form(params (string Key, object Value)[] fields)
    {
        var form = new MyDictionary();
        foreach (var (key, value) in fields)
            form.Add(key, value);
        return form;
    }

    /// <summary>
    /// A new account on the stand-in, signed up as the app does it; returns its mail.
    /// </summary>
    public static string SignUp(string password = "password1")
    {
        string mail = $"coach{Guid.NewGuid():N}@example.org";
        new UserRequestor().TrySubscription(Form(("EMAIL", mail), ("PWD", password), ("PWD2", password), ("NAME", "Coach"), ("TU", true)));
        PostRequestor.Instance.FetchResponse(false).Wait();
        return mail;
    }
}

/// <summary>
/// PostRequestor's batch rules against the server stand-in.
/// </summary>
[Collection("AppState")]
public class BatchTests
{
    public BatchTests() => StandInServer.Use();

    private static MyDictionary Login(string mail, string password) => StandInServer.Form(("EMAIL", mail), ("PWD", password));

    [Fact]
    public async Task EachReplyGoesToTheRequestWithItsResponder()
    {
        string mail = StandInServer.SignUp();
        var user = new UserRequestor().DownloadUserinfo(Login(mail, "password1"));
        var teams = new TeamRequestor().DownloadTeams();
        var players = new PlayersRequestor().DownloadPlayers();
        await PostRequestor.Instance.FetchResponse(true);

        Assert.True(AppInstance.Instance.LoginOk);
        Assert.True(AppInstance.Instance.Online);
        Assert.Equal("Coach", AppInstance.Instance.UserName);
        Assert.Null(user.ServerError);
        Assert.Null(teams.ServerError);
        Assert.Null(players.ServerError);
        Assert.True(AppInstance.Instance.TeamsMaxNumber > 0);
    }

    [Fact]
    public async Task FailedAuthFailsTheWholeBatchAndClearsTheLogin()
    {
        string mail = StandInServer.SignUp();
        var user = new UserRequestor().DownloadUserinfo(Login(mail, "password2"));
        var teams = new TeamRequestor().DownloadTeams();
        await PostRequestor.Instance.FetchResponse(true);

        Assert.False(AppInstance.Instance.LoginOk);
        Assert.Equal(string.Empty, AppInstance.Instance.UserMail);
        Assert.Equal(string.Empty, AppInstance.Instance.UserPassword);
        Assert.Equal("Errors.access_denied_error", user.ServerError);
        Assert.Equal("Errors.access_denied_error", teams.ServerError);
    }
}
