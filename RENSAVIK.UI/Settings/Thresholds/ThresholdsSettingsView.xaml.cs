/*
 * Recolors the loss slider's track to follow its thumb: when the value changes, the value's
 * fraction of the range becomes the offset of the background gradient's middle two stops.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RENSAVIK.UI.Main.RouteStats.ThresholdOptions;
using RENSAVIK.UI.Properties;
using RENSAVIK.UI.Foundation;

namespace RENSAVIK.UI.Settings.Thresholds
{
    public partial class ThresholdsSettingsView : UserControl
    {
        public ThresholdsSettingsView()
        {
            InitializeComponent();
        }

        private void LossSliderValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateLossSlider();
        }

        private void UpdateLossSlider()
        {
          var slider  = lossSlider;
          // Maps the value into 0..1, e.g. 30 on a 0..100 slider gives 0.3.
          var value = (slider.Value - slider.Minimum) / (slider.Maximum - slider.Minimum);

          var background = (LinearGradientBrush) slider.Background;
          // Giving stops 1 and 2 the same offset makes the color change sharply at the thumb
          // instead of blending.
          background.GradientStops[1].Offset = value;
          background.GradientStops[2].Offset = value;
        }
    }
}
