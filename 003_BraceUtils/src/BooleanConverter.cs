/*
 * Json.NET converter that writes a bool as the string "1" or "0" and reads back true only when the
 * token's value prints as exactly "1", so anything else, null included, reads as false.
 */
using System;
using Newtonsoft.Json;

namespace BraceUtils;

public class BooleanConverter : JsonConverter
{
    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        // A null value writes nothing at all.
        if (value != null)
        {   
            if ((bool)value)
            {
                writer.WriteValue("1");
                return;
            }
            writer.WriteValue("0");
        }
    }

    public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        if (reader.Value?.ToString()?.Equals("1") == true)
            return true;
        return false;
    }

    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(bool);
    }
}
