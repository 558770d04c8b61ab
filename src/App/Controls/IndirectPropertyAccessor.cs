/*
 * Reads and writes one entry of a key-value store, fetching the store from a delegate on every
 * call and looking the entry up by key. Both the delegate and the key can be replaced after
 * construction. ObjectIndirectAccessor is the untyped form.
 */
using System;
using Accessors;

namespace App.Controls
{
	public class IndirectPropertyAccessor<T> : IValueAccessor<T>
	{
		private Func<object> instanceGetter;
		private string key;

		public Func<object> GetInstanceGetter()
		{
			return instanceGetter;
		}

		public void SetInstanceGetter(Func<object> value)
		{
			instanceGetter = value;
		}

		public string GetKey()
		{
			return key;
		}

		public void SetKey(string value)
		{
			key = value;
		}

		public IndirectPropertyAccessor(Func<object> instanceGetter, string key)
		{
			SetInstanceGetter(instanceGetter);
			SetKey(key);
		}

		public object GetInstance()
		{
			return GetInstanceGetter().Invoke() ?? throw new InvalidOperationException(ErrorMessages.NoInstance());
		}

		public T Read()
		{
			// The instance must implement IKeyValueStore, otherwise the cast throws
			// InvalidCastException; the entry is then cast to T.
			return (T)((IKeyValueStore)GetInstance()).GetValue(GetKey());
		}

		public void Write(T value)
		{
			((IKeyValueStore)GetInstance()).SetValue(GetKey(), value);
		}
	}

	public class ObjectIndirectAccessor : IndirectPropertyAccessor<object>
	{
		public ObjectIndirectAccessor(Func<object> instanceGetter, string key) : base(instanceGetter, key)
		{
		}
	}
}
