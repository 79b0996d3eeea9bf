/*
 * Runs the calendar, training attendance, notes and tournament jobs through Phone against
 * StandInServer. The constructor signs up an account, sets its login and limits on AppInstance,
 * creates the team "Juniors" through TeamRequestor, then selects it with today as the selected
 * day. Tests can therefore queue players, events and tournaments straight through requestors
 * before they open a phone. Send fetches the queued batch and fails the test on any server error.
 * A second phone on a new temp folder has no saved state, so what it shows comes from the server.
 */
using BraceServerInterface;
using BraceUtils;
using Xunit;

namespace BraceTests;

/// <summary>
/// Jobs 12 to 15 through the phone stand-in against the server stand-in: calendar and events,
/// training presences, notes, tournaments.
/// </summary>
[Collection("AppState")]
public class CalendarJobTests
{
    private readonly string data = Directory.CreateTempSubdirectory("phone").FullName;
    private readonly string mail;
    /// <summary>
    /// Today's day of the month as text, used as the tap target in the month view.
    /// </summary>
    private static readonly string Today = DateTime.Today.Day.ToString();

    /// <summary>
    /// An account with the team "Juniors", whose season starts this month.
    /// </summary>
    public CalendarJobTests()
    {
        StandInServer.Use();
        mail = StandInServer.SignUp();
        // Login and limits are set by hand before the first request is queued.
        AppInstance.Instance.UserMail = mail;
        AppInstance.Instance.UserPassword = "password1";
        AppInstance.Instance.TeamsMaxNumber = 3;
        AppInstance.Instance.MaxPlayerNumber = 30;
        // The season starts on the first of the current month, so today falls inside it.
        Send(new TeamRequestor().CreateTeam(StandInServer.Form(("NAME", "Juniors"), ("DATE", new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1)))));
        // After the fetch, the new team is the only one in the list.
        AppInstance.Instance.SelectedTeam = AppInstance.Instance.Teams[0];
        AppInstance.Instance.SelectedDay = DateTime.Today;
    }

    /// <summary>
    /// The request was queued when req was built, so this only sends the batch and checks req for
    /// an error.
    /// </summary>
    private static void Send(DedicatedRequestor req)
    {
        StandInServer.Fetch();
        Assert.Null(req.ServerError);
    }

    /// <summary>
    /// For requests that are queued by calling a method on an existing requestor, passed here as an
    /// action.
    /// </summary>
    private static void Send<T>(T req, Action<T> queue) where T : DedicatedRequestor
    {
        queue(req);
        Send(req);
    }

    private void AddPlayers()
    {
        // Three forwards, all born on 2012-03-05, are created for the selected team.
        foreach (var (name, surname) in new[] { ("Marco", "Rossi"), ("Luca", "Bianchi"), ("Paolo", "Verdi") })
            Send(new PlayersRequestor().CreatePlayer(StandInServer.Form(("NAME", name), ("SUR", surname), ("BIR", new DateTime(2012, 3, 5)),
                ("SEX", Sex.Male), ("POS", Positions.Forward)), true, AppInstance.Instance.SelectedTeam.Id));
    }

    /// <summary>Logs in on a new phone and opens the team's menu.</summary>
    private Phone OpenTeam(string folder = null)
    {
        // By default the phone uses the test's folder; pass a new folder to get a phone with no
        // saved state.
        var phone = new Phone(folder ?? data);
        phone.LogIn(mail);
        phone.Tap("Teams");
        phone.Tap("Juniors");
        Assert.Equal("TeamMenuPage", phone.Page);
        return phone;
    }

    private static void OpenToday(Phone phone)
    {
        phone.Tap("Calendar");
        phone.Tap(Today);
        Assert.Equal("DayEventsPage", phone.Page);
    }

    /// <summary>The left swipe printed right after a list row, then the popup's confirmation.</summary>
    private static void Delete(Phone phone, string row, string confirm)
    {
        // Find gives the number of the row's tap target, and the next number is the swipe.
        phone.Do($"tap {phone.Find("tap", row) + 1}");
        phone.Tap(confirm);
    }

    private static void Choose(Phone phone, string selector, string item)
    {
        phone.Tap(selector);
        phone.Tap(item);
    }

    [Fact]
    public void CalendarCreatesEachKindOfEventAndDeletesOne()
    {
        // Two tournaments share the name "League" and differ only in minutes per period, 45 and
        // 30.
        Send(new TournamentRequestor().CreateTournament(StandInServer.Form(("NAME", "League"), ("YC", 3), ("MIN", 45), ("TIMES", 2), ("ET", false))));
        // A second tournament of the same name, told apart by its minutes.
        Send(new TournamentRequestor().CreateTournament(StandInServer.Form(("NAME", "League"), ("YC", 3), ("MIN", 30), ("TIMES", 2), ("ET", false))));
        using (var phone = OpenTeam())
        {
            OpenToday(phone);
            phone.Tap("New event");
            Assert.Contains("  New event\n", phone.Screen);
            Assert.DoesNotContain("New tournament", phone.Screen);
            phone.Type("Time", "19:30");
            phone.Tap("Create");
            // An event with no name is refused.
            Assert.Contains("toast: Enter a name for the event", phone.Screen);
            phone.Type("Name", "Dinner");
            phone.Tap("Create");

            phone.Tap("New event");
            Choose(phone, "Event type", "Friendly game");
            phone.Type("Opposing team", "Rovers");
            phone.Type("Time", "10:00");
            Choose(phone, "Location", "Home");
            Choose(phone, "Periods", "2");
            Choose(phone, "Minutes per period", "45");
            phone.Tap("Create");

            phone.Tap("New event");
            Choose(phone, "Event type", "Competitive game");
            phone.Type("Opposing team", "United");
            phone.Type("Time", "15:00");
            Choose(phone, "Location", "Away");
            phone.Tap("Tournament");
            // The second "League" entry is chosen, and the assertion below checks that it is the
            // 30-minute one.
            phone.Tap("League", skip: 1);
            phone.Tap("Create");
            var united = AppInstance.Instance.Calendar.OfType<GameItem>().Single(g => g.Title == "United");
            Assert.Equal(30, AppInstance.Instance.GetTournamentById(united.TournamentID).MinutesPerTime);

            phone.Tap("New event");
            Choose(phone, "Event type", "Training session");
            phone.Type("Time", "17:00");
            phone.Tap("Create");
            // The day lists its events by time (10:00, 15:00, 17:00, 19:30), not by creation
            // order, with one more line after each row.
            Assert.Matches(@"tap Rovers 10:00\n.*\n.*tap United 15:00 League\n.*\n.*tap Training session 17:00\n.*\n.*tap Dinner 19:30\n", phone.Screen);

            Delete(phone, "Dinner", "Delete event");
            Assert.DoesNotContain("Dinner", phone.Screen);
            // The month view marks the day with the away competitive game's icon (gold plane).
            Assert.Equal(2, AppInstance.Instance.ReadEventsOnTheDay(DateTime.Today));
        }

        using (var phone = OpenTeam(Directory.CreateTempSubdirectory("phone").FullName))
        {
            // The friendly and the competitive game are the two games still to play.
            Assert.Matches(@"tap Games to play\n  2\n", phone.Screen);
            OpenToday(phone);
            // Each of the three remaining events has a row ending in a trash icon.
            Assert.Equal(3, phone.Screen.Split('\n').Count(l => l.EndsWith("fa_trash")));
            Assert.DoesNotContain("Dinner", phone.Screen);
        }
    }

    [Fact]
    public void TrainingPresencesAreSavedAndShownAgain()
    {
        AddPlayers();
        Send(new CalendarRequestor(), r => r.CreateTrainingSession(StandInServer.Form(("DT", DateTime.Today))));
        using (var phone = OpenTeam())
        {
            OpenToday(phone);
            phone.Tap("Training session");
            Assert.Equal("TrainingPage", phone.Page);
            // Every player starts as Absent.
            Assert.Contains("tap L. Bianchi Absent\n", phone.Screen);
            Assert.Contains("tap M. Rossi Absent\n", phone.Screen);
            Assert.DoesNotContain("toast:", phone.Screen);

            // Absent, not counted, present, late.
            for (int i = 0; i < 2; i++)
                phone.Tap("L. Bianchi");
            for (int i = 0; i < 3; i++)
                phone.Tap("M. Rossi");
            phone.Tap("P. Verdi");
            phone.Tap("Save attendance");
            Assert.Contains("toast: Attendance saved", phone.Screen);
        }

        // A fresh download: a not counted player is neither present nor absent.
        using (var phone = OpenTeam(Directory.CreateTempSubdirectory("phone").FullName))
        {
            OpenToday(phone);
            phone.Tap("Training session");
            Assert.Contains("tap L. Bianchi Present\n", phone.Screen);
            Assert.Contains("tap M. Rossi Late\n", phone.Screen);
            Assert.Contains("tap P. Verdi Not counted\n", phone.Screen);
            // Three backs return to the team menu, where Squad can be tapped.
            phone.Do("back");
            phone.Do("back");
            phone.Do("back");
            phone.Tap("Squad");
            phone.Tap("P. Verdi");
            // Because P. Verdi was not counted, that training adds no absence.
            Assert.Matches(@"Absences\n  0\n", phone.Screen);
        }
    }

    [Fact]
    public void NotesForAPlayerAnEventAndAGameWithAPhoto()
    {
        AddPlayers();
        // A meeting at 18:00 and a home friendly at 10:00, both today.
        Send(new CalendarRequestor(), r => r.CreateGenericEvent(StandInServer.Form(("TITLE", "Meeting"), ("DT", DateTime.Today.AddHours(18)))));
        Send(new CalendarRequestor(), r => r.CreateFriendlyGame(StandInServer.Form(("TITLE", "Rovers"), ("DT", DateTime.Today.AddHours(10)),
            ("LOC", Locations.Home), ("TIMES", 2), ("MIN", 45))));
        string photo = Path.Combine(data, "photo.png");
        byte[] bytes = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");
        // These bytes are written to the photo file and later compared with what the note stores.
        File.WriteAllBytes(photo, bytes);

        using var phone = OpenTeam();
        phone.Tap("Squad");
        phone.Tap("M. Rossi");
        phone.Tap("Notes");
        phone.Tap("New note");
        phone.Tap("Save note");
        // A note with no title is refused.
        Assert.Contains("toast: The note needs a title", phone.Screen);
        phone.Type("Title", "Injury");
        phone.Type("Text", "Left ankle");
        // The photo file is given to the phone before the image button is tapped.
        phone.Do("photo " + photo);
        phone.Tap("fa_image");
        phone.Tap("Save note");
        Assert.Equal("NoteListPage", phone.Page);
        phone.Tap("Injury");
        Assert.Contains("entry Injury\n", phone.Screen);
        Assert.Contains("editor Left ankle\n", phone.Screen);
        Assert.Contains("tap Image\n", phone.Screen);
        // The note holds exactly the photo's bytes.
        Assert.Equal(bytes, AppInstance.Instance.Notes[0].Image);

        // Four backs return to the team menu, where OpenToday starts.
        phone.Do("back");
        phone.Do("back");
        phone.Do("back");
        phone.Do("back");
        OpenToday(phone);
        phone.Tap("Meeting");
        phone.Tap("New note");
        phone.Type("Title", "Agenda");
        phone.Tap("Save note");
        // The note's row begins with its title followed by a space.
        Assert.Contains("tap Agenda ", phone.Screen);

        phone.Do("back");
        phone.Tap("Rovers");
        Assert.Equal("GameResumePage", phone.Page);
        phone.Tap("Show");
        // Opening the game's notes prints no "host:" line, and neither does going back below.
        Assert.DoesNotContain("host:", phone.Tap("Notes"));
        phone.Tap("New note");
        phone.Type("Title", "Tactics");
        phone.Tap("Save note");
        Delete(phone, "Tactics", "Delete note");
        Assert.DoesNotContain("Tactics", phone.Screen);
        Assert.DoesNotContain("host:", phone.Do("back"));
        Assert.Equal("GameResumePage", phone.Page);

        // The server keeps the player's note with its photo.
        var player = AppInstance.Instance.Players.Find(p => p.Surname == "Rossi");
        // A fresh download of the player's notes, then GetContent, which fills in the note's
        // image.
        Send(new NotesRequestor(), r => r.DownloadNotes(player));
        var note = Assert.Single(AppInstance.Instance.Notes);
        Send(new NotesRequestor(), r => r.GetContent(note));
        Assert.Equal(bytes, note.Image);
    }

    [Fact]
    public void TournamentsAreCreatedUsedForAGameAndDeleted()
    {
        using (var phone = OpenTeam())
        {
            phone.Tap("Tournaments");
            phone.Tap("New tournament");
            phone.Type("Name", "League");
            Choose(phone, "Periods", "2");
            Choose(phone, "Minutes per period", "45");
            Choose(phone, "Extra time", "Yes");
            phone.Tap("Create");
            // The tournament is refused until the yellow cards for a ban are chosen.
            Assert.Contains("toast: Choose the yellow cards for a ban", phone.Screen);
            Choose(phone, "Yellow cards for a ban", "3");
            phone.Tap("Create");
            // The row lists minutes per period, periods, extra time and the cards for a ban.
            Assert.Contains("tap League M: 45' T: 2 Extra time: Yes Yellow cards for a ban: 3\n", phone.Screen);

            phone.Tap("New tournament");
            phone.Type("Name", "Cup");
            Choose(phone, "Yellow cards for a ban", "No ban");
            Choose(phone, "Periods", "2");
            Choose(phone, "Minutes per period", "30");
            Choose(phone, "Extra time", "No");
            phone.Tap("Create");
            Delete(phone, "Cup", "Delete tournament");
            Assert.DoesNotContain("Cup", phone.Screen);
            phone.Do("back");
            // After Cup is deleted, the Tournaments row counts one.
            Assert.Matches(@"tap Tournaments\n  1\n", phone.Screen);

            OpenToday(phone);
            phone.Tap("New event");
            Choose(phone, "Event type", "Competitive game");
            phone.Type("Opposing team", "United");
            phone.Type("Time", "15:00");
            Choose(phone, "Location", "Away");
            phone.Tap("Tournament");
            // The deleted Cup is no longer offered.
            Assert.DoesNotContain("Cup", phone.Screen);
            phone.Tap("League");
            phone.Tap("Create");
            Assert.Contains("tap United 15:00 League\n", phone.Screen);
        }

        using (var phone = OpenTeam(Directory.CreateTempSubdirectory("phone").FullName))
        {
            phone.Tap("Tournaments");
            // A phone with no saved state still shows League and not Cup, so the server kept only
            // League.
            Assert.Contains("tap League M: 45'", phone.Screen);
            Assert.DoesNotContain("Cup", phone.Screen);
        }
    }
}
