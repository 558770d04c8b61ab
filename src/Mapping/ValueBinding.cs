/*
 * Binds a page entry to a value source by choosing an IValueAccessor<T> and storing it in Store,
 * which the apply and cancel logic of derived entries reads and writes. Each Bind method builds
 * one kind of accessor (resolver, data container, reflected field, property, delegate pair or
 * index) and then calls Reset() so the control shows the newly bound value. Overloads that take no
 * getter or type get them from the parent, so the entry must already be attached to a parent.
 * BindMember and BindIndexed find a field by name, and that name defaults to the entry's
 * Caption(). Every Bind method returns this, so calls can be chained.
 */
using Accessors;
using App.Codegen;
using App.Controls;
using App.Controls2;
using Native;
using Resources;
using Utilities;
using System;
using System.Reflection;

namespace Mapping
{
	/// <summary>
	/// Defines an entry that can be displayed in a page; namely, a headed option.
	/// </summary>
	/// <typeparam name="T">The type of objects this entry is bound to.</typeparam>
	/// <seealso cref="T:Native.WizardPage" />
	public abstract class ValueBinding<T> : WizardPage
	{
		/// <summary>
		/// Holds the value accessor.
		/// </summary>
		private IValueAccessor<T> store;

		/// <summary>
		/// Holds the value accessor.
		/// </summary>
		public IValueAccessor<T> Store
		{
			get
			{
				return this.store;
			}
			// Setting Store by itself does not refresh the control. Each Bind method follows the
			// assignment with Reset().
			set
			{
				this.store = value;
			}
		}

		/// <inheritdoc />
		public override PointerPair GetSelection()
		{
			// Only an accessor that also implements IRecordSource can report a selection. Any
			// other accessor, or a null Store, gives the default PointerPair.
			IRecordSource source = this.Store as IRecordSource;
			if (null == source)
			{
				return default(PointerPair);
			}
			return source.Fetch();
		}

		/// <summary>
		/// Sets the <see cref="T:App.Controls.IValueAccessor`1" /> of this entry.
		/// </summary>
		/// <param name="getter">A function that returns the target object to retrieve a value from.</param>
		/// <param name="bind">The binding.</param>
		/// <returns>This.</returns>
		public ValueBinding<T> BindSource(Func<object> getter, IResolver<T> bind)
		{
			Store = new InterfaceAccessor<T>(getter, bind);
			// The resolver's GetName() becomes the default text only when no default text was set
			// before. A text set earlier by the caller is kept.
			if (DefaultText() == null)
			{
				base.DefaultText(bind.GetName());
			}
			// Store is assigned before Reset() so that the refresh reads through the new accessor
			// rather than the old one.
			Reset();
			return this;
		}

		/// <summary>
		/// Sets the <see cref="T:App.Controls.IValueAccessor`1" /> of this entry.
		/// </summary>
		/// <param name="bind">The binding.</param>
		/// <returns>This.</returns>
		public ValueBinding<T> BindSource(IResolver<T> bind)
		{
			// The target getter is taken from the parent, so this overload needs the entry to have
			// a parent already.
			return BindSource(GetParent().ValueFactory, bind);
		}

		/// <summary>
		/// Sets the <see cref="T:App.Controls.IValueAccessor`1" /> of this entry.
		/// </summary>
		/// <param name="getter">A function that returns the target object to retrieve a value from.</param>
		/// <param name="bind">The binding.</param>
		/// <returns>This.</returns>
		public ValueBinding<T> BindDelegate(Func<object> getter, IDataContainer bind)
		{
			// The cast through object compiles for any T. At run time it succeeds only if the
			// ReferenceMethodAccessor implements IValueAccessor<T>, and BindMember routes here
			// only when T is object.
			Store = (IValueAccessor<T>)(object)new ReferenceMethodAccessor(getter, bind);
			if (DefaultText() == null)
			{
				base.DefaultText(bind.GetName());
			}
			Reset();
			return this;
		}

		/// <summary>
		/// Sets the <see cref="T:App.Controls.IValueAccessor`1" /> of this entry.
		/// </summary>
		/// <param name="bind">The binding.</param>
		/// <returns>This.</returns>
		public ValueBinding<T> BindDelegate(IDataContainer bind)
		{
			// Same parent requirement as the resolver overload above. The getter is the parent's
			// ValueFactory.
			return BindDelegate(GetParent().ValueFactory, bind);
		}

