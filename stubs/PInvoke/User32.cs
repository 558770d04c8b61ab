/*
 * Stand-in for the Windows API's user32.dll, for running on Linux under Mono. Only the calls the
 * library makes are here. Window dragging: SendMessage with WM_SYSCOMMAND and SC_MOVE|HTCAPTION
 * runs a move loop, as Windows does, that moves the window with the cursor until the mouse button
 * is let go. Window lookup (FindWindow, GetWindowThreadProcessId, GetWindowText) answers from the
 * StandInProcess table: an unknown or closed window gives 0, as on Windows.
 */
using System;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Lib.PInvoke
{
    public static partial class User32
    {
        public const uint WM_SYSCOMMAND = 0x0112;
        public const uint SC_DRAGMOVE = 0xF012;

        /// <summary>The mouse is never captured by another window here, so there is nothing to release.</summary>
        public static bool ReleaseCapture() => true;

        /// <summary>The window of a running stand-in target matching the class and title; null matches any.</summary>
        public static IntPtr FindWindow(string lpClassName, string lpWindowName)
            => StandInProcess.FindWindow(lpClassName, lpWindowName)?.Window ?? IntPtr.Zero;

        public static int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId)
        {
            var process = StandInProcess.ByWindow(hWnd);
            lpdwProcessId = process?.Pid ?? 0;
            return process?.ThreadId ?? Kernel32.Fail(1400, 0); // ERROR_INVALID_WINDOW_HANDLE
        }

        public static int GetWindowTextLength(IntPtr hWnd) => StandInProcess.ByWindow(hWnd)?.WindowTitle?.Length ?? 0;

        public static int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount)
        {
            string title = StandInProcess.ByWindow(hWnd)?.WindowTitle ?? "";
            if (title.Length > nMaxCount - 1)
                title = title.Substring(0, Math.Max(0, nMaxCount - 1));
            lpString.Clear().Append(title);
            return title.Length;
        }

        public static IntPtr SendMessage(IntPtr hWnd, uint msg, UIntPtr wParam, IntPtr lParam)
        {
            var form = Control.FromHandle(hWnd)?.FindForm();
            if (form == null)
                return IntPtr.Zero;
            if (msg == WM_SYSCOMMAND && wParam.ToUInt64() == SC_DRAGMOVE)
            {
                Point start = Cursor.Position;
                Point origin = form.Location;
                while (Control.MouseButtons != MouseButtons.None && !form.IsDisposed)
                {
                    Application.DoEvents();
                    Point now = Cursor.Position;
                    form.Location = new Point(origin.X + now.X - start.X, origin.Y + now.Y - start.Y);
                    Thread.Sleep(10);
                }
            }
            return IntPtr.Zero;
        }
    }
}
