/*
 * Json.NET converter that maps DisqStatus to one-letter strings: None writes "A", Warning "W" and
 * any other value "D". Reading turns "D" and "W" back and maps everything else, including "A" and
 * null, to None.
 */
using System;
using Newtonsoft.Json;

namespace BraceUtils;

public class DisqStatusConverter : JsonConverter
{
    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        if (value != null)
        {
            var conv = (DisqStatus) value;
            if (conv == DisqStatus.None)
            {
                writer.WriteValue("A");
                return;
            }
            
            // Any status other than None or Warning falls through to "D".
            if (conv == DisqStatus.Warning)
                writer.WriteValue("W");
            else
                writer.WriteValue("D");
        }
    }

    public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        var val = reader.Value?.ToString();
        if (val?.Equals("D") == true)            
            return DisqStatus.Disqualification;
        if (val?.Equals("W") == true)            
            return DisqStatus.Warning;
        return DisqStatus.None;
    }

    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(bool);
    }
}
