/*
 * Drives the app through Phone, which reads the printed screen and taps elements by their text,
 * against StandInServer, checking formations, a played game and its review. The constructor builds
 * fresh state on the server for each test. It signs up an account, writes its credentials into the
 * AppInstance singleton, and creates a team, fourteen players, a tournament and two games with the
 * app's own requestors. A StandInServer.Fetch after each step lets the next step read the results
 * from AppInstance. Every Phone in a test starts on the same data folder, so a later Phone started
 * without logging in shows what the earlier one kept or what the server returns.
 */
using System.Text.RegularExpressions;
using BraceServerInterface;
using BraceUtils;
using BraceVisualConcept;
using Xunit;

namespace BraceTests;

/// <summary>
/// Jobs 16 to 18 through the phone stand-in against the server stand-in: formations, playing a
/// game, reviewing it.
/// </summary>
[Collection("AppState")]
public class GameJobTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder, shared by every
    /// Phone that test opens.
    /// </summary>
    private readonly string data = Directory.CreateTempSubdirectory("phone").FullName;
    private readonly string mail;

    /// <summary>
    /// An account with the team Juniors (its season starts this month), a squad of 14 (P01 the
    /// goalkeeper, P02-P06 defenders, P07-P10 midfielders, P11-P14 forwards), the tournament
    /// League (a disqualification every 2 yellow cards) and its games "Game one" today and
    /// "Game two" in a week, made in-process as the app makes them.
    /// </summary>
    public GameJobTests()
    {
        StandInServer.Use();
        mail = StandInServer.SignUp();
        var app = AppInstance.Instance;
        (app.UserMail, app.UserPassword, app.TeamsMaxNumber, app.MaxPlayerNumber) = (mail, "password1", 3, 30);
        new TeamRequestor().CreateTeam(StandInServer.Form(("NAME", "Juniors"), ("DATE", new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1))));
        // Fetch must come before Teams[0] is read, because the selected team's Id is what each
        // CreatePlayer call below receives.
        StandInServer.Fetch();
        app.SelectedTeam = app.Teams[0];
        for (int i = 1; i <= 14; i++)
        {
            // The conditions are tested in order: i = 6 stops at the defender test, and i = 11
            // falls through to Forward.
            var position = i == 1 ? Positions.Goalkeeper : i <= 6 ? Positions.Defender : i <= 10 ? Positions.Midfielder : Positions.Forward;
            // Surnames are padded to two digits because Find matches by Contains, so tapping "P1"
            // would also hit P10 to P14. The regexes in Field and Rows expect exactly two digits.
            new PlayersRequestor().CreatePlayer(StandInServer.Form(("NAME", "N"), ("SUR", $"P{i:00}"), ("BIR", new DateTime(2010, 1, 1)),
                ("SEX", Sex.Male), ("POS", position)), true, app.SelectedTeam.Id);
        }
        // MIN 45 and TIMES 2 make 90 minutes, so the third period of the game test is extra time
        // and its minute 3 prints as 93'.
        new TournamentRequestor().CreateTournament(StandInServer.Form(("NAME", "League"), ("YC", 2), ("MIN", 45), ("TIMES", 2), ("ET", true)));
        StandInServer.Fetch();
        // DT is always today at 15:00, so the day each game falls on comes from SelectedDay, set
        // just before each call: today for Game one and seven days later for Game two.
        foreach (var (title, day) in new[] { ("Game one", 0), ("Game two", 7) })
        {
            app.SelectedDay = DateTime.Today.AddDays(day);
            new CalendarRequestor().CreateCompetitiveGame(StandInServer.Form(("TITLE", title), ("DT", DateTime.Today.AddHours(15)),
                ("LOC", Locations.Home), ("TOU_ID", app.Tournaments[0])));
            StandInServer.Fetch();
        }
    }

    /// <summary>
    /// Only the first Phone of a test needs logIn. Later Phones on the same folder open past the
    /// login page, and the assert checks that the walk reached the team menu.
    /// </summary>
    private Phone OpenTeam(bool logIn = false)
    {
        var phone = new Phone(data);
        if (logIn)
        {
            phone.LogIn(mail);
        }
        phone.Tap("Teams");
        phone.Tap("Juniors");
        Assert.Equal("TeamMenuPage", phone.Page);
        return phone;
    }

    /// <summary>The players on the field, in slot order (list rows print as "N. P01 ...").</summary>
    private static string Field(Phone phone) =>
        string.Join(" ", Regex.Matches(phone.Screen.Substring(phone.Screen.LastIndexOf("== ")), @"\] tap (P\d\d)\n").Select(m => m.Groups[1].Value));

    /// <summary>
    /// Counts matches on the last printed screen only, from its last "== " heading. Multiline lets
    /// a pattern ending in $ match at each line end, so @"\d+'$" counts one match per history row.
    /// </summary>
    private static int Rows(Phone phone, string pattern) =>
        Regex.Matches(phone.Screen.Substring(phone.Screen.LastIndexOf("== ")), pattern, RegexOptions.Multiline).Count;

    [Fact]
    public void FormationsArePickedPlacedBenchedSavedAndOpenedAgain()
    {
        using (var phone = OpenTeam(logIn: true))
        {
            phone.Tap("Formations");
            Assert.Equal("FormationEditorPage", phone.Page);
            // Before any change the field holds P01 to P11 in squad order, which leaves P12 to P14
            // on the bench.
            Assert.Equal("P01 P02 P03 P04 P05 P06 P07 P08 P09 P10 P11", Field(phone));
            // Tapping the label of the current pattern opens the choice, and 4-4-2 then replaces
            // it in the label.
            phone.Tap("Formation 3-3-1-3");
            phone.Tap("4-4-2");
            Assert.Contains("tap Formation 4-4-2", phone.Screen);

            // The later field check shows what these taps do: P02 and P03 trade slots, and P11's
            // slot goes to P13, picked from the bench.
            phone.Tap("P02");
            phone.Tap("P03");
            phone.Tap("P11");
            phone.Tap("See the bench");
            Assert.Equal("BenchPage", phone.Page);
            Assert.Equal(3, Rows(phone, @"tap N\. P1[234] Forward$"));
            phone.Tap("P13");
            Assert.Equal("P01 P03 P02 P04 P05 P06 P07 P08 P09 P10 P13", Field(phone));

            // A side of seven with a back three shows all seven players.
            phone.Tap("Option 1");
            phone.Tap("2");
            phone.Tap("Players 11");
            phone.Tap("7");
            Assert.Contains("tap Formation 3-2-1", phone.Screen);
            Assert.Equal("P01 P02 P03 P04 P05 P06 P07", Field(phone));

            phone.Tap("Save formations");
            Assert.Contains("toast: Formations saved", phone.Screen);
            phone.Do("back");
            phone.Tap("Formations");
            // Reopening shows the first formation again, with its swaps kept.
            Assert.Equal("P01 P03 P02 P04 P05 P06 P07 P08 P09 P10 P13", Field(phone));
        }

        // Another start downloads them from the server.
        using (var phone = OpenTeam())
        {
            phone.Tap("Formations");
            // After the restart, both formations come back: the first as 4-4-2 with its swaps, the
            // second with 7 players.
            Assert.Contains("tap Formation 4-4-2", phone.Screen);
            Assert.Equal("P01 P03 P02 P04 P05 P06 P07 P08 P09 P10 P13", Field(phone));
            phone.Tap("Option 1");
            phone.Tap("2");
            Assert.Contains("tap Players 7", phone.Screen);
            Assert.Equal("P01 P02 P03 P04 P05 P06 P07", Field(phone));
        }
    }

    [Fact]
    public void AGameIsPlayedPausedResumedAfterARestartSavedAndAnotherDeleted()
    {
        using (var phone = OpenTeam(logIn: true))
        {
            phone.Tap("Games to play");
            phone.Tap("Game one");
            Assert.Equal("FormationSelectionPage", phone.Page);
            phone.Tap("Use this formation");
            Assert.Equal("SummonSelectionPage", phone.Page);
            // Bench players start ticked, so this tap unticks P14 and leaves two forwards ticked,
            // P12 and P13.
            phone.Tap("P14"); // left out
            Assert.Equal(2, Rows(phone, @"Forward ✓$"));
            phone.Tap("Start the game");
            Assert.Equal("GamePage", phone.Page);

            phone.Tap("P11");
            phone.Tap("Goal scored");
            phone.Tap("Open play");
            phone.Tap("Select who made the assist");
            phone.Tap("P10");
            Assert.Contains("toast: Score updated", phone.Screen);
            // Two goals are conceded, one after a corner and one own goal through P02, which gives
            // the score 1 - 2 checked next.
            phone.Tap("P01");
            phone.Tap("Goal conceded");
            phone.Tap("Corner");
            phone.Tap("P02");
            phone.Tap("Own goal");
            Assert.Matches(@"  1\n  -\n  2\n", phone.Screen);
            // fa_caret_right moves to the next period: the first tap reaches the second half, the
            // one at 164 extra time.
            phone.Tap("fa_caret_right"); // the second half
            // The yellow for P03 and the red for P04 are what Game two later reads as warned and
            // disqualified.
            phone.Tap("P03");
            phone.Tap("Yellow card");
            phone.Tap("P04");
            phone.Tap("Red card");
            phone.Tap("P01");
            phone.Tap("Penalty saved");
            phone.Tap("P05");
            phone.Tap("Penalty missed");
            phone.Tap("P07");
            phone.Tap("Swap position");
            phone.Tap("P08");
            phone.Tap("P09");
            phone.Tap("Substitution");
            phone.Tap("P12");
            // The swap puts P08 in P07's slot and P07 in P08's, and the substitution puts P12 in
            // P09's slot.
            Assert.Equal("P01 P02 P03 P04 P05 P06 P08 P07 P12 P10 P11", Field(phone));
            phone.Tap("fa_caret_right"); // extra time, minute 3
            // Two minute steps take extra time to its minute 3, which the history prints as 93',
            // that is 90 League minutes plus 3.
            phone.Tap("fa_angle_right");
            phone.Tap("fa_angle_right");
            phone.Tap("P01");
            phone.Tap("Penalty saved");
            phone.Tap("Formation 3-3-1-3");
            phone.Tap("4-4-2");

            phone.Tap("Other options");
            phone.Tap("Bench");
            Assert.Equal("GameBenchPage", phone.Page);
            Assert.Contains("tap N. P09 Midfielder", phone.Screen);
            Assert.Contains("tap N. P13 Forward", phone.Screen);
            phone.Do("back");
            phone.Tap("Other options");
            phone.Tap("Game history");
            // Eleven rows: one goal, two conceded, two cards, three penalties, the swap, the
            // substitution and the formation change.
            Assert.Equal(11, Rows(phone, @"\d+'$"));
            Assert.Contains("tap N. P11 Open play Assist: N. P10 1'", phone.Screen);
            Assert.Matches(@"tap .*N. P01.* 93'\n", phone.Screen);
            Assert.Contains("tap Goal conceded Corner 1'", phone.Screen);
            // The last event is the formation change, so 10 rows remain and going back shows
            // 3-3-1-3 again. That is why 4-4-2 is chosen once more.
            phone.Tap("Delete last event");
            Assert.Equal(10, Rows(phone, @"\d+'$"));
            phone.Do("back");
            Assert.Contains("tap Formation 3-3-1-3", phone.Screen);
            phone.Tap("Formation 3-3-1-3");
            phone.Tap("4-4-2");

            phone.Tap("Other options");
            phone.Tap("Pause and resume later");
            Assert.Equal("ToBePlayedGamesPage", phone.Page);
            Assert.Contains("tap Game one In progress", phone.Screen);
            Assert.DoesNotContain("Game two", phone.Screen);
            phone.Do("back");
            Assert.Matches(@"tap Games to play\n  1\n", phone.Screen);
        }

        // After a restart the paused game is resumed from the games to be played, and saved.
        using (var phone = OpenTeam())
        {
            phone.Tap("Games to play");
            phone.Tap("Game one In progress");
            Assert.Equal("GamePage", phone.Page);
            // The resumed game keeps the score, the re-chosen 4-4-2 and extra time. Its 11 rows
            // are the 10 left after the deletion plus the second formation change.
            Assert.Matches(@"  1\n  -\n  2\n", phone.Screen);
            Assert.Contains("tap Formation 4-4-2", phone.Screen);
            Assert.Contains("  Extra time", phone.Screen);
            phone.Tap("Other options");
            phone.Tap("Game history");
            Assert.Equal(11, Rows(phone, @"\d+'$"));
            Assert.Matches(@"tap .*N. P01.* 93'\n", phone.Screen);
            phone.Do("back");
            phone.Tap("Other options");
            phone.Tap("End and save the game");
            Assert.Equal("ToBePlayedGamesPage", phone.Page);
            Assert.DoesNotContain("Game one", phone.Screen);

            // The next game of the tournament: P04 (sent off) is disqualified, P03 (one yellow
            // of two) warned; they show booked.
            phone.Tap("Game two");
            Assert.Contains("toast: Disqualifications updated", phone.Screen);
            var formation = AppInstance.Instance.ConcreteFormations[0];
            Assert.True(formation.OnFieldPlayers.Single(p => p.Surname == "P04").IsRedBooked);
            Assert.True(formation.OnFieldPlayers.Single(p => p.Surname == "P03").IsYellowBooked);
            phone.Tap("Use this formation");
            // Game two is started, paused and then deleted, after which it lists under League
            // rather than In progress.
            phone.Tap("Start the game");
            phone.Tap("Other options");
            phone.Tap("Pause and resume later");
            phone.Tap("Game two In progress");
            phone.Tap("Other options");
            phone.Tap("Delete the game");
            Assert.Equal("ToBePlayedGamesPage", phone.Page);
            Assert.Contains("tap Game two League", phone.Screen);
        }

        // The server holds the game: its events, and everyone who played ungraded.
        var played = AppInstance.Instance.Calendar.OfType<GameItem>().Single(g => g.Title == "Game one");
        Assert.True(played.WasPlayed);
        var review = new GameReviewRequestor();
        review.SetGame(played);
        review.DownloadData();
        StandInServer.Fetch();
        Assert.Equal(9, AppInstance.Instance.GameEvents.Count);
        // Twelve grades: the eleven starters plus P12, who came on; P13 and P14 never played.
        Assert.Equal(12, AppInstance.Instance.Grades.Count);

        using (var phone = OpenTeam())
        {
            phone.Tap("Games to play");
            Assert.Contains("tap Game two League", phone.Screen);
            Assert.DoesNotContain("In progress", phone.Screen);
        }
    }

    [Fact]
    public void APlayedGameIsReviewedWithGradesManOfTheMatchAndANote()
    {
        // Game one played in-process: a goal without an assist, a goal conceded, a yellow card.
        var app = AppInstance.Instance;
        // Game one is first, as today's game.
        var game = app.GetToDoGames()[0];
        app.StartNewGame(game);
        app.GenerateConcreteFormations();
        var ongoing = app.GameOngoing;
        ongoing.SetInitialFormation(app.ConcreteFormations[0]);
        // The bench list is passed back unchanged, as the phone does when no one is unticked.
        ongoing.SetSummons(ongoing.GetSummonsOnBench().Cast<PlayerSelectableItem>().ToList());
        int Id(string surname) => app.Squad.Single(p => p.Surname == surname).Id;
        // The clock is never moved, so all three events happen at minute 1, the 1' that the review
        // rows print.
        ongoing.CreateGoal(GoalOn.Action, true, Id("P11"));
        ongoing.CreateGoal(GoalOn.Corner, false);
        ongoing.BookPlayer(Id("P03"), false);
        new GameRequestor().SendGameEventsAndSummons(game, ongoing.OwnTeamScore, ongoing.OpposingTeamScore, ongoing.GameEvents, ongoing.GetPlayerSummons());
        StandInServer.Fetch();
        // Dropping the ongoing game after the send leaves nothing in progress in AppInstance when
        // the phones open.
        app.RemoveOnGoingGame();

        void OpenReview(Phone phone)
        {
            phone.Tap("Calendar");
            // Find with an empty text returns the first tap element. Adding Day - 1 counts on to
            // today's cell; for example, with a first tap of 5 on the 12th, this taps 16.
            phone.Do($"tap {phone.Find("tap", "", 0) + DateTime.Today.Day - 1}");
            phone.Tap("Game one");
            Assert.Equal("GameResumePage", phone.Page);
        }

        using (var phone = OpenTeam(logIn: true))
        {
            OpenReview(phone);
            // 1 - 1: P11's goal against the corner goal; the yellow card does not change the
            // score.
            Assert.Matches(@"  1\n  -\n  1\n", phone.Screen);
            Assert.Contains("tap N. P11 Open play 1'\n", phone.Screen);
            Assert.Contains("tap Goal conceded Corner 1'\n", phone.Screen);
            Assert.Contains("tap N. P03 Yellow card 1'\n", phone.Screen);

            phone.Tap("Show History");
            phone.Tap("Grades");
            // Eleven ungraded rows: the starters, since no one came on.
            Assert.Equal(11, Rows(phone, @"No grade$"));
            // Seven taps raise P11 from no grade to 7.
            for (int i = 0; i < 7; i++)
                phone.Tap("P11");
            Assert.Contains("tap N. P11 7\n", phone.Screen);
            phone.Tap("Show Grades");
            phone.Tap("Man of the match");
            phone.Tap("Choose the man of the match");
            Assert.Equal("MomPageSelection", phone.Page);
            phone.Tap("P11");
            Assert.Contains("tap N. P11 Man of the match", phone.Screen);
            // Save grades stores both the grades and the man of the match, and the second Phone
            // checks that both come back.
            phone.Tap("Save grades");
            Assert.Contains("toast: Grades saved", phone.Screen);

            phone.Tap("Show Man of the match");
            phone.Tap("Notes");
            phone.Tap("New note");
            phone.Type("Title", "Good win");
            phone.Type("Text", "Pressing worked");
            phone.Tap("Save note");
            Assert.Contains("tap Good win", phone.Screen);
        }

        using (var phone = OpenTeam())
        {
            OpenReview(phone);
            phone.Tap("Show History");
            phone.Tap("Grades");
            Assert.Contains("tap N. P11 7\n", phone.Screen);
            phone.Tap("Show Grades");
            phone.Tap("Man of the match");
            Assert.Contains("tap N. P11 Man of the match", phone.Screen);
            phone.Tap("Show Man of the match");
            phone.Tap("Notes");
            Assert.Contains("tap Good win", phone.Screen);
        }
    }

    [Fact]
    public void EveryPatternOfEverySidePlacesAllItsPlayers()
    {
        // For each size in NUMBERS_INT, every pattern must yield exactly as many positions as
        // players. The message names the failing size and pattern.
        foreach (int number in AppConfig.FRC.NUMBERS_INT)
            foreach (string pattern in FormationBuilder.GetFormationPatternList(number))
                Assert.True(PlayerFieldPlacement.GeneratePositions(pattern, number).Count == number, $"{number}: {pattern}");
    }
}
