/*
 * Base for timed match events, each carrying an ordering Position, a minute within its period and
 * the period it falls in. Subclasses turn stored player ids into display names through
 * GetNameSurname. GetMinuteString turns the period-relative minute into a match clock. The caller
 * must assign MinutesPerTime and Times before calling it, because neither is read from JSON.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace BraceUtils
{
    [JsonObject(MemberSerialization.OptIn)]
    public class GameEventItem : ItemWithId, IComparable<GameEventItem>
    {
        [JsonProperty]
        public int Position { get; set; }
        [JsonProperty]
        public int Minute { get; set; }
        [JsonProperty]
        [JsonConverter(typeof(GameTimesConverter))]
        public GameTimes Time { get; set; }
                
        /// <summary>
        /// Orders events by Position, ascending; a null argument sorts before this item.
        /// </summary>
        public int CompareTo(GameEventItem item)
        {
            if (item == null)
                return 1;

            return this.Position - item.Position;
        }

        /// <summary>
        /// These are not JSON properties, so they stay 0 after deserialization until the caller
        /// assigns them.
        /// </summary>
        public int MinutesPerTime { get; set; }
        public int Times { get; set; }

        /// <summary>
        /// Adds the lengths of the earlier periods to the minute, and shows any minute past the
        /// period length as stoppage time.
        /// </summary>
        public string GetMinuteString()
        {
            // Example with MinutesPerTime 45: Minute 30 in SecondTime gives "75'", Minute 47 in
            // FirstTime gives "45+2'", and Minute 48 in SecondTime gives "90+3'".
            if (Minute <= MinutesPerTime)
                {
                if (Time == GameTimes.FirstTime)
                    return Minute.ToString() + "'";
                else if (Time == GameTimes.SecondTime)
                    return (Minute + MinutesPerTime).ToString() + "'";
                else if (Time == GameTimes.ThirdTime)
                    return (Minute + MinutesPerTime * 2).ToString() + "'";
                else if (Time == GameTimes.FourthTime)
                    return (Minute + MinutesPerTime * 3).ToString() + "'";
                else
                    return (Minute + MinutesPerTime * Times).ToString() + "'";
                }
            else
                {
                // A Time outside the four named periods gets the same Minute + MinutesPerTime *
                // Times sum in both branches and never takes the stoppage form.
                if (Time == GameTimes.FirstTime)
                    return MinutesPerTime.ToString() + "+" + (Minute - MinutesPerTime).ToString() + "'";
                else if (Time == GameTimes.SecondTime)
                    return (2 * MinutesPerTime).ToString() + "+" + (Minute - MinutesPerTime).ToString() + "'";
                else if (Time == GameTimes.ThirdTime)
                    return (3 * MinutesPerTime).ToString() + "+" + (Minute - MinutesPerTime).ToString() + "'";
                else if (Time == GameTimes.FourthTime)
                    return (4 * MinutesPerTime).ToString() + "+" + (Minute - MinutesPerTime).ToString() + "'";
                else
                    return (Minute + MinutesPerTime * Times).ToString() + "'";
                }
        }

        /// <summary>
        /// Returns the first player whose Id matches, or null when none does, since that is what
        /// List.Find gives when nothing matches.
        /// </summary>
        public static PlayerItem GetPlayer(int id, List<PlayerItem> list)
        {
            return list.Find(p => p.Id == id);
        }

        protected string GetNameSurname(int id)
        {
            // An id of 0 means no player was recorded: an empty name, which the layouts replace
            // with the event's own text or leave out.
            if (id == 0)
                return string.Empty;

            PlayerItem player = AppInstance.Instance.GetPlayerById(id);

            // A non-zero id that the application cannot resolve yields the localized missing-info
            // text rather than null.
            if (player == null)
                return Localization.GetText("Common.missing_info");

            return player.NameSurname;
        }
    }
}
