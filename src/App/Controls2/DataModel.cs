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
    protected void SetValues(Dictionary<string, object> f) => _values = f;

    private readonly string _fileName;
    public string FileName => _fileName;

    private bool _isDirty;

    public bool GetIsDirty() => _isDirty;
    public void SetIsDirty(bool f) => _isDirty = f;

    private PairHandler ValueChanged;
    public void AddChangeHandler(PairHandler f)
    {
        // Retries until CompareExchange finds the field unchanged since it was read, so handlers
        // added from several threads at once are not lost.
        var handler = ValueChanged;
        PairHandler oldValue;
        do
        {
            oldValue = handler;
            PairHandler newValue = (PairHandler)Delegate.Combine(oldValue, f);
            handler = Interlocked.CompareExchange(ref ValueChanged, newValue, oldValue);
        } while (handler != oldValue);
    }
    public void RemoveChangeHandler(PairHandler f)
    {
        var handler = ValueChanged;
        PairHandler oldValue;
        do
        {
            oldValue = handler;
            PairHandler newValue = (PairHandler)Delegate.Remove(oldValue, f);
            handler = Interlocked.CompareExchange(ref ValueChanged, newValue, oldValue);
        } while (handler != oldValue);
    }

    public DataModel(Dictionary<string, object> data = null, string f = null)
    {
        // A null dictionary becomes an empty one; with a file name, a successful Load replaces the
        // passed dictionary with the file's contents.
        SetValues(data ?? new Dictionary<string, object>());
        _fileName = f;

        if (f != null)
            Load(null, false);
    }


    public object GetValue(string f)
    {
        Dictionary<string, object> g = GetValues();
        if (g == null)
            return null;
        return DictionaryExtensions.GetOrDefaultValue(g, f);
    }

    public virtual void SetValue(string f, object value, bool g = true)
    {
        if (value == null) 
            throw new ArgumentNullException(StringTable.GetString247());

        // Only a value that differs from the stored one is written; g set to false stores it and
        // marks the model dirty without raising ValueChanged.
        if (!Equals(GetValue(f), value))
        {
            GetValues()[f] = value;
            SetIsDirty(true);

            if (g)
                ValueChanged?.Invoke(new KeyValuePair<string, object>(f, value));
        }
    }

    public void SetValueIfMissing(string f, object g, bool h)
    {
        // A key that is already present, even one holding null, is left as it is.
        if (!GetValues().ContainsKey(f))
        {
            GetValues()[f] = g;
            SetIsDirty(true);

            if (h)
                ValueChanged?.Invoke(new KeyValuePair<string, object>(f, g));

        }
    }

    public object this[string f] { get => GetValue(f); set => SetValue(f, value, true); }

    public void NotifyAll()
    {
        // Handlers must not change the dictionary while this runs, since changing a Dictionary
        // during enumeration throws.
        foreach (var item in GetValues())
            ValueChanged?.Invoke(item);
    }

    public void ClearDirty()
        => SetIsDirty(false);

    public void Load(string f = null, bool g = false)
    {
        f ??= FileName;
        if (f == null)
            return;

        try
        {
            SetValues(JsonHelper.LoadJson<Dictionary<string, object>>(f));
        }
        catch (FileNotFoundException e)
        {
            ConsoleLog.Error(e);
        }
    }

    public void Save(string f = null)
    {
        f ??= FileName;
        if (f != null && GetIsDirty())
            JsonHelper.SaveJson<Dictionary<string, object>>(f, GetValues(), null);
    }

    public void Merge(Dictionary<string, object> f, bool g)
    {
        // Handlers are raised for every merged entry whenever any are attached, whatever g says;
        // merged values do not mark the model dirty, so Save skips them unless another write did.
        g |= ValueChanged != null;
        foreach (var item in f)
        {
            GetValues()[item.Key] = item.Value;
            if (g && ValueChanged != null)
                ValueChanged(item);
        }
    }
}
