/*
 * The operator a PropertyFilter applies: the five comparisons below 5 (equal, at most, at least,
 * less, greater), then substring search and regular expression.
 */
namespace Mapping
{
    public enum FilterOperator
    {
        Initial,
        Ready,
        Paused,
        Loading,
        Running,
        Stopped,
        Closed,
    }
}
