// A stand-in for Telerik RadControls for WPF (not served by the registry here), own code.
// RadSlider is a plain WPF Slider: Minimum/Maximum/Value/ValueChanged and
// IsSelectionRangeEnabled/SelectionStart/SelectionEnd are the Slider's own dependency properties;
// the selection range is painted, not dragged (one thumb, for Value).
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// Slider under Telerik's name; it keeps the Slider's default style.
    /// </summary>
    public class RadSlider : Slider
    {
    }
}
