/*
 * One player's attendance at a training session: the serialized player id and status, plus
 * unserialized name fields for display and for sorting by surname.
 */
using Newtonsoft.Json;
using System;

namespace BraceUtils
{
    [JsonObject(MemberSerialization.OptIn)]
    public class TrainingPresenceItem : Item, IComparable<TrainingPresenceItem>
    {
        [JsonProperty]
        public int PlayerId { get; set; }

        public string Surname { get; set; }
        public string NameSurname { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(PresenceStatusConverter))]
        public PresenceStatus Status { get; set; }
        
        public TrainingPresenceItem() : base()
        {
            NameSurname = string.Empty;
            Surname = string.Empty;
        }

        /// <summary>
        /// Uses culture-sensitive string order on Surname; a null argument sorts first.
        /// </summary>
        public int CompareTo(TrainingPresenceItem item)
        {
            return this.Surname.CompareTo(item?.Surname);
        }

        /// <summary>
        /// Cycles Present, OnDelay, Absent, NoConsiderable and back to Present. Any other status
        /// also becomes Present, so repeated calls always come back to the start of the cycle.
        /// </summary>
        public void ChangeStatus()
        {
            if (this.Status == PresenceStatus.Present)
                this.Status = PresenceStatus.OnDelay;
            else if (this.Status == PresenceStatus.OnDelay)
                this.Status = PresenceStatus.Absent;
            else if (this.Status == PresenceStatus.Absent)
                this.Status = PresenceStatus.NoConsiderable;
            else
                this.Status = PresenceStatus.Present;
        }
    }
}
