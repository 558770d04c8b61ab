/*
 * How ConfigForm.SetupHotkeys listens for its hotkeys: Low not at all, Medium with registered hotkeys,
 * High and Critical with a keyboard hook on the target's thread, Maximum with a low-level keyboard hook.
 */
namespace App.Controls2
{
    public enum Level
    {
        Low,
        Medium,
        High,
        Critical,
        Maximum
    }
}
