/*
 * Holds the client's fixed settings: server addresses, request and response keys, one- and
 * two-letter action codes, size and length limits, hex colors and error codes, grouped into nested
 * static classes by feature area. Nearly everything is a constant or a static field set at type
 * load. The only logic is OnServer, which the two mobile address properties call on every read to
 * swap in the origin from the BRACE_SERVER environment variable, and two helpers in PRC that turn
 * Positions and Sex values into the one-letter codes used in requests.
 */
namespace BraceUtils
{
	public static class AppConfig
	{



		// Place your URLs here
		public static string MOBILE_URL => OnServer("https://team-coach.example/brace/public/Mobile");
		/// <summary>
		/// Like MOBILE_URL, this is an expression-bodied property, so OnServer runs and re-reads
		/// the environment on every access; setting BRACE_SERVER while the program runs changes the
		/// result of later reads.
		/// </summary>
		public static string MOBILE_FREE_URL => OnServer("https://team-coach.example/brace/public/Mobile/free");
		/// <summary>
		/// The remaining addresses are plain constants that never pass through OnServer, so
		/// BRACE_SERVER has no effect on them.
		/// </summary>
		public const string WEBSITE_URL = "https://team-coach.example/brace/";
		public const string NEWS_URL = "https://team-coach.example/brace/public/News";
		public const string DOCU_URL = "https://team-coach.example/brace/public/Home/documentation";
		public const string DONATIONS_URL = "https://team-coach.example/brace/public/Donations";
		public const string ABOUT_US_URL = "https://team-coach.example/brace/public/Home/about_us";
		public const string TERM_OF_SERVICE_URL = "https://team-coach.example/brace/public/Home/privacy";

		// The environment variable BRACE_SERVER (scheme, host and port) replaces the origin of a server address.
		private static string OnServer(string url)
		{
			// Read on each call with no caching. A missing or empty variable returns the built-in
			// address unchanged.
			string server = Environment.GetEnvironmentVariable("BRACE_SERVER");
			// The scheme, host and port of the built-in address are dropped, and only its path and
			// query are kept. PathAndQuery always starts with "/", so trailing slashes are trimmed
			// from the server value to avoid a double slash. A server value ending in "/" loses
			// that slash, then gets the path appended.
			return string.IsNullOrEmpty(server) ? url : server.TrimEnd('/') + new Uri(url).PathAndQuery;
		}


		// LOCAL STORAGE
		public const string LOCAL_FILE = "LocalStoreFile.json";

		// Max Image Size
		public const int MAX_IMAGE_SIZE = 4194304;

		// MODEL KEYS
		public const string RESPONDER_KEY = "responder";
		/// <summary>
		/// Several values differ from their member names (TOURNAMENTS_KEY is "tour", TRAINING_KEY
		/// is "train"), so refer to the constants rather than retyping a name.
		/// </summary>
		public const string AUTH_KEY = "auth";
		public const string CALENDAR_KEY = "calendar";
		public const string FORMATIONS_KEY = "formations";
		public const string GAME_KEY = "game";
		public const string NOTES_KEY = "notes";
		public const string PLAYERS_KEY = "players";
		public const string PLAYER_STATS_KEY = "player_stats";
		public const string TEAMS_KEY = "teams";
		public const string TEAM_STATS_KEY = "team_stats";
		public const string TOURNAMENTS_KEY = "tour";
		public const string TRAINING_KEY = "train";
		public const string USERS_KEY = "users";
		public const string REQUESTS_KEY = "requests";

		// POST KEYS
		public const string SCOPE_KEY = "SCOPE";

		/// <summary>
		/// GETTING_ITEMS, EDITING_ITEM, CREATING_ITEM and DELETING_ITEM are distinct single
		/// letters; keep them distinct so the four actions can be told apart.
		/// </summary>
		public const string GETTING_ITEMS = "G";

		public const string EDITING_ITEM = "E";

		public const string CREATING_ITEM = "C";

		public const string DELETING_ITEM = "D";

		/// <summary>
		/// Same values as URC.EMAIL_POSTKEY and URC.PASSWORD_POSTKEY; the two pairs are separate
		/// literals, so editing one pair leaves the other unchanged.
		/// </summary>
		public const string EMAIL_POSTKEY = "EMAIL";

