using System;
using System.Xml.Linq;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Foundation.ComponentSettings
{
    /// <summary>
    /// Настройки получения информации об автономных системах: источник whois
    /// </summary>
    public class ASResolverSettings : IComponentSetting
    {
        private const WhoisSource DefaultSource = WhoisSource.PrefixWhois;

        public ASResolverSettings()
        {
            SetDefault();
        }

        public WhoisSource SourceType { get; set; }

        public void Initialize(XElement xml)
        {
            SetDefault();
            int source;
            var element = xml == null ? null : xml.Element("SourceType");
            if (element != null && int.TryParse(element.Value, out source) && Enum.IsDefined(typeof(WhoisSource), source))
            {
                SourceType = (WhoisSource)source;
            }
        }

        public XElement SettingsXml
        {
            get { return new XElement(GetType().Name, new XElement("SourceType", (int)SourceType)); }
        }

        public void SetDefault()
        {
            SourceType = DefaultSource;
        }

        public bool IsDefault
        {
            get { return SourceType == DefaultSource; }
        }
    }
}