		/// <summary>
		/// Sets the <see cref="T:App.Controls.IValueAccessor`1" /> of this entry.
		/// </summary>
		/// <param name="getter">A function that returns the target object to retrieve a value from.</param>
		/// <param name="field">The binding.</param>
		/// <returns>This.</returns>
		public ValueBinding<T> BindField(Func<object> getter, FieldInfo field)
		{
			GenericFieldAccessor<T> accessor = new GenericFieldAccessor<T>(getter, field);
			Store = accessor;
			// Failures while naming the field are logged and swallowed. The field therefore still
			// ends up bound and refreshed even when its name cannot be resolved.
			try
			{
				if (DefaultText() == null)
				{
					base.DefaultText(accessor.GetAccessor().GetName());
				}
			}
			catch (Exception ex)
			{
				ConsoleLog.Error(ex);
			}
			Reset();
			return this;
		}

		/// <summary>
		/// Sets the <see cref="T:App.Controls.IValueAccessor`1" /> of this entry.
		/// </summary>
		/// <param name="getter">A function that returns the target object to retrieve a value from.</param>
		/// <param name="type">The type.</param>
		/// <param name="name">The name.</param>
		/// <returns>This.</returns>
		/// <exception cref="T:System.ArgumentException">The type is not a <see cref="T:Native.NativeObject" />.</exception>
		/// <exception cref="T:System.MissingMemberException">The type has no field of that name.</exception>
		/// <exception cref="T:System.InvalidOperationException">The static field does not hold a binding of the expected kind.</exception>
		public ValueBinding<T> BindMember(Func<object> getter = null, Type type = null, string name = null)
		{
			// Each missing argument falls back on its own: the getter and the type come from the
			// parent, and the field name comes from Caption(). Passing only a type, for example,
			// still uses the parent's getter.
			if (getter == null)
			{
				getter = GetParent().ValueFactory;
			}
			if (type == null)
			{
				type = GetParent().GetValueType();
			}
			if (name == null)
			{
				name = Caption();
			}
			// Only NativeObject subtypes are accepted. A null type fails the same way, which
			// happens when no type is passed and the parent has none.
			if (type == null || !GeneralExtensions.IsSubtypeOf(type, typeof(NativeObject)))
			{
				throw new ArgumentException(string.Format(StringTable.GetString212(), type, StringTable.GetString213()));
			}
			// A null result from FindField is turned into a MissingMemberException that names both
			// the type and the field.
			FieldInfo fieldInfo = ReflectionExtensions.FindField(type, name, null) ?? throw new MissingMemberException(string.Format(StringTable.GetString214(), type, name));
			// A static field holds a binding descriptor rather than the value itself. Which
			// descriptor kind is required depends on T.
			if (fieldInfo.IsStatic)
			{
				object value = fieldInfo.GetValue(null);
				// For a typed entry such as T = int, the descriptor must be an IResolver<int>, and
				// it is passed to BindSource. Any other kind throws InvalidOperationException.
				if (typeof(T) != typeof(object))
				{
					IResolver<T> resolver = value as IResolver<T>;
					if (resolver != null)
					{
						return BindSource(getter, resolver);
					}
					throw new InvalidOperationException(string.Format(StringTable.GetString397(), new object[]
					{
						name,
						value,
						StringTable.GetString322(),
						typeof(T)
					}));
				}
				// When T is object, the descriptor must instead be an IDataContainer, and it is
				// passed to BindDelegate.
				IDataContainer container = value as IDataContainer;
				if (container != null)
				{
					return BindDelegate(getter, container);
				}
				throw new InvalidOperationException(string.Format(StringTable.GetString228(), name, value, StringTable.GetString227()));
			}
			// A non-static field is read and written on each target object that the getter
			// returns, through a reflected field accessor.
			return BindField(getter, fieldInfo);
		}

		/// <summary>
		/// Sets the <see cref="T:App.Controls.IValueAccessor`1" /> of this entry.
		/// </summary>
		/// <param name="getter">A function that returns the target object to retrieve a value from.</param>
		/// <param name="name">The name.</param>
		/// <returns>This.</returns>
		public ValueBinding<T> BindFactory<M>(Func<M> getter, string name = null) where M : NativeObject
		{
			// The getter is passed on as Func<object>, and the field is looked up on M itself
			// rather than on the parent's target type.
			return BindMember((Func<object>)getter, typeof(M), name);
		}

