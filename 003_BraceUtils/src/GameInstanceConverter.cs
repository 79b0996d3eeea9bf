/*
 * Converts a live GameInstance to and from the flat JsonGameInstance form. ToJsonGameInstance
 * sorts each game event into a per-type list and reduces formations and the goalkeeping stack to
 * player ids. ToGameInstance rebuilds the instance from those lists, resolving every id against a
 * squad and a game list and taking timing from the friendly game or its tournament. The rebuild
 * returns null whenever a game, tournament or player id cannot be resolved, so callers must check
 * for null.
 */
using System.Collections.Generic;
using System.Linq;

namespace BraceUtils
{
    public static class GameInstanceConverter
    {
        /// <summary>
        /// Each event and player is copied by reference into new lists, so the events in the result
        /// are the same objects held by the instance.
        /// </summary>
        public static JsonGameInstance ToJsonGameInstance(GameInstance inst)
        {
            JsonGameInstance res = new JsonGameInstance();

            // With no game or no formation, the result is returned with only its defaults: GameId
            // is unset and every list stays null.
            if (inst.Game == null)
            {
                return res;
            }

            if (inst.initialFormation == null || inst.actualFormation == null)
            {
                return res;
            }

            res.GameId = inst.Game.Id;
            res.GoalScored = new List<GoalScoredItem>();
            res.GoalConceded = new List<GoalConcededItem>();
            res.Substitutions = new List<SubstitutionItem>();
            res.Cards = new List<CardItem>();
            res.Switches = new List<SwitchItem>();
            res.PenaltiesKilled = new List<PenaltyKilledItem>();
            res.PenaltiesMissed = new List<PenaltyMissedItem>();
            res.PatterChanges = new List<PatternChangedItem>();

            // The type checks are independent, so an item matching more than one event type goes
            // into each matching list, and an item matching none is dropped.
            foreach (GameEventItem item in inst.GameEvents)
            {
                if (item is GoalScoredItem goalScored)
                {
                    res.GoalScored.Add(goalScored);
                }
                if (item is GoalConcededItem goalConceded)
                {
                    res.GoalConceded.Add(goalConceded);
                }
                if (item is SubstitutionItem sub)
                {
                    res.Substitutions.Add(sub);
                }
                if (item is CardItem card)
                {
                    res.Cards.Add(card);
                }
                if (item is SwitchItem switchItem)
                {
                    res.Switches.Add(switchItem);
                }
                if (item is PenaltyKilledItem killed)
                {
                    res.PenaltiesKilled.Add(killed);
                }
                if (item is PenaltyMissedItem missed)
                {
                    res.PenaltiesMissed.Add(missed);
                }
                if (item is PatternChangedItem changedItem)
                {
                    res.PatterChanges.Add(changedItem);
                }
            }

            // IF_ and AF_ fields hold the initial and the current formation as the pattern plus
            // ordered player ids.
            res.IF_pattern = inst.initialFormation.Pattern;
            res.IF_onFieldPlayers = new List<int>();
            res.IF_onBenchPlayers = new List<int>();
            foreach (FormationPlayerItem item in inst.initialFormation.OnFieldPlayers)
            {
                res.IF_onFieldPlayers.Add(item.Id);
            }
            foreach (FormationPlayerItem item in inst.initialFormation.OnBenchPlayers)
            {
                res.IF_onBenchPlayers.Add(item.Id);
            }

            res.AF_pattern = inst.actualFormation.Pattern;
            res.AF_onFieldPlayers = new List<int>();
            res.AF_onBenchPlayers = new List<int>();
            foreach (FormationPlayerItem item in inst.actualFormation.OnFieldPlayers)
            {
                res.AF_onFieldPlayers.Add(item.Id);
            }
            foreach (FormationPlayerItem item in inst.actualFormation.OnBenchPlayers)
            {
                res.AF_onBenchPlayers.Add(item.Id);
            }

            // Enumerating the goalkeeping stack yields its top first, so the first id in the list
            // is the current top of the stack.
            res.Goalkeeping = new List<int>();
            foreach (FormationPlayerItem item in inst.goalkeeping)
            {
                res.Goalkeeping.Add(item.Id);
            }
            res.Minute = inst.minute;
            res.Time = inst.time;

            return res;
        }

