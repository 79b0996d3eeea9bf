/*
 * Checks the season statistics and rankings pages by reading the printed screen, after PlaySeason
 * has built a whole season on the server with the client's requestors and GameInstance.
 * OpenTeamMenu signs up a new account for each test and plays the season as that user. It then
 * resets PostRequestor and clears AppInstance before a Phone logs in, so what the phone shows has
 * to come from the server. Figures and Rows flatten a page into one line, so a single Assert.Equal
 * checks it whole. The games fall on fixed dates, so the day/month labels in the played-games list
 * stay stable.
 */
using System.Text.RegularExpressions;
using BraceServerInterface;
using BraceUtils;
using Xunit;

namespace BraceTests;

/// <summary>
/// Jobs 19 and 20 through the phone stand-in against the server stand-in: season statistics with
/// their filters, the played games, and every ranking, after a season set up with the client's own
/// requestors (two reviewed competitive games and a training with presences).
/// </summary>
[Collection("AppState")]
public class SeasonJobTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder.
    /// </summary>
    private readonly string data = Directory.CreateTempSubdirectory("phone").FullName;

    /// <summary>
    /// Runs before each test, ahead of the SignUp and requestor calls in OpenTeamMenu.
    /// </summary>
    public SeasonJobTests() => StandInServer.Use();

    private Phone OpenTeamMenu()
    {
        // Each call signs up a new account, so the seasons played by the two tests never mix on
        // the server.
        string mail = StandInServer.SignUp();
        PlaySeason(mail);
        var phone = new Phone(data);
        phone.LogIn(mail);
        phone.Tap("Teams");
        phone.Tap("Juniors");
        Assert.Equal("TeamMenuPage", phone.Page);
        return phone;
    }

    /// <summary>The season statistics' labels, one line each, joined by spaces.</summary>
    private static string Figures(Phone phone)
    {
        Assert.Equal("SeasonStatsPage", phone.Page);
        string screen = phone.Screen.Substring(phone.Screen.LastIndexOf("== ", StringComparison.Ordinal));
        // Skip(1) drops the "== SeasonStatsPage" heading. TakeWhile stops at the page title, which
        // prints after the figures, and each kept line is trimmed of its indentation.
        return string.Join(" ", screen.Split('\n').Skip(1).TakeWhile(l => l != "  Season statistics").Select(l => l.Trim()));
    }

    /// <summary>
    /// Unlike Figures, this searches the whole Screen. The "P. " initial of the first name is
    /// dropped, so a row reads like "S09 2".
    /// </summary>
    private static string Rows(Phone phone) =>
        string.Join(", ", Regex.Matches(phone.Screen, @"\] tap P\. (S\d\d .+)").Select(m => m.Groups[1].Value));

    /// <summary>
    /// Seven time slots, each printed as a label line and a count line, make 14 lines, all N/a when
    /// no single tournament is chosen. League fills six slots and leaves the seventh N/a N/a; Cup
    /// uses the seventh for extra time.
    /// </summary>
    private const string NoSlots = "N/a N/a N/a N/a N/a N/a N/a N/a N/a N/a N/a N/a N/a N/a";

    [Fact]
    public void SeasonStatisticsFollowTheFiltersAndListThePlayedGames()
    {
        using Phone phone = OpenTeamMenu();
        phone.Tap("Statistics");
        // Totals of both games: scored 3 + 2 = 5, or 2.5 per game, with open play 2 of 5 = 40% (P9
        // in the League game, P10 in the Cup game), and the penalty, corner and own goal at 20%
        // each. Conceded 1 + 3 = 4, with penalty, free kick, open play and own goal at 25% each.
        Assert.Equal("Results Wins 1 50.0% Draws 0 0.0% Defeats 1 50.0% "
            + "Records Biggest win 3 - 1 Lions Heaviest defeat 2 - 3 Tigers Longest winning streak 1 Longest losing streak 1 "
            + "Goals scored Total 5 2.5 per game From open play 2 40.0% From penalties 1 20.0% From free kicks 0 0.0% From corners 1 20.0% Own goals 1 20.0% "
            + "Goals scored by time " + NoSlots + " "
            + "Goals conceded Total 4 2.0 per game From open play 1 25.0% From penalties 1 25.0% From free kicks 1 25.0% From corners 0 0.0% Own goals 1 25.0% "
            + "Goals conceded by time " + NoSlots + " "
            + "Cards Yellow cards 2 1.0 per game Red cards 1 0.5 per game", Figures(phone));
        phone.Tap("Played games");
        Assert.Equal("PlayedGamesPage", phone.Page);
        // The own score comes first even away: Tigers 2-3.
        Assert.Matches(@"\[1\] tap Lions 3-1 League 8/11\n\[2\] tap Tigers 2-3 Cup 15/11\n", phone.Screen);
        phone.Do("back");

        phone.Tap("Where");
        phone.Tap("Home");
        Assert.Equal("Results Wins 1 100.0% Draws 0 0.0% Defeats 0 0.0% "
            + "Records Biggest win 3 - 1 Lions Heaviest defeat N/a Longest winning streak 1 Longest losing streak 0 "
            + "Goals scored Total 3 3.0 per game From open play 1 33.3% From penalties 0 0.0% From free kicks 0 0.0% From corners 1 33.3% Own goals 1 33.3% "
            + "Goals scored by time " + NoSlots + " "
            + "Goals conceded Total 1 1.0 per game From open play 0 0.0% From penalties 1 100.0% From free kicks 0 0.0% From corners 0 0.0% Own goals 0 0.0% "
            + "Goals conceded by time " + NoSlots + " "
            + "Cards Yellow cards 1 1.0 per game Red cards 1 1.0 per game", Figures(phone));
        phone.Tap("Where");
        phone.Tap("Away");
        Assert.Equal("Results Wins 0 0.0% Draws 0 0.0% Defeats 1 100.0% "
            + "Records Biggest win N/a Heaviest defeat 2 - 3 Tigers Longest winning streak 0 Longest losing streak 1 "
            + "Goals scored Total 2 2.0 per game From open play 1 50.0% From penalties 1 50.0% From free kicks 0 0.0% From corners 0 0.0% Own goals 0 0.0% "
            + "Goals scored by time " + NoSlots + " "
            + "Goals conceded Total 3 3.0 per game From open play 1 33.3% From penalties 0 0.0% From free kicks 1 33.3% From corners 0 0.0% Own goals 1 33.3% "
            + "Goals conceded by time " + NoSlots + " "
            + "Cards Yellow cards 1 1.0 per game Red cards 0 0.0 per game", Figures(phone));
        phone.Tap("Played games");
        Assert.Matches(@"\[1\] tap Tigers 2-3 Cup 15/11\n  Played games\n", phone.Screen);
        phone.Do("back");

        // A tournament shows its time slots: League's six of 15', no extra time.
        phone.Tap("Where");
        phone.Tap("All");
        phone.Tap("Competition");
        // "tap" as the kind leaves buttons and checks out of the match.
        phone.Tap("League", "tap");
        // League splits 90 minutes into six slots of 15'. The goals at first-half 10 and at
        // second-half 25 and 40 (70', 85') fill slots one, five and six. The penalty conceded at
        // 30' is counted in [ 15' ; 30' ].
        Assert.Contains("Goals scored by time [ 1' ; 15' ] 1 [ 15' ; 30' ] 0 [ 30' ; 45' ] 0 [ 45' ; 60' ] 0 [ 60' ; 75' ] 1 [ 75' ; 90' ] 1 N/a N/a "
            + "Goals conceded Total 1 1.0 per game", Figures(phone));
        Assert.Contains("Goals conceded by time [ 1' ; 15' ] 0 [ 15' ; 30' ] 1 [ 30' ; 45' ] 0 [ 45' ; 60' ] 0 [ 60' ; 75' ] 0 [ 75' ; 90' ] 0 N/a N/a Cards", Figures(phone));
        Assert.StartsWith("Results Wins 1 100.0% Draws 0 0.0% Defeats 0 0.0%", Figures(phone));

        // Cup: six slots of 10' and the extra time.
        phone.Tap("Competition");
        phone.Tap("Cup", "tap");
        // Cup splits 60 minutes into slots of 10'. P10's goal at 20' is in [ 10' ; 20' ] and P9's
        // penalty in extra time. The goals conceded at 5', 25' and 28' are counted 1, 0 and 2.
        Assert.Contains("Goals scored by time [ 1' ; 10' ] 0 [ 10' ; 20' ] 1 [ 20' ; 30' ] 0 [ 30' ; 40' ] 0 [ 40' ; 50' ] 0 [ 50' ; 60' ] 0 Extra time 1 "
            + "Goals conceded Total 3 3.0 per game", Figures(phone));
        Assert.Contains("Goals conceded by time [ 1' ; 10' ] 1 [ 10' ; 20' ] 0 [ 20' ; 30' ] 2 [ 30' ; 40' ] 0 [ 40' ; 50' ] 0 [ 50' ; 60' ] 0 Extra time 0 Cards", Figures(phone));
        Assert.StartsWith("Results Wins 0 0.0% Draws 0 0.0% Defeats 1 100.0%", Figures(phone));

        // Cup at home: nothing played.
        phone.Tap("Where");
        // The filters combine: Cup and Home together match no game, so the records read N/a and
        // the streaks 0.
        phone.Tap("Home");
        Assert.StartsWith("Results Wins 0 0.0% Draws 0 0.0% Defeats 0 0.0% Records Biggest win N/a Heaviest defeat N/a Longest winning streak 0 Longest losing streak 0 "
            + "Goals scored Total 0 0.0 per game", Figures(phone));
        phone.Tap("Played games");
        // With no games, the page title follows the heading directly.
        Assert.Matches(@"== PlayedGamesPage\n  Played games\n", phone.Screen);
    }

    [Fact]
    public void RankingsListEveryPlayerForEveryRanking()
    {
        using Phone phone = OpenTeamMenu();
        phone.Tap("Rankings");
        Assert.Equal("RankingsPage", phone.Page);
        // By hand from PlaySeason; players not named follow, with 0, by name. Minutes: the League
        // game lasts 90', the Cup game 60' (its extra time is not counted); P11 leaves at 65', P12
        // plays 25', P8 is sent off at 87', P1 leaves the Cup game at half time and P13, called up
        // only there, plays its second half. Grades: P9 8 and 9, P1 6 and 5.
        var expected = new (string Ranking, string Rows)[]
        {
            ("Goals scored", "S09 2, S10 1, S12 1"),
            ("Assists", "S09 1, S10 1"),
            ("Own goals", "S04 1"),
            ("Goals conceded", "S01 4"),
            ("Clean sheets", "S13 1"),
            ("Yellow cards", "S05 1, S09 1"),
            ("Red cards", "S08 1"),
            ("Appearances", "S01 2, S02 2, S03 2, S04 2, S05 2, S06 2, S07 2, S08 2, S09 2, S10 2, S11 2, S12 1, S13 1"),
            ("Minutes played", "S02 150, S03 150, S04 150, S05 150, S06 150, S07 150, S09 150, S10 150, S08 147, S11 125, S01 120, S13 30, S12 25"),
            ("Minutes on call-ups", "S02 100.0%, S03 100.0%, S04 100.0%, S05 100.0%, S06 100.0%, S07 100.0%, S09 100.0%, S10 100.0%, S08 98.0%, S11 83.3%, S01 80.0%, S13 50.0%, S12 16.7%"),
            ("Minutes on all games", "S02 100.0%, S03 100.0%, S04 100.0%, S05 100.0%, S06 100.0%, S07 100.0%, S09 100.0%, S10 100.0%, S08 98.0%, S11 83.3%, S01 80.0%, S13 20.0%, S12 16.7%"),
            ("Training attendance", "S01 1, S02 1, S03 1, S04 1, S05 1, S06 1, S07 1, S08 1, S09 1, S10 1"),
            ("Average grade", "S09 8.5, S12 7, S13 7, S01 5.5"),
            ("Man of the match", "S09 1, S13 1"),
        };
        // The percentages in expected come from these minutes. S08 has 147 of 150 = 98.0%, and S11
        // 125 of 150 = 83.3%. S13 has 30 of the 60 Cup minutes, or 50.0% of its call-ups, but 30
        // of 150, or 20.0%, of all games. S12, called up for both games, has 25 of 150 = 16.7%
        // either way.
        foreach (var (ranking, rows) in expected)
        {
            // Goals scored is the ranking the page opens on; every other one is reached through
            // the list.
            if (ranking != "Goals scored")
            {
                // The bottom button (the last element) opens the list of rankings.
                phone.Do("tap " + Regex.Matches(phone.Screen, @"^\[(\d+)\]", RegexOptions.Multiline).Last().Groups[1].Value);
                phone.Tap(ranking, "tap");
            }
            // Players missing from rows are appended with 0 in squad order. For Red cards, this
            // adds ", S01 0" to ", S07 0" and ", S09 0" to ", S13 0". Two-digit surnames keep, for
            // example, S01 from matching inside S10.
            string others = string.Join("", Enumerable.Range(1, 13).Select(i => $"S{i:00}").Where(p => !rows.Contains(p)).Select(p => $", {p} 0"));
            Assert.Equal(rows + others, Rows(phone));
            // The chosen ranking's name is the last line of the screen.
            Assert.EndsWith($"tap {ranking}\n", phone.Screen);
        }
    }

    /// <summary>
    /// On an account made by SignUp: team Juniors with players P1 to P13 (P1 the keeper, first
    /// eleven on the field), tournaments League (2 x 45, no extra time) and Cup (2 x 30, extra
    /// time), a home League win 3-1 on 8/11 against Lions, an away Cup defeat 2-3 on 15/11 against
    /// Tigers (after extra time), both reviewed, and a training on 10/11 with presences.
    /// </summary>
    private static void PlaySeason(string mail)
    {
        AppInstance.Instance.UserMail = mail;
        AppInstance.Instance.UserPassword = "password1";
        // The user info is fetched before the team is created on this account.
        new UserRequestor().DownloadUserinfo();
        StandInServer.Fetch();
        new TeamRequestor().CreateTeam(StandInServer.Form(("NAME", "Juniors"), ("DATE", new DateTime(2026, 8, 1))));
        StandInServer.Fetch();
        AppInstance.Instance.SelectedTeam = AppInstance.Instance.Teams[0];
        int teamId = AppInstance.Instance.SelectedTeam.Id;
        for (int i = 1; i <= 13; i++)
        {
            // Each player is born on a different day of January 2010. Only P1 is a goalkeeper.
            new PlayersRequestor().CreatePlayer(StandInServer.Form(("NAME", "P" + i), ("SUR", "S" + i.ToString("00")), ("BIR", new DateTime(2010, 1, i)),
                ("SEX", Sex.Male), ("POS", i == 1 ? Positions.Goalkeeper : Positions.Midfielder)), true, teamId);
            StandInServer.Fetch();
        }
        AddTournament("League", 45, false);
        // Both tournaments get three yellow cards per disqualification and two periods. Only Cup
        // has extra time, which is why only its view prints an Extra time slot.
        AddTournament("Cup", 30, true);
        StandInServer.Fetch();
        var calendar = new CalendarRequestor();
        // Game passes the same DT of 2000-01-01 15:00 for both games, yet they list as 8/11 and
        // 15/11, so the date comes from SelectedDay.
        AppInstance.Instance.SelectedDay = new DateTime(2026, 11, 8);
        calendar.CreateCompetitiveGame(Game("Lions", Locations.Home, "League"));
        StandInServer.Fetch();
        AppInstance.Instance.SelectedDay = new DateTime(2026, 11, 15);
        calendar.CreateCompetitiveGame(Game("Tigers", Locations.Away, "Cup"));
        StandInServer.Fetch();
        AppInstance.Instance.SelectedDay = new DateTime(2026, 11, 10);
        calendar.CreateTrainingSession(StandInServer.Form(("DT", new DateTime(2026, 11, 10, 18, 0, 0))));
        StandInServer.Fetch();
        // The squad and calendar are downloaded again, so GetSquad, GetToDoGames and GetCalendar
        // below see what was just created.
        new PlayersRequestor().DownloadSquad();
        new CalendarRequestor().DownloadCalendarEvents();
        StandInServer.Fetch();
        // The squad must keep creation order: P(1) is index 0, the first player created.
        int P(int i) => AppInstance.Instance.GetSquad()[i - 1].Id;

        // Juniors - Lions at home: 3-1; P12 comes on for P11, P8 is sent off.
        GameInstance g = StartGame("Lions", 12);
        At(g, GameTimes.FirstTime, 10); g.CreateGoal(GoalOn.Action, true, P(9)); g.AddAssistman(P(10));
        At(g, GameTimes.FirstTime, 30); g.CreateGoal(GoalOn.Penalty, false);
        At(g, GameTimes.FirstTime, 40); g.BookPlayer(P(5), false);
        At(g, GameTimes.SecondTime, 20); g.SubstitutePlayer(P(12), P(11));
        At(g, GameTimes.SecondTime, 25); g.CreateGoal(GoalOn.Corner, true, P(12));
        // An Autogoal marked true counts for Juniors. The false one at 605, credited to P4, is the
        // S04 own goal in the rankings.
        At(g, GameTimes.SecondTime, 40); g.CreateGoal(GoalOn.Autogoal, true);
        // true makes this a red card; the false calls at 593 and 607 are yellows.
        At(g, GameTimes.SecondTime, 42); g.BookPlayer(P(8), true);
        EndGame(g, new() { [P(1)] = 6, [P(9)] = 8, [P(12)] = 7 }, P(9));

        // Away at the Tigers: 2-3 after extra time; P13 takes over in goal at the second time.
        g = StartGame("Tigers", 12, 13);
        At(g, GameTimes.FirstTime, 5); g.CreateGoal(GoalOn.FreeKick, false);
        At(g, GameTimes.FirstTime, 20); g.CreateGoal(GoalOn.Action, true, P(10)); g.AddAssistman(P(9));
        At(g, GameTimes.FirstTime, 25); g.CreateGoal(GoalOn.Action, false);
        At(g, GameTimes.FirstTime, 28); g.CreateGoal(GoalOn.Autogoal, false, P(4));
        At(g, GameTimes.SecondTime, 1); g.SubstitutePlayer(P(13), P(1));
        At(g, GameTimes.SecondTime, 10); g.BookPlayer(P(9), false);
        At(g, GameTimes.ExtraTime, 3); g.CreateGoal(GoalOn.Penalty, true, P(9));
        EndGame(g, new() { [P(1)] = 5, [P(9)] = 9, [P(13)] = 7 }, P(13));

        // Training: P1 to P10 present, P11 late, P12 and P13 absent.
        var session = AppInstance.Instance.GetCalendar(false).OfType<TrainingSession>().Single();
        // P1 to P10 are Present, and only they score 1 in Training attendance; OnDelay P11 and
        // absent P12 and P13 show 0.
        var presences = Enumerable.Range(1, 13).Select(i => new TrainingPresenceItem
        {
            PlayerId = P(i), Status = i <= 10 ? PresenceStatus.Present : i == 11 ? PresenceStatus.OnDelay : PresenceStatus.Absent
        }).ToList();
        var trainingRequestor = new TrainingRequestor();
        trainingRequestor.SavePresences(presences, session);
        StandInServer.Fetch();
        Assert.Null(trainingRequestor.ServerError);
        // Both resets make the next Phone start empty and load everything from the server.
        PostRequestor.Instance.Reset();
        AppInstance.ClearInstance();
    }

    private static void AddTournament(string name, int minutes, bool extraTime) =>
        new TournamentRequestor().CreateTournament(StandInServer.Form(("NAME", name), ("YC", 3), ("MIN", minutes), ("TIMES", 2), ("ET", extraTime)));

    private static MyDictionary Game(string title, Locations location, string tournament) =>
        StandInServer.Form(("TITLE", title), ("DT", new DateTime(2000, 1, 1, 15, 0, 0)), ("LOC", location),
            ("TOU_ID", AppInstance.Instance.GetTournaments(false).Single(t => t.Name == tournament)));

    /// <summary>As the phone starts a game: the first formation, then the summoned bench players (by squad number).</summary>
    private static GameInstance StartGame(string title, params int[] bench)
    {
        AppInstance.Instance.StartNewGame(AppInstance.Instance.GetToDoGames().Single(x => x.Title == title));
        GameInstance g = AppInstance.Instance.GameOngoing;
        AppInstance.Instance.GenerateConcreteFormations();
        g.SetInitialFormation(AppInstance.Instance.ConcreteFormations[0]);
        var squad = AppInstance.Instance.GetSquad();
        // Only the squad numbers given in bench are Selected; every other bench player is left out
        // of the call-up.
        g.SetSummons(g.GetSummonsOnBench().Select(p => new PlayerSelectableItem(p) { Selected = bench.Any(i => squad[i - 1].Id == p.Id) }).ToList());
        g.Ongoing = true;
        return g;
    }

    private static void At(GameInstance g, GameTimes time, int minute)
    {
        // NextTime runs until the wanted period, then the clock moves by the difference. For
        // example, at first-half minute 10, asking for 30 adds 20. Each call here asks for a
        // period or minute no earlier than the last.
        while (g.time != time)
            g.NextTime();
        g.AddMinutes(minute - g.minute);
    }

    /// <summary>As GamePage saves a game and GameResumePage reviews it.</summary>
    private static void EndGame(GameInstance g, Dictionary<int, int> grades, int manOfTheMatch)
    {
        var game = new GameRequestor();
        // The game must be saved before the review, so its Fetch and error check come first.
        game.SendGameEventsAndSummons(g.Game, g.OwnTeamScore, g.OpposingTeamScore, g.GameEvents, g.GetPlayerSummons());
        StandInServer.Fetch();
        Assert.Null(game.ServerError);
        var review = new GameReviewRequestor();
        review.SetGame(g.Game);
        // The grades and the man-of-the-match requests go out before a single Fetch, and one check
        // on ServerError covers both.
        review.SendGrades(grades.Select(x => new PlayerGradeItem { PlayerId = x.Key, Grade = x.Value }).ToList());
        review.SaveManOfTheMatch(AppInstance.Instance.GetPlayerById(manOfTheMatch));
        StandInServer.Fetch();
        Assert.Null(review.ServerError);
        // Drops the ongoing game, so the next StartGame begins from a new GameInstance.
        AppInstance.Instance.RemoveOnGoingGame();
    }
}
