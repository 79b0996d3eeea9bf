/*
 * A penalty missed during a match: the taker's id, with the taker's display name looked up
 * whenever it is read.
 */
using Newtonsoft.Json;

namespace BraceUtils
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PenaltyMissedItem : GameEventItem
    { 
        [JsonProperty]
        public int PlayerId { get; set; }                
        
        public string PlayerName
        {
            get { return GetNameSurname(this.PlayerId); }
        }
    }
}
