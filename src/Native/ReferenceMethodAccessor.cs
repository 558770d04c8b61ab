/*
 * Reaches a value of a NativeObject through a fixed IDataContainer, taking the instance from a
 * delegate on each access. The value type is found once, in the constructor, from the IResolver<>
 * interface the container implements. Fetch reports the value's pointer and, where possible, a
 * resolved base address.
 */
using System;
using System.Linq;
using Accessors;
using App.Codegen;
using App.Controls;
using Mapping;
using Resources;

namespace Native
{
	/// <summary>
	/// Provides an interface to read and modify a value in memory through an <see cref="IDataContainer"/>
	/// whose instance is obtained through the provided <see cref="Func{TResult}"/>.
	/// </summary>
	public class ReferenceMethodAccessor : MemberAccessorBase, IValueAccessor<object>, IRecordSource
	{
		private readonly Func<object> instanceGetter;
		private readonly IDataContainer container;
		private readonly Type valType;

		public Func<object> GetInstanceGetter()
		{
			return instanceGetter;
		}

		public IDataContainer GetAccessor()
		{
			return container;
		}

		public Type GetValueType()
		{
			return valType;
		}

		public ReferenceMethodAccessor(Func<object> instanceGetter, IDataContainer target)
		{
			this.instanceGetter = instanceGetter;
			container = target;
			var type = target.GetType();
			try {
				// First throws when no implemented generic interface matches IResolver<>, and that
				// is turned into the message below; for example, a container implementing
				// IResolver<int> gives int.
				var resolverInterface = type.GetInterfaces().First(t => t.IsGenericType && GeneralExtensions.IsSubtypeOf(t.GetGenericTypeDefinition(), typeof(IResolver<>)));
				valType = resolverInterface.GenericTypeArguments[0];
			}
			catch (InvalidOperationException) {
				throw new InvalidOperationException(string.Format(StringTable.GetString320(), target,
					typeof(IResolver<>)));
			}
		}

		public object GetInstance()
		{
			return GetInstanceGetter().Invoke() ?? throw new InvalidOperationException(ErrorMessages.NoInstance());
		}

		public override object Value
		{
			// The instance must be a NativeObject, otherwise the cast throws.
			get => GetAccessor().Read((NativeObject)GetInstance());
			set => GetAccessor().Write((NativeObject)GetInstance(), value);
		}

		public PointerPair Fetch()
		{
			PointerPair ret = default;
			var instance = (NativeObject)GetInstance();
			// Only containers that also implement IFieldTarget supply a pointer; for any other
			// container, both addresses stay zero.
			if (GetAccessor() is IFieldTarget fieldTarget) {
				ret.SetAddress(fieldTarget.GetPointer(instance));
			}

			// The base address is resolved only for a non-zero pointer, and only when the
			// instance's reader is an IMemoryAccessor.
			if (ret.GetAddress() != IntPtr.Zero) {
				if (instance.MemoryReader is IMemoryAccessor memory) {
					ret.SetBaseAddress(ChainExtensions.RelativeToModule(memory, ret.GetAddress()));
				}
			}

			return ret;
		}
	}
}
