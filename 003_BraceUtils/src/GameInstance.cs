using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace BraceUtils
{
    /// <summary>
    /// This class gathers all data of a game instance, the squad, the selected team, <see cref="FormationPlayerItem"/>... It also implements all actions of the game instance : goals, changes, bookings...
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class GameInstance
    {
        #region Members

        public GameItem Game; //!< The game being played
        /// <summary>
        /// The top of the stack is always the most recent event, which undo, the clock guards and
        /// assist attribution all rely on.
        /// </summary>
        public Stack<GameEventItem> gameEvents { get; set; } //!< A stack of the Game events
        public ConcreteFormation initialFormation { get; set; } //!< The formation of the selected team at the start of the game
        public ConcreteFormation actualFormation { get; set; } //!< The current formation of the selected team
        /// <summary>
        /// Every player who was goalkeeper at some point is pushed here, in order; clean sheets are
        /// judged only for players in this stack.
        /// </summary>
        public Stack<FormationPlayerItem> goalkeeping { get; set; } //!< A stack of <see cref="FormationPlayerItem"/> which played goalkeeper at one time during this game
        /// <summary>
        /// Minutes count from 1 within the current period, not from kick-off; minute 3 of the
        /// second period is stored as 3 with time SecondTime.
        /// </summary>
        public int minute { get; set; } = 1; //!< The current minute
        public GameTimes time { get; set; } = GameTimes.FirstTime; //!< The current time
        public int OwnTeamScore { get; set; } = 0; //!< The score of the selected team
        public int OpposingTeamScore { get; set; } = 0; //!< The score of the opposing team

        public bool Ongoing { get; set; } = false; //!< Whether or not the game has to begin
        public bool GameRestored { get; set; } = false; //!< Whether or not the game restored
        /// <summary>
        /// Set only after a goal with a named scorer, so AddAssistman accepts at most one assistant
        /// per such goal.
        /// </summary>
        public bool AssistmanMissing { get; set; } = false; //!< Whether or not assistments of the most recent handled goal are yet to be given

        #endregion

        #region calculated getters
        public string HomeTeamName
        {
            get
            {
                if (Game == null)
                    return string.Empty;

                return Game.HomeTeamName;
            }
        } //!< The name of the home team

        public string AwayTeamName
        {
            get
            {
                if (Game == null)
                    return string.Empty;

                return Game.AwayTeamName;
            }
        } //!< The name of the away team

        public string HomeTeamScore
        {
            get
            {
                if (Game == null)
                    return "0";

                // Home and away are mapped onto own and opposing scores through the game's
                // location, so an away game shows the own score on the right.
                return Game.Location == Locations.Home ? OwnTeamScore.ToString() : OpposingTeamScore.ToString();
            }
        } //!< The score of the home team

        public string AwayTeamScore
        {
            get
            {
                if (Game == null)
                    return "0";

                return Game.Location == Locations.Home ? OpposingTeamScore.ToString() : OwnTeamScore.ToString();
            }
        } //!< The score of the away team

        public DateTime DateTime
        {
            get
            {
                if (Game == null)
                    return DateTime.Today;

                return Game.DateTime;
            }
        } //!< The date and time of when the game started

        public TournamentItem Competition
        {
            get
            {
                if (Game == null)
                    return null;
                return AppInstance.Instance.GetTournamentById(Game.TournamentID, false, true);
            }
        } //!< The competition where the game was played. E.g. the Champions League, the FA Cup...

        public List<GameEventItem> GameEvents
        {
            get
            {
                // Stack enumeration runs from top to bottom, so this list is newest event first.
                return gameEvents.ToList();
            }
        } //!< A copy of the <see cref="gameEvents"/> stack as a list

        public ConcreteFormation InitialFormation
        {
            get
            {
                // Callers get copies so they cannot change the live formations without going
                // through the event methods.
                if (initialFormation == null)
                    return null;
                else
                    return FormationBuilder.CopyFormation(initialFormation);
            }
        } //!< A copy of the initial formation

        public ConcreteFormation ActualFormation
        {
            get
            {
                if (actualFormation == null)
                    return null;
                else
                    return FormationBuilder.CopyFormation(actualFormation);
            }
        } //!< A copy of the current formation

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public GameInstance()
        {
            Game = null;
            gameEvents = new Stack<GameEventItem>();
            minute = 1;
            time = GameTimes.FirstTime;
            OwnTeamScore = 0;
            OpposingTeamScore = 0;
            goalkeeping = new Stack<FormationPlayerItem>();
            AssistmanMissing = false;
            GameRestored = false;

            Ongoing = false;
        }

        /// <summary>
        /// Sets the game instance
        /// </summary>
        /// <param name="game"></param>
        public bool SetGame(GameItem game)
        {
            if (game.WasPlayed) // if the game was played, can't play it a second time
                return false;

            Game = game;
            return true;
        }

        /// <summary>
        /// Sets the initial formation
        /// </summary>
        /// <param name="initialFormation"></param>
        public void SetInitialFormation(ConcreteFormation initialFormation)
        {
            this.initialFormation = initialFormation;
        }

        /// <summary>
        /// Gets a list of the selected players on the bench
        /// </summary>
        /// <returns></returns>
        public List<PlayerItem> GetSummonsOnBench()
        {
            List<PlayerItem> l = new List<PlayerItem>();

            // Every bench player is reported as selected, since the bench holds only the players
            // kept by SetSummons.
            if (initialFormation != null)
                foreach (FormationPlayerItem p in initialFormation.OnBenchPlayers)
                {
                    PlayerSelectableItem psi = new PlayerSelectableItem(p);
                    psi.Selected = true;
                    l.Add(psi);
                }

            l.Sort();
            return l;
        }

        /// <summary>
        /// Sets the selected players
        /// </summary>
        /// <param name="list"></param>
        public void SetSummons(List<PlayerSelectableItem> list)
        {
            if (initialFormation == null)
                return;

            // The bench is rebuilt from the selection, looking players up in the squad by id;
            // unselected players and ids not found in the squad are dropped.
            initialFormation.OnBenchPlayers = new List<FormationPlayerItem>();
            foreach (PlayerSelectableItem psi in list)
                if (psi.Selected)
                {
                    PlayerItem p = AppInstance.Instance.GetPlayerInSquadById(psi.Id);
                    if (p != null)
                        initialFormation.OnBenchPlayers.Add(new FormationPlayerItem(p));
                }

            // The starting goalkeeper opens the goalkeeping stack, so a starter in goal can earn a
            // clean sheet even if never switched.
            goalkeeping.Push(initialFormation.Goalkeeper);

            // The live formation starts as a copy of the initial one with all bookings cleared, so
            // cards shown during the match come only from recorded events.
            actualFormation = FormationBuilder.CopyFormation(initialFormation);
            foreach (FormationPlayerItem p in actualFormation.OnFieldPlayers)
                p.IsRedBooked = p.IsYellowBooked = false;
            foreach (FormationPlayerItem p in actualFormation.OnBenchPlayers)
                p.IsRedBooked = p.IsYellowBooked = false;
        }

        /// <summary>
        /// Adds minutes to the current minute
        /// </summary>
        /// <param name="minutes"></param>
        public bool AddMinutes(int minutes)
        {
            // Minutes may be negative to step the clock back.
            minute += minutes;

            // Within the period of the last event, the clock cannot go below that event's minute,
            // so events stay in time order; e.g. last event at 30, minute 32 minus 5 gives 30 and
            // returns false.
            if (minute < GetLastEventMinute() && time == GetLastEventTime()) // se don't go back before the minute of the last recorded event
            {
                minute = GetLastEventMinute();
                return false;
            }

            // With no events the floor is minute 1.
            if (minute <= 0)
                minute = 1;

            return true;
        }

        /// <summary>
        /// Goes to the next time
        /// </summary>
        public void NextTime()
        {
            if (Game != null)
            {
                // Periods follow the game's number of times: two halves, three thirds or four
                // quarters, then extra time.
                GameTimes newTime = GoToNextTime(time, Game.Times);

                // A competition without extra time stays in its last regular period; a game found
                // in extra time there steps back one period instead.
                if (Competition != null && !Competition.WithET && newTime == GameTimes.ExtraTime)
                {
                    if (time == GameTimes.ExtraTime)
                        PreviuosTime();
                    return;
                }

                // Entering a new period restarts the clock at minute 1; staying in extra time
                // keeps the current minute.
                if (newTime != time)
                    minute = 1;

                time = newTime;
            }
        }

        /// <summary>
        /// Goes to the previous time
        /// </summary>
        /// <returns></returns>
        public bool PreviuosTime()
        {
            if (Game == null)
                return false;

            GameTimes newTime = GoToPreviousTime(time, Game.Times);

            // The clock cannot move to a period earlier than the last recorded event; it is then
            // held at that event's period.
            if (newTime < GetLastEventTime())
            {
                time = GetLastEventTime();
                return false;
            }

            if (minute < GetLastEventMinute())
            {
                // When the last event happened in the period being entered, the minute is raised
                // to that event's minute so events stay in order.
                if (newTime == GetLastEventTime()) // if the last event happened in the previous time, don't go back before the minute of that event
                {
                    time = newTime;
                    minute = GetLastEventMinute();
                    return false;
                }
                else // else, just go back to the previous time
                {
                    time = newTime;
                    return true;
                }
            }
            else
            {
                time = newTime;
                return true;
            }
        }

        /// <summary>
        /// Returns the new time when going to the next time
        /// </summary>
        /// <param name="t"></param>
        /// <param name="times"></param>
        /// <returns></returns>
        private GameTimes GoToNextTime(GameTimes t, int times)
        {
            if (t == GameTimes.FirstTime)
                return GameTimes.SecondTime;
            else if (t == GameTimes.SecondTime)
            {
                // With two halves, the second period is followed directly by extra time.
                if (times != 2)
                    return GameTimes.ThirdTime;
                else
                    return GameTimes.ExtraTime;
            }
            else if (t == GameTimes.ThirdTime)
            {
                // With three thirds, the third period is followed directly by extra time.
                if (times != 3)
                    return GameTimes.FourthTime;
                else
                    return GameTimes.ExtraTime;
            }
            else
                return GameTimes.ExtraTime;
        }

        /// <summary>
        /// Returns the new time when going to the previous time
        /// </summary>
        /// <param name="t"></param>
        /// <param name="times"></param>
        /// <returns></returns>
        private GameTimes GoToPreviousTime(GameTimes t, int times)
        {
            // The first period has no predecessor, so it maps to itself.
            if (t == GameTimes.FirstTime || t == GameTimes.SecondTime)
                return GameTimes.FirstTime;
            else if (t == GameTimes.ThirdTime)
                return GameTimes.SecondTime;
            else if (t == GameTimes.FourthTime)
                return GameTimes.ThirdTime;
            else
            {
                // From extra time, step back to the last regular period for the game's number of
                // times.
                if (times == 2)
                    return GameTimes.SecondTime;
                else if (times == 3)
                    return GameTimes.ThirdTime;
                else
                    return GameTimes.FourthTime;
            }
        }

        /// <summary>
        /// Returns the minute of the last game event
        /// </summary>
        /// <returns></returns>
        private int GetLastEventMinute()
        {
            // With no events, minute 1 of the first period is the floor for clock guards.
            if (!gameEvents.Any())
                return 1;
            else
                return gameEvents.Peek().Minute;
        }

        /// <summary>
        /// Returns the time of the last game event
        /// </summary>
        /// <returns></returns>
        private GameTimes GetLastEventTime()
        {
            if (!gameEvents.Any())
                return GameTimes.FirstTime;
            else
                return gameEvents.Peek().Time;
        }

        /// <summary>
        /// Returns the current minute as a string
        /// </summary>
        /// <returns></returns>
        public string GetMinute()
        {
            if (Game == null)
                return "0'";

            // Past the regulation length a regular period shows stoppage time; e.g. minute 48 with
            // 45 per period gives "45' + 3'". Extra time shows the plain minute.
            if (minute > Game.MinutesPerTime)
            {
                if (time == GameTimes.ExtraTime)
                    return minute + "'";
                else
                    return (Game.MinutesPerTime) + "' + " + (minute - Game.MinutesPerTime) + "'";
            }
            else
                return minute + "'";
        }

        /// <summary>
        /// Returns the current time as a string
        /// </summary>
        /// <returns></returns>
        public string GetTime()
        {
            string ordinal = "";
            string period = "";

            if (time == GameTimes.FirstTime)
                ordinal = Localization.GetText("GamePage.first");
            else if (time == GameTimes.SecondTime)
                ordinal = Localization.GetText("GamePage.second");
            else if (time == GameTimes.ThirdTime)
                ordinal = Localization.GetText("GamePage.third");
            else if (time == GameTimes.FourthTime)
                ordinal = Localization.GetText("GamePage.fourth");
            else
                return Localization.GetText("GamePage.extra_time");

            // Extra time returns before this check, so its label is shown even without a game.
            if (Game == null)
                return string.Empty;

            if (Game.Times == 2)
                period = Localization.GetText("GamePage.half");
            else if (Game.Times == 3)
                period = Localization.GetText("GamePage.third_");
            else
                period = Localization.GetText("GamePage.quarter");

            return ordinal + " " + period;
        }

        /// <summary>
        /// Creates a goal item, and returns whether it was successfully created
        /// </summary>
        /// <param name="goalOn"></param>
        /// <param name="isScored"></param>
        /// <param name="playerId"></param>
        /// <returns></returns>
        public bool CreateGoal(GoalOn goalOn, bool isScored, int playerId = 0)
        {
            // Own goals scored in our favour carry no scorer and do not wait for an assist.
            if (isScored)
            {
                if (goalOn == GoalOn.Autogoal)
                {
                    AddGameEvent<GoalScoredItem>().GoalOn = goalOn;
                    OwnTeamScore++;
                    return true;
                }

                FormationPlayerItem fpi;
                // The goal is refused when the scorer is not found in the current formation or has
                // been sent off.
                if (actualFormation?.TryGetPlayer(playerId, out fpi) == true)
                {
                    if (fpi == null)
                        return false;

                    if (fpi.IsRedBooked)
                        return false;

                    GoalScoredItem gi = AddGameEvent<GoalScoredItem>();
                    gi.GoalOn = goalOn;
                    gi.ScorerId = playerId;
                    OwnTeamScore++;
                    // An assistant may now be added to this goal.
                    AssistmanMissing = true;
                    return true;
                }
            }
            else
            {
                // An own goal by our player records that player as scorer and the current
                // goalkeeper as the one who conceded.
                if (goalOn == GoalOn.Autogoal)
                {
                    FormationPlayerItem fpi;
                    if (actualFormation?.TryGetPlayer(playerId, out fpi) == true)
                    {
                        if (fpi == null)
                            return false;

                        if (fpi.IsRedBooked)
                            return false;

                        GoalConcededItem gi = AddGameEvent<GoalConcededItem>();
                        gi.GoalOn = goalOn;
                        gi.ScorerId = playerId;
                        gi.GoalkeeperId = actualFormation.Goalkeeper.Id;
                        OpposingTeamScore++;
                        return true;
                    }
                }
                else
                {
                    // Any other conceded goal is charged to the current goalkeeper, which is what
                    // breaks that keeper's clean sheet.
                    if (actualFormation == null)
                        return false;

                    GoalConcededItem gi = AddGameEvent<GoalConcededItem>();
                    gi.GoalOn = goalOn;
                    gi.GoalkeeperId = actualFormation.Goalkeeper.Id;
                    OpposingTeamScore++;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds an assistman for the last goal
        /// </summary>
        /// <param name="playerId"></param>
        /// <returns></returns>
        public bool AddAssistman(int playerId)
        {
            if (!AssistmanMissing)
                return false;

            // The assistant is attached only when the newest event is still the goal; any later
            // event blocks it.
            if (!(gameEvents.Peek() is GoalScoredItem gi))
                return false;

            // A scorer cannot assist his own goal.
            if (gi.ScorerId == playerId)
                return false;

            // When the player is not found in the formation, no assistant is stored but the
            // pending assist is still cleared and true is returned.
            if (actualFormation?.TryGetPlayer(playerId, out FormationPlayerItem fpi) == true)
            {
                if (fpi == null)
                    return false;

                if (fpi.IsRedBooked)
                    return false;

                gi.AssistmanId = playerId;
            }

            AssistmanMissing = false;

            return true;
        }

        /// <summary>
        /// Books a player
        /// </summary>
        /// <param name="id"></param>
        /// <param name="isRed"></param>
        /// <returns></returns>
        public bool BookPlayer(int id, bool isRed)
        {
            if (actualFormation?.TryGetPlayer(id, out FormationPlayerItem fpi, false) == true)
            {
                if (fpi == null)
                    return false;

                if (fpi.IsRedBooked)
                    return false;

                // A goalkeeper sent off must be replaced in goal before the card is recorded.
                if (fpi == actualFormation.Goalkeeper)
                {
                    // A straight red, or a yellow on an already booked keeper, sends him off.
                    if (isRed || fpi.IsYellowBooked)
                    {
                        FormationPlayerItem newGK = null;
                        // Scans from index 1 up to the one before last, skipping red-carded
                        // players, and keeps the last eligible one as the new keeper.
                        for (int i = 1; i < actualFormation.OnFieldPlayers.Count - 1; i++)
                            if (!actualFormation.OnFieldPlayers[i].IsRedBooked)
                                newGK = actualFormation.OnFieldPlayers[i];

                        if (newGK == null)
                            return false;

                        // The switch is recorded before the card so undo reverses the card first
                        // and then the switch, in stack order.
                        actualFormation.SwitchPlayers(fpi.Id, newGK.Id);

                        SwitchItem si = AddGameEvent<SwitchItem>();
                        si.Player1Id = fpi.Id;
                        si.Player2Id = newGK.Id;

                        fpi.IsRedBooked = true;

                        CardItem ci = AddGameEvent<CardItem>();
                        ci.IsRed = isRed;
                        // A card that is not red here can only be a second yellow, recorded as a
                        // double.
                        ci.IsDouble = !isRed;
                        ci.PlayerId = id;

                        // The new keeper joins the goalkeeping stack so his clean sheet can be
                        // judged.
                        goalkeeping.Push(newGK);
                        return true;
                    }
                    else
                    {
                        fpi.IsYellowBooked = true;

                        CardItem ci = AddGameEvent<CardItem>();
                        ci.IsRed = false;
                        ci.IsDouble = false;
                        ci.PlayerId = id;
                        return true;
                    }
                }
                else
                {
                    // Any card on an already booked outfield player sends him off: a red stays
                    // red, a yellow becomes a double.
                    if (fpi.IsYellowBooked)
                    {
                        fpi.IsRedBooked = true;

                        CardItem ci = AddGameEvent<CardItem>();
                        ci.IsRed = isRed;
                        ci.IsDouble = !isRed;
                        ci.PlayerId = id;
                    }
                    else
                    {
                        // A first card sets exactly one flag: red for a straight red, yellow
                        // otherwise.
                        fpi.IsRedBooked = isRed;
                        fpi.IsYellowBooked = !isRed;

                        CardItem ci = AddGameEvent<CardItem>();
                        ci.IsRed = isRed;
                        ci.IsDouble = false;
                        ci.PlayerId = id;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Switches two players
        /// </summary>
        /// <param name="id1"></param>
        /// <param name="id2"></param>
        /// <returns></returns>
        public bool SwitchPlayers(int id1, int id2)
        {
            if (actualFormation?.SwitchPlayers(id1, id2) == true)
            {
                SwitchItem si = AddGameEvent<SwitchItem>();
                si.Player1Id = id1;
                si.Player2Id = id2;

                // If either player is now in goal, he is pushed onto the goalkeeping stack.
                if (actualFormation.Goalkeeper.Id == id1)
                    goalkeeping.Push(actualFormation.Goalkeeper);
                else if (actualFormation.Goalkeeper.Id == id2)
                    goalkeeping.Push(actualFormation.Goalkeeper);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Does a substitution
        /// </summary>
        /// <param name="idIn"></param>
        /// <param name="idOut"></param>
        /// <returns></returns>
        public bool SubstitutePlayer(int idIn, int idOut)
        {
            // Either player being red-carded blocks the substitution; players not found here are
            // left to DoSubstitution.
            if (actualFormation?.TryGetPlayer(idIn, out FormationPlayerItem fpiIn, false) == true)
            {
                if (fpiIn == null)
                    return false;

                if (fpiIn.IsRedBooked)
                    return false;
            }

            if (actualFormation?.TryGetPlayer(idOut, out FormationPlayerItem fpiOut, false) == true)
            {
                if (fpiOut == null)
                    return false;

                if (fpiOut.IsRedBooked)
                    return false;
            }

            if (actualFormation?.DoSubstitution(idIn, idOut) == true)
            {
                SubstitutionItem si = AddGameEvent<SubstitutionItem>();
                si.PlayerInId = idIn;
                si.PlayerOutId = idOut;

                // A substitute coming straight into goal is pushed onto the goalkeeping stack.
                if (actualFormation.Goalkeeper.Id == idIn)
                    goalkeeping.Push(actualFormation.Goalkeeper);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Changes the formation pattern
        /// </summary>
        /// <param name="pattern"></param>
        public void ChangeFormation(string pattern)
        {
            if (actualFormation == null)
                return;

            // The old pattern is kept on the event so undo can restore it.
            PatternChangedItem pci = AddGameEvent<PatternChangedItem>();
            pci.OldPattern = actualFormation.Pattern;
            actualFormation.Pattern = pattern;
            pci.NewPattern = pattern;
        }

        /// <summary>
        /// Adds penalty missed to a player
        /// </summary>
        /// <param name="id"></param>
        public bool AddPenaltyMissed(int id)
        {
            if (actualFormation?.TryGetPlayer(id, out FormationPlayerItem fpi, false) == true)
            {
                if (fpi == null)
                    return false;

                if (fpi.IsRedBooked)
                    return false;

                PenaltyMissedItem pmi = AddGameEvent<PenaltyMissedItem>();
                pmi.PlayerId = id;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds a killed penalty
        /// </summary>
        public void AddPenatyKilled()
        {
            if (actualFormation == null)
                return;

            PenaltyKilledItem pki = AddGameEvent<PenaltyKilledItem>();
            pki.GoalkeeperId = actualFormation.Goalkeeper.Id;
        }

        /// <summary>
        /// Adds a game event to the stack
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T AddGameEvent<T>() where T : GameEventItem, new()
        {
            // Without a game, the new event is returned but never pushed, so the caller's changes
            // to it are discarded.
            if (Game != null)
            {
                T gei = new T();
                gei.Minute = minute;
                gei.Time = time;
                gei.MinutesPerTime = Game.MinutesPerTime;
                gei.Times = Game.Times;
                // Position is one-based and equals the stack depth after the push, e.g. the third
                // event gets 3.
                gei.Position = gameEvents.Count() + 1;

                gameEvents.Push(gei);

                return gei;
            }

            return new T();
        }

        /// <summary>
        /// Deletes the latest event
        /// </summary>
        public void DeleteLastEvent()
        {
            // Pop throws when the stack is empty, so callers must have at least one event.
            GameEventItem gei = gameEvents.Pop();

            // Each case reverses its own effect; bookings are undone on the live formation, while
            // score changes are only decremented.
            switch (gei)
            {
                case GoalScoredItem g:
                    OwnTeamScore--;
                    AssistmanMissing = false;
                    break;
                case GoalConcededItem g:
                    OpposingTeamScore--;
                    break;
                case CardItem c:
                    if (actualFormation?.TryGetPlayer(c.PlayerId, out FormationPlayerItem fpi, false) == true)
                    {
                        if (fpi == null)
                            return;

                        // Undoing a red or second yellow clears only the red flag, so a second
                        // yellow leaves the first yellow standing.
                        if (c.IsRed)
                            fpi.IsRedBooked = false;
                        else if (c.IsDouble)
                            fpi.IsRedBooked = false;
                        else
                            fpi.IsYellowBooked = false;
                    }
                    break;
                case SwitchItem s:
                    if (actualFormation != null)
                    {
                        // After the switch the goalkeeper is whoever was pushed on the goalkeeping
                        // stack, so that entry is removed before swapping back.
                        if (actualFormation.Goalkeeper.Id == s.Player1Id)
                            goalkeeping.Pop();
                        if (actualFormation.Goalkeeper.Id == s.Player2Id)
                            goalkeeping.Pop();

                        actualFormation.SwitchPlayers(s.Player2Id, s.Player1Id);
                        break;
                    }
                    break;
                case SubstitutionItem s:
                    // The substitution is reversed by swapping the roles of the in and out
                    // players.
                    if (actualFormation?.Goalkeeper.Id == s.PlayerInId)
                        goalkeeping.Pop();
                    actualFormation?.DoSubstitution(s.PlayerOutId, s.PlayerInId);
                    break;
                case PatternChangedItem p:
                    if (actualFormation != null)
                        actualFormation.Pattern = p.OldPattern;
                    break;
            }
        }

        /// <summary>
        /// Returns a list of summons of players to generate the game summary
        /// </summary>
        /// <returns></returns>
        public List<PlayerSummon> GetPlayerSummons()
        {
            List<PlayerSummon> psl = new List<PlayerSummon>();

            if (initialFormation == null)
                return psl;

            // Starters and bench players are listed; bench players who never came on get zero
            // minutes from GetMinutesPlayed.
            foreach (FormationPlayerItem p in initialFormation.OnFieldPlayers)
                psl.Add(new PlayerSummon()
                {
                    PlayerID = p.Id,
                    OnFieldFromStart = true,
                    CleanSheet = IsCleanSheet(p),
                    Minutes = GetMinutesPlayed(p, true)
                });

            foreach (FormationPlayerItem p in initialFormation.OnBenchPlayers)
                psl.Add(new PlayerSummon()
                {
                    PlayerID = p.Id,
                    OnFieldFromStart = false,
                    CleanSheet = IsCleanSheet(p),
                    Minutes = GetMinutesPlayed(p, false)
                });

            return psl;
        }

        /// <summary>
        /// Returns whether or not the number of goals conceded by the selected team since the beginning is 0, if a player participated in the game
        /// </summary>
        private bool IsCleanSheet(FormationPlayerItem p)
        {
            // Only players who kept goal can have a clean sheet, and only if no conceded goal was
            // charged to them.
            if (goalkeeping.Contains(p))
            {
                // Own goals conceded with a scorer also carry the goalkeeper id, so they break the
                // clean sheet too.
                foreach (GameEventItem gei in GameEvents)
                    if (gei is GoalConcededItem gci)
                        if (gci.GoalkeeperId == p.Id)
                            return false;

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns the number of minutes played by a player given whether he played from the start or not
        /// </summary>
        /// <param name="player"></param>
        /// <param name="onFieldFromStart"></param>
        /// <returns></returns>
        private int GetMinutesPlayed(PlayerItem player, bool onFieldFromStart)
        {
            // m and t hold alternating on and off moments: even index enters the field, odd index
            // leaves it.
            List<int> m = new List<int>(); //!< list of all minutes
            List<GameTimes> t = new List<GameTimes>(); //!< list of all times
            int minutesPlayed = 0; //!< minutes played by the player

            // A starter enters at minute 1 of the first period.
            if (onFieldFromStart)
            {
                //!< add the first minute to the list if the player played from the start
                m.Add(1);
                t.Add(GameTimes.FirstTime);
            }

            //!< add all substituions of the player
            foreach (GameEventItem gei in GameEvents.AsEnumerable().Reverse())
                if (gei is SubstitutionItem si)
                    if (si.PlayerInId != player.Id && si.PlayerOutId != player.Id)
                        continue;
                    else
                    {
                        m.Add(si.Minute);
                        t.Add(si.Time);
                    }

            //!< check if number of elements is odd and, if it is, add the booking event to the list, or the last minute if the player wasn't given a second yellow card or red card
            if (m.Count % 2 != 0)
            {
                CardItem ci = null;
                foreach (GameEventItem gei in GameEvents.AsEnumerable().Reverse())
                    if (gei is CardItem c)
                        if (c.IsDouble || c.IsRed)
                            if (c.PlayerId == player.Id)
                            {
                                ci = c;
                                break;
                            }

                // A sending-off in extra time is treated like playing to the end.
                if (ci != null && ci.Time != GameTimes.ExtraTime)
                {
                    m.Add(ci.Minute);
                    t.Add(ci.Time);
                }
                else
                {
                    // Minute 1 of extra time marks the end of regulation.
                    m.Add(1);
                    t.Add(GameTimes.ExtraTime);
                }
            }

            //!< check minute difference and add it to the result
            for (int i = 0; i < m.Count; i++)
                if (i % 2 == 1)
                {
                    // An entry in extra time counts as one minute only when it is the first entry,
                    // and stops the tally.
                    if (t[i - 1] == GameTimes.ExtraTime)
                    {
                        if (i - 1 == 0)
                            minutesPlayed += 1;

                        break;
                    }
                    else
                    {
                        if (Game != null)
                        {
                            minutesPlayed += GetMinuteDifference(m[i - 1], t[i - 1], m[i], t[i], Game.MinutesPerTime, Game.Times);
                        }
                    }
                }

            return minutesPlayed;
        }

        /// <summary>
        /// Returns the number of minutes between two events
        /// </summary>
        /// <param name="m1"></param>
        /// <param name="t1"></param>
        /// <param name="m2"></param>
        /// <param name="t2"></param>
        /// <param name="minutesPerTime"></param>
        /// <param name="times"></param>
        /// <returns></returns>
        private int GetMinuteDifference(int m1, GameTimes t1, int m2, GameTimes t2, int minutesPerTime, int times)
        {
            // A minute past the regulation length is stoppage time and is moved to minute 1 of the
            // next period, so stoppage time is not counted.
            if (m1 > minutesPerTime)
            {
                m1 = 1;
                t1 = GoToNextTime(t1, times);
            }
            if (m2 > minutesPerTime)
            {
                m2 = 1;
                t2 = GoToNextTime(t2, times);
            }

            // Extra time is folded back to the last minute of the final regular period, so extra
            // time is never counted.
            if (t1 == GameTimes.ExtraTime)
            {
                m1 = minutesPerTime;
                t1 = GoToPreviousTime(t1, times);
            }
            if (t2 == GameTimes.ExtraTime)
            {
                m2 = minutesPerTime;
                t2 = GoToPreviousTime(t2, times);
            }

            int add = 0;
            // The extra 1 makes the count inclusive of the first minute; e.g. on at 1 and off at
            // 45 in one 45-minute period gives 45 - 1 + 1 = 45.
            if (m2 == 1 && t2 != t1)
                add = 0;
            else if (m2 == m1 && t2 == t1)
                add = 1;
            else if (m1 == 1)
                add = 1;
            else
                add = 0;

            // Whole periods between the two moments add minutesPerTime each, using the enum values
            // of the periods; e.g. on at 30 in the first and off at 20 in the second with 45 per
            // period gives 20 - 30 + 0 + 45 = 35.
            return m2 - m1 + add + minutesPerTime * ((int)t2 - (int)t1);
        }

        /// <summary>
        /// Clears the history of the current game instance
        /// </summary>
        public void ClearGameHistory()
        {
            OwnTeamScore = 0;
            OpposingTeamScore = 0;
            gameEvents = new Stack<GameEventItem>();
            minute = 1;
            time = GameTimes.FirstTime;
            goalkeeping = new Stack<FormationPlayerItem>();
            AssistmanMissing = false;

            if (initialFormation != null)
            {
                // The bench is refilled with every squad player not in the starting eleven, so the
                // summons must be chosen again.
                initialFormation.OnBenchPlayers = new List<FormationPlayerItem>();
                foreach (PlayerItem p in AppInstance.Instance.GetSquad())
                    if (initialFormation.OnFieldPlayers.Find(x => x.Id == p.Id) == null)
                        initialFormation.OnBenchPlayers.Add(new FormationPlayerItem(p));
            }

        }
    }
}
