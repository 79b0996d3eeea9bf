/*
 * Holds one disqualification status next to the id inherited from ItemWithId, written to JSON
 * through its own converter.
 */
using Newtonsoft.Json;

namespace BraceUtils
{
    [JsonObject(MemberSerialization.OptIn)]
    public class DisqItem : ItemWithId
    {
        [JsonProperty]
        [JsonConverter(typeof(DisqStatusConverter))]
        public DisqStatus Value { get; set; }
    }
}
