using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BraceUtils
{
    /// <summary>
    /// The app's state: the user, the data downloaded for the user and for the selected team, the
    /// selections the pages hand to each other and the games in progress. It is saved to and
    /// restored from AppConfig.LOCAL_FILE inside AppDataDirectory.
    /// </summary>
    public class AppInstance
    {
        private static AppInstance instance;
        public static AppInstance Instance => instance ??= new AppInstance();
        public static string AppDataDirectory { get; set; }

        private TeamItem selectedTeam;
        private readonly Dictionary<int, LocalTeam> storedTeams = new Dictionary<int, LocalTeam>(); //!< What is kept of each team while another one is selected
        private readonly Dictionary<int, GameInstance> ongoingGames = new Dictionary<int, GameInstance>(); //!< The game in progress of each team

        #region User
        public string UserMail { get; set; } = string.Empty;
        public string UserPassword { get; set; } = string.Empty;
        public string UserName { get; set; } = string.Empty;
        public int TeamsMaxNumber { get; set; }
        public int MaxPlayerNumber { get; set; }
        public bool LoginOk { get; set; }
        public bool Online { get; set; }
        #endregion

        #region Data
        public List<TeamItem> Teams { get; set; } = new List<TeamItem>();
        public List<PlayerItem> Players { get; set; } = new List<PlayerItem>();
        public List<PlayerItem> Squad { get; set; } = new List<PlayerItem>(); //!< The squad of the selected team
        public List<CalendarEventItem> Calendar { get; set; } = new List<CalendarEventItem>(); //!< The events, games and trainings of the selected team
        public List<TournamentItem> Tournaments { get; set; } = new List<TournamentItem>();
        public List<FormationItem> Formations { get; set; } = new List<FormationItem>();
        public List<ConcreteFormation> ConcreteFormations { get; set; } = new List<ConcreteFormation>();
        public List<NoteItem> Notes { get; set; } = new List<NoteItem>();
        public List<GameEventItem> GameEvents { get; set; } = new List<GameEventItem>(); //!< The events of the reviewed game
        public List<PlayerGradeItem> Grades { get; set; } = new List<PlayerGradeItem>();
        public List<DisqItem> Diqualifications { get; set; }
        public List<FormationPlayerItem> Bench { get; set; } = new List<FormationPlayerItem>();
        public PlayerItem ManOfTheMatch { get; set; }
        #endregion

        #region Selections
        /// <summary>
        /// Selecting another team keeps the lists of the one left and brings back what was kept of
        /// the new one, until its own downloads replace them.
        /// </summary>
        public TeamItem SelectedTeam
        {
            get => selectedTeam;
            set
            {
                if (value?.Id != selectedTeam?.Id)
                {
                    KeepSelectedTeam();
                    LocalTeam stored = null;
                    if (value != null)
                        storedTeams.TryGetValue(value.Id, out stored);
                    Squad = stored == null ? new List<PlayerItem>() : SquadOf(stored);
                    Calendar = stored == null ? new List<CalendarEventItem>() : stored.GenericEvents.Concat(stored.Games).Concat(stored.TrainingSessions).ToList();
                    Tournaments = stored?.Tournaments ?? new List<TournamentItem>();
                    Formations = stored?.Formations ?? new List<FormationItem>();
                }
                selectedTeam = value;
            }
        }
        public PlayerItem SelectedPlayer { get; set; }
        public CalendarEventItem SelectedEvent { get; set; }
        public DateTime SelectedDay { get; set; } = DateTime.Today;
        public NoteItem SelectedNote { get; set; }
        public TournamentItem SelectedTournament { get; set; }
        public Locations SelectedLocation { get; set; } = Locations.Na;
        public ItemWithId ReferenceItem { get; set; } //!< The item whose notes are shown
        public FormationPlayerItem OnFieldPlayerPicked { get; set; }
        public FormationPlayerItem OnBenchPlayerPicked { get; set; }
        #endregion

        #region Teams and players
        public void SetTeamList(List<TeamItem> teams) => Teams = teams ?? new List<TeamItem>();

        public void AddTeam(TeamItem team) => Teams.Add(team);

        public void RemoveTeam(TeamItem team)
        {
            if (SelectedTeam?.Id == team.Id)
                SelectedTeam = null;
            Teams.Remove(team);
            storedTeams.Remove(team.Id);
            ongoingGames.Remove(team.Id);
        }

        public PlayerItem GetPlayerById(int id) => Players.Find(p => p.Id == id);

        /// <summary>
        /// The players of a kept team's squad that are still among the created ones.
        /// </summary>
        private List<PlayerItem> SquadOf(LocalTeam team) => team.Squad.Select(s => GetPlayerById(s.PlayerId)).Where(p => p != null).ToList();

        /// <summary>
        /// A deleted player leaves the squad too.
        /// </summary>
        public void RemovePlayer(PlayerItem player)
        {
            Players.Remove(player);
            Squad.RemoveAll(p => p.Id == player.Id);
        }

        public List<PlayerItem> GetSquad() => Squad;

        public void SetSquad(List<PlayerItem> squad) => Squad = squad ?? new List<PlayerItem>();

        public void AddPlayerToSquad(PlayerItem player) => Squad.Add(player);

        public void RemovePlayerFromSquad(PlayerItem player) => Squad.Remove(player);

        public PlayerItem GetPlayerInSquadById(int id) => Squad.Find(p => p.Id == id);

        /// <summary>
        /// The created players that are not in the selected team's squad, as unselected
        /// PlayerSelectableItem copies for the selection list.
        /// </summary>
        public List<PlayerItem> GetPlayerOutOfSquad() => Players.FindAll(p => GetPlayerInSquadById(p.Id) == null).ConvertAll<PlayerItem>(p => new PlayerSelectableItem(p));
        #endregion

        #region Calendar
        public void SetCalendar(List<CalendarEventItem> calendar) => Calendar = calendar ?? new List<CalendarEventItem>();

        public void AddCalendarEvent(CalendarEventItem item) => Calendar.Add(item);

        /// <summary>
        /// Without birthdays this is the held list itself; with them, a new list that adds the
        /// squad's birthdays in each year of the selected team's season.
        /// </summary>
        public List<CalendarEventItem> GetCalendar(bool withBirthdays)
        {
            if (!withBirthdays)
                return Calendar;

            List<CalendarEventItem> res = new List<CalendarEventItem>(Calendar);
            int firstYear = SelectedTeam?.StartDate.Year ?? SelectedDay.Year;
            int lastYear = SelectedTeam?.EndDate.Year ?? SelectedDay.Year;
            foreach (PlayerItem p in Squad)
                for (int year = firstYear; year <= lastYear; year++)
                    res.Add(new PlayerBirthday() { PlayerId = p.Id, Title = p.NameSurname, DateTime = p.Birthday.Date.AddYears(year - p.Birthday.Year) });
            return res;
        }

        private List<CalendarEventItem> EventsOn(DateTime date) => GetCalendar(true).FindAll(e => e.DateTime.Date == date.Date);

        /// <summary>
        /// The events of SelectedDay, birthdays included, in time order.
        /// </summary>
        public List<CalendarEventItem> GetDayCalendarEvents()
        {
            List<CalendarEventItem> res = EventsOn(SelectedDay);
            res.Sort();
            return res;
        }

        /// <summary>
        /// The code of the icon that marks a day, 0 for none: competitive games at home, away or
        /// on neutral ground give 1 to 3, friendlies 4 to 6, a training 7, a birthday 8 and any
        /// other event 9. The lowest code of the day wins.
        /// </summary>
        public int ReadEventsOnTheDay(DateTime date)
        {
            int res = 0;
            foreach (CalendarEventItem e in EventsOn(date))
            {
                int code;
                if (e is GameItem g)
                    code = (g.IsFriendly ? 4 : 1) + (g.Location == Locations.Home ? 0 : g.Location == Locations.Away ? 1 : 2);
                else if (e is TrainingSession)
                    code = 7;
                else if (e is PlayerBirthday)
                    code = 8;
                else
                    code = 9;
                if (res == 0 || code < res)
                    res = code;
            }
            return res;
        }

        /// <summary>
        /// The games still to be played, in date order.
        /// </summary>
        public List<GameItem> GetToDoGames()
        {
            List<GameItem> res = Calendar.OfType<GameItem>().Where(g => !g.WasPlayed).ToList();
            res.Sort();
            return res;
        }

        /// <summary>
        /// The played games of the tournaments, in date order; a null tournament or Id -1 means
        /// every tournament, and Locations.Na every venue.
        /// </summary>
        public List<GameItem> GetPlayedCompetitiveGames(TournamentItem tournament, Locations location)
        {
            List<GameItem> res = Calendar.OfType<GameItem>().Where(g => g.WasPlayed && !g.IsFriendly
                && (tournament == null || tournament.Id == AppConfig.TOURC.ALL_COMPETITIONS_ID || g.TournamentID == tournament.Id)
                && (location == Locations.Na || g.Location == location)).ToList();
            res.Sort();
            return res;
        }
        #endregion

        #region Tournaments and formations
        public void SetTournaments(List<TournamentItem> tournaments) => Tournaments = tournaments ?? new List<TournamentItem>();

        public void AddTournament(TournamentItem item) => Tournaments.Add(item);

        public void RemoveTournament(TournamentItem item) => Tournaments.Remove(item);

        /// <summary>
        /// The team's tournaments, after the dummy of all competitions and the friendly group when
        /// asked for. With withAllCompetitions or withFriendly the result is a new list, otherwise
        /// the held one.
        /// </summary>
        public List<TournamentItem> GetTournaments(bool withAllCompetitions = true, bool withFriendly = false)
        {
            if (!withAllCompetitions && !withFriendly)
                return Tournaments;

            List<TournamentItem> res = new List<TournamentItem>();
            if (withAllCompetitions)
                res.Add(TournamentItem.GetAllCompetitions());
            if (withFriendly)
                res.Add(TournamentItem.GetFriendlyGroup());
            res.AddRange(Tournaments);
            return res;
        }

        public List<string> GetTournamentNames(bool withAllCompetitions = true, bool withFriendly = false)
        {
            return GetTournaments(withAllCompetitions, withFriendly).Select(t => t.Name).ToList();
        }

        public TournamentItem GetTournamentById(int id, bool withAllCompetitions = true, bool withFriendly = false)
        {
            return GetTournaments(withAllCompetitions, withFriendly).Find(t => t.Id == id);
        }

        public void SetFormations(List<FormationItem> formations) => Formations = formations ?? new List<FormationItem>();

        public bool EnoughPlayersNumberForFormations() => !FormationBuilder.InvalidPlayersNumber();

        /// <summary>
        /// Builds the three formations of the editor from the stored ones (Ids 1 to 3); a missing
        /// one gets the default line-up. Disqualified players are left out of the bench; the
        /// players shown carry their status as bookings: a warning yellow, a disqualification red.
        /// </summary>
        public void GenerateConcreteFormations(List<DisqItem> disqualifications = null)
        {
            List<PlayerItem> pool = Squad.FindAll(p => disqualifications?.Find(d => d.Id == p.Id && d.Value == DisqStatus.Disqualification) == null);
            ConcreteFormations = new List<ConcreteFormation>();
            for (int id = 1; id <= AppConfig.FRC.FORMATIONS_NUMBER; id++)
            {
                FormationItem item = Formations.Find(f => f.Id == id) ?? new FormationItem() { Id = id };
                ConcreteFormations.Add(FormationBuilder.BuildConcreteFormation(item, pool));
                foreach (FormationPlayerItem p in ConcreteFormations[id - 1].OnFieldPlayers.Concat(ConcreteFormations[id - 1].OnBenchPlayers))
                {
                    DisqStatus? status = disqualifications?.Find(d => d.Id == p.Id)?.Value;
                    p.IsYellowBooked = status == DisqStatus.Warning;
                    p.IsRedBooked = status == DisqStatus.Disqualification;
                }
            }
        }
        #endregion

        #region Game in progress
        /// <summary>
        /// The game in progress of the selected team, or null.
        /// </summary>
        public GameInstance GameOngoing
        {
            get
            {
                if (SelectedTeam == null)
                    return null;
                ongoingGames.TryGetValue(SelectedTeam.Id, out GameInstance game);
                return game;
            }
        }

        /// <summary>
        /// Whether the team (the selected one when null) has no game under way.
        /// </summary>
        public bool NoGameOnGoing(TeamItem team = null)
        {
            team ??= SelectedTeam;
            if (team == null || !ongoingGames.TryGetValue(team.Id, out GameInstance game))
                return true;
            return !game.Ongoing;
        }

        public void StartNewGame(GameItem game)
        {
            if (SelectedTeam == null)
                return;
            GameInstance instance = new GameInstance();
            instance.SetGame(game);
            ongoingGames[SelectedTeam.Id] = instance;
        }

        /// <summary>
        /// Resumes the paused game: it returns to the games to be played and can be deleted.
        /// </summary>
        public void RestartGame()
        {
            if (GameOngoing != null)
                GameOngoing.GameRestored = true;
        }

        public void RemoveOnGoingGame()
        {
            if (SelectedTeam != null)
                ongoingGames.Remove(SelectedTeam.Id);
        }
        #endregion

        #region Storage
        private static string LocalFilePath => Path.Combine(AppDataDirectory ?? string.Empty, AppConfig.LOCAL_FILE);

        /// <summary>
        /// Forgets the whole state, on this device too.
        /// </summary>
        public static void ClearInstance()
        {
            instance = new AppInstance();
            LocalStore.Reset(LocalFilePath);
        }

        private void KeepSelectedTeam()
        {
            if (selectedTeam != null)
                storedTeams[selectedTeam.Id] = new LocalTeam(selectedTeam, Squad, Tournaments, Calendar, Formations);
        }

        /// <summary>
        /// Writes the user, the players, each team with what is held of it and its paused game.
        /// Only a login that was accepted is kept for the next start.
        /// </summary>
        public void SaveInstance()
        {
            KeepSelectedTeam();
            Local local = new Local()
            {
                UserMail = LoginOk ? UserMail : string.Empty,
                UserName = UserName,
                Password = LoginOk ? UserPassword : string.Empty,
                TeamMaxNumber = TeamsMaxNumber,
                PlayersMaxNumber = MaxPlayerNumber,
                Players = Players,
            };
            foreach (TeamItem team in Teams)
            {
                if (!storedTeams.TryGetValue(team.Id, out LocalTeam localTeam))
                    localTeam = new LocalTeam(team, new List<PlayerItem>(), new List<TournamentItem>(), new List<CalendarEventItem>(), new List<FormationItem>());
                localTeam.GamePaused = null;
                if (ongoingGames.TryGetValue(team.Id, out GameInstance game) && game.Ongoing && game.Game != null)
                    localTeam.GamePaused = GameInstanceConverter.ToJsonGameInstance(game);
                local.Teams.Add(localTeam);
            }
            LocalStore.Save(local, LocalFilePath);
        }

        /// <summary>
        /// Reads back what SaveInstance wrote; a missing or empty file leaves the state as it is.
        /// </summary>
        public void RestoreInstance()
        {
            Local local = LocalStore.OpenFile(LocalFilePath);
            if (local == null)
                return;

            UserMail = local.UserMail ?? string.Empty;
            UserName = local.UserName ?? string.Empty;
            UserPassword = local.Password ?? string.Empty;
            TeamsMaxNumber = local.TeamMaxNumber;
            MaxPlayerNumber = local.PlayersMaxNumber;
            Players = local.Players ?? new List<PlayerItem>();
            Teams = new List<TeamItem>();
            foreach (LocalTeam localTeam in local.Teams ?? new List<LocalTeam>())
            {
                Teams.Add(new TeamItem() { Id = localTeam.Id, Name = localTeam.Name, StartDate = localTeam.StartDate, CreationDate = localTeam.CreationDate });
                storedTeams[localTeam.Id] = localTeam;
                if (localTeam.GamePaused == null)
                    continue;
                GameInstance game = GameInstanceConverter.ToGameInstance(localTeam.GamePaused, SquadOf(localTeam), localTeam.Games.FindAll(g => !g.WasPlayed), localTeam.Tournaments);
                if (game != null)
                    ongoingGames[localTeam.Id] = game;
            }
        }
        #endregion
    }
}
