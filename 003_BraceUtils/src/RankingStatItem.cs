/*
 * One player's value in a ranking. The display name and the percentage flag are set at runtime and
 * are not serialized.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace BraceUtils
{
    [JsonObject(MemberSerialization.OptIn)]
    public class RankingStatItem : Item, IComparable<RankingStatItem>
    {
        [JsonProperty]
        public int PlayerId { get; set; }

        [JsonProperty]
        public double Value { get; set; }

        public string NameSurname { get; set; }
        public bool PercentageFormat { get; set; }

        public RankingStatItem() : base()
        {
            NameSurname = string.Empty;
        }

        /// <summary>
        /// Higher values come first, equal values fall back to NameSurname in ascending order, and
        /// a null argument sorts first.
        /// </summary>
        public int CompareTo(RankingStatItem item)
        {
            if (item == null)
                return 1;

            int res = item.Value.CompareTo(this.Value);
            if (res != 0)
                return res;

            return this.NameSurname.CompareTo(item.NameSurname);
        }

        /// <summary>
        /// Whole values print with no decimals and others with one; the whole-number test runs on
        /// the raw value before any scaling. Example: 3 gives "3", 1.0 as a percentage gives "100",
        /// and 0.5 as a percentage gives "50.0".
        /// </summary>
        public string GetStringValue()
        {
            int intVal = Convert.ToInt32(this.Value);

            if (this.Value == Convert.ToDouble(intVal))
            {
                if (PercentageFormat)
                    return (this.Value * 100).ToString("0", CultureInfo.CurrentUICulture);

                return this.Value.ToString("0", CultureInfo.CurrentUICulture);
            }

            if (PercentageFormat)
                return (this.Value * 100).ToString("0.0", CultureInfo.CurrentUICulture);

            return this.Value.ToString("0.0", CultureInfo.CurrentUICulture);
        }
    }

}
