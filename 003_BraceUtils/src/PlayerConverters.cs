/*
 * Converts the Sex and Positions enums to and from one-letter JSON strings for Newtonsoft.Json. In
 * each converter, WriteJson turns the value into its letter through the static GetChar helper.
 * ReadJson does not call the helpers; it repeats the letter checks on the token's text. Input that
 * matches no letter falls to a default value rather than failing.
 */
using System;
using Newtonsoft.Json;

namespace BraceUtils;

public class SexConverter : JsonConverter {
    /// <summary>
    /// Only Female gives "F"; every other Sex value, not just Male, gives "M".
    /// </summary>
    public static string GetChar(Sex sex) {
        if (sex == Sex.Female)
            return "F";
        else
            return "M";
    }
    /// <summary>
    /// Matching is exact and case-sensitive, so "f", "" or null all give Male.
    /// </summary>
    public static Sex GetSex(string sChar) {
        if (sChar == "F")
            return Sex.Female;
        else
            return Sex.Male;
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
        if (value != null) {
            Sex sex = (Sex)value;
            writer.WriteValue(GetChar(sex));
        }
    }

    public override object ReadJson(
    JsonReader reader,
    Type objectType,
    object existingValue,
    JsonSerializer serializer) {
        // A null token or any text other than "F", e.g. "M", "X" or 0, reads as Male.
        if (reader.Value?.ToString()?.Equals("F") == true)
            return Sex.Female;
        else
            return Sex.Male;
    }

    public override bool CanConvert(Type objectType) {
        return objectType == typeof(Sex);
    }
}
public class PositionsConverter : JsonConverter {
    /// <summary>
    /// Any value other than Goalkeeper, Defender or Midfielder gives "F".
    /// </summary>
    public static string GetChar(Positions Position) {
        if (Position == Positions.Goalkeeper)
            return "G";
        else if (Position == Positions.Defender)
            return "D";
        else if (Position == Positions.Midfielder)
            return "M";
        else
            return "F";
    }

    /// <summary>
    /// Unknown letters map to Forward here, whereas ReadJson maps them to Goalkeeper.
    /// </summary>
    public static Positions GetPosition(string pChar) {
        if (pChar == "G")
            return Positions.Goalkeeper;
        else if (pChar == "D")
            return Positions.Defender;
        else if (pChar == "M")
            return Positions.Midfielder;
        else
            return Positions.Forward;
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
        if (value != null) {
            Positions position = (Positions)value;
            writer.WriteValue(GetChar(position));
        }
    }

    public override object ReadJson(
    JsonReader reader,
    Type objectType,
    object existingValue,
    JsonSerializer serializer) {
        // A null token and unrecognized text such as "X" both read as Goalkeeper.
        if (reader.Value?.ToString() is null)
            return Positions.Goalkeeper;
        else if (reader.Value?.ToString()?.Equals("G") == true)
            return Positions.Goalkeeper;
        else if (reader.Value?.ToString()?.Equals("D") == true)
            return Positions.Defender;
        else if (reader.Value?.ToString()?.Equals("M") == true)
            return Positions.Midfielder;
        else if (reader.Value?.ToString()?.Equals("F") == true)
            return Positions.Forward;
        else
            return Positions.Goalkeeper;
    }

    public override bool CanConvert(Type objectType) {
        return objectType == typeof(Positions);
    }
}