		public const string PASSWORD_POSTKEY = "PWD";

		// ID KEY

		public const string ID_KEY = "ID";

		/// <summary>
		/// Differs from ID_KEY only in letter case, so an ordinal string comparison treats the two
		/// as different keys.
		/// </summary>
		public const string ID_KEY_2 = "Id";

		// image size 0.2 MB
		public const int IMAGE_SIZE_LIMIT = 200000;

		// Response model keys
		public const string SUCCESS_KEY = "success";

		public const string DATA_KEY = "data";

		/// <summary>
		/// The error codes below are decimal strings such as "0" or "50", so matching this entry
		/// against them is a string comparison, not a numeric one.
		/// </summary>
		public const string ERROR_KEY = "error_code";

		// Calendar events title length
		public const int CalendarEventTitleMaxLength = 30;



		// Color's Hex Values

		// Base colors and Variants
		public const string ColorPrimary = "#004d44";
		/// <summary>
		/// All colors are "#rrggbb" hex strings except PopupFaderColor, which uses the three-digit
		/// short form. ColorAccent repeats ColorPrimaryLight's value.
		/// </summary>
		public const string ColorPrimaryLight = "#00665a";
		public const string ColorPrimaryDark = "#00332d";
		public const string ColorBackground = "#333333";
		public const string ColorAccent = "#00665a";
		public const string ColorAccentLight = "#00ff00";
		public const string HighlightedColorBackground = "#4d4d4d";
		public const string SecondColorBackground = "#404040";
		public const string TextColor = "#ffffff";
		public const string PlaceholderColor = "#4d4d4d";

		/// <summary>
		/// Same value as ColorBackground and PopupBackgroundColor.
		/// </summary>
		public const string HiddenColor = "#333333";


		// Popup colors
		public const string PopupBackgroundColor = "#333333";
		public const string PopupButtonColor = "#404040";
		public const string PopupFaderColor = "#000";


		// Card colors
		public const string ErrorColor = "#e63900";
		/// <summary>
		/// ErrorColor, CancelColor, DeleteColor and RedCardColor all hold one value as separate
		/// literals, so changing one does not change the others.
		/// </summary>
		public const string CancelColor = "#e63900";
		public const string DeleteColor = "#e63900";
		public const string RemoveColor = "#ff9900";
		public const string YellowCardColor = "#cccc00";
		public const string RedCardColor = "#e63900";


		// Positions  colors
		public const string GoalkeeperPositionColor = "#3377ff";

		/// <summary>
		/// Shares its value with YellowCardColor and TimesColor.
		/// </summary>
		public const string DefensePositionColor = "#cccc00";

		public const string MidfieldPositionColor = "#99cc00";

		public const string ForwardPositionColor = "#a82424";


		// Calendar events colors
		public const string CompetitiveGameColor = "#D4AF37";
		public const string FriendlyGameColor = "#C0C0C0";
		public const string TrainingColor = "#cd7f32";
		public const string BirthdayColor = "#FFC0CB";
		public const string GenericEventColor = "#FFFFFF";


		// Game cards colors
		public const string WinColor = "#61b861";
		/// <summary>
		/// The win, draw and defeat values are reused by the grade colors and presence colors
		/// (good/present, sufficient/late, bad/absent).
		/// </summary>
		public const string DrawColor = "#b79640";
		public const string DefeatColor = "#ba4040";

		public const string MinutesColor = "#a82424";
		public const string TimesColor = "#cccc00";
		public const string ETColor = "#33ccff";

		public const string DisqColor = "#99cc00";

		/// <summary>
		/// The five On*Color values pair by name with the five goal-type chars in GameEnv
		/// (ACTION_CHAR to AUTOGOALS_CHAR).
		/// </summary>
		public const string OnActionColor = "#61b861";
		public const string OnPenaltyColor = "#b79640";
		public const string OnFreeKickColor = "#a82424";
		public const string OnCornerColor = "#ba4040";
		public const string OnAutogoalColor = "#FFFFFF";


