/*
 * Reaches a typed value of a NativeObject through an IResolver<T0> stored in a field of that
 * object. The field is read again on every call, so replacing the resolver takes effect
 * immediately, and the instance itself comes from a delegate. Read, Write and Fetch each fetch the
 * instance once and use it both to find the resolver and as its target.
 */
using System;
using System.Reflection;
using Accessors;
using App.Controls;
using Mapping;
using Resources;

namespace Native
{
	/// <summary>
	/// Provides an interface to read and modify a value in memory through the <see cref="IResolver{T}"/> held in a field
	/// of an instance obtained through the provided <see cref="Func{TResult}"/>.
	/// </summary>
	public class GenericFieldAccessor<T0> : IValueAccessor<T0>, IRecordSource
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

		public GenericFieldAccessor(Func<object> instanceGetter, FieldInfo fieldInfo)
		{
			this.instanceGetter = instanceGetter;
			this.fieldInfo = fieldInfo;
		}

		public object GetInstance()
		{
			return GetInstanceGetter().Invoke() ?? throw new InvalidOperationException(ErrorMessages.NoInstance());
		}

		public IResolver<T0> GetAccessor()
		{
			return ResolveAccessor(GetInstance());
		}

		private IResolver<T0> ResolveAccessor(object instance)
		{
			var value = GetField().GetValue(instance);
			// A null field value also fails this test, so an unset field throws
			// InvalidOperationException, just as a resolver for another type does.
			if (value is IResolver<T0> resolver) {
				return resolver;
			}

			throw new InvalidOperationException(string.Format(StringTable.GetString321(), value,
				StringTable.GetString322(),
				typeof(T0)));
		}

		public T0 Read()
		{
			var instance = (NativeObject)GetInstance();
			return ResolveAccessor(instance).Resolve(instance);
		}

		public void Write(T0 value)
		{
			var instance = (NativeObject)GetInstance();
			ResolveAccessor(instance).TryResolve(instance, value);
		}

		public PointerPair Fetch()
		{
			PointerPair pair = default;
			var instance = (NativeObject)GetInstance();
			// Without IFieldTarget the pair stays zero; a base address is added only for a
			// non-zero pointer on an IMemoryAccessor reader.
			if (ResolveAccessor(instance) is IFieldTarget fieldTarget) {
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
