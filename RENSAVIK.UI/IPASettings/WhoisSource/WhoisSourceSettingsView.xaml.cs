using System.Windows.Controls;


namespace RENSAVIK.UI.IPASettings.WhoisSource
{
    public partial class WhoisSourceSettingsView : UserControl
    {
        public WhoisSourceSettingsView()
        {
            InitializeComponent();
        }
    }
}
