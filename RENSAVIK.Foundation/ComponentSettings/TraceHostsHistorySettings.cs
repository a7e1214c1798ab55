using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Foundation.ComponentSettings
{
    /// <summary>
    /// Недавно трассированные хосты
    /// </summary>
    public class TraceHostsHistorySettings : IComponentSetting
    {
        private ObservableCollection<string> _recentHosts = new ObservableCollection<string>();

        public ObservableCollection<string> RecentHosts
        {
            get { return _recentHosts; }
            set { _recentHosts = value ?? new ObservableCollection<string>(); }
        }

        public void Initialize(XElement xml)
        {
            RecentHosts = xml == null
                ? null
                : new ObservableCollection<string>(xml.Elements("Host").Select(p => p.Value));
        }

        public XElement SettingsXml
        {
            get { return new XElement(GetType().Name, RecentHosts.Select(p => new XElement("Host", p))); }
        }

        public void SetDefault()
        {
            RecentHosts = null;
        }

        public bool IsDefault
        {
            get { return RecentHosts.Count == 0; }
        }
    }
}
