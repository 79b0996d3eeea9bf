/*
 * Season team statistics: goals scored and conceded, split by how they came about, cards, and goal
 * counts per time slot kept in string-keyed dictionaries. The totals used as percentage
 * denominators are not serialized, so they must be assigned before the percentage methods are
 * called. The slot methods index the dictionaries by key position, so the keys must have been
 * added in time order.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraceUtils
{
    [JsonObject(MemberSerialization.OptIn)]
    public class TeamStatsItem : Item
    {
        [JsonProperty]
        public int OnActionGoalsScored { get; set; }
        [JsonProperty]
        public int OnPenaltyGoalsScored { get; set; }
        [JsonProperty]
        public int OnFreeKickGoalsScored { get; set; }
        [JsonProperty]
        public int OnCornerGoalsScored { get; set; }
        [JsonProperty]
        public int OnAutoGoalsScored { get; set; }
        [JsonProperty]
        public Dictionary<string, int> TimeSlotGoalsScored { get; set; }


        [JsonProperty]
        public int OnActionGoalsConceded { get; set; }
        [JsonProperty]
        public int OnPenaltyGoalsConceded { get; set; }
        [JsonProperty]
        public int OnFreeKickGoalsConceded { get; set; }
        [JsonProperty]
        public int OnCornerGoalsConceded { get; set; }
        [JsonProperty]
        public int OnAutoGoalsConceded { get; set; }

        [JsonProperty]
        public int YellowCards { get; set; }
        [JsonProperty]
        public int RedCards { get; set; }

        [JsonProperty]
        public Dictionary<string, int> TimeSlotGoalsConceded { get; set; }

        public int TotalGoalsScored { get; set; }
        public int TotalGoalsConceded { get; set; }


        public TeamStatsItem() : base()
        {
            this.TimeSlotGoalsScored = new Dictionary<string, int>();
            this.TimeSlotGoalsConceded = new Dictionary<string, int>();
        }

        /// <summary>
        /// For example, 3 goals out of 12 gives 25; when the total is 0 the result is 0.
        /// </summary>
        public double GetScoredPercentage(int goals)
        {
            if (TotalGoalsScored == 0)
                return 0;

            return 100 * Convert.ToDouble(goals) / this.TotalGoalsScored;
        }

        /// <summary>
        /// Same rule as GetScoredPercentage, measured against TotalGoalsConceded.
        /// </summary>
        public double GetConcededPercentage(int goals)
        {
            if (TotalGoalsConceded == 0)
                return 0;

            return 100 * Convert.ToDouble(goals) / this.TotalGoalsConceded;
        }

        /// <summary>
        /// Slot 1 runs from minute 1 to the first key, slots 2 to 6 run between consecutive keys,
        /// and any higher slot gets the localized extra-time label. Example with keys 15, 30, 45,
        /// 60, 75, 90: slot 3 gives "[ 30' ; 45' ]". A slot below 1 indexes before the start of the
        /// list and throws.
        /// </summary>
        public string GetGoalScoredTimeSlot(int slot)
        {
            List<string> keys = TimeSlotGoalsScored.Keys.ToList();

            if (slot == 1)
                return "[ 1' ; " + keys[0] + "' ]";
            else if (slot < 7)
                return "[ " + keys[slot - 2] + "' ; " + keys[slot - 1] + "' ]";

            return Localization.GetText("SeasonStats.extra_time");
        }

        /// <summary>
        /// Reads the count stored under the slot-th key in enumeration order, so slot 1 is the
        /// first key; a slot beyond the number of keys throws.
        /// </summary>
        public int GetGoalsScoredInSlot(int slot)
        {
            List<string> keys = TimeSlotGoalsScored.Keys.ToList();
            return TimeSlotGoalsScored[keys[slot - 1]];
        }

        /// <summary>
        /// Mirrors GetGoalScoredTimeSlot, using the conceded dictionary.
        /// </summary>
        public string GetGoalConcededTimeSlot(int slot)
        {
            List<string> keys = TimeSlotGoalsConceded.Keys.ToList();
            if (slot == 1)
                return "[ 1' ; " + keys[0] + "' ]";
            else if (slot < 7)
                return "[ " + keys[slot - 2] + "' ; " + keys[slot - 1] + "' ]";

            return Localization.GetText("SeasonStats.extra_time");
        }

        public int GetGoalsConcededInSlot(int slot)
        {
            List<string> keys = TimeSlotGoalsConceded.Keys.ToList();
            return TimeSlotGoalsConceded[keys[slot - 1]];
        }
    }
}
