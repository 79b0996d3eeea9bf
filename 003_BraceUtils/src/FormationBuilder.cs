/*
 * Converts between a stored FormationItem, which holds up to eleven player ids in fixed slots, and
 * a ConcreteFormation, which splits players into an on-field list and a bench list.
 * BuildConcreteFormation checks the slots with IsFormationWellDesigned and falls back to
 * CreateDefaultFormation when they fail, and BuildFormationItem writes the on-field order back
 * into the slots. GetNumberInPattern turns pattern strings such as "4-4-2" into player counts, and
 * GetFormationPatternList picks the configured patterns for a count. Squad data is read from the
 * shared AppInstance singleton, so results depend on the squad loaded at call time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraceUtils
{
    public static class FormationBuilder
    {
        /// <summary>
        /// The nonzero slots fill the field in slot order, and every player left in the pool,
        /// either summoned or the squad, goes to the bench.
        /// </summary>
        public static ConcreteFormation BuildConcreteFormation(FormationItem item, List<PlayerItem> summoned = null)
        {
            ConcreteFormation formation = new ConcreteFormation { Id = item.Id, Pattern = item.Pattern };

            // Failing slots give a default formation built from the whole squad with its default
            // pattern, and the item's Id and Pattern are not carried into it.
            if (!IsFormationWellDesigned(item))
            {
                return CreateDefaultFormation();
            }

            List<PlayerItem> temp;
            // A summoned list replaces the squad only as the pool that the bench is built from.
            if (summoned == null)
                temp = new List<PlayerItem>(AppInstance.Instance.GetSquad());
            else
                temp = new List<PlayerItem>(summoned);
            List<int> playerIds = new List<int>()
            {
                item.Player1, item.Player2, item.Player3, item.Player4, item.Player5, item.Player6,
                item.Player7, item.Player8, item.Player9, item.Player10, item.Player11
            };

            foreach (int id in playerIds)
            {
                if (id == 0) continue;
                // Each id is looked up in the squad even when summoned is given, and one unknown
                // id drops everything built so far in favour of the default formation.
                PlayerItem player = AppInstance.Instance.GetPlayerInSquadById(id);
                if (player == null) return CreateDefaultFormation();
                FormationPlayerItem newPlayer = new FormationPlayerItem(player);
                formation.OnFieldPlayers.Add(newPlayer);
                temp.Remove(player); // temp is used to generate OnBenchPlayers list
            }
            // The bench list is replaced rather than appended to, so it holds only what is left in
            // temp.
            formation.OnBenchPlayers = new List<FormationPlayerItem>();
            foreach (PlayerItem player in temp)
            {
                formation.OnBenchPlayers.Add(new FormationPlayerItem(player));
            }

            return formation;
        }

        /// <summary>
        /// Slot N gets the id of on-field player N-1, so with seven players on field Player8 to
        /// Player11 become 0, which IsFormationWellDesigned reads as empty slots.
        /// </summary>
        public static FormationItem BuildFormationItem(ConcreteFormation cf)
        {
            return new FormationItem
            {
                Id = cf.Id,
                Pattern = cf.Pattern,
                Player1 = GetPlayerId(cf, 0),
                Player2 = GetPlayerId(cf, 1),
                Player3 = GetPlayerId(cf, 2),
                Player4 = GetPlayerId(cf, 3),
                Player5 = GetPlayerId(cf, 4),
                Player6 = GetPlayerId(cf, 5),
                Player7 = GetPlayerId(cf, 6),
                Player8 = GetPlayerId(cf, 7),
                Player9 = GetPlayerId(cf, 8),
                Player10 = GetPlayerId(cf, 9),
                Player11 = GetPlayerId(cf, 10),
            };
        }

        /// <summary>
        /// Mutates and returns the same cf; null means the squad is too small and cf is left
        /// untouched.
        /// </summary>
        public static ConcreteFormation UpdateFormationFromNumber(int number, ConcreteFormation cf)
        {
            if (number > cf.OnFieldPlayers.Count() + cf.OnBenchPlayers.Count())
            {
                // not enough players on the squad
                return null;
            }
            if (cf.OnFieldPlayers.Count < number)
            {
                // move bench player to field
                int onFieldCount = cf.OnFieldPlayers.Count;
                for (int i = 1; i <= number - onFieldCount; i++)
                {
                    // Players come off the front of the bench and go to the end of the field, e.g.
                    // 5 on field, bench [a,b,c], number 7 moves a then b.
                    FormationPlayerItem bnPlayer = cf.OnBenchPlayers[0];
                    cf.OnBenchPlayers.RemoveAt(0);
                    cf.OnFieldPlayers.Add(bnPlayer);
                }
            }
            else if (cf.OnFieldPlayers.Count > number)
            {
                // move field player to bench
                int onFieldCount = cf.OnFieldPlayers.Count;
                for (int i = 1; i <= onFieldCount - number; i++)
                {
                    // Players leave from the end of the field, so the most recently added ones go
                    // to the bench first, appended after the existing bench.
                    FormationPlayerItem fldPlayer = cf.OnFieldPlayers[cf.OnFieldPlayers.Count - 1];
                    cf.OnFieldPlayers.RemoveAt(cf.OnFieldPlayers.Count - 1);
                    cf.OnBenchPlayers.Add(fldPlayer);
                }
            }
            // Any earlier pattern is dropped for the first configured pattern of the new count.
            cf.Pattern = GetFormationPatternList(number)[0];
            return cf;
        }

        /// <summary>
        /// Returns a new list, so callers can change it without touching AppConfig; any count other
        /// than 5, 7, 8 or 9 gets the 11-player patterns.
        /// </summary>
        public static List<string> GetFormationPatternList(int playerNumber)
        {
            if (playerNumber == 5)
            {
                return new List<string>(AppConfig.FRC.FORMATIONS_5);
            }
            if (playerNumber == 7)
            {
                return new List<string>(AppConfig.FRC.FORMATIONS_7);
            }
            if (playerNumber == 8)
            {
                return new List<string>(AppConfig.FRC.FORMATIONS_8);
            }
            if (playerNumber == 9)
            {
                return new List<string>(AppConfig.FRC.FORMATIONS_9);
            }
            return new List<string>(AppConfig.FRC.FORMATIONS_11);
        }

        public static bool InvalidPlayersNumber()
        {
            return AppInstance.Instance.GetSquad().Count < AppConfig.FRC.MIN_NUMBER_OF_PLAYERS;
        }

        /// <summary>
        /// Convert.ToInt32 throws FormatException on non-numeric text and nothing here catches it.
        /// </summary>
        public static bool IsThisNumberValid(string number)
        {
            return Convert.ToInt32(number) <= AppInstance.Instance.GetSquad().Count();
        }
        /// <summary>
        /// Accepts only slots 1 to 5 filled, the rest filled without gaps, a count no larger than
        /// the squad and a count equal to the pattern's.
        /// </summary>
        public static bool IsFormationWellDesigned(FormationItem item)
        {
            int cnt = 0;
            // at least Goalkeeper must be:
            if (item.Player1 == 0)
            {
                return false;
            }
            // designed at beginning
            if (item.Player2 == 0 || item.Player3 == 0 || item.Player4 == 0 || item.Player5 == 0)
            {
                return false;
            }
            cnt = 5; // minimal format 5 players
            // and ends gracefully
            if (item.Player6 == 0 && item.Player7 != 0)
            {
                return false;
            }
            if (item.Player7 == 0 && item.Player8 != 0)
            {
                return false;
            }
            if (item.Player8 == 0 && item.Player9 != 0)
            {
                return false;
            }
            if (item.Player9 == 0 && item.Player10 != 0)
            {
                return false;
            }
            if (item.Player10 == 0 && item.Player11 != 0)
            {
                return false;
            }
            if (item.Player6 != 0)
            {
                cnt++;
            }
            if (item.Player7 != 0)
            {
                cnt++;
            }
            if (item.Player8 != 0)
            {
                cnt++;
            }
            if (item.Player9 != 0)
            {
                cnt++;
            }
            if (item.Player10 != 0)
            {
                cnt++;
            }
            if (item.Player11 != 0)
            {
                cnt++;
            }
            if (cnt > AppInstance.Instance.GetSquad().Count)
            {
                // not enough players in squad 
                return false;
            }
            // With "2-2-2" the pattern needs 7, so exactly slots 1 to 7 must be filled; an
            // unparseable pattern gives 0, which can never match a count of at least 5.
            if (cnt != GetNumberInPattern(item.Pattern))
            {
                // inconsistancy
                return false;
            }
            return true;
        }
        /// <summary>
        /// The copy gets its own lists of newly built FormationPlayerItem objects, so adding or
        /// removing players in the copy leaves the source's lists as they were.
        /// </summary>
        public static ConcreteFormation CopyFormation(ConcreteFormation cf)
        {
            ConcreteFormation copy = new ConcreteFormation();
            copy.Id = cf.Id;
            copy.Pattern = cf.Pattern;
            foreach (FormationPlayerItem player in cf.OnFieldPlayers)
            {
                copy.OnFieldPlayers.Add(new FormationPlayerItem(player));
            }
            foreach (FormationPlayerItem player in cf.OnBenchPlayers)
            {
                copy.OnBenchPlayers.Add(new FormationPlayerItem(player));
            }
            return copy;
        }
        /// <summary>
        /// Counts the goalkeeper plus each dash-separated number: "4-4-2" gives 11, "2-2" gives 5;
        /// a null pattern or a non-numeric part gives 0.
        /// </summary>
        public static int GetNumberInPattern(string pattern)
        {
            int number = 1; // goalKeeper
            try
            {
                // RemoveEmptyEntries makes "4--4-2" count the same as "4-4-2".
                string[] patPart = pattern.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string s in patPart)
                {
                    number += Convert.ToInt32(s);
                }
            }
            catch { return 0; }
            return  number;
        }

        //______________________________________________________________________________________________

        private static ConcreteFormation CreateDefaultFormation(string pattern = null, List<PlayerItem> summoned = null)
        {
            try
            {
                ConcreteFormation formation = new ConcreteFormation();
                List<PlayerItem> temp = new List<PlayerItem>(summoned == null ? AppInstance.Instance.GetSquad() : summoned);
                int size;
                // With no usable pattern the size is the whole pool count, and the pattern is the
                // first configured one for that count.
                if (pattern == null || !IsPatternValid(pattern))
                {
                    size = temp.Count();
                    formation.Pattern = FormationBuilder.GetFormationPatternList(size)[0]; // default formation
                }
                else
                {
                    size = GetNumberInPattern(pattern);
                    formation.Pattern = pattern; // try to keep user formation
                }
                List<PlayerItem> players;
                // Sizes map to field counts: below 7 gives 5, 7 gives 7, 8 gives 8, 9 or 10 gives
                // 9, 11 or more gives 11; e.g. size 10 takes the first 9 players.
                if (size < 7)
                {
                    players = temp.GetRange(0, 5);
                }
                else if (size < 8)
                {
                    players = temp.GetRange(0, 7);
                }
                else if (size < 9)
                {
                    players = temp.GetRange(0, 8);
                }
                else if (size < 11)
                {
                    players = temp.GetRange(0, 9);
                }
                else
                {
                    players = temp.GetRange(0, 11);
                }
                // find a Goalkeeper
                PlayerItem keeper = null;
                // The loop does not stop at a match, so the last player in the pool whose Position
                // is the default value becomes the keeper.
                foreach (PlayerItem p in temp)
                {
                    if (p.Position == default) keeper = p;
                }
                // Be sure Field is cumplete with a Goalkeeper
                if (keeper != null)
                {
                    // A keeper already on the field swaps with slot 0; otherwise it overwrites
                    // slot 0, and the displaced player stays in temp and ends up on the bench.
                    if (players.Contains(keeper))
                    {
                        int pos = players.IndexOf(keeper);
                        players[pos] = players[0];
                        players[0] = keeper;
                    }
                    else
                    {
                        players[0] = keeper;
                    }
                }
                foreach (PlayerItem p in players)
                {
                    formation.OnFieldPlayers.Add(new FormationPlayerItem(p));
                    temp.Remove(p);
                }
                foreach (PlayerItem p in temp)
                {
                    formation.OnBenchPlayers.Add(new FormationPlayerItem(p));
                }
                return formation;
            }
            catch (Exception)
            {
                // GetRange throws when the pool is smaller than the chosen field count, e.g. 4
                // players for 5 places, and that gives an empty formation.
                return new ConcreteFormation();
            }
        }

        /// <summary>
        /// An index past the on-field list throws and gives 0, the value the slots use for empty.
        /// </summary>
        private static int GetPlayerId(ConcreteFormation cf, int pos)
        {
            try
            {
                return cf.OnFieldPlayers[pos].Id;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        private static bool IsPatternValid(string pattern)
        {
            int playerNumber = GetNumberInPattern(pattern);
            // 0 is what GetNumberInPattern returns for an unparseable pattern, so it is rejected
            // before the squad-size check.
            if (playerNumber == 0) return false;
            return FormationBuilder.IsThisNumberValid(playerNumber.ToString());
        }
    } // class FormationBuilder
}// namespace BraceUtils
