/*
 * A penalty saved during a match: the goalkeeper's id, with the goalkeeper's name looked up
 * whenever it is read.
 */
using Newtonsoft.Json;

namespace BraceUtils
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PenaltyKilledItem : GameEventItem
    {
        [JsonProperty]
        public int GoalkeeperId { get; set; }

        public string GoalkeeperName
        {
            get { return GetNameSurname(this.GoalkeeperId); }
        }
    }
}
