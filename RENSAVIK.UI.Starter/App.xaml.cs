namespace RENSAVIK.UI.Starter
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Windows;
    using System.Windows.Media.Imaging;

    using GalaSoft.MvvmLight.Messaging;
    using GalaSoft.MvvmLight.Threading;

    using RENSAVIK.Foundation.Definitions;
    using RENSAVIK.UI.Foundation.Services;
    using RENSAVIK.UI.Starter.Services;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// Handles the ApplicationStartup event of the Application control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.StartupEventArgs"/> instance containing the event data.</param>
        private void ApplicationStartup(object sender, StartupEventArgs e)
        {
            AppDomain.CurrentDomain.UnhandledException += this.UnhandledExceptionOccurred;
            DispatcherHelper.Initialize();
            var container = IoCContainer.Instance;
            container.RegisterInstance(typeof(IMessenger), Messenger.Default);
            container.RegisterInstance(typeof(IIoCContainer), container);

            container.RegisterAsSingleton<IWindowService, WindowService>();
            container.RegisterAsSingleton<IMessageBoxService, MessageBoxService>();
            container.RegisterAsSingleton<ISystemDialogsService, SystemDialogsService>();

            ITool tool = new RENSAVIKTool();
            var windowService = container.Resolve<IWindowService>();
            var picture = BitmapFrame.Create(
                new Uri("pack://application:,,,/RENSAVIK.UI;component/Icons/RENSAVIK.ico", UriKind.RelativeOrAbsolute));
            var window = tool.Start(container);
            windowService.Show(tool.ToolName, window, picture);
        }

        /// <summary>
        /// Unhandleds the exception occurred. Catches any unhandled exception
        /// and saves the error to log file.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.UnhandledExceptionEventArgs"/> instance containing the event data.</param>
        private void UnhandledExceptionOccurred(object sender, UnhandledExceptionEventArgs e)
        {
            Trace.TraceError("Unhandled exception occurred. {0}", ((Exception)e.ExceptionObject).Message);

            try
            {
                string exceptionMessage = e.ExceptionObject is Exception
                                              ? (e.ExceptionObject as Exception).Message
                                              : string.Empty;
                string message = string.Format(
                    "Application crash on {0} \r\n Exception: {1} \r\n \r\n Exception message: {2} \r\n\r\n\r\n",
                    DateTime.Now,
                    e.ExceptionObject.ToString(),
                    exceptionMessage);
                File.AppendAllText("crash.txt", message);
            }
            catch (Exception exc)
            {
                Trace.TraceError("Can not save error message {0}", exc.Message);
            }
        }
    }
}