		// Grade colors
		public const string BadGradeColor = "#ba4040";
		/// <summary>
		/// Listed from worst to best grade. NaGradeColor and NaColor are both white.
		/// </summary>
		public const string SufficientGradeColor = "#b79640";
		public const string GoodGradeColor = "#61b861";
		public const string VeryGoodGradeColor = "#00e600";
		public const string NaGradeColor = "#FFFFFF";
		public const string MvpColor = "#D4AF37";

		// Presence colors
		public const string PresentColor = "#61b861";
		/// <summary>
		/// Pairs by name with TRRC.PRESENT_CHAR, ON_DELAY_CHAR and ABSENT_CHAR.
		/// </summary>
		public const string LateColor = "#b79640";
		public const string AbsentColor = "#ba4040";
		public const string NaColor = "#FFFFFF";



		/// <summary>
		/// ERRORS CODES
		/// </summary>

		// Connection
		public static readonly string CONNECTION_ERROR = "0";

		// JSON
		public static readonly string JSON_MALFORMED = "10";

		/// <summary>
		/// The error codes are static readonly rather than const, so they cannot be used as switch
		/// case labels and must be compared with equality checks. LIMIT_REACHED_NUMBER and
		/// ITEM_LIMIT_REACHED both hold "40", so a received "40" matches either.
		/// </summary>
		public static readonly string INVALID_INPUT_ERROR = "80";

		// Database
		public static readonly string DATABASE_ERROR = "50";

		// Access Denied
		public static readonly string ACCESS_DENIED_ERROR = "60";

		// Unknown
		public static readonly string UNKNOWN_ERROR = "20";

		// Limit reached number
		public static readonly string LIMIT_REACHED_NUMBER = "40";

		// Images Errors
		public static readonly string FILE_LOADING_ERROR = "100";

		/// <summary>
		/// MAX_IMAGE_SIZE and IMAGE_SIZE_LIMIT are separate byte limits; this code does not tie
		/// them to this error.
		/// </summary>
		public static readonly string FILE_SIZE_ERROR = "120";

		public static readonly string WRONG_FILE_TYPE = "140";

		// Item Limit Reached
		public static readonly string ITEM_LIMIT_REACHED = "40";



		// PLAYER REFRESH AND CRUD
		public static class PRC
		{
			// Post Keys
			public const string TEAM_ID_POSTKEY = "T_ID";

			/// <summary>
			/// NAME_POSTKEY repeats the "NAME" value used in TRC, URC and TOURC.
			/// </summary>
			public const string NAME_POSTKEY = "NAME";

			public const string SURNAME_POSTKEY = "SUR";

			public const string POSITION_POSTKEY = "POS";

			public const string BIRTHDAY_POSTKEY = "BIR";

			public const string SEX_POSTKEY = "SEX";

			public const string HEIGHT_POSTKEY = "H";

			public const string WEIGHT_POSTKEY = "W";

			public const string IMAGE_POSTKEY = "IMAGE";

			/// <summary>
			/// Mixed case, unlike the upper-case keys above; same value as SRC.PLAYER_ID_KEY.
			/// </summary>
			public const string PLAYER_ID_POSTKEY = "PlayerId";

			public const string PLAYERS_JSON_KEY = "PLAYERS_JSON";

			// Action Chars
			public const string CREATE_AND_SQUAD_ADDING = "CA";

			public const string SQUAD_ADDING = "A";

			public const string SQUAD_GETTING = "S";

			public const string SQUAD_REMOVING = "R";

			// Position Chars
			public const string GOALKEEPER_CHAR = "G";

			/// <summary>
			/// MIDFIELDER_CHAR equals MALE_KEY and FORWARD_CHAR equals FEMALE_KEY, so a letter on
			/// its own does not show which field it came from.
			/// </summary>
			public const string DEFENDER_CHAR = "D";

			public const string MIDFIELDER_CHAR = "M";

			public const string FORWARD_CHAR = "F";

			// Sex Chars
			public const string MALE_KEY = "M";

			public const string FEMALE_KEY = "F";

			// Response Model
			public const string PLAYERS_KEY = "Players";

