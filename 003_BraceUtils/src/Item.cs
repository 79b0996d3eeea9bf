using System;
using Newtonsoft.Json;
using System.Globalization;

namespace BraceUtils
{
    #region Base classes

    /// <summary>
    /// Base class for all items
    /// </summary>
    public class Item
    {

    }

    /// <summary>
    /// Base class for use in combo-boxes
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ItemWithId : Item
    {
        [JsonProperty]
        public int Id { get; set; } //!< Id of the item
    }
    #endregion

    #region Teams, Tournaments, Events

    /// <summary>
    /// Team during a season
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class TeamItem : ItemWithId
    {
        [JsonProperty]
        public string Name { get; set; } //!< Name of the team
        [JsonProperty]
        public DateTime StartDate { get; set; } //!< Start date of the season
        [JsonProperty]
        public DateTime CreationDate { get; set; } //!< Date of creation of the season
        [JsonProperty]
        public byte[] Logo { get; set; } //!< logo of the team

        /// <summary>
        /// Constructor
        /// </summary>
        public TeamItem()
        {
            Name = string.Empty;
            Logo = new byte[0];
        }

        /// <summary>
        /// Returns the season based on the start and end dates of the team
        /// </summary>
        /// <returns></returns>
        public string GetSeason()
        {
            // A season inside one calendar year shows one year, otherwise both years, e.g.
            // "2023/2024".
            if (StartDate.Year == EndDate.Year)
                return StartDate.ToString("yyyy", CultureInfo.CurrentUICulture);
            else
                return StartDate.Year.ToString() + "/" + EndDate.Year.ToString();
        }

        /// <summary>
        /// Returns the end date of the season of the team
        /// </summary>
        public DateTime EndDate
        {
            get
            {
                // A season is taken to last 11 months from its start date.
                return StartDate.AddMonths(11);
            }
        }
    }

    /// <summary>
    /// Tournament of a team
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class TournamentItem : ItemWithId
    {
        [JsonProperty]
        public string Name { get; set; } //!< Name of the tournament
        [JsonProperty]
        public int MinutesPerTime { get; set; } //!< Minutes per time of the tournament
        [JsonProperty]
        public int Times { get; set; } //!< Times of the tournament
        [JsonProperty]
        public int YellowCardsForDisq { get; set; } // Numbers of yellow cards for disqualification
        [JsonProperty][JsonConverter(typeof(BooleanConverter))]
        public bool WithET { get; set; } //!< Whether or not there is extra time

        /// <summary>
        /// Constructor
        /// </summary>
        public TournamentItem() { Name = string.Empty; }

        /// <summary>
        /// Returns the dummy instance of all competitions
        /// </summary>
        /// <returns>The dummy competition named all competitions</returns>
        public static TournamentItem GetAllCompetitions()
        {
            return new TournamentItem() { Id = AppConfig.TOURC.ALL_COMPETITIONS_ID, Name = Localization.GetText("Common.all_competitions"), MinutesPerTime = 0, Times = 0, YellowCardsForDisq = 0, WithET = true };
        }

        /// <summary>
        /// Returns the dummy instance of friendly games
        /// </summary>
        /// <returns>The dummy competition named friendly</returns>
        public static TournamentItem GetFriendlyGroup()
        {
            return new TournamentItem() { Id = AppConfig.TOURC.FRIENDLY_ID, Name = Localization.GetText("Common.friendly"), MinutesPerTime = 0, Times = 0, YellowCardsForDisq = 0, WithET = true };
        }
    }

    /// <summary>
    /// Event of a calendar
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class CalendarEventItem : ItemWithId, IComparable<CalendarEventItem>
    {
        [JsonProperty]
        public string Title { get; set; } //!< Title of the event
        [JsonProperty]
        public DateTime DateTime { get; set; } //!< Date and time of the event

        /// <summary>
        /// Constructor
        /// </summary>
        public CalendarEventItem() { Title = string.Empty; }

        /// <summary>
        /// Compares the current event to the parameter
        /// </summary>
        /// <param name="i">The event to compare this instance to</param>
        /// <returns></returns>
        public int CompareTo(CalendarEventItem i)
        {
            // DateTime is compared with a nullable value here, so a null argument goes through the
            // nullable overload instead of throwing.
            return DateTime.CompareTo(i?.DateTime);
        }
    }

