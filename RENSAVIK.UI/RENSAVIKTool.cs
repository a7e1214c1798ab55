using System.Windows;
using System.Windows.Controls;
using RENSAVIK.Engine;
using RENSAVIK.Engine.AS;
using RENSAVIK.Engine.Pingers;
using RENSAVIK.Foundation.Definitions;
using RENSAVIK.Infrastructure;
using RENSAVIK.Model;
using RENSAVIK.UI.Foundation.Definitions;
using RENSAVIK.UI.Foundation.Services;
using RENSAVIK.UI.Settings;
using RENSAVIK.UI.Main.RouteStats;
using RENSAVIK.UI.Properties;

namespace RENSAVIK.UI
{
    /// <summary>
    /// The RENSAVIK tool: creates the program's parts and its trace view.
    /// </summary>
    public class RENSAVIKTool : ITool
    {
        /// <summary>
        /// The container the services are taken from.
        /// </summary>
        private IIoCContainer _container;

        /// <summary>
        /// The settings dialog's view model, initialized once.
        /// </summary>
        private RENSAVIKSettingsViewModel _settingsViewModel;

        /// <summary>
        /// Gets the tool name.
        /// </summary>
        public string ToolName
        {
            get { return Constants.UI.ToolName; }
        }

        /// <summary>
        /// Registers and creates the program's parts, creates a trace session and
        /// returns its view under the tool's menu.
        /// </summary>
        /// <param name="container">The container holding the window, message box and dialog services.</param>
        /// <returns>The tool's view.</returns>
        public FrameworkElement Start(IIoCContainer container)
        {
            _container = container;

            var fileSystemWrapper = new FileSystemWrapper();
            container.RegisterInstance(typeof(IFileSystemWrapper), fileSystemWrapper);
            var configurationManager = new ConfigurationManager(fileSystemWrapper);
            container.RegisterInstance(typeof(IConfigurationManager), configurationManager);

            var pingerFactory = new PingerFactory();
            container.RegisterInstance(typeof(IPingerFactory), pingerFactory);
            var sessionsFactory = new SessionsFactory(pingerFactory);
            container.RegisterInstance(typeof(ISessionsFactory), sessionsFactory);
            var dnsResolver = new DnsResolver();
            container.RegisterInstance(typeof(IDNSResolver), dnsResolver);
            var whoisProviderFactory = new WhoisProviderFactory();
            container.RegisterInstance(typeof(IWhoisProviderFactory), whoisProviderFactory);
            var asResolver = new ASResolver(configurationManager, whoisProviderFactory);
            container.RegisterInstance(typeof(IASResolver), asResolver);
            var applicationModel = new ApplicationModel(sessionsFactory, dnsResolver, asResolver);
            container.RegisterInstance(typeof(IApplicationModel), applicationModel);

            var messageBoxService = container.Resolve<IMessageBoxService>();
            var session = applicationModel.CreateSession();
            var viewModel = new RouteStatsViewModel(session, configurationManager, whoisProviderFactory, messageBoxService);
            viewModel.Initialize();

            _settingsViewModel = new RENSAVIKSettingsViewModel(messageBoxService) { ConfigurationManager = configurationManager };
            _settingsViewModel.Initialize();

            var view = new RouteStatsView { DataContext = viewModel };

            var menu = new Menu();
            menu.Items.Add(new MenuItem
                               {
                                   Header = Resources.RENSAVIKToolShowRENSAVIKSettingsDialogAboutTitle,
                                   Command = new RelayCommand(ShowRENSAVIKSettingsDialog, null, Resources.RENSAVIKToolShowRENSAVIKSettingsDialogAboutTitle)
                               });
            DockPanel.SetDock(menu, Dock.Top);

            // the window is sized from the minimum size of its content
            var root = new DockPanel { MinWidth = view.MinWidth, MinHeight = view.MinHeight + SystemParameters.MenuBarHeight };
            root.Children.Add(menu);
            root.Children.Add(view);
            return root;
        }

        /// <summary>
        /// Shows the settings dialog (modal: the dialog closes itself with a dialog result).
        /// </summary>
        private void ShowRENSAVIKSettingsDialog()
        {
            // the saved settings again: what a cancelled dialog changed is dropped
            _settingsViewModel.ReInitialize();
            var view = new RENSAVIKSettingsView { DataContext = _settingsViewModel };
            _container.Resolve<IWindowService>().ShowDialog(Resources.RENSAVIKToolShowRENSAVIKSettingsDialogAboutTitle, view);
        }
    }
}
