/*
 * Tests AppInstance directly, without the server: saving and restoring state, squads, per-team
 * lists, calendar helpers, tournaments, the game in progress, concrete formations and game events.
 * The constructor gives each test a new temp AppDataDirectory and clears the singleton before
 * reading AppInstance.Instance, so no state carries over between tests. Squads, calendars,
 * tournaments and the ongoing game are read through SelectedTeam, so the helpers add a team, fill
 * the player list and select the team before they set its squad. StartGame then builds a fixed 2-2
 * line-up of players 1 to 5.
 */
using BraceUtils;
using Xunit;

namespace BraceTests;

/// <summary>
/// Every class in this collection shares AppInstance.Instance, PostRequestor.Instance and the
/// BRACE_SERVER environment variable, so their tests run one at a time.
/// </summary>
[CollectionDefinition("AppState", DisableParallelization = true)]
public class AppStateCollection { }

/// <summary>
/// The app's state as the pages and requestors use it, on a fresh AppInstance in a folder of its own.
/// </summary>
[Collection("AppState")]
public class AppStateTests
{
    private readonly AppInstance app;

    public AppStateTests()
    {
        // The folder is set before the instance is cleared and rebuilt, so SaveInstance and
        // RestoreInstance in this test use a folder that no other test touches.
        AppInstance.AppDataDirectory = Directory.CreateTempSubdirectory("brace").FullName;
        AppInstance.ClearInstance();
        app = AppInstance.Instance;
    }

    /// <summary>
    /// The birthday's day equals the id: player 2 is born on March 2nd and player 3 on March 3rd,
    /// which the calendar test relies on. Ids must therefore stay between 1 and 31.
    /// </summary>
    private static PlayerItem Player(int id, Positions position = Positions.Defender) =>
        new PlayerItem { Id = id, Name = "N" + id, Surname = "S" + id, Position = position, Birthday = new DateTime(2000, 3, id) };

    /// <summary>
    /// A team with five players in its squad (the first a goalkeeper) and the team selected.
    /// </summary>
    private TeamItem SelectTeamWithSquad(int teamId = 1, int squadSize = 5)
    {
        var team = new TeamItem { Id = teamId, Name = "Team" + teamId, StartDate = new DateTime(2026, 8, 1) };
        app.AddTeam(team);
        // Ids run from 1 to squadSize, and only player 1 is a goalkeeper.
        for (int id = 1; id <= squadSize; id++)
            app.Players.Add(Player(id, id == 1 ? Positions.Goalkeeper : Positions.Defender));
        // The team is selected before SetSquad, since the squad belongs to the selected team.
        app.SelectedTeam = team;
        app.SetSquad(new List<PlayerItem>(app.Players));
        return team;
    }

    /// <summary>
    /// A started game on the 5-a-side line-up of players 1 to 5, with player 6 summoned on the bench.
    /// </summary>
    private GameInstance StartGame(GameItem game)
    {
        app.StartNewGame(game);
        // The pattern "2-2" takes players 1 to 5 in slots 1 to 5; with a squad of 6 the formation
        // puts player 6 on the bench, and with a squad of 5 the bench is empty.
        var formation = FormationBuilder.BuildConcreteFormation(new FormationItem
        {
            Id = 1, Pattern = "2-2", Player1 = 1, Player2 = 2, Player3 = 3, Player4 = 4, Player5 = 5
        });
        app.GameOngoing.SetInitialFormation(formation);
        // Every player on the formation's bench is summoned and selected.
        app.GameOngoing.SetSummons(formation.OnBenchPlayers.Select(p => new PlayerSelectableItem(p) { Selected = true }).ToList());
        // Ongoing is set last: a started game with Ongoing false still counts as no game under
        // way.
        app.GameOngoing.Ongoing = true;
        return app.GameOngoing;
    }

