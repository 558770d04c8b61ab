/*
 * View onto a nested dictionary stored under one key of a parent model. The constructor reuses
 * that dictionary, or creates and stores an empty one, so child writes land in the parent's data.
 * SetValue also marks the parent dirty so its Save persists them. GetValues here returns the
 * parent model.
 */
using System.Collections.Generic;
using System.Text.Json;
using App.Controls2;
using Utilities;

namespace Mapping;

public class ChildDataModel : DataModel
{
    private DataModel ConstraintItem;
    public new DataModel GetValues() => ConstraintItem;
    public void SetParent(DataModel f) => ConstraintItem = f;

    public ChildDataModel(DataModel f, string g) : base(null, null)
    {
        SetParent(f);
        var w = (f?.GetValue(g) as Dictionary<string, object>) ;
        // A dictionary loaded from the parent's file is a JsonElement until it is read here.
        if (w == null)
            GetValues().GetValues()[g] = w = (f?.GetValue(g) is JsonElement e ? JsonHelper.ToDictionary(e) : null) ?? new Dictionary<string, object>();

        SetValues(w);
    }

    public override void SetValue(string f, object value, bool g = true)
    {
        base.SetValue(f, value, g);
        if (GetIsDirty())
            GetValues().SetIsDirty(true);
    }
}
