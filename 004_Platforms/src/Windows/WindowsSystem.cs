/*
 * Wraps user32 calls so the Windows cursor can be read, moved and clicked in screen pixel
 * coordinates; each click sends the button's press and release flags together at wherever the
 * cursor already is.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace Platforms.Windows
{
    /// <summary>
    /// The Windows cursor: reads and moves it in screen coordinates and performs mouse clicks through user32.
    /// Only reached when the current platform is Windows.
    /// </summary>
    internal class WindowsSystem
    {
        /// <summary>
        /// Sequential layout keeps X before Y, matching the native point struct, so GetCursorPos
        /// can write straight into it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct POINT { public int X; public int Y; }

        [DllImport("user32.dll")] private static extern bool GetCursorPos(out POINT point);
        [DllImport("user32.dll")] private static extern bool SetCursorPos(int x, int y);
        [DllImport("user32.dll")] private static extern void mouse_event(uint flags, int dx, int dy, uint data, System.UIntPtr extraInfo);

        private const uint LeftDown = 0x0002, LeftUp = 0x0004, RightDown = 0x0008, RightUp = 0x0010, MiddleDown = 0x0020, MiddleUp = 0x0040;

        public Vector2 GetGlobalCursorPosition()
        {
            GetCursorPos(out POINT point);
            return new Vector2(point.X, point.Y);
        }

        public void SetGlobalCursorPosition(Vector2 pos)
        {
            // The casts truncate toward zero, so a position of (10.7, 5.2) moves the cursor to
            // (10, 5).
            SetCursorPos((int)pos.x, (int)pos.y);
        }

        public void MouseLeftClick() { Click(LeftDown, LeftUp); }
        public void MouseMiddleClick() { Click(MiddleDown, MiddleUp); }
        public void MouseRightClick() { Click(RightDown, RightUp); }

        /// <summary>
        /// Both flags go in one mouse_event call, so the press and release form a single click; the
        /// pair passed in picks the button.
        /// </summary>
        private void Click(uint down, uint up)
        {
            POINT point;
            GetCursorPos(out point);
            mouse_event(down | up, point.X, point.Y, 0, System.UIntPtr.Zero);
        }
    }
}
