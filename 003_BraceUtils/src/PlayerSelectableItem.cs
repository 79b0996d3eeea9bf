/*
 * Copies identity, position and image from any PlayerItem, and carries booking flags over only
 * from a FormationPlayerItem. Selected starts false.
 */
using Newtonsoft.Json;

namespace BraceUtils
{
    // PlayerItem with Selected attribute
    // it is used for to list with CheckBox
    public class PlayerSelectableItem : PlayerItem
    {
        public bool Selected { get; set; }
        public bool IsYellowBooked { get; set; }
        public bool IsRedBooked { get; set; }

        public PlayerSelectableItem(PlayerItem p) : base()
        {
            this.Id = p.Id;
            this.Name = p.Name;
            this.Surname = p.Surname;
            this.Position = p.Position;
            // The image array is shared with the source player, not duplicated.
            this.Image = p.Image;

            this.IsYellowBooked = false;
            this.IsRedBooked = false;

            if (p is FormationPlayerItem f)
                {
                if (f.IsYellowBooked)
                    this.IsYellowBooked = true;

                if (f.IsRedBooked)
                    this.IsRedBooked = true;
                }
        }
    }
}
