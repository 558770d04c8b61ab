/*
 * An immutable named vector used as one preset. Its name and value are set once, by a constructor
 * or an init accessor, and serialize to JSON as "name" and "value". Equality, hashing, ToString,
 * Clone and Deconstruct all work on those two fields, and equality and hashing also use the exact
 * runtime type.
 */
using Resources;
using Utilities;

using System;
using System.Collections.Generic;
using System.Numerics;
using System.Text;
using System.Text.Json.Serialization;

namespace App.Controls
{
    public class PresetItem : IEquatable<PresetItem>
    {
        /// <summary>
        /// 描述
        /// </summary>
        private readonly string name;
        /// <summary>
        /// 值
        /// </summary>
        private readonly Vector3 vector;

        public PresetItem(string name, Vector3 value)
        {
            this.name = name;
            vector = value;
        }

        /// <summary>
        /// Equals compares this value, so an item equals only another with the same RuntimeType,
        /// and a derived type can override it to stay unequal to plain items.
        /// </summary>
        protected virtual Type RuntimeType => typeof(PresetItem);

        [JsonPropertyName("name")]
        public string Name
        {
            get
            {
                return name;
            }
            init
            {
                name = value;
            }
        }

        /// <summary>
        /// The vector is read and written by Vector3JsonConverter rather than by default
        /// serialization.
        /// </summary>
        [JsonConverter(typeof(Vector3JsonConverter))]
        [JsonPropertyName("value")]
        public Vector3 Value
        {
            get
            {
                return vector;
            }
            init
            {
                vector = value;
            }
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(StringTable.GetString204());
            stringBuilder.Append(StringTable.GetString8());
            // The space before the closing brace is added only when AppendFields reports that it
            // wrote something; the base version always does.
            if (AppendFields(stringBuilder))
            {
                stringBuilder.Append(' ');
            }
            stringBuilder.Append('}');
            return stringBuilder.ToString();
        }

        protected virtual bool AppendFields(StringBuilder builder)
        {
            builder.Append(StringTable.GetString205());
            builder.Append(Name);
            builder.Append(StringTable.GetString206());
            builder.Append(Value.ToString());
            return true;
        }

        public static bool operator !=(PresetItem left, PresetItem right)
        {
            return !(left == right);
        }

        public static bool operator ==(PresetItem left, PresetItem right)
        {
            // Two references to the same item, or two nulls, are equal. A null left side with a
            // non-null right side is not equal. In all other cases Equals decides.
            return (object)left == right || (object)left != null && left.Equals(right);
        }

        public override int GetHashCode()
        {
            // Each step multiplies the running hash by -1521134295 and adds the next field's hash,
            // so the same name and vector in a different type hash differently.
            return (EqualityComparer<Type>.Default.GetHashCode(RuntimeType) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(name)) * -1521134295 + EqualityComparer<Vector3>.Default.GetHashCode(vector);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PresetItem);
        }

        public virtual bool Equals(PresetItem other)
        {
            return (object)this == other || (object)other != null && RuntimeType == other.RuntimeType && EqualityComparer<string>.Default.Equals(name, other.name) && EqualityComparer<Vector3>.Default.Equals(vector, other.vector);
        }

        /// <summary>
        /// Virtual so a derived type can return a copy of its own type; the base version copies
        /// both fields through the protected constructor.
        /// </summary>
        public virtual PresetItem Clone()
        {
            return new PresetItem(this);
        }

        protected PresetItem(PresetItem original)
        {
            name = original.name;
            vector = original.vector;
        }

        /// <summary>
        /// Lets an item be split with var (name, value) = item.
        /// </summary>
        public void Deconstruct(out string name, out Vector3 value)
        {
            name = Name;
            value = Value;
        }
    }
}
