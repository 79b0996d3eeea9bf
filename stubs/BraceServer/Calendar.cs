// Stand-in for the app's server, written for this project: the "calendar", "train", "notes" and
// "tour" responders (all per team).
namespace BraceServer;

public static partial class Responders
{
    static object EventJson(CalendarEvent e) => e.Type != CalendarEvent.Game
        ? new { e.Id, e.Title, DateTime = Server.Iso(e.DateTime) }
        : new
        {
            e.Id, e.Title, DateTime = Server.Iso(e.DateTime), IsAtHome = e.Location, TournamentID = e.TournamentId,
            WasPlayed = Server.Flag(e.WasPlayed), e.OwnTeamScore, e.OpposingTeamScore, e.MinutesPerTime, e.Times
        };

    static object TournamentJson(Tournament t) =>
        new { t.Id, t.Name, t.MinutesPerTime, t.Times, t.YellowCardsForDisq, WithET = Server.Flag(t.WithET) };

    [Responder("calendar")]
    static object? Calendar(Req r)
    {
        User u = r.User;
        switch (r.Scope)
        {
            case "G":
            {
                Team team = u.GetTeam(r.Int("T_ID"));
                List<CalendarEvent> events = u.Events.Where(e => e.TeamId == team.Id).OrderBy(e => e.DateTime).ToList();
                return new Dictionary<string, object>
                {
                    ["C"] = events.Where(e => e.Type == CalendarEvent.Generic).Select(EventJson).ToList(),
                    ["G"] = events.Where(e => e.Type == CalendarEvent.Game).Select(EventJson).ToList(),
                    ["T"] = events.Where(e => e.Type == CalendarEvent.Training).Select(EventJson).ToList(),
                };
            }
            case "C":
            {
                CalendarEvent e = new() { TeamId = u.GetTeam(r.Int("T_ID")).Id, Type = r.Str("TYPE"), DateTime = r.Date("DT") };
                if (e.Type == CalendarEvent.Training) e.Title = r.Opt("TITLE") ?? "";
                else if (e.Type is CalendarEvent.Generic or CalendarEvent.Game) e.Title = r.Str("TITLE");
                else throw new Refusal(Codes.InvalidInput);
                if (e.Type == CalendarEvent.Game)
                {
                    e.Location = r.Int("LOC");
                    e.TournamentId = r.Int("TOU_ID");
                    if (e.TournamentId == 0)
                        (e.MinutesPerTime, e.Times) = (r.Int("MIN"), r.Int("TIMES"));
                    else
                    {
                        Tournament t = u.GetTournament(e.TournamentId);
                        if (t.TeamId != e.TeamId) throw new Refusal(Codes.InvalidInput);
                        (e.MinutesPerTime, e.Times) = (t.MinutesPerTime, t.Times);
                    }
                }
                e.Id = r.Store.NextId();
                u.Events.Add(e);
                return new { e.Id };
            }
            case "D":
                u.RemoveEvent(u.GetEvent(r.Int("Id")));
                return null;
        }
        throw new Refusal(Codes.InvalidInput);
    }

    [Responder("train")]
    static object? Training(Req r)
    {
        CalendarEvent e = r.User.GetEvent(r.Int("TS_ID"));
        if (e.Type != CalendarEvent.Training) throw new Refusal(Codes.InvalidInput);
        switch (r.Scope)
        {
            case "G":
            {
                Dictionary<int, string?> presences = r.Bool("WITH_PRES") && e.Presences != null ? e.Presences : new();
                return new
                {
                    EX = e.Exercises.Select(x => new { x.Id, x.Name, Done = Server.Flag(x.Done) }).ToList(),
                    PRES = presences.Select(p => new { PlayerId = p.Key, Status = p.Value }).ToList(),
                };
            }
            case "SE":
                e.Exercises.Clear();
                foreach (var x in r.List("EX"))
                    e.Exercises.Add(new Exercise { Id = r.Store.NextId(), Name = (string?)x["Name"] ?? "", Done = (string?)x["Done"] is "1" });
                return null;
            case "SP":
                // Players left out of the list are absent; one sent with no status is not counted.
                e.Presences = r.List("PRES").Where(x => (string?)x["Status"] is "P" or "L" or null)
                    .GroupBy(x => (int?)x["PlayerId"] ?? 0).ToDictionary(g => g.Key, g => (string?)g.Last()["Status"]);
                return null;
        }
        throw new Refusal(Codes.InvalidInput);
    }

    /// <summary>Checks that a note's reference (TYPE "P" player, "C"/"G"/"T" calendar event) is the user's.</summary>
    static void CheckReference(User u, string type, int id)
    {
        if (type == Note.PlayerRef) u.GetPlayer(id);
        else if (u.GetEvent(id).Type != type) throw new Refusal(Codes.InvalidInput);
    }

    [Responder("notes")]
    static object? Notes(Req r)
    {
        User u = r.User;
        switch (r.Scope)
        {
            case "G":
            {
                string type = r.Str("TYPE");
                int id = r.Int("REF");
                CheckReference(u, type, id);
                return u.Notes.Where(n => n.RefType == type && n.RefId == id).OrderByDescending(n => n.DateTime).ThenByDescending(n => n.Id)
                    .Select(n => new { n.Id, n.Title, DateTime = Server.Iso(n.DateTime) }).ToList();
            }
            case "U":
            {
                Note n = u.GetNote(r.Int("Id"));
                return new { n.Content, Image = n.Image.Length == 0 ? null : Convert.ToBase64String(n.Image) };
            }
            case "C":
            {
                Note n = new() { RefType = r.Str("TYPE"), RefId = r.Int("REF") };
                CheckReference(u, n.RefType, n.RefId);
                ReadNote(r, n);
                n.Id = r.Store.NextId();
                u.Notes.Add(n);
                return new { n.Id };
            }
            case "E":
                ReadNote(r, u.GetNote(r.Int("Id")));
                return null;
            case "D":
                u.Notes.Remove(u.GetNote(r.Int("Id")));
                return null;
        }
        throw new Refusal(Codes.InvalidInput);
    }

    /// <summary>TITLE, CON, DATE; an IMAGE part replaces the photo.</summary>
    static void ReadNote(Req r, Note n)
    {
        (n.Title, n.Content, n.DateTime) = (r.Str("TITLE"), r.Opt("CON") ?? "", r.Date("DATE"));
        byte[]? image = r.File("IMAGE");
        if (image != null) n.Image = image;
    }

    [Responder("tour")]
    static object? Tournaments(Req r)
    {
        User u = r.User;
        switch (r.Scope)
        {
            case "G":
            {
                Team team = u.GetTeam(r.Int("T_ID"));
                return u.Tournaments.Where(t => t.TeamId == team.Id).Select(TournamentJson).ToList();
            }
            case "C":
            {
                Team team = u.GetTeam(r.Int("T_ID"));
                if (u.Tournaments.Count(t => t.TeamId == team.Id) >= Store.TournamentsLimit) throw new Refusal(Codes.LimitReached);
                Tournament t = new()
                {
                    Id = r.Store.NextId(), TeamId = team.Id, Name = r.Str("NAME"), MinutesPerTime = r.Int("MIN"),
                    Times = r.Int("TIMES"), YellowCardsForDisq = r.Int("YC"), WithET = r.Bool("ET")
                };
                u.Tournaments.Add(t);
                return new { t.Id };
            }
            case "D":
                u.Tournaments.Remove(u.GetTournament(r.Int("Id")));
                return null;
        }
        throw new Refusal(Codes.InvalidInput);
    }
}
