/*
 * An item of a drop-down or flag list that has a text to show: FlagItem<T> and ObjectEntry.
 */
namespace App.Codegen
{
    public interface LabeledItem
    {
        string Description { get; }
    }
}
