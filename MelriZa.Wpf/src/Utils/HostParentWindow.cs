/*
 * Extension methods that make the current process's main window the Win32 owner of a WPF window,
 * and later bring that owner to the foreground.
 */
using System;

using System.Runtime.InteropServices;

using System.Windows;
using System.Windows.Interop;

namespace MelriZa.Utils
{
    public static class HostParentWindow
    {
        #region Interop
        [DllImport("USER32.DLL")]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);
        #endregion

        public static void SetHostAsParent(this Window window)
        {
            // The Owner handle comes from Process.MainWindowHandle, which is IntPtr.Zero when the
            // process has no main window, so the window stays unowned.
            WindowInteropHelper helper = new WindowInteropHelper(window)
            {
                Owner = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle
            };

            var _ = helper.Handle;
        }

        public static void BringHostBack(this Window window)
        {
            // Any exception is swallowed, so a failure to read the owner or to activate it never
            // reaches the caller.
            try
            {
                var helper = new WindowInteropHelper(window);
                var hwnd = helper.Owner;

                if (hwnd != IntPtr.Zero) // If is owned
                    SetForegroundWindow(hwnd);
            }
            catch (Exception)
            {
            }
        }
    }
}
