/*
 * A named exercise with a done flag. Name starts as an empty string, so a new item serializes a
 * string rather than null.
 */
using Newtonsoft.Json;

namespace BraceUtils
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ExerciseItem : ItemWithId
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(BooleanConverter))]
        public bool Done { get; set; }

        public ExerciseItem() : base()
        {
            Name = string.Empty;
        }
    }
}