			public const string SQUAD_KEY = "Squad";

			// Teams param
			public const int MAX_PLAYER_NUMBER = 50;

			// Player params
			public const int PLAYER_NAME_MAX_LENGTH = 30;

			public const int PLAYER_SURNAME_MAX_LENGTH = 30;

			// Defaults
			public const int DEFAULT_HEIGHT = 180;

			/// <summary>
			/// Each default lies inside its range: height 180 is within 100 to 250, and weight 80
			/// is within 50 to 250.
			/// </summary>
			public const int DEFAULT_WEIGHT = 80;

			public const int MIN_HEIGHT = 100;

			public const int MAX_HEIGHT = 250;

			public const int MIN_WEIGHT = 50;

			public const int MAX_WEIGHT = 250;

			/// <summary>
			/// Accepted ages run from MIN_AGE 4 up to MAX_AGE 90.
			/// </summary>
			public const int MAX_AGE = 90;

			public const int MIN_AGE = 4;



			// TO STRINGS
			public static string GetPositionChar(Positions Position)
			{
				// A chain of equality checks. Goalkeeper, Defender and Midfielder each get their
				// own letter.
				if (Position == Positions.Goalkeeper)
				{
					return GOALKEEPER_CHAR;
				}
				else if (Position == Positions.Defender)
				{
					return DEFENDER_CHAR;
				}
				else if (Position == Positions.Midfielder)
				{
					return MIDFIELDER_CHAR;
				}
				else
				{
					// Every other value, including Forward and any value not defined in Positions,
					// falls through to "F".
					return FORWARD_CHAR;
				}
			}

			public static string GetSexChar(Sex sex)
			{
				// Only Sex.Female yields "F". Every other value, including an undefined one,
				// yields "M".
				if (sex != Sex.Female)
				{
					return MALE_KEY;
				}
				else
				{
					return FEMALE_KEY;
				}
			}

		}



		// TOUR REFRESH AND CRUD

		public static class TOURC
		{
			public const string TEAM_ID_KEY = "T_ID";

			public const string NAME_KEY = "NAME";

			public const string MINUTES_KEY = "MIN";

			public const string TIMES_KEY = "TIMES";

			public const string EXTRA_TIME_KEY = "ET";

			public const string YELLOW_CARDS_KEY = "YC";

			/// <summary>
			/// "Tour" differs in case from the top-level TOURNAMENTS_KEY "tour".
			/// </summary>
			public const string TOURNAMENTS_KEY = "Tour";

			public const int MaxTournamentNumber = 5;

			public const int TournamentNameMaxLength = 30;

			/// <summary>
			/// The two reserved ids are -1 and 0.
			/// </summary>
			public const int ALL_COMPETITIONS_ID = -1;

			public const int FRIENDLY_ID = 0;

			/// <summary>
			/// The choices are 0, 2, 3, 4 and 5; there is no 1.
			/// </summary>
			public static readonly int[] YELLOW_CARDS = new int[] { 0, 2, 3, 4, 5 };
		}


		// FORMATIONS REFRESH AND CRUD

		public static class FRC
		{
			// Post Keys
			public const string TEAM_ID_KEY = "T_ID";

			public const string TOURNAMENT_ID_KEY = "TOUR_ID";

			public const string SCOPE_KEY = "SCOPE";

			public const string GETTING_DISQ_KEY = "GD";

			public const string FORMATIONS_KEY = "FOR";

			// Local get keys

			public const string FORMATIONS_KEY_LOCAL = "Form";

			/// <summary>
			/// NUMBERS and NUMBERS_INT are parallel arrays: index i holds the same count in both,
			/// for example index 4 gives "11" and 11. Keep their order and length in sync.
			/// </summary>
			public static readonly string[] NUMBERS = new string[] { "5", "7", "8", "9", "11" };

			public static readonly int[] NUMBERS_INT = new int[] { 5, 7, 8, 9, 11 };

			public const int FORMATIONS_NUMBER = 3;

			// Configs For formations
			public static readonly string[] FORMATIONS_5 = new string[] { "1-3", "2-2", "3-1" };