    /// <summary>
    /// Game event of a calendar
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class GameItem : CalendarEventItem, IComparable<CalendarEventItem>
    {
        [JsonProperty("IsAtHome")]
        [JsonConverter(typeof(LocationsConverter))]
        public Locations Location { get; set; } //!< Location of the event, home or away
        [JsonProperty]
        public int TournamentID { get; set; } //!< Tournament ID hosting the game
        [JsonProperty]
        [JsonConverter(typeof(BooleanConverter))]
        public bool WasPlayed { get; set; } //!< Whether or not the game was played
        /// <summary>
        /// Tournament id 0 marks a friendly.
        /// </summary>
        public bool IsFriendly { get { return TournamentID == AppConfig.TOURC.FRIENDLY_ID; } } //!< If the game is a friendly, don't rely on MinutesPerTime and Times, rely on the values in the game itself
        [JsonProperty]
        public int OwnTeamScore { get; set; } //!< Score of the team owning the game file
        [JsonProperty]
        public int OpposingTeamScore { get; set; } //!< Score of the opposing team

        /// <summary>
        /// Saved under the name "MinutesPerTime" even though the property is private, so friendlies
        /// keep their own period length in the file.
        /// </summary>
        [JsonProperty("MinutesPerTime", NullValueHandling = NullValueHandling.Ignore)]
        private int _minutesPerTime { get; set; } //!< Minutes per time of the game, if it is a friendly
        public int MinutesPerTime
        {
            get
            {
                if (IsFriendly)
                    return _minutesPerTime;

                // Non-friendlies read the period length from their tournament; an unknown
                // tournament gives 0.
                TournamentItem ti = AppInstance.Instance.GetTournamentById(TournamentID, false, false);
                if (ti == null)
                    return 0;
                else
                    return ti.MinutesPerTime;
            }
            set
            {
                // Setting always writes the stored value, but the getter uses it only for
                // friendlies.
                _minutesPerTime = value;
            }
        } //!< If the game is a friendly, rely on the value store in the game file. Otherwise, rely on the value of the tournament hosting the game

        /// <summary>
        /// Saved under the name "Times" for friendlies, as for the period length.
        /// </summary>
        [JsonProperty("Times", NullValueHandling = NullValueHandling.Ignore)]
        private int _times { get; set; } //!< Times of the game, if it is a friendly
        public int Times
        {
            get
            {
                if (IsFriendly)
                    return _times;

                TournamentItem ti = AppInstance.Instance.GetTournamentById(TournamentID, false, false);
                if (ti == null)
                    return 0;
                else
                    return ti.Times;
            }
            set
            {
                _times = value;
            }
        } //!< If the game is a friendly, rely on the value store in the game file. Otherwise, rely on the value of the tournament hosting the game

        /// <summary>
        /// Makes a game event copy of the current game event, excluding its minutes per time and times, to avoid redundancy
        /// </summary>
        /// <returns></returns>
        public GameItem Copy()
        {
            // The copy leaves the period length and count at 0, which holds only for
            // non-friendlies, since they read them from the tournament.
            return new GameItem()
            {
                Location = Location,
                TournamentID = TournamentID,
                WasPlayed = WasPlayed,
                OwnTeamScore = OwnTeamScore,
                OpposingTeamScore = OpposingTeamScore,
                Title = Title,
                DateTime = DateTime,
                Id = Id
            };
        }

        /// <summary>
        /// Returns the home team name of the game
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public string HomeTeamName
        {
            get
            {
                // The team name for our side comes from the selected team; the opponent's name is
                // the event title.
                if (Location == Locations.Home)
                {
                    if (AppInstance.Instance.SelectedTeam == null)
                        return string.Empty;

                    return AppInstance.Instance.SelectedTeam.Name;
                }
                else
                    return Title;
            }
        }

        /// <summary>
        /// Returns the away team name of the game
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public string AwayTeamName
        {
            get
            {
                if (Location == Locations.Home)
                    return Title;
                else
                {
                    if (AppInstance.Instance.SelectedTeam == null)
                        return string.Empty;

                    return AppInstance.Instance.SelectedTeam.Name;
                }
            }
        }

        /// <summary>
        /// Returns the home team score of the game
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public int HomeTeamScore
        {
            get
            {
                if (Location == Locations.Home)
                    return OwnTeamScore;
                else
                    return OpposingTeamScore;
            }
        }

        /// <summary>
        /// Returns the away team score of the game
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        public int AwayTeamScore
        {
            get
            {
                if (Location == Locations.Home)
                    return OpposingTeamScore;
                else
                    return OwnTeamScore;
            }
        }
    }

    /// <summary>
    /// Training event of a calendar
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class TrainingSession : CalendarEventItem
    {

    }

    /// <summary>
    /// Player birthday of a calendar
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class PlayerBirthday : CalendarEventItem
    {
        [JsonProperty]
        public int PlayerId { get; set; } //!< Id of the player of the birthday event
    }
    #endregion
}
