// Stand-in for the app's server, written for this project: the "formations" and "game"
// responders, and what they keep (a team's three formations, a game's events, summons, grades
// and man of the match).
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace BraceServer;

public sealed partial class Team
{
    public readonly List<Formation> Formations = new();
}

public sealed partial class CalendarEvent
{
    // Played games
    public readonly List<GameEvent> GameEvents = new();
    public readonly List<Summon> Summons = new();
    /// <summary>Player id to grade (1 to 10; 0 is no grade).</summary>
    public readonly Dictionary<int, int> Grades = new();
    public int ManOfTheMatch;
}

/// <summary>A formation as the client's FormationItem: Id 1 to 3, a pattern, eleven player ids (0 empty).</summary>
public sealed class Formation
{
    public int Id;
    public string Pattern = "";
    public readonly int[] Players = new int[11];
}

/// <summary>A game event of one of the kinds the client posts, keyed as it posts them.</summary>
public sealed class GameEvent
{
    /// <summary>GS goal scored, GC goal conceded, C card, PK penalty killed, PM penalty missed, S substitution.</summary>
    public string Kind = "";
    public int Id, Position, Minute, ScorerId, AssistmanId, GoalkeeperId, PlayerId, PlayerInId, PlayerOutId;
    /// <summary>Time: F, S, T, Q or E (extra time); GoalOn: A action, P penalty, C corner, F free kick, U own goal.</summary>
    public string Time = "F", GoalOn = "A";
    public bool IsRed, IsDouble;
    public bool IsYellow => Kind == "C" && !IsRed && !IsDouble;
    /// <summary>A red card, or a second yellow (IsDouble).</summary>
    public bool IsSendingOff => Kind == "C" && (IsRed || IsDouble);
}

/// <summary>A player called up for a competitive game (the client's PlayerSummon).</summary>
public sealed class Summon
{
    public int PlayerId, Minutes;
    public bool FromStart, CleanSheet;
    public bool Played => Minutes > 0 || FromStart;
}

public static partial class Responders
{
    static readonly string[] CommonEventFields = { "Id", "Position", "Minute", "Time" };

    /// <summary>The fields of each kind, named as the client's item classes name them.</summary>
    static readonly Dictionary<string, string[]> EventFields = new()
    {
        ["GS"] = new[] { "ScorerId", "AssistmanId", "GoalOn" },
        ["GC"] = new[] { "GoalkeeperId", "ScorerId", "GoalOn" },
        ["C"] = new[] { "PlayerId", "IsRed", "IsDouble" },
        ["PK"] = new[] { "GoalkeeperId" },
        ["PM"] = new[] { "PlayerId" },
        ["S"] = new[] { "PlayerInId", "PlayerOutId" },
    };

    static IEnumerable<FieldInfo> FieldsOf(string kind) => CommonEventFields.Concat(EventFields[kind]).Select(f => typeof(GameEvent).GetField(f)!);

    static GameEvent ReadGameEvent(Store s, string kind, JToken t)
    {
        GameEvent e = new() { Kind = kind };
        foreach (FieldInfo f in FieldsOf(kind))
        {
            string v = (string?)t[f.Name] ?? "";
            f.SetValue(e, f.FieldType == typeof(int) ? (int.TryParse(v, out int i) ? i : 0) : f.FieldType == typeof(bool) ? v == "1" : v);
        }
        e.Id = s.NextId();
        return e;
    }

    static Dictionary<string, object> GameEventJson(GameEvent e) =>
        FieldsOf(e.Kind).ToDictionary(f => f.Name, f => f.GetValue(e) is bool b ? Server.Flag(b) : f.GetValue(e)!);

    static Dictionary<string, object> FormationJson(Formation f)
    {
        Dictionary<string, object> d = new() { ["Id"] = f.Id, ["Pattern"] = f.Pattern };
        for (int i = 0; i < 11; i++) d["Player" + (i + 1)] = f.Players[i];
        return d;
    }

    static CalendarEvent GetGame(User u, int id)
    {
        CalendarEvent e = u.GetEvent(id);
        return e.Type == CalendarEvent.Game ? e : throw new Refusal(Codes.InvalidInput);
    }

    /// <summary>
    /// The team's played games, oldest first, of a tournament (-1 every competitive one, 0 the
    /// friendlies) and at a location (-1 any, 1 home, 0 away).
    /// </summary>
    static List<CalendarEvent> PlayedGames(User u, Team team, int tournamentId, int location = -1) =>
        u.Events.Where(e => e.TeamId == team.Id && e.Type == CalendarEvent.Game && e.WasPlayed
                && (tournamentId == -1 ? e.TournamentId != 0 : e.TournamentId == tournamentId)
                && (location == -1 || e.Location == location))
            .OrderBy(e => e.DateTime).ToList();

