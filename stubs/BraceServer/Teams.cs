// Stand-in for the app's server, written for this project: the "teams", "players" and
// "player_stats" responders.
namespace BraceServer;

/// <summary>A player's statistics, named as the client's PlayerStatsItem reads them.</summary>
public sealed class PlayerStats
{
    public int GoalsScored, Assists, Autogoals, GoalsConceded, CleanSheets, PenaltiesKilled, YellowCards, RedCards;
    public double AverageGrade;
    public int MOMelections, Presences, FromStartPresences, Summons, MinutesPlayed;
    public double MinutesOnSummonsPerc, MinutesOnPotentialSummonsPerc;
    public int TrainingPresences, TrainingLatePresences, TrainingAbsences;
}

public static partial class Responders
{
    static object TeamJson(Team t) => new { t.Id, t.Name, StartDate = Server.Iso(t.StartDate), CreationDate = Server.Iso(t.CreationDate), t.Logo };

    static object PlayerJson(Player p) =>
        new { p.Id, p.Name, p.Surname, p.Position, Birthday = Server.Iso(p.Birthday), p.Height, p.Weight, p.Sex, p.Image };

    [Responder("teams")]
    static object? Teams(Req r)
    {
        User u = r.User;
        switch (r.Scope)
        {
            case "G":
                return u.Teams.Select(TeamJson).ToList();
            case "C":
            {
                if (u.Teams.Count >= u.TeamsLimit) throw new Refusal(Codes.LimitReached);
                Team t = new() { Id = r.Store.NextId(), Name = r.Str("NAME"), StartDate = r.Date("DATE"), CreationDate = new DateTime(DateTime.Now.Ticks), Logo = r.File("LOGO") ?? Array.Empty<byte>() };
                u.Teams.Add(t);
                return t.Id;
            }
            case "E":
            {
                Team t = u.GetTeam(r.Int("Id"));
                t.Name = r.Str("NAME");
                // Like the client's cache: an edit without a logo clears it.
                t.Logo = r.File("LOGO") ?? Array.Empty<byte>();
                return null;
            }
            case "D":
                u.RemoveTeam(u.GetTeam(r.Int("Id")));
                return null;
        }
        throw new Refusal(Codes.InvalidInput);
    }

    [Responder("players")]
    static object? Players(Req r)
    {
        User u = r.User;
        switch (r.Scope)
        {
            case "G":
                return u.Players.Select(PlayerJson).ToList();
            case "C":
            case "CA":
            {
                Team? team = r.Scope == "CA" ? u.GetTeam(r.Int("T_ID")) : null;
                if (u.Players.Count >= u.PlayersLimit) throw new Refusal(Codes.LimitReached);
                Player p = new() { Id = r.Store.NextId() };
                ReadPlayer(r, p, false);
                u.Players.Add(p);
                team?.Squad.Add(p.Id);
                return new { p.Id };
            }
            case "E":
                ReadPlayer(r, u.GetPlayer(r.Int("Id")), true);
                return null;
            case "D":
                u.RemovePlayer(u.GetPlayer(r.Int("Id")));
                return null;
            case "S":
                return u.GetTeam(r.Int("T_ID")).Squad.Select(id => new { PlayerId = id }).ToList();
            case "A":
            {
                Team team = u.GetTeam(r.Int("T_ID"));
                List<int> ids = r.List("PLAYERS_JSON").Select(x => (int?)x["PlayerId"] ?? 0).ToList();
                foreach (int id in ids) u.GetPlayer(id);
                foreach (int id in ids.Distinct()) if (!team.Squad.Contains(id)) team.Squad.Add(id);
                return null;
            }
            case "R":
                u.GetTeam(r.Int("T_ID")).Squad.Remove(r.Int("PlayerId"));
                return null;
        }
        throw new Refusal(Codes.InvalidInput);
    }

    /// <summary>Reads NAME, SUR, BIR, SEX ("M"/"F"), POS ("G"/"D"/"M"/"F"), and with an edit H and W; an IMAGE part replaces the photo.</summary>
    static void ReadPlayer(Req r, Player p, bool edit)
    {
        string sex = r.Str("SEX"), position = r.Str("POS");
        if (sex is not ("M" or "F") || position is not ("G" or "D" or "M" or "F")) throw new Refusal(Codes.InvalidInput);
        (p.Name, p.Surname, p.Birthday, p.Sex, p.Position) = (r.Str("NAME"), r.Str("SUR"), r.Date("BIR"), sex, position);
        if (edit) (p.Height, p.Weight) = (r.Num("H"), r.Num("W"));
        byte[]? image = r.File("IMAGE");
        if (image != null) p.Image = image;
    }

    [Responder("player_stats")]
    static object? PlayerStatistics(Req r)
    {
        User u = r.User;
        if (r.Scope == "GR") return Rankings(r);
        if (r.Scope != "GP") throw new Refusal(Codes.InvalidInput);
        Team team = u.GetTeam(r.Int("T_ID"));
        Player player = u.GetPlayer(r.Int("PlayerId"));
        int tournamentId = int.TryParse(r.Opt("TouID"), out int t) ? t : -1;
        PlayerStats stats = new();
        // Trainings whose presences were saved: present, late, not counted (no status), or else absent.
        foreach (CalendarEvent e in u.Events.Where(e => e.TeamId == team.Id && e.Type == CalendarEvent.Training && e.Presences != null))
        {
            string? status = e.Presences!.GetValueOrDefault(player.Id, "A");
            if (status == "P") stats.TrainingPresences++;
            else if (status == "L") stats.TrainingLatePresences++;
            else if (status != null) stats.TrainingAbsences++;
        }
        AddGameStats(u, team, player, tournamentId, stats);
        return stats;
    }

    /// <summary>Hook for the games' figures (goals, cards, grades, minutes, ...) of the team's played games in that tournament (-1 all, 0 friendlies).</summary>
    static partial void AddGameStats(User user, Team team, Player player, int tournamentId, PlayerStats stats);
}
