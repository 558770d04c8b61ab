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
    private void SetBoundObject(object value)
    {
        if (_boundObject is INotifyPropertyChanged replaced)
            replaced.PropertyChanged -= OnPropertyChanged;
        _boundObject = value;
        if (value is INotifyPropertyChanged observable)
            observable.PropertyChanged += OnPropertyChanged;
    }

    public string GetFileName() => _fileName;
    public void SetFileName(string value) => _fileName = value;

    public bool GetIsDirty() => _isDirty;
    public void SetIsDirty(bool value) => _isDirty = value;
    protected void Initialize(string fileName)
    {
        SetFileName(fileName);
        // A loaded file replaces any instance that was passed in; if nothing was passed or loaded,
        // the type's parameterless constructor makes one.
        if (fileName != null)
            Load(null, false);

        if (GetBoundObject() == null)
            SetBoundObject(Activator.CreateInstance(ValueType));
    }

    private void OnPropertyChanged(object sender, PropertyChangedEventArgs e) => SetIsDirty(true);

    public BoundObject(INotifyPropertyChanged value, string file = null)
    {
        SetBoundObject(value);
        ValueType = value.GetType();
        Initialize(file);
    }
    public BoundObject(Type type, string file = null)
    {
        ValueType = type;
        // Rejects types that do not implement INotifyPropertyChanged before any instance is
        // created.
        if (!GeneralExtensions.IsSubtypeOf(type, typeof(INotifyPropertyChanged)))
            throw new ArgumentException(StringTable.GetString248());
        Initialize(file);
    }


    public void ClearDirty()
        => SetIsDirty(false);

    /// <summary>
    /// An unknown property name reads as null and a write to it does nothing, because GetProperty
    /// returns null.
    /// </summary>
    public object GetPropertyValue(string name) => ValueType.GetProperty(name)?.GetValue(GetBoundObject());

    public void SetPropertyValue(string name, object value) => ValueType.GetProperty(name)?.SetValue(GetBoundObject(), value);

    public void Load(string fileName = null, bool g = false)
    {
        fileName ??= GetFileName();
        if (fileName == null)
            return;
        try
        {

            SetBoundObject(JsonHelper.LoadJson(fileName, ValueType));
        }
        catch (FileNotFoundException)
        {
            Console.Error.WriteLine(fileName + StringTable.GetString159());
        }
    }

    public void Save(string fileName = null)
    {
        fileName ??= GetFileName();
        if (fileName != null && GetIsDirty())
            JsonHelper.SaveJson<object>(fileName, GetBoundObject(), null);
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
