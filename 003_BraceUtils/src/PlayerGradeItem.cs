/*
 * A player's match grade on a 0 to 10 scale that wraps at both ends, sortable by surname. Only
 * PlayerId and Grade are serialized; the name fields are for display.
 */
using Newtonsoft.Json;
using System;

namespace BraceUtils
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PlayerGradeItem : Item, IComparable<PlayerGradeItem>
    {
        /// <summary>
        /// It is never assigned here, so it holds the int default 0.
        /// </summary>
        public static readonly int NO_GRADE;
        [JsonProperty]
        public int PlayerId { get; set; }        
        [JsonProperty]
        public int Grade { get; set; }
        
        public string NameSurname { get; set; }
        public string Surname { get; set; }
        
        public PlayerGradeItem() : base()
        {
            NameSurname = string.Empty;
            Surname = string.Empty;
        }

        /// <summary>
        /// The grade wraps around: stepping up from 10 gives 0, and DecreaseGrade steps down from 0
        /// to 10.
        /// </summary>
        public void IncreaseGrade()
        {
            Grade++;
            if (Grade > 10)
                Grade = 0;
        }

        public void DecreaseGrade()
        {
            Grade--;
            if (Grade < 0)
                Grade = 10;
        }

        public int CompareTo(PlayerGradeItem item)
        {
            return this.Surname.CompareTo(item?.Surname);
        }
    }
}
