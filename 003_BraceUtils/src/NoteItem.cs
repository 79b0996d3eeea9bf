/*
 * A dated note with a title, text and image. Under opt-in serialization, only Title and DateTime
 * are written to JSON.
 */
using Newtonsoft.Json;
using System;

namespace BraceUtils
{
    [JsonObject(MemberSerialization.OptIn)]
    public class NoteItem : ItemWithId, IComparable<NoteItem>
    {
        [JsonProperty]
        public string Title { get; set; }

        [JsonProperty]
        public DateTime DateTime { get; set; }

        public string Content { get; set; }
        public byte[] Image { get; set; }

        /// <summary>
        /// The date comparison is negated, so sorting puts the newest note first.
        /// </summary>
        public int CompareTo(NoteItem i)
        {
            return this.DateTime.CompareTo(i?.DateTime) * -1;
        }

        public NoteItem() : base()
        {
            Title = string.Empty;
            Content = string.Empty;
            Image = new byte[] { };
        }
    }
}
