/*
 * Match event that records a change of formation pattern from OldPattern to NewPattern. Both
 * patterns start as empty strings.
 */
using Newtonsoft.Json;

namespace BraceUtils
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PatternChangedItem : GameEventItem
    {        
        [JsonProperty]
        public string OldPattern { get; set; }        
        [JsonProperty]
        public string NewPattern { get; set; }
               
        public PatternChangedItem() : base()
        {
            OldPattern = string.Empty;
            NewPattern = string.Empty;
        }
    }
}