		/// <summary>
		/// Sets the <see cref="T:App.Controls.IValueAccessor`1" /> of this entry.
		/// </summary>
		/// <param name="target">The target.</param>
		/// <param name="name">The name.</param>
		/// <returns>This.</returns>
		public ValueBinding<T> BindValue(object target, string name = null)
		{
			// The lambda captures target, so every access goes to that same object. A null target
			// throws at GetType() before anything is bound.
			return BindMember(() => target, target.GetType(), name);
		}

		/// <summary>
		/// Sets the <see cref="T:App.Controls.IValueAccessor`1" /> of this entry.
		/// </summary>
		/// <param name="getter">A function that returns the target object to retrieve a value from.</param>
		/// <param name="type">The type.</param>
		/// <param name="name">The name.</param>
		/// <returns>This.</returns>
		public ValueBinding<T> BindProperty(Func<object> getter = null, Type type = null, string name = null)
		{
			if (getter == null)
			{
				getter = GetParent().ValueFactory;
			}
			if (type == null)
			{
				type = GetParent().GetValueType();
			}
			if (name == null)
			{
				name = Caption();
			}
			// Unlike BindMember, this makes no NativeObject check and does no field lookup. The
			// accessor receives the type, getter and property name as they are.
			Store = new TypedPropertyAccessor<T>(type, getter, name);
			Reset();
			return this;
		}

		/// <summary>
		/// Sets the <see cref="T:App.Controls.IValueAccessor`1" /> of this entry.
		/// </summary>
		/// <param name="getter">A function that returns the target object to retrieve a value from.</param>
		/// <param name="name">The name.</param>
		/// <returns>This.</returns>
		public ValueBinding<T> BindPropertyFactory<TTarget>(Func<TTarget> getter, string name = null) where TTarget : class
		{
			// The class constraint lets Func<TTarget> be passed as Func<object> through delegate
			// covariance.
			return BindProperty(getter, typeof(TTarget), name);
		}

		/// <summary>
		/// Sets the <see cref="T:App.Controls.IValueAccessor`1" /> of this entry.
		/// </summary>
		/// <param name="target">The object.</param>
		/// <param name="name">The name.</param>
		/// <returns>This.</returns>
		public ValueBinding<T> BindPropertyValue(object target, string name = null)
		{
			if (name == null)
			{
				name = Caption();
			}
			// The property is resolved by name on the given object. No getter or type is involved,
			// so the same object stays the target until Store is replaced.
			Store = new NamedPropertyAccessor<T>(target, name);
			Reset();
			return this;
		}

		/// <summary>
		/// Sets the <see cref="T:App.Controls.IValueAccessor`1" /> of this entry.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="getter">A function that returns the target object to retrieve a value from.</param>
		/// <param name="type">The type.</param>
		/// <param name="name">The name.</param>
		/// <returns>This.</returns>
		/// <exception cref="T:System.ArgumentException">The type is not a <see cref="T:Native.NativeObject" />.</exception>
		/// <exception cref="T:System.MissingMemberException">The type has no field of that name.</exception>
		/// <exception cref="T:System.InvalidOperationException">The static field does not hold a field of the expected kind.</exception>
		/// <exception cref="T:System.NotImplementedException">The field is not static.</exception>
		public ValueBinding<T> BindIndexed(IndexSource<int> index, Func<object> getter = null, Type type = null, string name = null)
		{
			// The getter is not defaulted here. A null getter is passed on and replaced with the
			// parent's ValueFactory in BindIndexedField or BindIndexedResolver.
			if (type == null)
			{
				type = GetParent().GetValueType();
			}
			if (name == null)
			{
				name = Caption();
			}
			if (type == null || !GeneralExtensions.IsSubtypeOf(type, typeof(NativeObject)))
			{
				throw new ArgumentException(string.Format(StringTable.GetString212(), type, StringTable.GetString213()));
			}
			FieldInfo fieldInfo = ReflectionExtensions.FindField(type, name, null) ?? throw new MissingMemberException(string.Format(StringTable.GetString214(), type, name));
			// A static descriptor must be indexable here: an IField<T> for a typed entry, or an
			// IAddressResolver when T is object.
			if (fieldInfo.IsStatic)
			{
				object value = fieldInfo.GetValue(null);
				if (typeof(T) != typeof(object))
				{
					IField<T> field = value as IField<T>;
					if (field != null)
					{
						return BindIndexedField(index, field, getter);
					}
					throw new InvalidOperationException(string.Format(StringTable.GetString397(), new object[]
					{
						name,
						value,
						StringTable.GetString398(),
						typeof(T)
					}));
				}
				else
				{
					IAddressResolver resolver = value as IAddressResolver;
					if (resolver != null)
					{
						return BindIndexedResolver(index, resolver, getter);
					}
					throw new InvalidOperationException(string.Format(StringTable.GetString228(), name, value, StringTable.GetString227()));
				}
			}
			else
			{
				// Only static descriptor fields are handled. A non-static field always throws.
				throw new NotImplementedException(StringTable.GetString229());
			}
		}

