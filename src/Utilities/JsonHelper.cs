/*
 * Reads and writes whole JSON files with System.Text.Json and turns arbitrary JSON elements into
 * plain objects. Loading uses the serializer's defaults, while SaveJson falls back to
 * DefaultOptions. ToDictionary and ToObject recurse into each other: objects become dictionaries,
 * arrays become object arrays, numbers become decimal, and strings and booleans keep their values.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Utilities
{
    /// <summary>JSON入出力</summary>
    public static class JsonHelper
    {
        /// <summary>読み込み &lt;typeof(T)&gt;</summary>
        public static T LoadJson<T>(string path)
        {
            using FileStream stream = File.OpenRead(path);
            // No options are passed, so converters such as Vector3JsonConverter are not registered
            // here.
            return JsonSerializer.Deserialize<T>(stream);
        }

        /// <summary>読み込み（型指定）</summary>
        public static object? LoadJson(string path, System.Type type)
        {
            using FileStream stream = File.OpenRead(path);
            return JsonSerializer.Deserialize(stream, type);
        }

        /// <summary>書き込み（T 型でシリアライズ）</summary>
        public static void SaveJson<T>(string path, T value, JsonSerializerOptions? options = null)
        {
            using FileStream stream = File.Create(path);
            // File.Create overwrites an existing file, and the value is serialized as the declared
            // type T rather than its runtime type.
            JsonSerializer.Serialize(stream, value, typeof(T), options ?? DefaultOptions);
        }

        /// <summary>
        /// This is a shared instance. The relaxed encoder writes non-ASCII characters unescaped,
        /// and once the serializer has used the options they can no longer be modified.
        /// </summary>
        public static readonly JsonSerializerOptions DefaultOptions = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        /// <summary>どんな JSON でもなんとなく扱えるように Dictionary に変換するやつ</summary>
        public static Dictionary<string, object?>? ToDictionary(JsonElement element)
        {
            if (element.ValueKind != JsonValueKind.Object)
            {
                return null; // ルートがオブジェクト型じゃないとダメ
            }

            Dictionary<string, object?> result = new Dictionary<string, object?>();
            foreach (JsonProperty property in element.EnumerateObject())
            {
                // Assigning through the indexer means a repeated property name keeps its last
                // value.
                result[property.Name] = ToObject(property.Value);
            }

            return result;
        }

        public static object? ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Null: return null;
                // GetDecimal throws FormatException for numbers outside decimal's range, such as
                // 1e300.
                case JsonValueKind.Number: return element.GetDecimal();
                case JsonValueKind.False: return false;
                case JsonValueKind.True: return true;
                case JsonValueKind.Undefined: return null; // 使われないので
                case JsonValueKind.String: return element.GetString();
                case JsonValueKind.Object: return ToDictionary(element);
                case JsonValueKind.Array: return element.EnumerateArray().Select(item => ToObject(item)).ToArray();
                default: return null;
            }
        }
    }
}
