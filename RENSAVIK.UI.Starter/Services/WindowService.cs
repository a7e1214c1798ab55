/*
 * Hosts views in windows owned by the application's main window. ShowContentWindow caches one
 * ContentWindow per view instance, so later calls with the same view re-show the same window,
 * which hides rather than closes. Show builds a new CommonWindow on every call. ShowDialog opens a
 * modal tool window sized to its content.
 */
namespace RENSAVIK.UI.Starter.Services
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Media;

    using RENSAVIK.UI.Foundation.Services;

    /// <summary>
    /// Represents a service for showing the windows.
    /// </summary>
    internal sealed class WindowService : IWindowService
    {
        /// <summary>
        ///   The cached list of child content windows.
        /// </summary>
        private readonly Dictionary<FrameworkElement, ContentWindow> _views = new Dictionary<FrameworkElement, ContentWindow>();

        /// <summary>
        /// Shows the content window, if exists. Creates a new content
        /// window otherwise.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="view">The view.</param>
        /// <param name="icon">The icon.</param>
        /// <param name="width">The optional width.</param>
        /// <param name="height">The optional height.</param>
        public void ShowContentWindow(
            string title,
            FrameworkElement view,
            ImageSource icon = null,
            int? width = null,
            int? height = null)
        {
            ContentWindow window;
            // The key is the view instance itself, so only that exact object finds the cached
            // window; width and height take effect only when the window is first created.
            if (!this._views.ContainsKey(view))
            {
                // The window's size comes from the view's minimums, e.g. a view with MinWidth 300
                // and MinHeight 200 gives a 316 by 240 window.
                window = new ContentWindow
                             {
                                 WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                 ShowInTaskbar = false,
                                 Title = title,
                                 Content = view,
                                 SizeToContent = SizeToContent.Manual,
                                 MinWidth = view.MinWidth + 16,
                                 MinHeight = view.MinHeight + 40,
                                 Width = view.MinWidth + 16,
                                 Height = view.MinHeight + 40,
                                 Icon = icon,
                                 ResizeMode = ResizeMode.CanResizeWithGrip
                             };
                // An explicit width or height replaces the derived size, but the derived minimum
                // still limits how small the window can be.
                if (width.HasValue)
                {
                    window.Width = width.Value;
                }

                if (height.HasValue)
                {
                    window.Height = height.Value;
                }

                window.Owner = Application.Current.MainWindow;
                // Entries are never removed here, so each cached window and its view stay alive as
                // long as this service does.
                this._views.Add(view, window);
            }
            else
            {
                window = this._views[view];
            }

            window.Show();
            // This runs after Show so that the native window handle used to clear the minimize
            // style already exists.
            window.DisableMinimize();
            window.Focus();
        }

        /// <summary>
        /// Displays the provided control as a window.
        /// </summary>
        /// <param name="title">
        /// The title of the window.
        /// </param>
        /// <param name="view">
        /// The window content.
        /// </param>
        public void Show(
            string title,
            FrameworkElement view,
            ImageSource icon = null)
        {
            var window = new CommonWindow()
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowInTaskbar = true,
                Title = title,
                Content = view,
                SizeToContent = SizeToContent.Manual,
                MinWidth = view.MinWidth + 16,
                MinHeight = view.MinHeight + 40,
                Width = view.MinWidth + 16,
                Height = view.MinHeight + 40,
                Icon = icon,
                ResizeMode = ResizeMode.CanResizeWithGrip
            };
            // WPF makes the first window created the main window, so at startup the tool's window
            // is centered on the screen instead of being given an owner.
            if (window == Application.Current.MainWindow)
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                window.Owner = Application.Current.MainWindow;
            }

            window.Show();
        }

        public bool? ShowDialog(string title, FrameworkElement view)
        {
            // A modal window here needs the main window as its owner, so the call throws when the
            // application has none.
            if (Application.Current.MainWindow == null)
            {
                throw new Exception("There is no main window in application!");
            }
            var window = new CommonWindow()
            {
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowInTaskbar = false,
                WindowStyle = WindowStyle.ToolWindow,
                ResizeMode = ResizeMode.NoResize,
                Title = title,
                Content = view,
                SizeToContent = SizeToContent.WidthAndHeight
            };
            // This blocks until the window closes and returns the DialogResult that
            // CommonWindow.Close sets from a matching CloseWindowMessage.
            return window.ShowDialog();
        }
    }
}
