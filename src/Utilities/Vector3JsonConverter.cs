/*
 * Maps Vector3 to and from a JSON array [X, Y, Z]. To use it, add Instance to the serializer
 * options' Converters.
 */
using System;
using System.Numerics;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Utilities
{
    /// <summary>System.Numerics.Vector3 クラスの Json コンバータ</summary>
    public class Vector3JsonConverter : JsonConverter<Vector3>
    {
        public static readonly Vector3JsonConverter Instance = new Vector3JsonConverter();

        public override Vector3 Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            Vector3 result;

            float[]? values = JsonSerializer.Deserialize<float[]>(ref reader, options);
            // Anything other than a three-element number array, including JSON null, is rejected
            // with JsonException.
            if (values == null || values.Length != 3)
            {
                throw new JsonException(Resources.StringTable.GetString69());
            }

            result.X = values[0];
            result.Y = values[1];
            result.Z = values[2];

            return result;
        }

        public override void Write(Utf8JsonWriter writer, Vector3 value, JsonSerializerOptions options)
        {
            writer.WriteStartArray();
            // Each component is written through the serializer with the same options, so the
            // number-handling settings apply.
            JsonSerializer.Serialize(writer, value.X, options);
            JsonSerializer.Serialize(writer, value.Y, options);
            JsonSerializer.Serialize(writer, value.Z, options);
            writer.WriteEndArray();
        }
    }
}
