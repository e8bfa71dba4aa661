/*
 * Limits the maximized window to the nearest monitor's work area, like the full window, but with
 * only a close button and no snap hit testing. The static constructor selects this type's own
 * style, OnApplyTemplate sets the corner radius by OS version and wires closeButton if the
 * template has one, and OnSourceInitialized attaches the static HookProc once the native handle
 * exists.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Utils;

namespace MelriZa.CustomControls.Windows
{
    public class TLMinimalWindow : WindowBase
    {
        #region Statics
        /// <summary>
        /// Field order must match the native layout exactly, because PtrToStructure and
        /// StructureToPtr copy it field by field from the message's pointer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        }

        [Serializable]
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
            public RECT(int left, int top, int right, int bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }
        }
        [Serializable]
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;
            public POINT(int x, int y)
            {
                X = x;
                Y = y;
            }
        }

        const int wMGetMinMaxInfo = 0x0024;
        private const uint MonitorDefaultToNearest = 0x00000002;

        /// <summary>
        /// cbSize is filled from Marshal.SizeOf just before GetMonitorInfo, which relies on it to
        /// know how much of the struct to fill.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct MONITORINFO
        {
            public int cbSize;
            public RECT rcMonitor;
            public RECT rcWork;
            public uint dwFlags;
        }

        [DllImport("user32.dll")]
        static extern IntPtr MonitorFromWindow(IntPtr handle, uint flags);

        [DllImport("user32.dll")]
        static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO lpmi);
        #endregion

        static TLMinimalWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TLMinimalWindow), new FrameworkPropertyMetadata(typeof(TLMinimalWindow)));
        }

        public override void OnApplyTemplate()
        {
            if (SystemUtils.IsWindows11())
                this.CornerRadius = new System.Windows.CornerRadius(8);
            else
                this.CornerRadius = new System.Windows.CornerRadius(0);

            // A template without a closeButton, or with one of another type, leaves the window
            // without a wired close action and raises no error.
            var closeButton = this.GetTemplateChild("closeButton") as Button;
            if (closeButton != null)
                closeButton.Click += new RoutedEventHandler(BtCloseWindow_Click);

            base.OnApplyTemplate();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // Runs after the native handle exists, which is when FromVisual first returns the
            // HwndSource the hook is attached to.
            var hWnd = PresentationSource.FromVisual(this) as HwndSource;
            hWnd.AddHook(TLMinimalWindow.HookProc);
        }

        public static IntPtr HookProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == wMGetMinMaxInfo)
            {
                // We need to tell the system what size we'd like to be when maximised, otherwise it will cover the whole screen,
                // including the task bar.
                MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

                // Adjust the maximised size and position to fit the work area of the correct monitor
                IntPtr monitor = MonitorFromWindow(hwnd, MonitorDefaultToNearest);
                if (monitor != IntPtr.Zero)
                {
                    var monitorInfo = new MONITORINFO { };
                    monitorInfo.cbSize = Marshal.SizeOf(typeof(MONITORINFO));
                    GetMonitorInfo(monitor, ref monitorInfo);
                    RECT rcWorkArea = monitorInfo.rcWork;
                    RECT rcMonitorArea = monitorInfo.rcMonitor;
                    // Coordinates are relative to the monitor. Example: a monitor at
                    // (1920,0,3840,1080) with a 40-pixel top taskbar has work area
                    // (1920,40,3840,1080), giving max position (0,40) and max size 1920x1040.
                    mmi.ptMaxPosition.X = Math.Abs(rcWorkArea.Left - rcMonitorArea.Left);
                    mmi.ptMaxPosition.Y = Math.Abs(rcWorkArea.Top - rcMonitorArea.Top);
                    mmi.ptMaxSize.X = Math.Abs(rcWorkArea.Right - rcWorkArea.Left);
                    mmi.ptMaxSize.Y = Math.Abs(rcWorkArea.Bottom - rcWorkArea.Top);
                }

                // If no monitor was found, the structure goes back unchanged; handled stays false,
                // so default processing continues.
                Marshal.StructureToPtr(mmi, lParam, true);
            }

            return IntPtr.Zero;
        }
    }
}