		/// <summary>
		/// Sets the <see cref="T:App.Controls.IValueAccessor`1" /> of this entry.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="bind">The binding.</param>
		/// <param name="getter">A function that returns the target object to retrieve a value from.</param>
		/// <returns>This.</returns>
		public ValueBinding<T> BindIndexedField(IndexSource<int> index, IField<T> bind, Func<object> getter = null)
		{
			if (getter == null)
			{
				getter = GetParent().ValueFactory;
			}
			// A dynamic index hands IndexGetter over instead of a number. Otherwise GetIndex() is
			// evaluated once, at bind time, and that fixed number (for example 3) is what ToField
			// receives.
			return BindSource(getter, index.IsDynamic() ? FieldExtensions.ToDynamicField<T>(bind, index.IndexGetter) : FieldExtensions.ToField<T>(bind, index.GetIndex()));
		}

		/// <summary>
		/// Sets the <see cref="T:App.Controls.IValueAccessor`1" /> of this entry.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="bind">The binding.</param>
		/// <param name="getter">A function that returns the target object to retrieve a value from.</param>
		/// <returns>This.</returns>
		public ValueBinding<T> BindIndexedResolver(IndexSource<int> index, IAddressResolver bind, Func<object> getter = null)
		{
			if (getter == null)
			{
				getter = GetParent().ValueFactory;
			}
			// Uses the same dynamic-or-fixed split as BindIndexedField, but the resolver's result
			// goes to BindDelegate as a data container.
			return BindDelegate(getter, index.IsDynamic() ? bind.CreateView(index.IndexGetter) : bind.CreateElementView(index.GetIndex()));
		}

		/// <summary>
		/// Sets the <see cref="T:App.Controls.IValueAccessor`1" /> of this entry.
		/// </summary>
		/// <param name="getter">A function that returns the value to retrieve from this entry.</param>
		/// <param name="setter">A function that sets the value from this entry.</param>
		/// <returns>This.</returns>
		public ValueBinding<T> BindAccessors(Func<T> getter, Action<T> setter)
		{
			// Both delegates are stored as given. BindSetter and BindNamedSetter below pass a null
			// getter.
			Store = new DelegateValueAccessor<T>(getter, setter);
			Reset();
			return this;
		}

		/// <summary>
		/// Sets the <see cref="T:App.Controls.IValueAccessor`1" /> of this entry.
		/// </summary>
		/// <param name="setter">A function that sets the value from this entry.</param>
		/// <returns>This.</returns>
		public ValueBinding<T> BindSetter(Action<T> setter)
		{
			base.IsCompact(false);
			// IsCompact(false) is called on the WizardPage base before a setter is bound without a
			// getter.
			return BindAccessors(null, setter);
		}

		/// <summary>
		/// Sets the <see cref="T:App.Controls.IValueAccessor`1" /> of this entry.
		/// </summary>
		/// <param name="getter">A function that returns the value to retrieve from this entry.</param>
		/// <param name="setter">A function that sets the value to the bound object.</param>
		/// <param name="name">The name.</param>
		/// <returns>This.</returns>
		public ValueBinding<T> BindNamedAccessors(Func<string, T> getter, Action<string, T> setter, string name = null)
		{
			// The name passed to both delegates defaults to Caption() when none is given.
			Store = new NamedAccessor<T>(name ?? Caption(), getter, setter);
			Reset();
			return this;
		}

		/// <summary>
		/// Sets the <see cref="T:App.Controls.IValueAccessor`1" /> of this entry.
		/// </summary>
		/// <param name="setter">A function that sets the value to the bound object.</param>
		/// <returns>This.</returns>
		public ValueBinding<T> BindNamedSetter(Action<string, T> setter)
		{
			base.IsCompact(false);
			return BindNamedAccessors(null, setter, null);
		}
	}
}
