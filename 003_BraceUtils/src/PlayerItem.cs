/*
 * Serializable player record holding identity, position, birthday, height, weight, sex and image.
 * Helpers derive a short display name, an age, a body mass index with a localized band, and a
 * localized position label. CompareTo makes List.Sort order players by position, then surname,
 * then name.
 */
using Newtonsoft.Json;
using System;
using System.Linq;

namespace BraceUtils
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PlayerItem : ItemWithId, IComparable<PlayerItem>
    {
        [JsonProperty]
        public string Name { get; set; }
        [JsonProperty]
        public string Surname { get; set; }
        [JsonProperty]
        [JsonConverter(typeof(PositionsConverter))]
        public Positions Position { get; set; }
        [JsonProperty]
        public DateTime Birthday { get; set; }
        [JsonProperty]
        public double Height { get; set; }
        [JsonProperty]
        public double Weight { get; set; }
        [JsonProperty]
        [JsonConverter(typeof(SexConverter))]
        public Sex Sex { get; set; }
        [JsonProperty]
        public byte[] Image { get; set; }

        /// <summary>
        /// Example: Name "Ann" with Surname "Lee" gives "A. Lee"; when one part is empty, the other
        /// is returned whole.
        /// </summary>
        public string NameSurname
            {
            get
                {
                if (string.IsNullOrEmpty(Name))
                    return Surname;
                else if (string.IsNullOrEmpty(Surname))
                    return Name;

                return Name.ElementAt(0).ToString() + ". " + Surname;
                }
            }

        public PlayerItem() : base()
        {
            Name = string.Empty;
            Surname = string.Empty;
            Image = new byte[] { };
        }
        
        // calculate age from a give birthday date
        public static int CalculateAgeFromBirthday(DateTime birthday)
        {
            // February is stored as -1 and becomes 28 or 29 depending on whether the birthday's
            // year is a leap year. The day counts themselves never reach the result.
            int[] days = new int[] { 31, -1, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            int correction = 0;
            // Only a day-of-month earlier than the birthday's day leaves correction non-zero; any
            // non-zero value is folded to 1 below.
            if (DateTime.Today.Day < birthday.Day)
                correction = days[birthday.Month - 1];

            if (correction == -1)
            {
                if (DateTime.IsLeapYear(birthday.Year))
                    correction = 29;
                else
                    correction = 28;
            }

            if(correction != 0)
                correction = 1;

            // If the birthday month plus the day step is past today's month, one year is taken
            // off. Example: birthday 1990-05-10, today 2024-05-05 gives 5+1 > 5, so the age is 33.
            if (birthday.Month + correction > DateTime.Today.Month)
                correction = 1;
            else
                correction = 0;

            return DateTime.Today.Year - (birthday.Year + correction);
        }

        // calculate age at give date
        public int GetAge(DateTime date)
        {
            // Same steps as CalculateAgeFromBirthday, with date in place of today. Example:
            // birthday 2000-03-15 gives 24 on 2024-03-20. On 2024-03-10 it gives 23, because 10 <
            // 15 makes the month test 3+1 > 3.
            int[] days = new int[] { 31, -1, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            int correction = 0;
            if (date.Day < this.Birthday.Day)
                correction = days[this.Birthday.Month - 1];

            if (correction == -1)
            {
                if (DateTime.IsLeapYear(this.Birthday.Year))
                    correction = 29;
                else
                    correction = 28;
            }

            if (correction != 0)
                correction = 1;

            if (this.Birthday.Month + correction > date.Month)
                correction = 1;
            else
                correction = 0;

            return date.Year - (this.Birthday.Year + correction);
        }
        
        // returns body mass index
        public double GetBMI()
        {
            // Height is taken in centimetres and converted to metres. A zero height returns 0,
            // which GetBMIcomment then reports as underweight.
            if (this.Height == 0)
                return 0;

            return this.Weight / (this.Height /100 * (this.Height /100));
        }
        
        // returns state informations about bmi
        public string GetBMIcomment()
        {
            // Example: weight 81 with height 180 gives 81 / (1.8 * 1.8) = 25.0, which falls in the
            // overweight band because each band includes its lower bound.
            double bmi = this.GetBMI();

            if (bmi < 18.5)
                return Localization.GetText("PlayerPage.Underweight_string");
            else if (bmi >= 18.5 && bmi < 25)
                return Localization.GetText("PlayerPage.Ok_string");
            else if (bmi >= 25 && bmi < 30)
                return Localization.GetText("PlayerPage.Overweight_string");
            else
                return Localization.GetText("PlayerPage.Obese_string");
        }

        // returns string position value
        public string GetPositionString()
        {
            return Localization.GetEnumeratorValue(this.Position);
        }
        
        // used for Sort
        public int CompareTo(PlayerItem pi)
        {
            // A null argument sorts first. Players in the same position are ordered by surname,
            // then by name when surnames are equal. Otherwise the positions' integer values
            // decide, so lower enum values come first.
            if (pi == null)
                return 1;

            if (this.Position == pi.Position)
            {
                if (this.Surname.Equals(pi.Surname))
                    return this.Name.CompareTo(pi.Name);
                return this.Surname.CompareTo(pi.Surname);
            }

            return (int)this.Position - (int)pi.Position;

        }
    }
}
