/*
 * Link entry holding display text, a target and an optional annotation, compared by value over all
 * three plus its runtime type. It can be copied through Clone and the protected copy constructor,
 * and deconstructed into its three strings. LinkLabelBuilder treats a null annotation as the cue
 * to link the display text or the target instead.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Resources;

namespace Annotations
{
	public class LinkEntry : IEquatable<LinkEntry>
	{
		/// <summary>
		/// The third parameter sets the annotation.
		/// </summary>
		public LinkEntry(string displayText, string linkTarget, string annotation = null)
		{
			this.displayText = displayText;
			this.linkTarget = linkTarget;
			this.annotation = annotation;
		}

		public string Annotation
		{
			get
			{
				return this.annotation;
			}
			set
			{
				this.annotation = value;
			}
		}

		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(StringTable.GetString7());
			stringBuilder.Append(StringTable.GetString8());
			// When AppendFields returns true, a space goes before the closing brace; an override
			// that returns false leaves it out.
			if (this.AppendFields(stringBuilder))
			{
				stringBuilder.Append(' ');
			}
			stringBuilder.Append('}');
			return stringBuilder.ToString();
		}

		protected virtual bool AppendFields(StringBuilder builder)
		{
			builder.Append(StringTable.GetString9());
			builder.Append(this.GetDisplayText());
			builder.Append(StringTable.GetString10());
			builder.Append(this.GetLinkTarget());
			builder.Append(StringTable.GetString11());
			builder.Append(this.Annotation);
			return true;
		}

		public override int GetHashCode()
		{
			// Mixes the runtime type and all three strings with a fixed multiplier. The fields are
			// settable, so the hash follows their current values and changes after any setter
			// call.
			return ((EqualityComparer<Type>.Default.GetHashCode(this.RuntimeType) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.displayText)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.linkTarget)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.annotation);
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as LinkEntry);
		}

		public virtual bool Equals(LinkEntry other)
		{
			// Entries of different runtime types are never equal, even when their strings match,
			// because RuntimeType is compared first.
			return (object)this == (object)other || ((object)other != null && this.RuntimeType == other.RuntimeType && EqualityComparer<string>.Default.Equals(this.displayText, other.displayText) && EqualityComparer<string>.Default.Equals(this.linkTarget, other.linkTarget) && EqualityComparer<string>.Default.Equals(this.annotation, other.annotation));
		}

		public virtual LinkEntry Clone()
		{
			return new LinkEntry(this);
		}

		/// <summary>
		/// Copies the three fields; a derived Clone can call this to copy the base part.
		/// </summary>
		protected LinkEntry(LinkEntry original)
		{
			this.displayText = original.displayText;
			this.linkTarget = original.linkTarget;
			this.annotation = original.annotation;
		}

		public void Deconstruct(out string displayText, out string linkTarget, out string annotation)
		{
			displayText = this.GetDisplayText();
			linkTarget = this.GetLinkTarget();
			annotation = this.Annotation;
		}

		protected virtual Type RuntimeType
		{
			get
			{
				return typeof(LinkEntry);
			}
		}

		public static bool operator ==(LinkEntry left, LinkEntry right)
		{
			// Two nulls are equal through the reference check; a null left operand with a non-null
			// right operand gives false.
			return (object)left == (object)right || ((object)left != null && left.Equals(right));
		}

		public static bool operator !=(LinkEntry left, LinkEntry right)
		{
			return !(left == right);
		}

		public string GetDisplayText()
		{
			return this.displayText;
		}

		public void SetDisplayText(string value)
		{
			this.displayText = value;
		}

		public string GetLinkTarget()
		{
			return this.linkTarget;
		}

		public void SetLinkTarget(string value)
		{
			this.linkTarget = value;
		}

		private string displayText;

		private string linkTarget;

		private string annotation;
	}
}
