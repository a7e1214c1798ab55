using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.UI.Foundation.Definitions
{
    /// <summary>
    /// Columns shown in the hops grid.
    /// </summary>
    public class GridColumnsSettings : IComponentSetting
    {
        private const string ShownColumnsNode = "ShownColumns";
        private const string ColumnNode = "Column";

        /// <summary>
        /// Columns shown by default: all but the ones repeating another (Lost, ReceiptPercent) and StdDev.
        /// </summary>
        private static readonly ColumnID[] DefaultColumns =
            {
                ColumnID.Hop, ColumnID.HostName, ColumnID.HostIP, ColumnID.LossPercent, ColumnID.Sent, ColumnID.Received,
                ColumnID.Last, ColumnID.Best, ColumnID.Average, ColumnID.Worst, ColumnID.ASNumber, ColumnID.ASName
            };

        public GridColumnsSettings()
        {
            SetDefault();
        }

        /// <summary>
        /// Gets the shown columns (never null).
        /// </summary>
        public List<ColumnID> ShownColumns { get; private set; }

        public void Initialize(XElement xml)
        {
            SetDefault();
            var shown = xml == null ? null : xml.Element(ShownColumnsNode);
            if (shown == null)
            {
                return;
            }

            ShownColumns = shown.Elements(ColumnNode)
                .Select(p => { int id; return int.TryParse(p.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out id) ? (int?)id : null; })
                .Where(p => p != null && Enum.IsDefined(typeof(ColumnID), p.Value))
                .Select(p => (ColumnID)p.Value)
                .Distinct()
                .ToList();
        }

        public XElement SettingsXml
        {
            get
            {
                return new XElement(GetType().Name,
                    new XElement(ShownColumnsNode,
                        ShownColumns.Select(p => new XElement(ColumnNode, ((int)p).ToString(CultureInfo.InvariantCulture)))));
            }
        }

        public void SetDefault()
        {
            ShownColumns = DefaultColumns.ToList();
        }

        /// <summary>
        /// Shows every column.
        /// </summary>
        public void SetAll()
        {
            ShownColumns = Enum.GetValues(typeof(ColumnID)).Cast<ColumnID>().ToList();
        }

        public bool IsDefault
        {
            get { return ShownColumns.Count == DefaultColumns.Length && DefaultColumns.All(ShownColumns.Contains); }
        }
    }
}
