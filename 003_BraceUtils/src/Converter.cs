/*
 * Four Json.NET converters turn enum values into compact JSON tokens and back: game periods, goal
 * types and presence statuses become one-letter strings, and locations become integers. Each
 * CanConvert accepts only its own enum type. Each ReadJson works from the text form of the current
 * token and returns a fixed default member for a null token or an unrecognized code. The static
 * GetChar helpers give the codes as strings for use outside serialization.
 */
using System;
using Newtonsoft.Json;

namespace BraceUtils
{
    public class GameTimesConverter : JsonConverter
    {
        public static string GetChar(GameTimes gameTime)
        {
            // The first four periods get their own letters and any other value gives "E", the same
            // letter ReadJson turns back into ExtraTime.
            if (gameTime == GameTimes.FirstTime) return "F";
            if (gameTime == GameTimes.SecondTime) return "S";
            if (gameTime == GameTimes.ThirdTime) return "T";
            if (gameTime == GameTimes.FourthTime) return "Q";

            return "E";
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                return;
            }

            // The cast is unchecked, so a value that is not a boxed GameTimes throws
            // InvalidCastException here.
            GameTimes gameTime = (GameTimes)value;
            if (gameTime == GameTimes.FirstTime) writer.WriteValue("F");
            else if (gameTime == GameTimes.SecondTime) writer.WriteValue("S");
            else if (gameTime == GameTimes.ThirdTime) writer.WriteValue("T");
            else if (gameTime == GameTimes.FourthTime) writer.WriteValue("Q");
            else if (gameTime == GameTimes.ExtraTime) writer.WriteValue("E");
        }

        public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            string? value = reader.Value?.ToString();
            // A null token reads as FirstTime, but any other unmatched text reads as ExtraTime.
            // The match is case-sensitive, so "f" or "X" both give ExtraTime.
            if (value == null) return GameTimes.FirstTime;
            if (value.Equals("F")) return GameTimes.FirstTime;
            if (value.Equals("S")) return GameTimes.SecondTime;
            if (value.Equals("T")) return GameTimes.ThirdTime;
            if (value.Equals("Q")) return GameTimes.FourthTime;
            return GameTimes.ExtraTime;
        }

        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(GameTimes));
        }
    }

    public class LocationsConverter : JsonConverter
    {
        public static string GetChar(Locations loc)
        {
            // Returns the underlying number as text: a member whose value is 2 gives "2".
            return ((int)loc).ToString();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                // A null value is written as the configured NA number, which ReadJson maps back to
                // Na.
                writer.WriteValue(AppConfig.GameEnv.NA_LOC_INT_VALUE);
                return;
            }
            
            Locations loc = (Locations)value;
            
            // The integer itself is written, not a name, so JSON output depends on the enum's
            // numeric values staying stable.
            writer.WriteValue((int)loc);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            string? value = reader.Value?.ToString();
            if (value == null) return Locations.Na;
            // An integer token's value is compared by its decimal text with the configured NA and
            // HOME numbers. Anything else, including an unmatched string, becomes Away: a token of
            // 7 that matches neither constant gives Away.
            if (value.Equals(AppConfig.GameEnv.NA_LOC_INT_VALUE.ToString())) return Locations.Na;
            if (value.Equals(AppConfig.GameEnv.HOME_LOC_INT_VALUE.ToString())) return Locations.Home;
            return Locations.Away;
        }

        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(Locations));
        }
    }

    public class GoalOnConverter : JsonConverter
    {
        public static string GetChar(GoalOn goalOn)
        {
            // Unlisted members fall through to "U", the same letter WriteJson uses for Autogoal.
            if (goalOn == GoalOn.Action) return "A";
            if (goalOn == GoalOn.Penalty) return "P";
            if (goalOn == GoalOn.Corner) return "C";
            if (goalOn == GoalOn.FreeKick) return "F";

            return "U";
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                return;
            }

            GoalOn goalOn = (GoalOn)value;
            if (goalOn == GoalOn.Action) writer.WriteValue("A");
            else if (goalOn == GoalOn.Penalty) writer.WriteValue("P");
            else if (goalOn == GoalOn.Corner) writer.WriteValue("C");
            else if (goalOn == GoalOn.FreeKick) writer.WriteValue("F");
            else if (goalOn == GoalOn.Autogoal) writer.WriteValue("U");
        }

        public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            string? value = reader.Value?.ToString();
            // A null token defaults to Action. Unmatched text such as "U" or "x" reads as
            // Autogoal.
            if (value == null) return GoalOn.Action;
            if (value.Equals("A")) return GoalOn.Action;
            if (value.Equals("P")) return GoalOn.Penalty;
            if (value.Equals("C")) return GoalOn.Corner;
            if (value.Equals("F")) return GoalOn.FreeKick;
            return GoalOn.Autogoal;
        }

        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(GoalOn));
        }
    }

    public class PresenceStatusConverter : JsonConverter
    {
        public static string GetChar(PresenceStatus status)
        {
            // Any status other than Present or OnDelay, NoConsiderable included, gives "A" here,
            // whereas WriteJson writes null for NoConsiderable.
            if (status == PresenceStatus.Present) return "P";
            if (status == PresenceStatus.OnDelay) return "L";

            return "A";
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                return;
            }

            PresenceStatus status = (PresenceStatus)value;
            // Values outside the three letter-coded statuses fall to the last branch and are
            // written as JSON null.
            if (status == PresenceStatus.Present) writer.WriteValue("P");
            else if (status == PresenceStatus.OnDelay) writer.WriteValue("L");
            else if (status == PresenceStatus.Absent) writer.WriteValue("A");
            else writer.WriteNull();
        }

        /// <summary>
        /// Both a null token and an unknown code read as NoConsiderable, which WriteJson writes as
        /// null.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            string? value = reader.Value?.ToString();
            if (value == null) return PresenceStatus.NoConsiderable;
            if (value.Equals("P")) return PresenceStatus.Present;
            if (value.Equals("L")) return PresenceStatus.OnDelay;
            if (value.Equals("A")) return PresenceStatus.Absent;
            return PresenceStatus.NoConsiderable;
        }

        public override bool CanConvert(Type objectType)
        {
            // The check is exact type equality, so a nullable PresenceStatus type does not match.
            return (objectType == typeof(PresenceStatus));
        }
    }
}
