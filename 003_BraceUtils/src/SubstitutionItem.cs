/*
 * Substitution event holding the incoming and outgoing player ids, each with a display name
 * resolved through GetNameSurname when read.
 */
using Newtonsoft.Json;

namespace BraceUtils
{
    [JsonObject(MemberSerialization.OptIn)]
    public class SubstitutionItem : GameEventItem
    {
        [JsonProperty]
        public int PlayerInId { get; set; }
        [JsonProperty]
        public int PlayerOutId { get; set; }
              
        public string PlayerInName
        {
            get { return GetNameSurname(this.PlayerInId); }
        }        
        public string PlayerOutName
        {
            get { return GetNameSurname(this.PlayerOutId); }
        }

    }
}
