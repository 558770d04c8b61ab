/*
 * Which rows or columns of a grid grow: none, those given weights, or all.
 */
namespace Mapping
{
    public enum GridSizeMode
    {
        None,
        Specified,
        All,
    }
}