    [Fact]
    public void SavedStateIsRestoredAfterARestartWithItsPausedGame()
    {
        app.UserMail = "coach@example.org";
        app.UserPassword = "password1";
        app.LoginOk = true;
        app.UserName = "Coach";
        app.TeamsMaxNumber = 2;
        app.MaxPlayerNumber = 30;
        var team = SelectTeamWithSquad(squadSize: 6);
        // Two periods of 30 minutes.
        var game = new GameItem { Id = 7, Title = "Rivals", TournamentID = 0, Location = Locations.Home, DateTime = new DateTime(2026, 9, 1, 15, 0, 0), MinutesPerTime = 30, Times = 2 };
        app.AddCalendarEvent(game);
        app.AddCalendarEvent(new TrainingSession { Id = 8, DateTime = new DateTime(2026, 9, 2) });
        app.SetTournaments(new List<TournamentItem> { new TournamentItem { Id = 3, Name = "League", MinutesPerTime = 45, Times = 2 } });
        var ongoing = StartGame(game);
        // A goal for the home side by player 4, so the home score becomes "1".
        ongoing.CreateGoal(GoalOn.Action, true, 4);
        // Player 6 comes on for player 5, which changes the actual formation but not the initial
        // one.
        ongoing.SubstitutePlayer(6, 5);

        app.SaveInstance();
        // A restart: what the file holds is all that comes back.
        string path = Path.Combine(AppInstance.AppDataDirectory, AppConfig.LOCAL_FILE);
        // ClearInstance also wipes what was saved, as ClearedInstanceLeavesNothingToRestore shows,
        // so the file's text is read first and written back afterwards.
        string saved = File.ReadAllText(path);
        AppInstance.ClearInstance();
        File.WriteAllText(path, saved);
        var restored = AppInstance.Instance;
        restored.RestoreInstance();

        // All five restored login and limit values are checked in one tuple comparison.
        Assert.Equal(("coach@example.org", "password1", "Coach", 2, 30), (restored.UserMail, restored.UserPassword, restored.UserName, restored.TeamsMaxNumber, restored.MaxPlayerNumber));
        Assert.Equal(6, restored.Players.Count);
        Assert.Equal("Team1", Assert.Single(restored.Teams).Name);
        // The squad is read through SelectedTeam, so the restored team is selected before GetSquad
        // is called.
        restored.SelectedTeam = restored.Teams[0];
        Assert.Equal(6, restored.GetSquad().Count);
        // The game and the training session.
        Assert.Equal(2, restored.GetCalendar(false).Count);
        Assert.Equal("League", Assert.Single(restored.GetTournaments(false, false)).Name);
        Assert.False(restored.NoGameOnGoing());
        var paused = restored.GameOngoing;
        Assert.Equal(7, paused.Game.Id);
        Assert.Equal("1", paused.HomeTeamScore);
        Assert.Equal(new[] { 1, 2, 3, 4, 6 }, paused.ActualFormation.OnFieldPlayers.Select(p => p.Id));
        // The initial formation still holds player 5, while the actual one has player 6 in that
        // slot.
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, paused.InitialFormation.OnFieldPlayers.Select(p => p.Id));
    }

    [Fact]
    public void ClearedInstanceLeavesNothingToRestore()
    {
        app.UserMail = "coach@example.org";
        app.LoginOk = true;
        app.SaveInstance();
        AppInstance.ClearInstance();
        AppInstance.Instance.RestoreInstance();
        // After ClearInstance, a restore finds nothing and leaves the defaults.
        Assert.Equal(string.Empty, AppInstance.Instance.UserMail);
        Assert.Empty(AppInstance.Instance.Teams);
    }

    [Fact]
    public void SquadHelpersFollowPlayersInAndOutOfTheSquad()
    {
        SelectTeamWithSquad();
        var outsider = Player(9);
        app.Players.Add(outsider);
        // Player 9 is in the app's players but not in the squad, so it is the only one outside.
        Assert.Equal(outsider, Assert.Single(app.GetPlayerOutOfSquad()));

        app.AddPlayerToSquad(outsider);
        Assert.Same(outsider, app.GetPlayerInSquadById(9));
        Assert.Empty(app.GetPlayerOutOfSquad());

        // A deleted player leaves the squad as well.
        app.RemovePlayer(app.GetPlayerById(2));
        Assert.Null(app.GetPlayerInSquadById(2));
        app.RemovePlayerFromSquad(outsider);
        // Players 2 and 9 are gone, which leaves four.
        Assert.Equal(new[] { 1, 3, 4, 5 }, app.GetSquad().Select(p => p.Id));
        // Four squad players are reported as too few for the formations.
        Assert.False(app.EnoughPlayersNumberForFormations());
    }

    [Fact]
    public void EachTeamKeepsItsOwnListsWhenAnotherIsSelected()
    {
        var first = SelectTeamWithSquad();
        // The event goes to the first team because that team is selected.
        app.AddCalendarEvent(new CalendarEventItem { Id = 1, Title = "Party", DateTime = new DateTime(2026, 9, 5) });
        var second = new TeamItem { Id = 2, Name = "Team2" };
        app.AddTeam(second);

        app.SelectedTeam = second;
        // The new team starts with an empty squad and an empty calendar.
        Assert.Empty(app.GetSquad());
        Assert.Empty(app.GetCalendar(false));

        app.SelectedTeam = first;
        Assert.Equal(5, app.GetSquad().Count);
        Assert.Equal("Party", Assert.Single(app.GetCalendar(false)).Title);

        app.RemoveTeam(first);
        // Removing the selected team also clears the selection.
        Assert.Null(app.SelectedTeam);
    }

    [Fact]
    public void CalendarHelpersSortTheDayAndMarkItWithItsMostImportantEvent()
    {
        SelectTeamWithSquad();
        var day = new DateTime(2027, 3, 2);
        // March 2nd holds a training at 18:00 and an away friendly at 10:00; both competitive
        // games are already played, game 4 at home on the 8th and game 3 on neutral ground on the
        // 9th.
        app.AddCalendarEvent(new TrainingSession { Id = 1, DateTime = day.AddHours(18) });
        app.AddCalendarEvent(new GameItem { Id = 2, TournamentID = 0, Location = Locations.Away, DateTime = day.AddHours(10) });
        app.AddCalendarEvent(new GameItem { Id = 3, TournamentID = 5, Location = Locations.Na, DateTime = new DateTime(2027, 3, 9), WasPlayed = true });
        app.AddCalendarEvent(new GameItem { Id = 4, TournamentID = 6, Location = Locations.Home, DateTime = new DateTime(2027, 3, 8), WasPlayed = true });

        // Player 2 was born on March 2nd: the day shows the birthday, the game and the training in time order.
        app.SelectedDay = day;
        var events = app.GetDayCalendarEvents();
        Assert.Equal(3, events.Count);
        Assert.Equal(2, Assert.IsType<PlayerBirthday>(events[0]).PlayerId);
        Assert.Equal(2, events[1].Id);
        Assert.IsType<TrainingSession>(events[2]);

        Assert.Equal(5, app.ReadEventsOnTheDay(day)); // an away friendly beats the birthday and the training
        Assert.Equal(3, app.ReadEventsOnTheDay(new DateTime(2027, 3, 9))); // a competitive game on neutral ground
        Assert.Equal(8, app.ReadEventsOnTheDay(new DateTime(2027, 3, 3))); // player 3's birthday
        // A day with no event and no birthday gives 0.
        Assert.Equal(0, app.ReadEventsOnTheDay(new DateTime(2027, 3, 20)));

        // Game 2 is the only unplayed game; the training session is not a game.
        Assert.Equal(2, Assert.Single(app.GetToDoGames()).Id);
        // With every competition and Locations.Na, both played games come back, game 4 (March 8th)
        // before game 3 (March 9th).
        Assert.Equal(new[] { 4, 3 }, app.GetPlayedCompetitiveGames(TournamentItem.GetAllCompetitions(), Locations.Na).Select(g => g.Id));
        Assert.Equal(3, Assert.Single(app.GetPlayedCompetitiveGames(new TournamentItem { Id = 5 }, Locations.Na)).Id);
        // A null tournament with Home keeps game 4 alone, since game 3 was on neutral ground.
        Assert.Equal(4, Assert.Single(app.GetPlayedCompetitiveGames(null, Locations.Home)).Id);
    }

    [Fact]
    public void TournamentListsAddTheDummiesOnlyWhenAsked()
    {
        SelectTeamWithSquad();
        var league = new TournamentItem { Id = 5, Name = "League" };
        app.AddTournament(league);

        // A first true adds a dummy with id -1 before the stored tournaments, and a second true
        // adds one with id 0.
        Assert.Equal(new[] { -1, 5 }, app.GetTournaments(true).Select(t => t.Id));
        // The names list has one entry for each tournament, dummies included.
        Assert.Equal(app.GetTournaments(true).Count, app.GetTournamentNames().Count);
        Assert.Equal(new[] { -1, 0, 5 }, app.GetTournaments(true, true).Select(t => t.Id));
        Assert.Same(league, app.GetTournamentById(5, false, false));
        Assert.Null(app.GetTournamentById(0));
        // The id-0 entry is found only when the third argument asks for it.
        Assert.NotNull(app.GetTournamentById(0, false, true));

        app.RemoveTournament(league);
        Assert.Empty(app.GetTournaments(false, false));
    }

    [Fact]
    public void GameInProgressBelongsToTheSelectedTeamUntilRemoved()
    {
        var team = SelectTeamWithSquad();
        var game = new GameItem { Id = 7, TournamentID = 0, MinutesPerTime = 30, Times = 2 };
        app.AddCalendarEvent(game);
        // Before StartNewGame there is no game under way.
        Assert.True(app.NoGameOnGoing());

        app.StartNewGame(game);
        // Started but not yet on the field: still no game under way.
        Assert.True(app.NoGameOnGoing(null));
        app.GameOngoing.Ongoing = true;
        Assert.False(app.NoGameOnGoing(team));

        var other = new TeamItem { Id = 2 };
        app.AddTeam(other);
        app.SelectedTeam = other;
        // The game in progress belongs to its team, so selecting the other team hides it.
        Assert.Null(app.GameOngoing);
        app.SelectedTeam = team;

        app.RestartGame();
        // RestartGame marks the game as restored.
        Assert.True(app.GameOngoing.GameRestored);
        app.RemoveOnGoingGame();
        Assert.Null(app.GameOngoing);
    }

    [Fact]
    public void ConcreteFormationsComeFromTheStoredOnesOrTheDefault()
    {
        SelectTeamWithSquad(squadSize: 7);
        // The stored formation places players 1 to 5 in reverse order.
        app.SetFormations(new List<FormationItem>
        {
            new FormationItem { Id = 2, Pattern = "2-2", Player1 = 5, Player2 = 4, Player3 = 3, Player4 = 2, Player5 = 1 }
        });

        // Player 7 is disqualified and player 6 only warned.
        app.GenerateConcreteFormations(new List<DisqItem> { new DisqItem { Id = 7, Value = DisqStatus.Disqualification }, new DisqItem { Id = 6, Value = DisqStatus.Warning } });

        Assert.Equal(3, app.ConcreteFormations.Count);
        var stored = app.ConcreteFormations[1];
        Assert.Equal("2-2", stored.Pattern);
        Assert.Equal(new[] { 5, 4, 3, 2, 1 }, stored.OnFieldPlayers.Select(p => p.Id));
        // Of the two players off the field, player 7 is left out for the disqualification, and
        // player 6, only warned, stays on the bench.
        Assert.Equal(new[] { 6 }, stored.OnBenchPlayers.Select(p => p.Id));
        // No stored formation: the default line-up of seven with the goalkeeper in slot 0.
        Assert.Equal(7, app.ConcreteFormations[0].OnFieldPlayers.Count);
        Assert.Equal(1, app.ConcreteFormations[0].Goalkeeper.Id);
    }

    [Fact]
    public void ConcreteFormationSwitchesOnTheFieldAndSubstitutesFromTheBench()
    {
        var cf = new ConcreteFormation();
        cf.OnFieldPlayers.AddRange(new[] { 1, 2, 3 }.Select(id => new FormationPlayerItem(Player(id))));
        cf.OnBenchPlayers.AddRange(new[] { 4, 5 }.Select(id => new FormationPlayerItem(Player(id))));

        // Player 3 takes slot 0, so the goalkeeper becomes player 3.
        Assert.True(cf.SwitchPlayers(1, 3));
        Assert.Equal(3, cf.Goalkeeper.Id);
        // A player cannot be switched with himself.
        Assert.False(cf.SwitchPlayers(2, 2));
        Assert.False(cf.SwitchPlayers(2, 4)); // a bench player is not switched

        // Player 5 takes player 2's slot on the field, and player 2 takes player 5's slot on the
        // bench.
        Assert.True(cf.DoSubstitution(5, 2));
        Assert.Equal(new[] { 3, 5, 1 }, cf.OnFieldPlayers.Select(p => p.Id));
        Assert.Equal(new[] { 4, 2 }, cf.OnBenchPlayers.Select(p => p.Id));
        Assert.False(cf.DoSubstitution(2, 4)); // the wrong way round

        // By default TryGetPlayer searches the field only; onlyOnField: false searches the bench
        // too.
        Assert.False(cf.TryGetPlayer(4, out _));
        Assert.True(cf.TryGetPlayer(4, out var benched, onlyOnField: false));
        Assert.Equal(4, benched.Id);
    }

    [Fact]
    public void GameEventsOnTheFormationAreUndoneInStackOrder()
    {
        // Squad of 6: players 1 to 5 on the field and player 6 on the bench.
        SelectTeamWithSquad(squadSize: 6);
        var ongoing = StartGame(new GameItem { Id = 7, TournamentID = 0, MinutesPerTime = 30, Times = 2 });

        // A red card to the goalkeeper puts the last eligible outfield player in goal first.
        Assert.True(ongoing.BookPlayer(1, true));
        // Players 1 and 4 swap slots, as the order after the first undo shows.
        Assert.Equal(4, ongoing.ActualFormation.Goalkeeper.Id);
        // Player 6 comes on for player 2.
        Assert.True(ongoing.SubstitutePlayer(6, 2));
        Assert.False(ongoing.SubstitutePlayer(2, 1)); // a sent-off player stays out

        ongoing.DeleteLastEvent();
        // Undoing the substitution brings back the order left by the red card.
        Assert.Equal(new[] { 4, 2, 3, 1, 5 }, ongoing.ActualFormation.OnFieldPlayers.Select(p => p.Id));
        ongoing.DeleteLastEvent();
        ongoing.DeleteLastEvent();
        // Two more undos bring back the starting order and lift the goalkeeper's red card.
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, ongoing.ActualFormation.OnFieldPlayers.Select(p => p.Id));
        Assert.False(ongoing.ActualFormation.Goalkeeper.IsRedBooked);

        // An undone goal takes its pending assist with it.
        Assert.True(ongoing.CreateGoal(GoalOn.Action, true, 3));
        ongoing.DeleteLastEvent();
        Assert.False(ongoing.AddAssistman(2));
    }

    [Fact]
    public void EventMinutesCountOnFromThePeriodsBefore()
    {
        // Each card is in a game of two periods of 30 minutes.
        string Minute(GameTimes time, int minute) =>
            new CardItem { Time = time, Minute = minute, MinutesPerTime = 30, Times = 2 }.GetMinuteString();
        // The second period counts on from 30: 30 + 10 = 40.
        Assert.Equal("40'", Minute(GameTimes.SecondTime, 10));
        // Minute 32 of a 30-minute second period shows as the period's end, 60, plus 2.
        Assert.Equal("60+2'", Minute(GameTimes.SecondTime, 32));
        // Extra time counts on from both periods: 60 + 2 = 62.
        Assert.Equal("62'", Minute(GameTimes.ExtraTime, 2));
        // Past 30 minutes, extra time shows a plain total: 60 + 35 = 95, with no "+" form.
        Assert.Equal("95'", Minute(GameTimes.ExtraTime, 35));
    }

    [Fact]
    public void ACopyOfABookedPlayerHasNoBooking()
    {
        var copy = new FormationPlayerItem(Player(2)) { IsYellowBooked = true, IsRedBooked = true }.CopyExceptBooking();
        // The copy keeps the id, and both bookings are cleared.
        Assert.Equal((2, false, false), (copy.Id, copy.IsYellowBooked, copy.IsRedBooked));
    }
}
