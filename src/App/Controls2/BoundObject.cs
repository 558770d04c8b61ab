/*
 * Wraps an object that raises PropertyChanged, sets a dirty flag on any change, and loads and
 * saves the object as JSON. Data fields read and write its properties by name, and WinForms
 * bindings attach to GetBoundObject. Dispose saves pending changes.
 */
using System;
using System.IO;
using System.ComponentModel;
using App.Codegen;
using Resources;
using Utilities;

namespace App.Controls2;


public class BoundObject : IDisposable
{
    #region properties
    private Type _valueType;

    public Type ValueType { get => _valueType; protected set => _valueType = value; }
    #endregion
    private object _boundObject;
    private string _fileName;
    private bool _isDirty;


    public object GetBoundObject() => _boundObject;
    /// <summary>
    /// The change handler moves from the replaced instance to the new one, so edits to whichever
    /// instance is bound set the dirty flag.
    /// </summary>
    private void SetBoundObject(object f)
    {
        if (_boundObject is INotifyPropertyChanged replaced)
            replaced.PropertyChanged -= OnPropertyChanged;
        _boundObject = f;
        if (f is INotifyPropertyChanged observable)
            observable.PropertyChanged += OnPropertyChanged;
    }

    public string GetFileName() => _fileName;
    public void SetFileName(string f) => _fileName = f;

    public bool GetIsDirty() => _isDirty;
    public void SetIsDirty(bool f) => _isDirty = f;
    protected void Initialize(string f)
    {
        SetFileName(f);
        // A loaded file replaces any instance that was passed in; if nothing was passed or loaded,
        // the type's parameterless constructor makes one.
        if (f != null)
            Load(null, false);

        if (GetBoundObject() == null)
            SetBoundObject(Activator.CreateInstance(ValueType));
    }

    private void OnPropertyChanged(object sender, PropertyChangedEventArgs f) => SetIsDirty(true);

    public BoundObject(INotifyPropertyChanged f, string file = null)
    {
        SetBoundObject(f);
        ValueType = f.GetType();
        Initialize(file);
    }
    public BoundObject(Type f, string file = null)
    {
        ValueType = f;
        // Rejects types that do not implement INotifyPropertyChanged before any instance is
        // created.
        if (!GeneralExtensions.IsSubtypeOf(f, typeof(INotifyPropertyChanged)))
            throw new ArgumentException(StringTable.GetString248());
        Initialize(file);
    }


    public void ClearDirty()
        => SetIsDirty(false);

    /// <summary>
    /// An unknown property name reads as null and a write to it does nothing, because GetProperty
    /// returns null.
    /// </summary>
    public object GetPropertyValue(string f) => ValueType.GetProperty(f)?.GetValue(GetBoundObject());

    public void SetPropertyValue(string f, object g) => ValueType.GetProperty(f)?.SetValue(GetBoundObject(), g);

    public void Load(string f = null, bool g = false)
    {
        f ??= GetFileName();
        if (f == null)
            return;
        try
        {

            SetBoundObject(JsonHelper.LoadJson(f, ValueType));
        }
        catch (FileNotFoundException)
        {
            Console.Error.WriteLine(f + StringTable.GetString159());
        }
    }

    public void Save(string f = null)
    {
        f ??= GetFileName();
        if (f != null && GetIsDirty())
            JsonHelper.SaveJson<object>(f, GetBoundObject(), null);
    }
    public void Dispose()
    {
        // Save writes only when a file name is set, but the flag is cleared in either case.
        if(GetIsDirty())
        {
            Save(null);
            SetIsDirty(false);
        }
        GC.SuppressFinalize(this);
    }
}
