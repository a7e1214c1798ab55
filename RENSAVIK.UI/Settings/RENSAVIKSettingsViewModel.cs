/*
 * Drives the settings dialog over a list of component settings models. Initialize adds the
 * threshold and whois source models, built from the ConfigurationManager property, so that
 * property must be set before the call, and then initializes each model. OK accepts every model's
 * changes and sends a close message with true. Cancel declines the changes and sends false.
 * Default resets every model after a yes/no confirmation.
 */
using System;
using System.Diagnostics;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using RENSAVIK.UI.Foundation.Definitions;
using RENSAVIK.UI.Foundation.Messages;
using RENSAVIK.UI.Foundation.Services;
using RENSAVIK.UI.Settings.Thresholds;
using RENSAVIK.UI.Settings.WhoisSource;
using RENSAVIK.Foundation.BaseObjects;
using RENSAVIK.Foundation.Definitions;
using System.Collections.Generic;
using System.Windows.Input;

namespace RENSAVIK.UI.Settings
{
	internal class RENSAVIKSettingsViewModel
	{
		private readonly string _viewName;
		private readonly IMessageBoxService _messageBoxService;

		public List<IComponentSettingsViewModel> Models { get; set; }

		public IConfigurationManager ConfigurationManager { get; set; }

		public RENSAVIKSettingsViewModel(IMessageBoxService messageBoxService)
		{
			// Close messages carry the settings view's type name.
			_viewName = typeof (RENSAVIKSettingsView).Name;
			_messageBoxService = messageBoxService;
			Models = new List<IComponentSettingsViewModel>();
		}

		public ICommand ShowHelpCommand { get; set; }

		private ICommand _okCommand;

		public ICommand OkCommand
		{
			get { return _okCommand ?? (_okCommand = new RelayCommand(OkExecute, OkCanExecute, "OK")); }
		}

		private void OkExecute()
		{
			try
			{
				// If one model throws, the models before it have already accepted their changes,
				// no close message is sent, and the error is traced and shown.
				Models.ForEach(p => p.AcceptChanges());
				Messenger.Default.Send(new CloseWindowMessage(_viewName, true));
			}
			catch (Exception ex)
			{
				Trace.TraceError("Error in settings saving. {0}", ex.Message);
				_messageBoxService.ShowError(String.Format("Error in settings saving. {0}", ex.Message));
			}
		}

		private bool OkCanExecute()
		{
			// OK is enabled only when every model is valid; an empty list counts as valid.
			return Models.All(m => m.IsValid);
		}

		private ICommand _cancelCommand;

		public ICommand CancelCommand
		{
			get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(CancelExecute, null, "Cancel")); }
		}

		private void CancelExecute()
		{
			Models.ForEach(p => p.DeclineChanges());
			Messenger.Default.Send(new CloseWindowMessage(_viewName, false));
		}

		private ICommand _applyDefaultSettingsCommand;

		public ICommand ApplyDefaultSettingsCommand
		{
			get { return _applyDefaultSettingsCommand ?? (_applyDefaultSettingsCommand = new RelayCommand(ApplyDefaultSettingsExecute, ApplyDefaultSettingsCanExecute, "Default")); }
		}

		private void ApplyDefaultSettingsExecute()
		{
			if (_messageBoxService.ShowYesNo("All options will be reset for their default values.\r\nAre you sure you want to proceed?"))
			{
				Models.ForEach(p => p.SetDefault());
			}
		}

		private bool ApplyDefaultSettingsCanExecute()
		{
			// Default is enabled when at least one model differs from its defaults; an empty list
			// disables it.
			return Models.Any(m => !m.IsDefault);
		}

		public void Initialize()
		{
			// Initialize appends new models, so calling it again would duplicate them.
			// ReInitialize re-initializes the existing models instead.
			Models.Add(new ThresholdsSettingsViewModel(ConfigurationManager));
			Models.Add(new WhoisSourceSettingsViewModel(ConfigurationManager));
			Models.ForEach(m => m.Initialize());
		}

		public void ReInitialize()
		{
			Models.ForEach(p => p.Initialize());
		}
	}
}
