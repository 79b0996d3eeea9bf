/*
 * Checks each requestor's form checks and PostRequestor's batch handling without a reachable
 * server. The constructor points BRACE_SERVER at a loopback port that was just freed, gives
 * AppInstance a fresh temporary data directory, clears the shared AppInstance and PostRequestor,
 * and selects a team. Dispose puts the old BRACE_SERVER back. In each test a requestor queues its
 * request, then one PostRequestor.Instance.FetchResponse call runs the queue: a field refused
 * locally shows up in FormErrors, while a request that went out comes back with the connection
 * error in ServerError. The AppState collection keeps xUnit from running these tests at the same
 * time as others that share this static state.
 */
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using BraceServerInterface;
using BraceUtils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BraceTests;

/// <summary>
/// The requestors' form checks and PostRequestor's offline path, with BRACE_SERVER on a closed
/// loopback port: a request that went out comes back as a connection error.
/// </summary>
[Collection("AppState")]
public class ServerInterfaceTests : IDisposable
{
    /// <summary>
    /// The ServerError text the tests expect once a request has actually been sent to the closed
    /// port.
    /// </summary>
    private const string Sent = "Errors.connection_error";
    /// <summary>
    /// Read when the instance is built, before the constructor overwrites the variable, so Dispose
    /// can restore the value that was there before.
    /// </summary>
    private readonly string server = Environment.GetEnvironmentVariable("BRACE_SERVER");
    private readonly AppInstance app;

    public ServerInterfaceTests()
    {
        // Binding to port 0 makes the system choose a free port. Stopping the listener right away
        // leaves that port closed, so a request sent there fails to connect rather than reaching
        // any server.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Environment.SetEnvironmentVariable("BRACE_SERVER", $"http://127.0.0.1:{port}");
        AppInstance.AppDataDirectory = Directory.CreateTempSubdirectory("brace").FullName;
        // Dropping the shared instance first means the next AppInstance.Instance read builds a new
        // one over the temporary directory just set, with no login, teams or players left by an
        // earlier test.
        AppInstance.ClearInstance();
        PostRequestor.Instance.Reset();
        app = AppInstance.Instance;
        app.SelectedTeam = new TeamItem { Id = 1, Name = "Team" };
    }

    public void Dispose() => Environment.SetEnvironmentVariable("BRACE_SERVER", server);

    /// <summary>
    /// Runs one action and the batch: the field refused (nothing sent), else the server error.
    /// </summary>
    private static async Task<string> Submit<T>(T req, Action<T> action) where T : DedicatedRequestor
    {
        // The action only queues the request. FetchResponse is what sends it, so ServerError can
        // only be read after the await.
        action(req);
        await PostRequestor.Instance.FetchResponse();
        // When a field is refused, no server error may be set. Single also fails the test if more
        // than one field was refused, so each case must isolate exactly one bad field.
        if (req.FormErrors.Count == 0)
            return req.ServerError;
        Assert.Null(req.ServerError);
        return req.FormErrors.Keys.Single();
    }

    [Fact]
    public async Task SignUpAndLoginFormsRefuseTheFirstBadField()
    {
        // Builds a sign-up form that is valid in every field, so each call below changes exactly
        // one of them.
        MyDictionary SignUp(string mail = "coach@example.org", string pwd = "12345678", string pwd2 = "12345678", bool terms = true) =>
            StandInServer.Form(("EMAIL", mail), ("PWD", pwd), ("PWD2", pwd2), ("NAME", "Coach"), ("TU", terms));
        Assert.Equal("EMAIL", await Submit(new UserRequestor(), r => r.TrySubscription(SignUp(mail: "coach@"))));
        // A seven-character password is refused as PWD, while the eight-character default passes
        // further down.
        Assert.Equal("PWD", await Submit(new UserRequestor(), r => r.TrySubscription(SignUp(pwd: "1234567", pwd2: "1234567"))));
        Assert.Equal("PWD2", await Submit(new UserRequestor(), r => r.TrySubscription(SignUp(pwd2: "12345679"))));
        Assert.Equal("TU", await Submit(new UserRequestor(), r => r.TrySubscription(SignUp(terms: false))));
        // Spaces around a valid address are not an error: the request is sent, and the form itself
        // is left holding the trimmed address.
        var padded = SignUp(mail: " coach@example.org ");
        Assert.Equal(Sent, await Submit(new UserRequestor(), r => r.TrySubscription(padded)));
        Assert.Equal("coach@example.org", padded.Get<string>("EMAIL")); // sent as checked

        Assert.Equal("PWD", await Submit(new UserRequestor(), r => r.DownloadUserinfo(StandInServer.Form(("EMAIL", "coach@example.org"), ("PWD", "")))));
        Assert.Equal("EMAIL", await Submit(new UserRequestor(), r => r.DownloadUserinfo(StandInServer.Form(("EMAIL", "coach"), ("PWD", "secret")))));
        // A login refused on its form leaves UserMail empty. Once a login is sent, the mail is
        // stored trimmed even though the server never answered.
        Assert.Equal("", app.UserMail);
        Assert.Equal(Sent, await Submit(new UserRequestor(), r => r.DownloadUserinfo(StandInServer.Form(("EMAIL", " coach@example.org "), ("PWD", "secret")))));
        Assert.Equal("coach@example.org", app.UserMail);
    }