        public static GameInstance ToGameInstance(JsonGameInstance json, List<PlayerItem> squad, List<GameItem> toDoGames, List<TournamentItem> tournaments)
        {
            GameInstance res = new GameInstance();
            res.Ongoing = true;

            // One wrapper per squad player is built for this call and reused by every lookup
            // below, so a booking set from a card is seen on the same object placed in both
            // formations.
            List<FormationPlayerItem> fPlayers = new List<FormationPlayerItem>();
            foreach (PlayerItem item in squad)
            {
                fPlayers.Add(new FormationPlayerItem(item));
            }

            GameItem game = toDoGames.Find(x => (x.Id == json.GameId));
            if (game == null)
            {
                return null;
            }
            res.Game = game;
            // The tournament is looked up once, before the events.
            TournamentItem tourn = tournaments.Find(x => (x.Id == game.TournamentID));
            // A friendly game needs no tournament; any other game without a matching tournament
            // cannot be timed and is rejected.
            if (!game.IsFriendly && tourn == null)
            {
                return null;
            }

            List<GameEventItem> tempItems = new List<GameEventItem>();

            tempItems.AddRange(json.GoalScored);
            tempItems.AddRange(json.GoalConceded);
            tempItems.AddRange(json.PenaltiesKilled);
            tempItems.AddRange(json.PenaltiesMissed);
            tempItems.AddRange(json.Cards);
            tempItems.AddRange(json.Substitutions);
            tempItems.AddRange(json.Switches);
            tempItems.AddRange(json.PatterChanges);

            // The events are ordered by the comparison GameEventItem defines; the stack
            // constructor pushes them in that order, so the last sorted item ends up on top.
            tempItems.Sort();
            res.gameEvents = new Stack<GameEventItem>(tempItems);

            // Enumerating the stack visits events from top to bottom; the order does not matter
            // here because each step only sets fields or counts.
            foreach (GameEventItem item in res.gameEvents)
            {
                // Every event takes its minutes per time and number of times from the game when
                // friendly, otherwise from the tournament rules.
                if (res.Game.IsFriendly)
                {
                    item.MinutesPerTime = res.Game.MinutesPerTime;
                    item.Times = res.Game.Times;
                }
                else
                {
                    item.MinutesPerTime = tourn.MinutesPerTime;
                    item.Times = tourn.Times;
                }

                // A card naming a player outside the squad aborts the whole rebuild with null.
                if (item is CardItem cardItem)
                {
                    FormationPlayerItem calledCardPlayer = fPlayers.Find(x => (x.Id == cardItem.PlayerId));
                    if (calledCardPlayer == null)
                    {
                        return null;
                    }

                    if (cardItem.IsRed)
                    {
                        calledCardPlayer.IsRedBooked = true;
                    }
                    else
                    {
                        // A double yellow marks the player as both yellow and red booked, while a
                        // straight red sets only the red flag.
                        if (cardItem.IsDouble)
                        {
                            calledCardPlayer.IsRedBooked = true;
                            calledCardPlayer.IsYellowBooked = true;
                        }
                        else
                        {
                            calledCardPlayer.IsYellowBooked = true;
                        }
                    }
                }

                // Scores are not stored in the JSON; they are recounted from events, e.g. three
                // goal-scored items and one goal-conceded item give 3 to 1.
                if (item is GoalScoredItem)
                {
                    res.OwnTeamScore++;
                }
                if (item is GoalConcededItem)
                {
                    res.OpposingTeamScore++;
                }
            }

            // Every formation id must resolve to a squad player; one unknown id discards the
            // partial result and returns null.
            res.initialFormation = new ConcreteFormation();
            res.initialFormation.Pattern = json.IF_pattern;
            foreach (int pId in json.IF_onFieldPlayers)
            {
                FormationPlayerItem theP = fPlayers.Find(x => (x.Id == pId));
                if (theP == null)
                {
                    return null;
                }
                res.initialFormation.OnFieldPlayers.Add(theP);
            }
            foreach (int pId in json.IF_onBenchPlayers)
            {
                FormationPlayerItem theP = fPlayers.Find(x => (x.Id == pId));
                if (theP == null)
                {
                    return null;
                }
                res.initialFormation.OnBenchPlayers.Add(theP);
            }

            res.actualFormation = new ConcreteFormation();
            res.actualFormation.Pattern = json.AF_pattern;
            foreach (int pId in json.AF_onFieldPlayers)
            {
                FormationPlayerItem theP = fPlayers.Find(x => (x.Id == pId));
                if (theP == null)
                {
                    return null;
                }
                res.actualFormation.OnFieldPlayers.Add(theP);
            }
            foreach (int pId in json.AF_onBenchPlayers)
            {
                FormationPlayerItem theP = fPlayers.Find(x => (x.Id == pId));
                if (theP == null)
                {
                    return null;
                }
                res.actualFormation.OnBenchPlayers.Add(theP);
            }

            res.goalkeeping = new Stack<FormationPlayerItem>();
            // The ids are reversed before pushing so the first id in the list lands on top,
            // restoring the top-first order written by ToJsonGameInstance.
            json.Goalkeeping.Reverse();
            foreach (int pId in json.Goalkeeping)
            {
                FormationPlayerItem theP = fPlayers.Find(x => (x.Id == pId));
                if (theP == null)
                {
                    return null;
                }
                res.goalkeeping.Push(theP);
            }

            // The clock position is restored as saved, with no check against the timing rules set
            // on the events.
            res.minute = json.Minute;
            res.time = json.Time;
            return res;
        }
    }
}
