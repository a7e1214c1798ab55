using System.Collections.Generic;
using RENSAVIK.Foundation.Definitions;
using RENSAVIK.UI.Properties;

namespace RENSAVIK.UI.Main.RouteStats
{
    /// <summary>
    /// Tcp ping types.
    /// </summary>
    internal class TcpPingTypeItem
    {
        /// <summary>
        /// Static constructor.
        /// </summary>
        static TcpPingTypeItem()
        {
            Items = new List<TcpPingTypeItem>{
                new TcpPingTypeItem { Text = "SYN", Value = TcpPingType.Syn},
                new TcpPingTypeItem { Text = "FIN", Value = TcpPingType.Fin}
            };
        }

        /// <summary>
        /// Gets tcp ping type items.
        /// </summary>
        public static List<TcpPingTypeItem> Items { get; private set; }
        
        /// <summary>
        /// Text.
        /// </summary>
        public string Text {get; private set;}

        /// <summary>
        /// Value.
        /// </summary>
        public TcpPingType Value { get; private set; }
    }
}
