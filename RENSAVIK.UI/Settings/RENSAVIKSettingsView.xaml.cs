using System.Windows.Controls;

namespace RENSAVIK.UI.Settings
{
    /// <summary>
    /// Interaction logic for RENSAVIKSettingsView.xaml: the settings dialog (thresholds, whois source).
    /// </summary>
    public partial class RENSAVIKSettingsView : UserControl
    {
        public RENSAVIKSettingsView()
        {
            InitializeComponent();
        }
    }
}
