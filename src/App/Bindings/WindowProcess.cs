/*
 * The host of a trainer for a plain PC game window (SettingsFormBase): a ProcessAttacher that
 * ConfigForm attaches by the window class and title it is given.
 */
using App.Controls;

namespace App.Bindings;

public class WindowProcess : ProcessAttacher
{
}
