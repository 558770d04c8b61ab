/*
 * String-keyed settings store with a dirty flag and change notifications, optionally backed by a
 * JSON file. Writes through SetValue or the indexer mark it dirty and raise ValueChanged with the
 * key and value. Save writes only when the store is dirty and leaves the flag set, so ClearDirty
 * must reset it. ChildDataModel works on nested dictionaries inside it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using App.Codegen;
using App.Controls;
using Resources;
using Utilities;

namespace App.Controls2;

public class DataModel : IKeyValueStore
{
    private Dictionary<string, object> _values;
    public Dictionary<string, object> GetValues() => _values;
    protected void SetValues(Dictionary<string, object> values) => _values = values;

    private readonly string _fileName;
    public string FileName => _fileName;

    private bool _isDirty;

    public bool GetIsDirty() => _isDirty;
    public void SetIsDirty(bool value) => _isDirty = value;

    private PairHandler ValueChanged;
    public void AddChangeHandler(PairHandler value)
    {
        // Retries until CompareExchange finds the field unchanged since it was read, so handlers
        // added from several threads at once are not lost.
        var handler = ValueChanged;
        PairHandler oldValue;
        do
        {
            oldValue = handler;
            PairHandler newValue = (PairHandler)Delegate.Combine(oldValue, value);
            handler = Interlocked.CompareExchange(ref ValueChanged, newValue, oldValue);
        } while (handler != oldValue);
    }
    public void RemoveChangeHandler(PairHandler value)
    {
        var handler = ValueChanged;
        PairHandler oldValue;
        do
        {
            oldValue = handler;
            PairHandler newValue = (PairHandler)Delegate.Remove(oldValue, value);
            handler = Interlocked.CompareExchange(ref ValueChanged, newValue, oldValue);
        } while (handler != oldValue);
    }

    public DataModel(Dictionary<string, object> data = null, string fileName = null)
    {
        // A null dictionary becomes an empty one; with a file name, a successful Load replaces the
        // passed dictionary with the file's contents.
        SetValues(data ?? new Dictionary<string, object>());
        _fileName = fileName;

        if (fileName != null)
            Load(null, false);
    }


    public object GetValue(string key)
    {
        Dictionary<string, object> values = GetValues();
        if (values == null)
            return null;
        return DictionaryExtensions.GetOrDefaultValue(values, key);
    }

    public virtual void SetValue(string key, object value, bool notify = true)
    {
        if (value == null) 
            throw new ArgumentNullException(StringTable.GetString247());

        // Only a value that differs from the stored one is written; notify set to false stores it and
        // marks the model dirty without raising ValueChanged.
        if (!Equals(GetValue(key), value))
        {
            GetValues()[key] = value;
            SetIsDirty(true);

            if (notify)
                ValueChanged?.Invoke(new KeyValuePair<string, object>(key, value));
        }
    }

    public void SetValueIfMissing(string key, object value, bool notify)
    {
        // A key that is already present, even one holding null, is left as it is.
        if (!GetValues().ContainsKey(key))
        {
            GetValues()[key] = value;
            SetIsDirty(true);

            if (notify)
                ValueChanged?.Invoke(new KeyValuePair<string, object>(key, value));

        }
    }

    public object this[string key] { get => GetValue(key); set => SetValue(key, value, true); }

    public void NotifyAll()
    {
        // Handlers must not change the dictionary while this runs, since changing a Dictionary
        // during enumeration throws.
        foreach (var item in GetValues())
            ValueChanged?.Invoke(item);
    }

    public void ClearDirty()
        => SetIsDirty(false);

    public void Load(string fileName = null, bool g = false)
    {
        fileName ??= FileName;
        if (fileName == null)
            return;

        try
        {
            SetValues(JsonHelper.LoadJson<Dictionary<string, object>>(fileName));
        }
        catch (FileNotFoundException e)
        {
            ConsoleLog.Error(e);
        }
    }

    public void Save(string fileName = null)
    {
        fileName ??= FileName;
        if (fileName != null && GetIsDirty())
            JsonHelper.SaveJson<Dictionary<string, object>>(fileName, GetValues(), null);
    }

    public void Merge(Dictionary<string, object> values, bool notify)
    {
        // Handlers are raised for every merged entry whenever any are attached, whatever notify says;
        // merged values do not mark the model dirty, so Save skips them unless another write did.
        notify |= ValueChanged != null;
        foreach (var item in values)
        {
            GetValues()[item.Key] = item.Value;
            if (notify && ValueChanged != null)
                ValueChanged(item);
        }
    }
}
