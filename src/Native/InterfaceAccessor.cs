/*
 * Reaches a typed value of a NativeObject through a fixed IResolver<T0>. The instance is fetched
 * from a delegate on every call, so the accessor follows whichever object the delegate currently
 * returns. Read uses Resolve, Write uses TryResolve, and Fetch collects the value's pointer and
 * resolved base address.
 */
using System;
using Accessors;
using App.Controls;
using Mapping;

namespace Native
{
	/// <summary>
	/// <para>Provides an interface to read and modify a value in memory through an <see cref="IResolver{T}"/>
	/// applied to an instance obtained through the provided <see cref="Func{TResult}"/>.</para>
	/// </summary>
	public class InterfaceAccessor<T0> : IValueAccessor<T0>, IRecordSource
	{
		private readonly Func<object> instanceGetter;
		private readonly IResolver<T0> resolver;

		public Func<object> GetInstanceGetter()
		{
			return instanceGetter;
		}

		public IResolver<T0> GetAccessor()
		{
			return resolver;
		}

		public InterfaceAccessor(Func<object> instanceGetter, IResolver<T0> target)
		{
			this.instanceGetter = instanceGetter;
			resolver = target;
		}

		public object GetInstance()
		{
			return GetInstanceGetter().Invoke() ?? throw new InvalidOperationException(ErrorMessages.NoInstance());
		}

		public T0 Read()
		{
			return GetAccessor().Resolve((NativeObject)GetInstance());
		}

		public void Write(T0 value)
		{
			// Write returns nothing; the result of TryResolve is not passed on.
			GetAccessor().TryResolve((NativeObject)GetInstance(), value);
		}

		public PointerPair Fetch()
		{
			PointerPair pair = default;
			var instance = (NativeObject)GetInstance();
			// A resolver that is not an IFieldTarget leaves both addresses zero; the base is
			// resolved only for a non-zero pointer and an IMemoryAccessor reader.
			if (GetAccessor() is IFieldTarget fieldTarget) {
				pair.SetAddress(fieldTarget.GetPointer(instance));
			}

			if (pair.GetAddress() != IntPtr.Zero) {
				if (instance.MemoryReader is IMemoryAccessor memory) {
					pair.SetBaseAddress(ChainExtensions.RelativeToModule(memory, pair.GetAddress()));
				}
			}

			return pair;
		}
	}
}
