using System.Xml.Linq;

namespace RENSAVIK.Foundation.Definitions
{    
    /// <summary>
    /// Stores component settings either as typed IComponentSetting objects or as raw XML keyed by
    /// type name, and raises ConfigurationChanged.
    /// </summary>
    public interface IConfigurationManager
    {
        void SetConfiguration<T>(T componentSetting) where T : class, IComponentSetting, new();

        T GetConfiguration<T>() where T : class, IComponentSetting, new();

        void SetConfiguration(string typeName, XElement componentXml);

        XElement GetConfiguration(string typeName);

        event SettingsChagedEventHandler ConfigurationChanged;
    }

    /// <summary>
    /// The handler receives the affected type name as a string, the same key the XML overloads
    /// take.
    /// </summary>
    public delegate void SettingsChagedEventHandler(object sender, string typeName);
}
