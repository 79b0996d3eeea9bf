// Stand-in for the app's server, written for this project: the "team_stats" responder, the
// rankings of "player_stats" (GR) and the game figures of a player's statistics, all computed
// from the stored games.
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace BraceServer;

public static partial class Responders
{
    static readonly string[] RegularTimes = { "F", "S", "T", "Q" };

    /// <summary>The slot (1 to 6) of a goal's minute in its game's regular time, 7 in extra time.</summary>
    static int Slot(CalendarEvent g, GameEvent e)
    {
        int time = Array.IndexOf(RegularTimes, e.Time), perTime = Math.Max(1, g.MinutesPerTime);
        if (time < 0) return 7;
        int minute = time * perTime + Math.Min(e.Minute, perTime);
        return Math.Clamp((int)Math.Ceiling(minute * 6.0 / (perTime * Math.Max(1, g.Times))), 1, 6);
    }

    [Responder("team_stats")]
    static object? TeamStatistics(Req r)
    {
        User u = r.User;
        if (r.Scope != "G") throw new Refusal(Codes.InvalidInput);
        int tournamentId = r.Int("TouID");
        List<CalendarEvent> games = PlayedGames(u, u.GetTeam(r.Int("T_ID")), tournamentId, r.Int("LOC"));
        List<GameEvent> events = games.SelectMany(g => g.GameEvents).ToList();
        int Goals(string kind, string on) => events.Count(e => e.Kind == kind && e.GoalOn == on);
        // Six slots of the regular time, keyed by their last minute, then extra time.
        int length = u.Tournaments.Find(t => t.Id == tournamentId) is Tournament tour ? tour.MinutesPerTime * tour.Times
            : games.Select(g => g.MinutesPerTime * g.Times).DefaultIfEmpty(90).Max();
        Dictionary<string, int> Slots(string kind)
        {
            List<int> counts = Enumerable.Range(1, 7).Select(s => games.Sum(g => g.GameEvents.Count(e => e.Kind == kind && Slot(g, e) == s))).ToList();
            Dictionary<string, int> d = Enumerable.Range(1, 6).ToDictionary(s => ((int)Math.Round(length * s / 6.0)).ToString(), s => counts[s - 1]);
            d["ET"] = counts[6];
            return d;
        }
        return new
        {
            OnActionGoalsScored = Goals("GS", "A"), OnPenaltyGoalsScored = Goals("GS", "P"), OnFreeKickGoalsScored = Goals("GS", "F"),
            OnCornerGoalsScored = Goals("GS", "C"), OnAutoGoalsScored = Goals("GS", "U"), TimeSlotGoalsScored = Slots("GS"),
            OnActionGoalsConceded = Goals("GC", "A"), OnPenaltyGoalsConceded = Goals("GC", "P"), OnFreeKickGoalsConceded = Goals("GC", "F"),
            OnCornerGoalsConceded = Goals("GC", "C"), OnAutoGoalsConceded = Goals("GC", "U"), TimeSlotGoalsConceded = Slots("GC"),
            YellowCards = events.Count(e => e.IsYellow), RedCards = events.Count(e => e.IsSendingOff),
        };
    }

    /// <summary>GR: one figure (Value, a PlayerStats name) of every squad player over all competitive games.</summary>
    static object Rankings(Req r)
    {
        User u = r.User;
        Team team = u.GetTeam(r.Int("T_ID"));
        FieldInfo field = typeof(PlayerStats).GetField(r.Str("Value")) ?? throw new Refusal(Codes.InvalidInput);
        return team.Squad.Select(id => new
        {
            PlayerId = id,
            Value = Convert.ToDouble(field.GetValue(PlayerStatistics(new Req(r.Store, u, new JObject { ["SCOPE"] = "GP", ["T_ID"] = team.Id, ["PlayerId"] = id }, null))))
        }).ToList();
    }

    static partial void AddGameStats(User user, Team team, Player player, int tournamentId, PlayerStats stats)
    {
        int id = player.Id;
        double summonedMinutes = 0, potentialMinutes = 0;
        List<int> grades = new();
        foreach (CalendarEvent g in PlayedGames(user, team, tournamentId))
        {
            foreach (GameEvent e in g.GameEvents)
            {
                if (e.Kind == "GS") { stats.GoalsScored += e.ScorerId == id ? 1 : 0; stats.Assists += e.AssistmanId == id ? 1 : 0; }
                if (e.Kind == "GC") { stats.GoalsConceded += e.GoalkeeperId == id ? 1 : 0; stats.Autogoals += e.GoalOn == "U" && e.ScorerId == id ? 1 : 0; }
                if (e.Kind == "C" && e.PlayerId == id) { stats.YellowCards += e.IsYellow ? 1 : 0; stats.RedCards += e.IsSendingOff ? 1 : 0; }
                if (e.Kind == "PK" && e.GoalkeeperId == id) stats.PenaltiesKilled++;
            }
            // Minutes are out of the regular time, which is what the client counts.
            int length = g.MinutesPerTime * g.Times;
            potentialMinutes += length;
            if (g.Summons.Find(m => m.PlayerId == id) is Summon m)
            {
                stats.Summons++;
                summonedMinutes += length;
                stats.MinutesPlayed += m.Minutes;
                stats.Presences += m.Played ? 1 : 0;
                stats.FromStartPresences += m.FromStart ? 1 : 0;
                stats.CleanSheets += m.CleanSheet ? 1 : 0;
            }
            if (g.Grades.GetValueOrDefault(id) > 0) grades.Add(g.Grades[id]);
            stats.MOMelections += g.ManOfTheMatch == id ? 1 : 0;
        }
        stats.AverageGrade = grades.Count == 0 ? 0 : Math.Round(grades.Average(), 1);
        stats.MinutesOnSummonsPerc = summonedMinutes == 0 ? 0 : stats.MinutesPlayed / summonedMinutes;
        stats.MinutesOnPotentialSummonsPerc = potentialMinutes == 0 ? 0 : stats.MinutesPlayed / potentialMinutes;
    }
}
