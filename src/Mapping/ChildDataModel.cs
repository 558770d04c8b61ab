/*
 * View onto a nested dictionary stored under one key of a parent model. The constructor reuses
 * that dictionary, or creates and stores an empty one, so child writes land in the parent's data.
 * SetValue also marks the parent dirty so its Save persists them. GetParent returns the parent
 * model.
 */
using System.Collections.Generic;
using System.Text.Json;
using App.Controls2;
using Utilities;

namespace Mapping;

public class ChildDataModel : DataModel
{
    private DataModel parent;
    public DataModel GetParent() => parent;
    public void SetParent(DataModel value) => parent = value;

    public ChildDataModel(DataModel parent, string key) : base(null, null)
    {
        SetParent(parent);
        var values = (parent?.GetValue(key) as Dictionary<string, object>) ;
        // A dictionary loaded from the parent's file is a JsonElement until it is read here.
        if (values == null)
            GetParent().GetValues()[key] = values = (parent?.GetValue(key) is JsonElement e ? JsonHelper.ToDictionary(e) : null) ?? new Dictionary<string, object>();

        SetValues(values);
    }

    public override void SetValue(string key, object value, bool notify = true)
    {
        base.SetValue(key, value, notify);
        if (GetIsDirty())
            GetParent().SetIsDirty(true);
    }
}