			/// <summary>
			/// Each formation string adds up to the player count minus one. For example, "2-2-1-1"
			/// sums to 6 for 7 players, and "4-4-2" sums to 10 for 11 players.
			/// </summary>
			public static readonly string[] FORMATIONS_7 = new string[] { "3-2-1", "2-3-1", "1-4-1", "4-1-1", "2-2-1-1" };

			public static readonly string[] FORMATIONS_8 = new string[] { "2-4-1", "2-3-2", "2-2-3", "3-2-2", "3-3-1", "3-1-3", "3-2-1-1", "4-1-2", "4-2-1" };

			public static readonly string[] FORMATIONS_9 = new string[] { "2-4-2", "2-4-1-1", "2-3-3", "2-5-1", "3-3-2", "3-2-3", "3-4-1", "3-1-4", "3-3-1-1", "4-1-3", "4-3-1", "4-2-2", "4-2-1-1" };

			public static readonly string[] FORMATIONS_11 = new string[] { "3-3-1-3", "3-3-4", "3-4-2-1", "3-4-1-2", "3-4-3", "3-5-2", "3-5-1-1", "3-2-3-2", "3-1-3-3", "4-1-3-2", "4-1-2-1-2", "4-2-4", "4-2-3-1", "4-3-3", "4-4-2", "4-5-1", "5-2-3", "5-3-2", "5-4-1", "5-3-1-1" };

			/// <summary>
			/// Equals the smallest entry in NUMBERS_INT.
			/// </summary>
			public const int MIN_NUMBER_OF_PLAYERS = 5;
		}



		// GAME ENV AND CRUD
		public static class GameEnv
		{
			// Location int values
			public const int NA_LOC_INT_VALUE = -1;

			/// <summary>
			/// Home is 1, away is 0, and "not available" is -1.
			/// </summary>
			public const int HOME_LOC_INT_VALUE = 1;

			public const int AWAY_LOC_INT_VALUE = 0;

			// Post Keys
			public const string GAME_ID_POSTKEY = "G_ID";

			/// <summary>
			/// "MIN" and "TIMES" also appear as MINUTES_POSTKEY/TIMES_POSTKEY here and in TOURC and
			/// CRC.
			/// </summary>
			public const string MINUTES_KEY = "MIN";

			public const string TIMES_KEY = "TIMES";

			public const string MAN_OF_THE_MATCH_POSTKEY = "MOM";

			public const string GRADES_POSTKEY = "GRADES";

			// Local Ones
			public const string MINUTES_POSTKEY = "MIN";

			public const string TIMES_POSTKEY = "TIMES";

			/// <summary>
			/// The local post keys carry the same values as the JSON keys below, so data keyed one
			/// way can be looked up the other way.
			/// </summary>
			public const string GOALS_SCORED_POSTKEY = "GS";

			public const string GOALS_CONCEDED_POSTKEY = "GC";

			public const string CARDS_POSTKEY = "C";

			public const string PENALTIES_KILLED_POSTKEY = "PK";

			public const string PENALTIES_MISSED_POSTKEY = "PM";

			public const string SUBSTITUTIONS_POSTKEY = "S";

			public const string SUMMONS_POSTKEY = "SUMMONS";

			public const string OLD_GAME_SEND_ELEMENTS = "OS";

			// JSON KEYS
			public const string GOALS_SCORED_JSONKEY = "GS";

			public const string GOALS_CONCEDED_JSONKEY = "GC";

			public const string CARDS_JSONKEY = "C";

			public const string PENALTIES_KILLED_JSONKEY = "PK";

			public const string PENALTIES_MISSED_JSONKEY = "PM";

			public const string SUBSTITUTIONS_JSONKEY = "S";

			public const string GRADES_JSONKEY = "GRADES";

			// ACTION CHARS
			public const string GETTING_ITEMS = "G";

			public const string SENDING_GRADES = "SG";

			public const string SAVING_MAN_OF_THE_MATCH = "SM";

			// TIME CHARS

			public const string FIRST_TIME_CHAR = "F";

			/// <summary>
			/// TIMES allows 2 to 4 periods, and there is one period char for each of the four
			/// periods plus one for extra time.
			/// </summary>
			public const string SECOND_TIME_CHAR = "S";