    [Fact]
    public async Task TeamAndPlayerFormsCheckTheirFieldsAndTheLimits()
    {
        MyDictionary Team(string name = "Team", bool withDate = true) =>
            withDate ? StandInServer.Form(("NAME", name), ("DATE", new DateTime(2026, 8, 1)), ("LOGO", new byte[] { 1, 2 })) : StandInServer.Form(("NAME", name));
        app.TeamsMaxNumber = 2;
        Assert.Equal("NAME", await Submit(new TeamRequestor(), r => r.CreateTeam(Team(name: ""))));
        Assert.Equal("DATE", await Submit(new TeamRequestor(), r => r.CreateTeam(Team(withDate: false))));
        Assert.Equal(Sent, await Submit(new TeamRequestor(), r => r.CreateTeam(Team())));
        // With teams 2 and 3 added, CreateTeam returns a text starting with '#' instead of the
        // connection error, so the limit of 2 is applied before anything is sent.
        app.AddTeam(new TeamItem { Id = 2 });
        app.AddTeam(new TeamItem { Id = 3 });
        Assert.StartsWith("#", await Submit(new TeamRequestor(), r => r.CreateTeam(Team())));

        MyDictionary Player(int age = 20, bool withSex = true)
        {
            // The birthday is age years plus one more day back, so the player has just turned that
            // age. The default of 20 passes, while 3 is refused as BIR.
            var form = StandInServer.Form(("NAME", "N"), ("SUR", "S"), ("BIR", DateTime.Today.AddYears(-age).AddDays(-1)), ("POS", Positions.Defender));
            if (withSex)
                form.Add("SEX", Sex.Female);
            return form;
        }
        app.MaxPlayerNumber = 1;
        Assert.Equal("BIR", await Submit(new PlayersRequestor(), r => r.CreatePlayer(Player(age: 3), false)));
        Assert.Equal("SEX", await Submit(new PlayersRequestor(), r => r.CreatePlayer(Player(withSex: false), false)));
        // No player is held yet, so the limit of 1 still lets this request out. The next one is
        // refused once a player is added.
        Assert.Equal(Sent, await Submit(new PlayersRequestor(), r => r.CreatePlayer(Player(), true, 1)));
        app.Players.Add(new PlayerItem { Id = 1 });
        Assert.StartsWith("#", await Submit(new PlayersRequestor(), r => r.CreatePlayer(Player(), false)));
    }

