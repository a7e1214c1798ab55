using System;
using System.Windows;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.UI.Main.RouteStats
{
    /// <summary>
    /// A row of the hops grid: the node's data plus what the grid shows it with.
    /// </summary>
    public interface IUINodeInfo : INodeInfo
    {
        /// <summary>
        /// Gets the hop number of a node's own row; null for the rows added under it.
        /// </summary>
        int? Number { get; }

        /// <summary>
        /// Gets the host address as text (Constants.UI.EmptyIP when there is none).
        /// </summary>
        string HostIPText { get; }

        /// <summary>
        /// Gets the style of the row's cells.
        /// </summary>
        Style Highlighting { get; }

        /// <summary>
        /// Gets or sets the style of the average latency cell.
        /// </summary>
        Style AverageStyle { get; set; }

        /// <summary>
        /// Gets or sets the style of the loss cells.
        /// </summary>
        Style LossStyle { get; set; }

        /// <summary>
        /// Occurs when the row is expanded or collapsed.
        /// </summary>
        event EventHandler<ItemEventArgs<IUINodeInfo>> IsExpandedChanged;
    }
}
