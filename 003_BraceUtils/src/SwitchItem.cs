/*
 * Match event swapping two players, identified by their ids.
 */
using Newtonsoft.Json;

namespace BraceUtils
{
    [JsonObject(MemberSerialization.OptIn)]
    public class SwitchItem : GameEventItem
    {
        [JsonProperty]
        public int Player1Id { get; set; }

        [JsonProperty]
        public int Player2Id { get; set; }
                
        // init
        public SwitchItem() : base()
        {
            // Json.NET builds the object through this constructor, so an id that is absent from
            // the JSON stays -1.
            Player1Id = -1;
            Player2Id = -1;
        }
    }
}
