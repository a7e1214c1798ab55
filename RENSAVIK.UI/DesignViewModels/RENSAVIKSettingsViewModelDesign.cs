using System.Collections.Generic;
using RENSAVIK.Foundation.Definitions;
using RENSAVIK.UI.Foundation.Definitions;
using RENSAVIK.UI.Settings;
using RENSAVIK.UI.Settings.Thresholds;
using RENSAVIK.UI.Settings.WhoisSource;

namespace RENSAVIK.UI.DesignViewModels
{
	internal class RENSAVIKSettingsViewModelDesign : RENSAVIKSettingsViewModel
	{
		public RENSAVIKSettingsViewModelDesign()
			: base(null)      //null means no message box at here
		{
			Models = new List<IComponentSettingsViewModel>();

			var thresholds = new ThresholdsSettingsViewModel(null);  //only use model data as design view
			Models.Add(thresholds);
			var whoisSource = new WhoisSourceSettingsViewModel(null);  //only use model data as design view
			Models.Add(whoisSource);
		}
	}
}
