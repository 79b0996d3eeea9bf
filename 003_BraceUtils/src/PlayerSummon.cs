/*
 * One player's call-up for a match: the player id, whether they started on the field, whether they
 * kept a clean sheet, and the minutes played.
 */
using Newtonsoft.Json;

namespace BraceUtils
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PlayerSummon : Item
    {
        [JsonProperty]
        public int PlayerID { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(BooleanConverter))]
        public bool OnFieldFromStart { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(BooleanConverter))]
        public bool CleanSheet { get; set; }

        [JsonProperty]
        public int Minutes { get; set; }
    }
}
