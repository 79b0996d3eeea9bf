/*
 * Shapes of the locally stored JSON document. Local is the root, with account fields, limits,
 * players and teams. Each LocalTeam carries a squad, tournaments, calendar entries split by kind,
 * formations and an optional paused game held as a JsonGameInstance. Every class uses OptIn
 * serialization, so only members marked JsonProperty are written or read. Constructors start
 * strings empty and lists non-null, so fresh objects can be appended to without checks.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BraceUtils;

[JsonObject(MemberSerialization.OptIn)]
public class Local
{
    [JsonProperty] public string UserMail {get; set;}
    [JsonProperty] public string UserName {get; set;}
    [JsonProperty] public string Password {get; set;}
    /// <summary>
    /// Not set by the constructor, so both stay 0 unless the JSON supplies them.
    /// </summary>
    [JsonProperty] public int TeamMaxNumber {get; set;}
    [JsonProperty] public int PlayersMaxNumber {get; set;}
    [JsonProperty] public List<PlayerItem> Players {get; set;}
    [JsonProperty] public List<LocalTeam> Teams {get; set;}

    public Local()
    {
        UserMail = string.Empty;
        UserName = string.Empty;
        Password = string.Empty;
        Players = new List<PlayerItem>();
        Teams = new List<LocalTeam>();
    }
}

[JsonObject(MemberSerialization.OptIn)]
public class LocalTeam
{
    [JsonProperty] public int Id {get; set;}
    [JsonProperty] public string Name {get; set;}
    [JsonProperty] public DateTime StartDate {get; set;}
    [JsonProperty] public DateTime CreationDate {get; set;}
    [JsonProperty] public List<SquadPlayer> Squad {get; set;} 
    [JsonProperty] public List<TournamentItem> Tournaments {get; set;}
    [JsonProperty] public List<CalendarEventItem> GenericEvents {get; set;}
    [JsonProperty] public List<GameItem> Games {get; set;}
    [JsonProperty] public List<TrainingSession> TrainingSessions {get; set;}
    [JsonProperty] public List<FormationItem> Formations {get; set;}
    /// <summary>
    /// Left null by both constructors, so code reading a team must allow for no paused game.
    /// </summary>
    [JsonProperty] public JsonGameInstance GamePaused {get; set;}

    /// <summary>
    /// Id, dates and GamePaused keep their defaults here, and the dates default to
    /// DateTime.MinValue.
    /// </summary>
    public LocalTeam()
    {
        Name = string.Empty;
        Squad = new List<SquadPlayer>();
        Tournaments = new List<TournamentItem>();
        GenericEvents = new List<CalendarEventItem>();
        Games = new List<GameItem>();
        TrainingSessions = new List<TrainingSession>();
        Formations = new List<FormationItem>();
    }

    /// <summary>
    /// Copies the TeamItem's id, name and dates. The formations and tournaments lists are stored as
    /// the same references passed in, so later changes to them show up here.
    /// </summary>
    public LocalTeam(TeamItem team, List<PlayerItem> squad, List<TournamentItem> tournaments, 
        List<CalendarEventItem> calendar, List<FormationItem> formations)
    {
        Id = team.Id;
        Name = team.Name;
        StartDate = team.StartDate;
        CreationDate = team.CreationDate;
        Formations = formations;
        Tournaments = tournaments;
        Squad = new List<SquadPlayer>();
        // Only each player's Id is kept, and the other SquadPlayer members stay at their defaults.
        foreach (var item in squad)
        {
            Squad.Add(new SquadPlayer()
            {
                PlayerId = item.Id,
            });
        }

        GenericEvents = new List<CalendarEventItem>();
        Games = new List<GameItem>();
        TrainingSessions = new List<TrainingSession>();
        // Sorts entries by runtime type: one game, two training sessions and one other event give
        // Games 1, TrainingSessions 2 and GenericEvents 1, each list keeping input order.
        foreach (var item in calendar)
        {
            if (item is GameItem gameItem)
            {
                Games.Add(gameItem);
                continue;
            }
            else if (item is TrainingSession session)
            {
                TrainingSessions.Add(session);
                continue;
            }
            
            GenericEvents.Add(item);
        }
    }
}

[JsonObject(MemberSerialization.OptIn)]
public class JsonGameInstance
{
    /// <summary>
    /// A field rather than a property, but JsonProperty still includes it.
    /// </summary>
    [JsonProperty] public int GameId;
    [JsonProperty] public List<GoalScoredItem> GoalScored {get;set;}
    [JsonProperty] public List<GoalConcededItem> GoalConceded {get;set;}
    [JsonProperty] public List<CardItem> Cards {get;set;}
    [JsonProperty] public List<SwitchItem> Switches {get;set;}
    [JsonProperty] public List<PenaltyKilledItem> PenaltiesKilled {get;set;}
    [JsonProperty] public List<PenaltyMissedItem> PenaltiesMissed {get;set;}
    [JsonProperty] public List<SubstitutionItem> Substitutions {get;set;}
    [JsonProperty] public List<PatternChangedItem> PatterChanges {get;set;}
    /// <summary>
    /// The IF_ and AF_ groups each have an on-field list, a bench list and a pattern string, all
    /// starting empty.
    /// </summary>
    [JsonProperty] public List<int> IF_onFieldPlayers {get;set;}
    [JsonProperty] public List<int> IF_onBenchPlayers {get;set;}
    [JsonProperty] public string IF_pattern {get;set;}
    [JsonProperty] public List<int> AF_onFieldPlayers {get;set;}
    [JsonProperty] public List<int> AF_onBenchPlayers {get;set;}
    [JsonProperty] public string AF_pattern {get;set;}
    [JsonProperty] public List<int> Goalkeeping {get;set;}
    [JsonProperty] public int Minute { get; set; }
    /// <summary>
    /// Read and written through GameTimesConverter instead of Json.NET's default handling for
    /// GameTimes; the constructor sets neither Minute nor Time.
    /// </summary>
    [JsonProperty][JsonConverter(typeof(GameTimesConverter))] public GameTimes Time { get; set; }

    public JsonGameInstance()
    {
        GoalScored = new List<GoalScoredItem>();
        GoalConceded = new List<GoalConcededItem>();
        Cards = new List<CardItem>();
        Switches = new List<SwitchItem>();
        PenaltiesKilled = new List<PenaltyKilledItem>();
        PenaltiesMissed = new List<PenaltyMissedItem>();
        Substitutions = new List<SubstitutionItem>();
        PatterChanges = new List<PatternChangedItem>();
        IF_onFieldPlayers = new List<int>();
        IF_onBenchPlayers = new List<int>();
        IF_pattern = string.Empty;
        AF_onFieldPlayers = new List<int>();
        AF_onBenchPlayers = new List<int>();
        AF_pattern = string.Empty;
        Goalkeeping = new List<int>();
    }
}
