/*
 * Checks DataModel's change notification, dirty flag and JSON file. Indexer writes mark the model
 * dirty and pass the key and value to attached handlers. Merge notifies without dirtying the
 * model. Save writes the file only after a change, and a new model over the same path reads the
 * values back as JsonElement.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using App.Controls2;
using Xunit;

namespace Security.Tests
{
    public class DataModelTests
    {
        [Fact]
        public void WritesMarkDirtyAndRaiseChangesToAttachedHandlers()
        {
            var model = new DataModel();
            var seen = new List<string>();
            PairHandler handler = p => seen.Add(p.Key + "=" + p.Value);
            model.AddChangeHandler(handler);
            model["hp"] = 100;
            Assert.True(model.GetIsDirty());
            Assert.Equal(100, model["hp"]);
            model.ClearDirty();
            model.SetValue("ammo", 30, false);
            Assert.True(model.GetIsDirty());
            // hp already exists, so this leaves it at 100 and notifies no one.
            model.SetValueIfMissing("hp", 1, true);
            Assert.Equal(100, model["hp"]);
            model.NotifyAll();
            model.RemoveChangeHandler(handler);
            model["name"] = "Leon";
            // The first entry comes from the indexer write. The other two come from NotifyAll in
            // the order the keys were added. The SetValue with false, the skipped
            // SetValueIfMissing and the write after removal add nothing.
            Assert.Equal(new[] { "hp=100", "hp=100", "ammo=30" }, seen);
            Assert.Null(model["missing"]);
            // A null value is rejected rather than stored.
            Assert.Throws<ArgumentNullException>(() => model.SetValue("hp", null));
        }

        [Fact]
        public void MergeNotifiesHandlersButLeavesTheModelClean()
        {
            var model = new DataModel(new Dictionary<string, object> { ["a"] = 1 });
            var seen = new List<string>();
            model.AddChangeHandler(p => seen.Add(p.Key));
            model.Merge(new Dictionary<string, object> { ["a"] = 2, ["b"] = 3 }, false);
            Assert.Equal(new[] { "a", "b" }, seen);
            Assert.Equal(2, model["a"]);
            // Merge overwrote a and added b, notifying both, yet the model stays clean.
            Assert.False(model.GetIsDirty());
        }

        [Fact]
        public void SavesToItsJsonFileOnlyWhenDirtyAndLoadsItBack()
        {
            string path = Path.Combine(Path.GetTempPath(), "model-" + Guid.NewGuid().ToString("N") + ".json");
            try
            {
                var model = new DataModel(new Dictionary<string, object> { ["keep"] = "x" }, path);
                Assert.Equal("x", model["keep"]);
                model.Save();
                // Saving a model that was never changed writes nothing, so no file appears.
                Assert.False(File.Exists(path));
                model["hp"] = 250;
                model["name"] = "Ada";
                model.Save();
                // Passing null as the initial values takes everything from the file, including
                // keep from the first model's initial set. Values come back as JsonElement, not as
                // the types that were written.
                var loaded = new DataModel(null, path);
                Assert.Equal(250, ((JsonElement)loaded["hp"]).GetInt32());
                Assert.Equal("Ada", ((JsonElement)loaded["name"]).GetString());
                Assert.Equal("x", ((JsonElement)loaded["keep"]).GetString());
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
