/*
 * Reaches a value of a NativeObject through an IDataContainer stored in a field of that object.
 * The field is re-read on every access, so replacing the container takes effect immediately. The
 * instance comes from a delegate, and Value and Fetch resolve it once, using it both to find the
 * container and as the read or write target.
 */
using System;
using System.Reflection;
using Accessors;
using App.Controls;
using Resources;

namespace Native
{
	/// <summary>
	/// Provides an interface to read and modify a value in memory through the <see cref="IDataContainer"/> held in a
	/// field of an instance obtained through the provided <see cref="Func{TResult}"/>.
	/// </summary>
	public class FieldInfoAccessor : MemberAccessorBase, IValueAccessor<object>, IRecordSource
	{
		private readonly Func<object> instanceGetter;
		private readonly FieldInfo fieldInfo;

		public Func<object> GetInstanceGetter()
		{
			return instanceGetter;
		}

		public FieldInfo GetField()
		{
			return fieldInfo;
		}

		public FieldInfoAccessor(Func<object> instanceGetter, FieldInfo fieldInfo)
		{
			this.instanceGetter = instanceGetter;
			this.fieldInfo = fieldInfo;
		}

		public object GetInstance()
		{
			return GetInstanceGetter().Invoke() ?? throw new InvalidOperationException(ErrorMessages.NoInstance());
		}

		public IDataContainer GetAccessor()
		{
			return ResolveAccessor(GetInstance());
		}

		private IDataContainer ResolveAccessor(object instance)
		{
			var value = GetField().GetValue(instance);
			if (value is IDataContainer accessor) {
				return accessor;
			}

			// A field value that is null, or that is not an IDataContainer, throws
			// InvalidOperationException.
			throw new InvalidOperationException(string.Format(StringTable.GetString320(), value,
				StringTable.GetString227()));
		}

		public override object Value
		{
			get
			{
				// Fetching the instance once keeps the delegate from running twice, and makes the
				// container's owner and the target the same object.
				var instance = (NativeObject)GetInstance();
				return ResolveAccessor(instance).Read(instance);
			}
			set
			{
				var instance = (NativeObject)GetInstance();
				ResolveAccessor(instance).Write(instance, value);
			}
		}

		public PointerPair Fetch()
		{
			PointerPair ret = default;
			var instance = (NativeObject)GetInstance();
			// Without IFieldTarget the pair stays all zero; the base is resolved only for a
			// non-zero pointer on an IMemoryAccessor reader.
			if (ResolveAccessor(instance) is IFieldTarget fieldTarget) {
				ret.SetAddress(fieldTarget.GetPointer(instance));
			}

			if (ret.GetAddress() != IntPtr.Zero) {
				if (instance.MemoryReader is IMemoryAccessor memory) {
					ret.SetBaseAddress(ChainExtensions.RelativeToModule(memory, ret.GetAddress()));
				}
			}

			return ret;
		}
	}
}
