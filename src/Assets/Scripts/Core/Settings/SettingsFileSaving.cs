/*
 * Lets Json.NET store an int_z as a plain integer: writing emits Get(), and reading either sets
 * the parsed value into an existing instance, keeping that reference, or builds a new int_z.
 */
using Newtonsoft.Json;

public class IntZConverter : JsonConverter
{
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        writer.WriteValue((value as int_z).Get());
    }

    public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
    {
        int val = System.Convert.ToInt32(reader.Value);
        if (existingValue != null)
        {
            (existingValue as int_z).Set(val);
            return existingValue;
        }

        return new int_z(val);
    }

    public override bool CanConvert(System.Type objectType)
    {
        return (objectType == typeof(int_z));
    }
}