    [Fact]
    public async Task EventAndTournamentFormsCheckTheirFields()
    {
        // Only the time of day is meaningful here. When the event is sent, the date part is taken
        // from SelectedDay, giving 18:30 on 2026-05-10 as checked below.
        var time = new DateTime(1, 1, 1, 18, 30, 0);
        app.SelectedDay = new DateTime(2026, 5, 10);
        Assert.Equal("TITLE", await Submit(new CalendarRequestor(), r => r.CreateGenericEvent(StandInServer.Form(("DT", time)))));
        Assert.Equal("LOC", await Submit(new CalendarRequestor(), r => r.CreateFriendlyGame(StandInServer.Form(("TITLE", "Rivals"), ("DT", time), ("TIMES", 2), ("MIN", 30)))));
        Assert.Equal("TOU_ID", await Submit(new CalendarRequestor(), r => r.CreateCompetitiveGame(StandInServer.Form(("TITLE", "Rivals"), ("DT", time), ("LOC", Locations.Away)))));
        var game = StandInServer.Form(("TITLE", "Rivals"), ("DT", time), ("LOC", Locations.Home), ("TOU_ID", new TournamentItem { Id = 7 }));
        Assert.Equal(Sent, await Submit(new CalendarRequestor(), r => r.CreateCompetitiveGame(game)));
        Assert.Equal(new DateTime(2026, 5, 10, 18, 30, 0), game.Get<DateTime>("DT"));
        // The TournamentItem placed under TOU_ID has been replaced in the form by its Id, 7.
        Assert.Equal(7, game.Get<int>("TOU_ID"));

        MyDictionary Tournament(bool withET = true) =>
            withET ? StandInServer.Form(("NAME", "Cup"), ("YC", 2), ("MIN", 30), ("TIMES", 2), ("ET", false)) : StandInServer.Form(("NAME", "Cup"), ("YC", 2), ("MIN", 30), ("TIMES", 2));
        Assert.Equal("ET", await Submit(new TournamentRequestor(), r => r.CreateTournament(Tournament(withET: false))));
        Assert.Equal(Sent, await Submit(new TournamentRequestor(), r => r.CreateTournament(Tournament())));
        // With five tournaments held, the next CreateTournament is refused locally with a '#'
        // text.
        for (int id = 1; id <= 5; id++)
            app.AddTournament(new TournamentItem { Id = id });
        Assert.StartsWith("#", await Submit(new TournamentRequestor(), r => r.CreateTournament(Tournament())));
    }

    [Fact]
    public async Task OfflineEveryQueuedRequestGetsAConnectionErrorAndTheCalendarIsKept()
    {
        // Marked online so the test can see the failed batch switch the app offline.
        app.Online = true;
        app.SetCalendar(new List<CalendarEventItem> { new CalendarEventItem { Id = 4, DateTime = DateTime.Today } });
        // All three downloads are queued before a single FetchResponse, so they go out together
        // and all meet the closed port.
        var teams = new TeamRequestor().DownloadTeams();
        var players = new PlayersRequestor().DownloadPlayers();
        var calendar = new CalendarRequestor().DownloadCalendarEvents();
        await PostRequestor.Instance.FetchResponse();

        Assert.Equal(Sent, teams.ServerError);
        Assert.Equal(Sent, players.ServerError);
        // The calendar download reports no error and the calendar set above keeps its one event,
        // so a failed download leaves the saved events in place.
        Assert.Null(calendar.ServerError);
        Assert.Single(app.Calendar);
        Assert.False(app.Online);
    }

    [Fact]
    public void FormsAreWrittenTheSameUnderACommaCulture()
    {
        var culture = CultureInfo.CurrentCulture;
        // German formatting uses a comma as the decimal separator. Written with the current
        // culture, 172.5 would become 172,5.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal("172.5", (string)JObject.Parse(StandInServer.Form(("H", 172.5)).ToJson())["H"]);
        }
        finally
        {
            // Restored in finally so a failed assertion cannot leave later tests running under the
            // German culture.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ANestedReplyValueIsReadAsItsContainer()
    {
        var response = new PostRequestor.Response { Data = JObject.Parse("{\"GRADES\":[{\"Id\":3}]}") };
        // GetValue asked for a JContainer hands back the nested array itself.
        Assert.IsType<JArray>(response.GetValue<JContainer>("GRADES"));
    }

    [Fact]
    public void BraceServerReplacesTheOriginOfTheServerAddresses()
    {
        // AppConfig takes the origin from the variable as it is at the moment of reading, and the
        // trailing slash is not doubled before the path.
        Environment.SetEnvironmentVariable("BRACE_SERVER", "http://127.0.0.1:5080/");
        Assert.Equal("http://127.0.0.1:5080/brace/public/Mobile", AppConfig.MOBILE_URL);
        Assert.Equal("http://127.0.0.1:5080/brace/public/Mobile/free", AppConfig.MOBILE_FREE_URL);
        // With the variable cleared, the addresses fall back to an HTTPS origin. Dispose later
        // restores whatever value was there before.
        Environment.SetEnvironmentVariable("BRACE_SERVER", null);
        Assert.StartsWith("https://", AppConfig.MOBILE_URL);
    }
}
