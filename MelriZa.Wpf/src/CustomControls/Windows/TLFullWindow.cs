/*
 * Keeps a custom-chrome window's maximized size inside the monitor's work area and lets Windows
 * treat a strip near the maximize/restore button as a maximize button. The static constructor
 * points WPF at this type's own style, and OnApplyTemplate wires the named template buttons to
 * handlers from the base class. Once the native handle exists, OnSourceInitialized caches the
 * display scaling and attaches two hooks to the same HwndSource. The static HookProc answers
 * WM_GETMINMAXINFO. The instance HwndSourceHook answers WM_NCHITTEST, using the cached scaling and
 * the live template button.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Utils;

namespace MelriZa.CustomControls.Windows
{
    public class TLFullWindow : WindowBase
    {
        #region Statics

        /// <summary>
        /// Sequential layout makes the fields map in order onto the native structure that Windows
        /// passes by pointer with WM_GETMINMAXINFO; only ptMaxSize and ptMaxPosition are changed
        /// here.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        };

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

        /// <summary>
        /// MonitorDefaultToNearest makes MonitorFromWindow return the closest monitor even when the
        /// window lies on none, so HookProc only gets zero if the call itself fails.
        /// </summary>
        const int wMGetMinMaxInfo = 0x0024;
        private const uint MonitorDefaultToNearest = 0x00000002;
        private const int HTMAXBUTTON = 9;

        /// <summary>
        /// cbSize must hold this struct's marshalled size before GetMonitorInfo is called;
        /// rcMonitor is the whole monitor and rcWork leaves out the taskbar, both in virtual-screen
        /// pixels.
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

        /// <summary>
        /// Device pixels per WPF unit, such as 1.5 at 144 DPI; it is set before HwndSourceHook is
        /// attached, so the hook never reads the default zero.
        /// </summary>
        private double scaling;

        static TLFullWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TLFullWindow), new FrameworkPropertyMetadata(typeof(TLFullWindow)));
        }

        public override void OnApplyTemplate()
        {
            if (SystemUtils.IsWindows11())
                this.CornerRadius = new System.Windows.CornerRadius(8);
            else
                this.CornerRadius = new System.Windows.CornerRadius(0);

            // Each part is looked up by name and cast; a missing part, or one of another control
            // type, yields null and that button is simply left unwired.
            var minimizeButton = this.GetTemplateChild("minimizeButton") as Button;
            if (minimizeButton != null )
                minimizeButton.Click += new RoutedEventHandler(BtMinWindow_Click);
            var maxRestoreButton = this.GetTemplateChild("maxRestoreButton") as ToggleButton;
            if (maxRestoreButton != null)
            {
                maxRestoreButton.Checked += new RoutedEventHandler(TBtMaxRestoreWindow_Checked);
                maxRestoreButton.Unchecked += new RoutedEventHandler(TBtMaxRestoreWindow_Unchecked);
            }
            var closeButton = this.GetTemplateChild("closeButton") as Button;
            if (closeButton != null)
                closeButton.Click += new RoutedEventHandler(BtCloseWindow_Click);

            base.OnApplyTemplate();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // Read here because this is the first point where PresentationSource returns the
            // window's HwndSource, and the hit-test hook added below depends on it.
            this.scaling = GetWindowsScaling();

            var hWnd = PresentationSource.FromVisual(this) as HwndSource;
            hWnd.AddHook(TLFullWindow.HookProc);
            
            var mainWindow = PresentationSource.FromVisual(this) as HwndSource;
            mainWindow.AddHook(HwndSourceHook);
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
                    // Position is the work area's offset from the monitor's own origin, and size
                    // is the work area's extent. Example: monitor (0,0,1920,1080) with a 48-pixel
                    // left taskbar gives work area (48,0,1920,1080), so max position (48,0) and
                    // max size 1872x1080.
                    mmi.ptMaxPosition.X = Math.Abs(rcWorkArea.Left - rcMonitorArea.Left);
                    mmi.ptMaxPosition.Y = Math.Abs(rcWorkArea.Top - rcMonitorArea.Top);
                    mmi.ptMaxSize.X = Math.Abs(rcWorkArea.Right - rcWorkArea.Left);
                    mmi.ptMaxSize.Y = Math.Abs(rcWorkArea.Bottom - rcWorkArea.Top);
                }

                // Writes the edited values back into the native buffer; handled stays false, so
                // default processing still runs and sees the adjusted limits.
                Marshal.StructureToPtr(mmi, lParam, true);
            }

            return IntPtr.Zero;
        }

        #region Snap Layout Beta

        // Get the scaling of the screen
        private double GetWindowsScaling()
        {
            var r = PresentationSource.FromVisual(this);
            double ret = 1;
            double actual = 0;

            if (r != null)
            {
                // Multiplying M11 by 96 and then dividing by 96 again returns M11 itself, e.g.
                // 1.25 at 120 DPI; without a presentation source the result stays 1.
                actual = 96 * r.CompositionTarget.TransformToDevice.M11;
                var _dpi2 = r.CompositionTarget.TransformToDevice.M22;
            }

            if (actual != 0)
            {
              ret = actual / 96;
            }

            return ret;
        }

        // HwndSourceHook to handle hit test briniging MaxRestore Button pop up 
        // Lets make HwndSource.AddHook track WM_NCHITTEST
        private IntPtr HwndSourceHook(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            switch (msg)
            {
                case 0x0084:            // WM_NCHITTEST
                    try
                    {
                        // translate WM_NCHITTEST lParam value to screen X and Y
                        int x = (short)(lparam.ToInt32() & 0xffff);
                        int y = lparam.ToInt32() >> 16;

                        var ctr = this.GetTemplateChild("maxRestoreButton") as ButtonBase;
                        if (ctr == null)
                            return IntPtr.Zero;
                        Point ctrLocation = ctr.PointToScreen(new Point(0, 0));
                        // The strip starts at the button's screen top-left, moved down by the
                        // button's height in device pixels, and is as wide as the button and 7.5
                        // high.
                        Rect areaRect = new Rect(new Point(ctrLocation.X, ctrLocation.Y + (ctr.Height * scaling)), new Size(ctr.Width, 7.5));

                        // Detect hover of restore button
                        if (areaRect.Contains(new Point(x, y)))
                        {
                            // HwndSource uses the returned HTMAXBUTTON only when handled is true,
                            // so the system sees a maximize button only inside the strip;
                            // elsewhere normal hit testing goes on.
                            handled = true;
                        }

                        return new IntPtr(HTMAXBUTTON);
                    }
                    catch (OverflowException)
                    {
                        // ignore Windows bug where x/y is negative
                        handled = true;
                        break;
                    }
            }
            return IntPtr.Zero;
        }
        #endregion
    }
}
