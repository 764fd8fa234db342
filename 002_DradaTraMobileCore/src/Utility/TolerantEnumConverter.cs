/*
 * A Json.NET converter for enum and nullable enum properties: reading maps any value that does not
 * name or number a defined member to the enum's default instead of throwing, and writing uses the
 * value's name.
 */
using System;
using Newtonsoft.Json;

namespace DradaTra.Mobile.Core.Utility
{
    /// <summary>
    /// Reads enums by name (any case) or number; an unknown value reads as the enum's default
    /// instead of failing the whole reply.
    /// </summary>
    public class TolerantEnumConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return (Nullable.GetUnderlyingType(objectType) ?? objectType).IsEnum;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var enumType = Nullable.GetUnderlyingType(objectType) ?? objectType;
            if (reader.TokenType == JsonToken.Null)
            {
                // JSON null gives null for a nullable enum and the zero value for a plain one.
                return enumType == objectType ? Activator.CreateInstance(enumType) : null;
            }

            var text = Convert.ToString(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
            try
            {
                // Numeric text parses as well, so "7" succeeds even when no member is 7; IsDefined
                // then turns that into the default.
                var value = Enum.Parse(enumType, text, true);
                return Enum.IsDefined(enumType, value) ? value : Activator.CreateInstance(enumType);
            }
            catch (ArgumentException)
            {
                // Enum.Parse throws ArgumentException for an unknown name or for empty text, which
                // is what a missing reader value becomes.
                return Activator.CreateInstance(enumType);
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A value with no defined member is written as its number, since that is what ToString
            // gives for it.
            writer.WriteValue(value.ToString());
        }
    }
}
