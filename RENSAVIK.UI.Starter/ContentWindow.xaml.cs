namespace RENSAVIK.UI.Starter
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Interop;

    /// <summary>
    /// A content window that is hidden instead of being closed.
    /// </summary>
    public class ContentWindow : CommonWindow
    {
        /// <summary>
        /// The index of the window style value.
        /// </summary>
        private const int GwlStyle = -16;

        /// <summary>
        /// Presents the maximize box.
        /// </summary>
        private const int WsMaximizebox = 0x10000;

        /// <summary>
        /// Presents the minimize box.
        /// </summary>
        private const int WsMinimizebox = 0x20000;

        /// <summary>
        /// Gets a window long value.
        /// </summary>
        /// <param name="hWnd">The h WND.</param>
        /// <param name="nIndex">Index of the n.</param>
        /// <returns></returns>
        [DllImport("User32.dll", EntryPoint = "GetWindowLong", SetLastError = false)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        /// <summary>
        /// Sets a window long value.
        /// </summary>
        /// <param name="hWnd">The h WND.</param>
        /// <param name="nIndex">Index of the n.</param>
        /// <param name="dwNewLong">Long of the dw new.</param>
        /// <returns></returns>
        [DllImport("User32.dll", EntryPoint = "SetWindowLong", SetLastError = false)]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// The locker.
        /// </summary>
        private readonly object _locker = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="ContentWindow"/> class.
        /// </summary>
        public ContentWindow()
        {
        }

        /// <summary>
        /// Hides the window to prevent the window disposing.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            this.Hide();
        }

        /// <summary>
        /// Disables minimizing of the windows.
        /// </summary>
        public void DisableMinimize()
        {
            lock (this._locker)
            {
                var hwnd = new WindowInteropHelper(this).Handle;
                int style = GetWindowLong(hwnd, GwlStyle);
                SetWindowLong(hwnd, GwlStyle, style & ~WsMinimizebox);
            }
        }
    }
}
