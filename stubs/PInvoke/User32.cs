/*
 * Stand-in for the Windows API's user32.dll, for running on Linux under Mono. Only the calls the
 * library makes are here. Window dragging: SendMessage with WM_SYSCOMMAND and SC_MOVE|HTCAPTION
 * runs a move loop, as Windows does, that moves the window with the cursor until the mouse button
 * is let go.
 */
using System;
using System.Drawing;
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