			public const string THIRD_TIME_CHAR = "T";

			public const string FOURTH_TIME_CHAR = "Q";

			public const string EXTRA_TIME_CHAR = "E";

			// ACTIONS CHARS

			public const string ACTION_CHAR = "A";

			/// <summary>
			/// FREE_KICK_CHAR "F" equals FIRST_TIME_CHAR, and CORNER_CHAR "C" equals CARDS_POSTKEY,
			/// so read each char only in the field it belongs to.
			/// </summary>
			public const string PENALTY_CHAR = "P";

			public const string FREE_KICK_CHAR = "F";

			public const string CORNER_CHAR = "C";

			public const string AUTOGOALS_CHAR = "U";

			// DISQ CHARS
			public const string NO_DISQ_CHAR = "A";

			public const string WARNING_DISQ_CHAR = "W";

			public const string DISQ_CHAR = "D";


			// Game configs


			public static int[] MINUTES_PER_TIME = new int[] { 5, 10, 15, 20, 25, 30, 35, 45 };

			/// <summary>
			/// MINUTES_PER_TIME and MINUTES_PER_TIME_STRING are parallel; index 7 gives 45 and
			/// "45". Change both together.
			/// </summary>
			public static string[] MINUTES_PER_TIME_STRING = new string[] { "5", "10", "15", "20", "25", "30", "35", "45" };

			/// <summary>
			/// TIMES_STRING must stay index-aligned with TIMES in the same way.
			/// </summary>
			public static int[] TIMES = new int[] { 2, 3, 4 };

			public static string[] TIMES_STRING = new string[] { "2", "3", "4" };
		}



		// CALENDAR REFRESH AND CRUD

		public static class CRC
		{
			// POST KEYS 
			public const string TITLE_POSTKEY = "TITLE";

			public const string DATETIME_POSTKEY = "DT";

			public const string TEAM_ID_POSTKEY = "T_ID";

			/// <summary>
			/// The tournament id key is "TOU_ID" here, "TOUR_ID" in FRC and "TouID" in SRC; use
			/// each class's own constant.
			/// </summary>
			public const string TOURNAMENT_ID_POSTKEY = "TOU_ID";

			public const string LOCATION_POSTKEY = "LOC";

			public const string TYPE_POSTKEY = "TYPE";

			public const string MINUTES_PER_TIME_POSTKEY = "MIN";

			public const string TIMES_POSTKEY = "TIMES";

			// TYPES
			public const string GENERIC = "C";

			/// <summary>
			/// The event type letters "C", "T" and "G" are sent under TYPE_POSTKEY.
			/// </summary>
			public const string TRAINING_SESSION = "T";

			public const string GAME = "G";


			// RESPONSE MODEL
			public const string GENERIC_EVENTS_KEY = "Generic";

			public const string GAMES_KEY = "Games";

			/// <summary>
			/// "Train" differs in case from the top-level TRAINING_KEY "train".
			/// </summary>
			public const string TRAINIG_SESSIONS_KEY = "Train";
		}

		// NOTE CRUD
		public static class NCR
		{
			// POST KEYS
			public const string REFERENCE_ID_POSTKEY = "REF";

			/// <summary>
			/// Takes one of the four reference letters declared below.
			/// </summary>
			public const string REFERENCE_TYPE_POSTKEY = "TYPE";

			public const string TITLE_POSTKEY = "TITLE";

			public const string CONTENT_POSTKEY = "CON";

			public const string IMAGE_POSTKEY = "IMAGE";

			public const string DATE_POSTKEY = "DATE";

			// ACTION
			public const string GET_CONTENT = "U";

			// REFERENCE VALUES
			public const string PLAYER_REF = "P";

			public const string CALENDAR_EVENT_REF = "C";

			public const string GAME_REF = "G";

			public const string TRAINING_REF = "T";

			// NOTE PARAMS
			public const int NOTE_TITLE_MAX_LENGTH = 20;

			/// <summary>
			/// The title allows up to 20 characters and the content up to 200.
			/// </summary>
			public const int NOTE_CONTENT_MAX_LENGTH = 200;
		}

