/*
 * Serializable line-up made of a pattern string plus eleven integer player slots, Player1 to
 * Player11, each written as its own JSON property.
 */
using Newtonsoft.Json;

namespace BraceUtils
{
    [JsonObject(MemberSerialization.OptIn)]
    public class FormationItem : ItemWithId
    {
        [JsonProperty]
        public string Pattern { get; set; }

        [JsonProperty]
        public int Player1 { get; set; }

        [JsonProperty]
        public int Player2 { get; set; }

        [JsonProperty]
        public int Player3 { get; set; }

        [JsonProperty]
        public int Player4 { get; set; }

        [JsonProperty]
        public int Player5 { get; set; }

        [JsonProperty]
        public int Player6 { get; set; }

        [JsonProperty]
        public int Player7 { get; set; }

        [JsonProperty]
        public int Player8 { get; set; }

        [JsonProperty]
        public int Player9 { get; set; }

        [JsonProperty]
        public int Player10 { get; set; }

        [JsonProperty]
        public int Player11 { get; set; }

        public FormationItem() : base()
        {
            // Pattern starts empty, while every player slot keeps the int default 0 until
            // assigned.
            Pattern = "";
        }
    }
}
