/*
 * Records a booking during a match: the booked player's id, whether the card is red and whether it
 * is a double booking. The booked player's display name is looked up each time it is read.
 */
using Newtonsoft.Json;

namespace BraceUtils
{
    [JsonObject(MemberSerialization.OptIn)]
    public class CardItem : GameEventItem
    {
        [JsonProperty]
        public int PlayerId { get; set; }

        public string BookedName
        {
            get { return GetNameSurname(this.PlayerId); }
        }

        [JsonProperty]
        [JsonConverter(typeof(BooleanConverter))]
        public bool IsRed { get; set; }
        [JsonProperty]
        [JsonConverter(typeof(BooleanConverter))]
        public bool IsDouble { get; set; }
    }
}
