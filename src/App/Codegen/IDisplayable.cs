/*
 * A page that a trainer window shows in a tab: a TabPageDialog or a TabHostControl.
 */
namespace App.Codegen
{
    public interface IDisplayable
    {
    }
}
