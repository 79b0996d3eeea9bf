// Stand-in for the app's server, written for this project: the in-memory store. Every class is
// partial so that other files can add what they keep (formations, game events, ...).
namespace BraceServer;

public sealed partial class Store
{
    public const int DefaultTeamsLimit = 2;
    public const int DefaultPlayersLimit = 50;
    public const int TournamentsLimit = 5;

    public readonly object Lock = new();
    public readonly Dictionary<string, User> Users = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>Mails the server "sent" (also printed on the console): recipient and text.</summary>
    public readonly List<(string To, string Body)> Mails = new();
    int lastId;

    /// <summary>Ids are unique over everything the server stores.</summary>
    public int NextId() => ++lastId;

    public User? Login(string mail, string password) =>
        Users.TryGetValue(mail.Trim(), out User? u) && u.Password == password && password != "" ? u : null;

    public void SendMail(string to, string body)
    {
        Mails.Add((to, body));
        Console.WriteLine($"mail to {to}: {body}");
    }
}

public sealed partial class User
{
    public int Id;
    public string Mail = "", Password = "", Name = "", Locale = "";
    public int TeamsLimit = Store.DefaultTeamsLimit, PlayersLimit = Store.DefaultPlayersLimit;
    public readonly List<Team> Teams = new();
    public readonly List<Player> Players = new();
    public readonly List<CalendarEvent> Events = new();
    public readonly List<Tournament> Tournaments = new();
    public readonly List<Note> Notes = new();

    public Team GetTeam(int id) => Teams.Find(t => t.Id == id) ?? throw new Refusal(Codes.InvalidInput);
    public Player GetPlayer(int id) => Players.Find(p => p.Id == id) ?? throw new Refusal(Codes.InvalidInput);
    public CalendarEvent GetEvent(int id) => Events.Find(e => e.Id == id) ?? throw new Refusal(Codes.InvalidInput);
    public Tournament GetTournament(int id) => Tournaments.Find(t => t.Id == id) ?? throw new Refusal(Codes.InvalidInput);
    public Note GetNote(int id) => Notes.Find(n => n.Id == id) ?? throw new Refusal(Codes.InvalidInput);

    public void RemoveTeam(Team t)
    {
        Teams.Remove(t);
        foreach (CalendarEvent e in Events.FindAll(e => e.TeamId == t.Id)) RemoveEvent(e);
        Tournaments.RemoveAll(x => x.TeamId == t.Id);
    }

    public void RemovePlayer(Player p)
    {
        Players.Remove(p);
        foreach (Team t in Teams) t.Squad.Remove(p.Id);
        Notes.RemoveAll(n => n.RefType == Note.PlayerRef && n.RefId == p.Id);
    }

    public void RemoveEvent(CalendarEvent e)
    {
        Events.Remove(e);
        Notes.RemoveAll(n => n.RefType != Note.PlayerRef && n.RefId == e.Id);
    }
}

public sealed partial class Team
{
    public int Id;
    public string Name = "";
    public DateTime StartDate, CreationDate;
    public byte[] Logo = Array.Empty<byte>();
    /// <summary>Player ids, in the order they were added.</summary>
    public readonly List<int> Squad = new();
}

public sealed partial class Player
{
    public int Id;
    public string Name = "", Surname = "", Position = "G", Sex = "M";
    public DateTime Birthday;
    public double Height = 180, Weight = 80;
    public byte[] Image = Array.Empty<byte>();
}

/// <summary>A calendar entry of a team: Type "C" generic, "G" game, "T" training session.</summary>
public sealed partial class CalendarEvent
{
    public const string Generic = "C", Game = "G", Training = "T";
    public int Id, TeamId;
    public string Type = Generic, Title = "";
    public DateTime DateTime;
    // Games
    public int Location = -1, TournamentId, MinutesPerTime, Times, OwnTeamScore, OpposingTeamScore;
    public bool WasPlayed;
    // Training sessions: exercises, and presences once saved (null until then)
    public readonly List<Exercise> Exercises = new();
    public Dictionary<int, string?>? Presences;
}

public sealed class Exercise
{
    public int Id;
    public string Name = "";
    public bool Done;
}

public sealed partial class Tournament
{
    public int Id, TeamId, MinutesPerTime, Times, YellowCardsForDisq;
    public string Name = "";
    public bool WithET;
}

/// <summary>A note on a player (RefType "P") or a calendar event ("C", "G", "T").</summary>
public sealed partial class Note
{
    public const string PlayerRef = "P";
    public int Id, RefId;
    public string RefType = PlayerRef, Title = "", Content = "";
    public DateTime DateTime;
    public byte[] Image = Array.Empty<byte>();
}
