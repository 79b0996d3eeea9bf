/*
 * Line-up entry that adds yellow and red booking flags to PlayerItem. It can be built from any
 * PlayerItem, and two entries count as equal when their Id matches, whatever their names or
 * bookings.
 */
using Newtonsoft.Json;
using System;

namespace BraceUtils
{
    public class FormationPlayerItem : PlayerItem, IEquatable<FormationPlayerItem>
    {        
        [JsonProperty]
        public bool IsYellowBooked { get; set; }
        [JsonProperty]
        public bool IsRedBooked { get; set; }

        /// <summary>
        /// Copies only Id, Name, Surname and Position; birthday, body data, sex and image keep the
        /// base constructor's defaults. Booking flags come across only when the source is itself a
        /// FormationPlayerItem.
        /// </summary>
        public FormationPlayerItem(PlayerItem p) : base()
        {
            this.Id = p.Id;
            this.Name = p.Name;
            this.Surname = p.Surname;
            this.Position = p.Position;

            this.IsYellowBooked = false;
            this.IsRedBooked = false;

            if (p is FormationPlayerItem)
                {
                FormationPlayerItem f = (FormationPlayerItem)p;

                if (f != null)
                    {
                    this.IsYellowBooked = f.IsYellowBooked;
                    this.IsRedBooked = f.IsRedBooked;
                    }
                }
        }

        public FormationPlayerItem() : base()
        {
            this.IsYellowBooked = false;
            this.IsRedBooked = false;
        }

        /// <summary>
        /// The copy passes through the PlayerItem constructor, then its booking flags are cleared.
        /// </summary>
        public FormationPlayerItem CopyExceptBooking()
            {  
            return new FormationPlayerItem(this) { IsYellowBooked = false, IsRedBooked = false };
            }

        /// <summary>
        /// Because identity is the Id alone, List.Contains, IndexOf and Remove on a
        /// List&lt;FormationPlayerItem&gt; match any entry with the same Id, even if its bookings
        /// differ.
        /// </summary>
        public bool Equals(FormationPlayerItem other)
            {
            if (other == null)
                return false;

            if (other.Id == this.Id)
                return true;

            return false;
            }

        }
}