    [Responder("formations")]
    static object? Formations(Req r)
    {
        User u = r.User;
        Team team = u.GetTeam(r.Int("T_ID"));
        switch (r.Scope)
        {
            case "G":
                return team.Formations.Select(FormationJson).ToList();
            case "E":
                team.Formations.Clear();
                foreach (JToken x in r.List("FOR"))
                {
                    Formation f = new() { Id = (int?)x["Id"] ?? 0, Pattern = (string?)x["Pattern"] ?? "" };
                    for (int i = 0; i < 11; i++) f.Players[i] = (int?)x["Player" + (i + 1)] ?? 0;
                    team.Formations.Add(f);
                }
                return null;
            case "GD":
            {
                // From the tournament's played games: a red card (or a second yellow) in the last
                // one, or the yellow that reached a multiple of the tournament's limit there,
                // disqualifies for the next game; one yellow short of a multiple is a warning.
                Tournament t = u.GetTournament(r.Int("TOUR_ID"));
                int limit = t.YellowCardsForDisq;
                List<CalendarEvent> games = PlayedGames(u, team, t.Id);
                List<GameEvent> cards = games.SelectMany(g => g.GameEvents).Where(e => e.Kind == "C").ToList();
                List<GameEvent> last = games.Count == 0 ? new() : games[^1].GameEvents.Where(e => e.Kind == "C").ToList();
                List<object> list = new();
                foreach (int id in cards.Select(c => c.PlayerId).Distinct())
                {
                    int yellows = cards.Count(c => c.PlayerId == id && c.IsYellow);
                    bool disq = last.Any(c => c.PlayerId == id && (c.IsSendingOff || limit > 0 && c.IsYellow && yellows % limit == 0));
                    bool warning = limit > 0 && yellows % limit == limit - 1;
                    if (disq || warning) list.Add(new { Id = id, Value = disq ? "D" : "W" });
                }
                return list;
            }
        }
        throw new Refusal(Codes.InvalidInput);
    }

    [Responder("game")]
    static object? Game(Req r)
    {
        User u = r.User;
        CalendarEvent g = GetGame(u, r.Int("G_ID"));
        switch (r.Scope)
        {
            case "G":
            {
                Dictionary<string, object> d = EventFields.Keys.ToDictionary(k => k, k => (object)g.GameEvents.Where(e => e.Kind == k).Select(GameEventJson).ToList());
                // Every player who played is listed, ungraded (0) until grades are sent.
                d["GRADES"] = g.Summons.Where(m => m.Played).Select(m => m.PlayerId).Concat(g.Grades.Keys).Distinct()
                    .Select(id => new { PlayerId = id, Grade = g.Grades.GetValueOrDefault(id) }).ToList();
                d["MOM"] = g.ManOfTheMatch;
                d["MIN"] = g.MinutesPerTime;
                d["TIMES"] = g.Times;
                return d;
            }
            case "OS":
            {
                if (g.WasPlayed) throw new Refusal(Codes.InvalidInput);
                foreach (string kind in EventFields.Keys)
                    g.GameEvents.AddRange(r.List(kind).Select(t => ReadGameEvent(r.Store, kind, t)));
                g.GameEvents.Sort((a, b) => a.Position - b.Position);
                foreach (JToken x in r.List("SUMMONS"))
                    g.Summons.Add(new Summon
                    {
                        PlayerId = (int?)x["PlayerID"] ?? 0, Minutes = (int?)x["Minutes"] ?? 0,
                        FromStart = (string?)x["OnFieldFromStart"] == "1", CleanSheet = (string?)x["CleanSheet"] == "1"
                    });
                // The scores are not posted: each goal is one event.
                g.OwnTeamScore = g.GameEvents.Count(e => e.Kind == "GS");
                g.OpposingTeamScore = g.GameEvents.Count(e => e.Kind == "GC");
                g.WasPlayed = true;
                return null;
            }
            case "SG":
                if (!g.WasPlayed) throw new Refusal(Codes.InvalidInput);
                g.Grades.Clear();
                foreach (JToken x in r.List("GRADES"))
                    g.Grades[(int?)x["PlayerId"] ?? 0] = Math.Clamp((int?)x["Grade"] ?? 0, 0, 10);
                return null;
            case "SM":
                if (!g.WasPlayed) throw new Refusal(Codes.InvalidInput);
                g.ManOfTheMatch = u.GetPlayer(r.Int("MOM")).Id;
                return null;
        }
        throw new Refusal(Codes.InvalidInput);
    }
}