		public static class SRC
		{
			// Post Keys
			public const string TEAM_ID_KEY = "T_ID";

			public const string LOCATION_KEY = "LOC";

			/// <summary>
			/// Mixed case, unlike the other post keys in this class.
			/// </summary>
			public const string TOURNAMENT_ID_KEY = "TouID";

			// Local keys
			public const string GETTING_PLAYER_STATS = "GP";

			public const string GETTING_RANKING = "GR";

			public const string PLAYER_ID_KEY = "PlayerId";

			public const string VALUE_KEY = "Value";

		}


		// TEAM REFRESH AND CRUD

		public static class TRC
		{
			// POST KEYS 
			public const string NAME_POSTKEY = "NAME";

			public const string DATE_POSTKEY = "DATE";

			public const string LOGO_POSTKEY = "LOGO";

			// ACTION
			public const string GETTING_DATA = "GD";

			// RESPONSE MODEL
			public const string TEAMS_JSONKEY = "Teams";

			// Teams param
			public const int TEAM_NAME_MAX_LENGTH = 30;

			/// <summary>
			/// TEAM_NAME_MAX_LENGTH matches PLAYER_NAME_MAX_LENGTH (30).
			/// </summary>
			public const int MAX_TEAMS_NUMBER = 2;
		}


		// TRAINING REFRESH AND CRUD
		public static class TRRC
		{
			public const string SAVING_EXERCISES = "SE";

			public const string SAVING_PRESENCES = "SP";

			public const string TRAINING_SESSION_ID_KEY = "TS_ID";

			public const string WITH_PRESENCES = "WITH_PRES";

			// JSON KEYS
			public const string EXERCISES_KEY = "EX";

			public const string PRESENCES_KEY = "PRES";

			// PARAMETERS
			public const int TrainingExerciseNameMaxLength = 30;

			public const int TrainingExercisesMaxNumber = 10;

			// CHARS

			public const string PRESENT_CHAR = "P";

			/// <summary>
			/// The presence letters are distinct from each other; "A" also appears as
			/// GameEnv.NO_DISQ_CHAR and ACTION_CHAR.
			/// </summary>
			public const string ON_DELAY_CHAR = "L";

			public const string ABSENT_CHAR = "A";
		}


		// USER REFRESH AND CRUD

		public static class URC
		{

			// POST KEYS 
			public const string EMAIL_POSTKEY = "EMAIL";

			public const string PASSWORD_POSTKEY = "PWD";

			/// <summary>
			/// PASSWORD_2_POSTKEY and NEW_PASSWORD_POSTKEY are separate keys from PASSWORD_POSTKEY,
			/// so one request can carry up to three password fields.
			/// </summary>
			public const string PASSWORD_2_POSTKEY = "PWD2";

			public const string NEW_PASSWORD_POSTKEY = "NEW_PWD";

			public const string NAME_POSTKEY = "NAME";

			public const string LOCALIZATION_POSTKEY = "LOC";

			public const string SCOPE_POSTKEY = "SCOPE";

			// ACTION CHARS

			public const string TERM_OF_USE = "TU";

			public const string EDITING_NAME = "EN";

			public const string EDITING_PASSWORD = "EP";

			public const string PWD_FORGOTTEN = "PF";

			/// <summary>
			/// The action codes in this class are all distinct: mostly two letters, plus "SUB" and
			/// "D". "D" also equals the top-level DELETING_ITEM.
			/// </summary>
			public const string LOGIN = "LI";

			public const string SUBSCRIPTION = "SUB";

			public const string LOGOUT = "LO";

			public const string DELETE = "D";

			public const string GETTING_USER_DATA = "UD";

			// RESP MODEL
			public const string USER_NAME_JSONKEY = "UserName";

			/// <summary>
			/// These are mixed-case response keys, unlike the upper-case post keys above.
			/// </summary>
			public const string TEAMS_LIMIT_JSONKEY = "TeamsLimit";

			public const string PLAYERS_LIMIT_JSONKEY = "PlayersLimit";

			public const string SUBSCRIPTION_DONE = "SubDone";
		}
	}
}
