/*
 * Declares a WPF user control whose content is defined in XAML.
 */
using System.Windows.Controls;


namespace RENSAVIK.UI.Settings.WhoisSource
{
    public partial class WhoisSourceSettingsView : UserControl
    {
        public WhoisSourceSettingsView()
        {
            // Named child elements stay null until this call loads the markup.
            InitializeComponent();
        }
    }
}
