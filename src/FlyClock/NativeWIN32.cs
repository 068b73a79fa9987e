using System;
using System.Runtime.InteropServices;
using System.Text;

namespace FlyClock
{
    /// <summary>
    /// The field order must match the Win32 RECT layout; GetWindowRect fills it in screen
    /// coordinates.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    public class NativeWIN32
    {
        public enum GetWindowCmd : uint
        {
            /// <summary>
            /// These are the Win32 GW_ values: GW_CHILD gives the first child, GW_HWNDNEXT the next
            /// window in Z order.
            /// </summary>
            GW_HWNDNEXT = 2,
            GW_CHILD = 5
        }

        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindow(IntPtr hWnd, GetWindowCmd uCmd);

        /// <summary>
        /// nMaxCount must not exceed the StringBuilder's capacity.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll")]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        /// <summary>
        /// This returns the thread ID; the process ID comes back through lpdwProcessId.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref uint lpdwProcessId);

        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);
    }
}
