using System.Collections.Generic;
using RENSAVIK.Foundation.Definitions;
using RENSAVIK.UI.Properties;

namespace RENSAVIK.UI.Main.RouteStats
{
    /// <summary>
    /// Session types.
    /// </summary>
    internal class SessionTypeItem
    {
        /// <summary>
        /// Static constructor.
        /// </summary>
        static SessionTypeItem()
        {
            Items = new List<SessionTypeItem>{
                new SessionTypeItem { Text = Resources.SessionTypeOneTime, Value = SessionType.Single},
                new SessionTypeItem { Text = Resources.SessionTypeTimed, Value = SessionType.Timed},
                new SessionTypeItem { Text = Resources.SessionTypeContinuous, Value = SessionType.Continuous}
            };
        }

        /// <summary>
        /// Gets session type items.
        /// </summary>
        public static List<SessionTypeItem> Items { get; private set; }

        /// <summary>
        /// Text.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// Value.
        /// </summary>
        public SessionType Value { get; private set; }
    }
}
