/*
 * A goal against the team, holding the goalkeeper and scorer ids and how the goal came about. Only
 * the scorer gets a looked-up display name.
 */
using Newtonsoft.Json;

namespace BraceUtils
{   
    [JsonObject(MemberSerialization.OptIn)]
    public class GoalConcededItem : GameEventItem
    {
        [JsonProperty]
        public int GoalkeeperId { get; set; }
        [JsonProperty]
        public int ScorerId { get; set; }
        
        public string ScorerName
        {
            get { return GetNameSurname(this.ScorerId); }
        }

        [JsonProperty]
        [JsonConverter(typeof(GoalOnConverter))]
        public GoalOn GoalOn { get; set; }
    }
}
