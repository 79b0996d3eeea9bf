/*
 * A goal for the team, holding scorer and assist ids and the goal type. Both names resolve through
 * GetNameSurname, so an id of 0 gives an empty name.
 */
using Newtonsoft.Json;

namespace BraceUtils
{
    [JsonObject(MemberSerialization.OptIn)]
    public class GoalScoredItem : GameEventItem
    {  
        [JsonProperty]
        public int ScorerId { get; set; }
        [JsonProperty]
        public int AssistmanId { get; set; }
        
        public string ScorerName
        {
            get { return GetNameSurname(this.ScorerId); }
        }
        public string AssistmanName
        {
            get { return GetNameSurname(this.AssistmanId); }
        }

        [JsonProperty] 
        [JsonConverter(typeof(GoalOnConverter))]
        public GoalOn GoalOn { get; set; }
    }
}
