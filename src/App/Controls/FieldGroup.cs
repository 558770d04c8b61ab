/*
 * Tree of offset fields that hands a combined pointer path down to its leaves. Each group joins
 * its own Offsets onto the path from its parent and passes the result to its child groups; a group
 * with no children writes it into every item's Path instead. Equality, hashing, cloning and
 * deconstruction follow value-record rules over the name and the three arrays.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mapping;
using Resources;
using Utilities;

namespace App.Controls;

public class FieldGroup : IEquatable<FieldGroup>
{
	private string name;

	private int[] offsets;

	private OffsetFieldBase[] items;

	private FieldGroup[] groups;

	public FieldGroup(string name, int[] Offsets = null, OffsetFieldBase[] Items = null, FieldGroup[] Groups = null)
	{
		this.name = name;
		offsets = Offsets;
		items = Items;
		groups = Groups;
	}

	/// <summary>
	/// Takes part in equality and hashing, so a derived type that overrides it never equals a plain
	/// FieldGroup with the same contents.
	/// </summary>
	protected virtual Type RuntimeType => typeof(FieldGroup);

	public string GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	public int[] Offsets
	{
		get
		{
			return offsets;
		}
		set
		{
			offsets = value;
		}
	}

	public OffsetFieldBase[] Items
	{
		get
		{
			return items;
		}
		set
		{
			items = value;
		}
	}

	public FieldGroup[] Groups
	{
		get
		{
			return groups;
		}
		set
		{
			groups = value;
		}
	}

	public void ApplyOffsets(int[] path = null)
	{
		// At the root, with no path given, the group's own Offsets are the path; when this group
		// has no Offsets, the parent path passes on unchanged.
		if (path == null)
		{
			path = Offsets;
		}
		else if (Offsets != null)
		{
			path = CollectionExtensions.AppendArray(path, Offsets);
		}
		// Child groups take precedence: when Groups is set, this group's Items are not assigned.
		if (Groups != null)
		{
			foreach (FieldGroup group in Groups)
			{
				group.ApplyOffsets(path);
			}
		}
		else
		{
			if (Items == null)
			{
				return;
			}
			foreach (OffsetFieldBase field in Items)
			{
				// Every item in the group receives the same path.
				field.Path = path;
			}
		}
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(StringTable.GetString196());
		stringBuilder.Append(StringTable.GetString8());
		if (AppendFields(stringBuilder))
		{
			stringBuilder.Append(' ');
		}
		stringBuilder.Append('}');
		return stringBuilder.ToString();
	}

	protected virtual bool AppendFields(StringBuilder builder)
	{
		builder.Append(StringTable.GetString9());
		builder.Append(GetName());
		builder.Append(StringTable.GetString197());
		builder.Append(Offsets);
		builder.Append(StringTable.GetString198());
		builder.Append(Items);
		builder.Append(StringTable.GetString199());
		builder.Append(Groups);
		return true;
	}

	public static bool operator !=(FieldGroup left, FieldGroup right)
	{
		return !(left == right);
	}

	public static bool operator ==(FieldGroup left, FieldGroup right)
	{
		// Two nulls or the same instance are equal; a null left side against a non-null right side
		// is unequal.
		if (!ReferenceEquals(left, right))
		{
			return left?.Equals(right) ?? false;
		}
		return true;
	}

	public override int GetHashCode()
	{
		return ((((EqualityComparer<Type>.Default.GetHashCode(RuntimeType) * -1521134295) + EqualityComparer<string>.Default.GetHashCode(name)) * -1521134295 + EqualityComparer<int[]>.Default.GetHashCode(offsets)) * -1521134295 + EqualityComparer<OffsetFieldBase[]>.Default.GetHashCode(items)) * -1521134295 + EqualityComparer<FieldGroup[]>.Default.GetHashCode(groups);
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as FieldGroup);
	}

	public virtual bool Equals(FieldGroup other)
	{
		if (!ReferenceEquals(this, other))
		{
			// Arrays are compared with the default comparer, which checks references, so two
			// groups whose offset arrays have equal contents but are separate arrays are not
			// equal.
			if (other is not null && RuntimeType == other.RuntimeType && EqualityComparer<string>.Default.Equals(name, other.name) && EqualityComparer<int[]>.Default.Equals(offsets, other.offsets) && EqualityComparer<OffsetFieldBase[]>.Default.Equals(items, other.items))
			{
				return EqualityComparer<FieldGroup[]>.Default.Equals(groups, other.groups);
			}
			return false;
		}
		return true;
	}

	public virtual FieldGroup Clone()
	{
		return new FieldGroup(this);
	}

	protected FieldGroup(FieldGroup original)
	{
		// Copies the array references and not their contents, so a clone shares its offsets, items
		// and groups with the original.
		name = original.name;
		offsets = original.offsets;
		items = original.items;
		groups = original.groups;
	}

	public void Deconstruct(out string name, out int[] Offsets, out OffsetFieldBase[] Items, out FieldGroup[] Groups)
	{
		name = GetName();
		Offsets = this.Offsets;
		Items = this.Items;
		Groups = this.Groups;
	}
}
