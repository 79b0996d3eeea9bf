/*
 * Links one player id into a squad, serialized under opt-in rules.
 */
using Newtonsoft.Json;

namespace BraceUtils
{
    [JsonObject(MemberSerialization.OptIn)]
    public class SquadPlayer : Item
    {
        [JsonProperty]
        public int PlayerId { get; set; }
   	}
}
