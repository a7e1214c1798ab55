using System.Xml.Linq;

namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// Contract for a component's settings that load from XML, serialize back to XML and can reset
    /// to defaults.
    /// </summary>
    public interface IComponentSetting
    {
        void Initialize(XElement xml);

        XElement SettingsXml { get; }

        void SetDefault();

        bool IsDefault { get; }        
    }
}
