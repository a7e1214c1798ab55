/*
 * Design-time route stats model, built with four null dependencies, then default thresholds with
 * HighLatency overridden to 4 and LowLatency to 2.
 */
using RENSAVIK.UI.Main.RouteStats;

namespace RENSAVIK.UI.DesignViewModels
{
	internal class RouteStatsViewModelDesign : RouteStatsViewModel
	{
		public RouteStatsViewModelDesign()
			: base(null, null, null, null)
		{
			ThresholdsSettings = new Foundation.Definitions.ThresholdsSettings();
			ThresholdsSettings.SetDefault();
			ThresholdsSettings.HighLatency = 4;
			ThresholdsSettings.LowLatency = 2;
		}
	}
}
