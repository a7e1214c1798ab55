/*
 * Draws one WPF Line on a canvas between two VerticeDrawer endpoints and keeps it in step with
 * them. The constructor subscribes to both vertices' LocationChanged and VerticeRemoved events, so
 * moving either endpoint redraws the line and removing either vertex removes the edge. Remove
 * takes the line off the canvas, raises EdgeRemoved, then unsubscribes from both vertices. The
 * line's style is chosen from two styles by the highlighted flag, and is re-chosen whenever either
 * style or the flag changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.TopologyMap.Drawers
{
    internal sealed class EdgeDrawer
    {
        #region Fields

        private readonly Line _line;
        private readonly Canvas _canvas;

        private Style _lineStyle;
        private Style _highlightedLineStyle;

        #endregion

        #region Constructors

        public EdgeDrawer(VerticeDrawer first, VerticeDrawer second, Canvas canvas, Style lineStyle,
            Style highlightedLineStyle)
        {
            First = first;
            Second = second;

            First.LocationChanged += HandleFirstLocationChanged;
            First.VerticeRemoved += HandleFirstVerticeRemoved;

            Second.LocationChanged += HandleSecondLocationChanged;
            Second.VerticeRemoved += HandleSecondVerticeRemoved;

            _lineStyle = lineStyle;
            _highlightedLineStyle = highlightedLineStyle;
            _canvas = canvas;

            _line = new Line();

            // Z-index 1 places the line above canvas children left at the default index of 0.
            Panel.SetZIndex(_line, 1);

            // The flag starts false, so UpdateLineStyle applies the normal style first.
            _isHighlighted = false;

            UpdateLineStyle();
            ResetLocation();

            // The line joins the canvas only after its style and coordinates are set.
            _canvas.Children.Add(_line);
        }

        #endregion

        #region Properties

        public Style LineStyle
        {
            get { return _lineStyle; }
            set
            {
                _lineStyle = value;
                UpdateLineStyle();
            }
        }

        public Style HighlightedLineStyle
        {
            get { return _highlightedLineStyle; }
            set
            {
                _highlightedLineStyle = value;
                UpdateLineStyle();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// EdgeRemoved is raised before unsubscribing, so listeners run while the edge is still
        /// attached to both vertices.
        /// </summary>
        public void Remove()
        {
            _canvas.Children.Remove(_line);

            RaiseEdgeRemoved();

            First.LocationChanged -= HandleFirstLocationChanged;
            First.VerticeRemoved -= HandleFirstVerticeRemoved;

            Second.LocationChanged -= HandleSecondLocationChanged;
            Second.VerticeRemoved -= HandleSecondVerticeRemoved;
        }

        #endregion

        #region Events

        public event EventHandler<ItemEventArgs<EdgeDrawer>> EdgeRemoved;

        #endregion

        public VerticeDrawer First { get; private set; }

        public VerticeDrawer Second { get; private set; }

        public bool IsHighlighted
        {
            get { return _isHighlighted; }
            set
            {
                // Setting the same value returns early without reassigning the style.
                if (_isHighlighted == value)
                {
                    return;
                }

                _isHighlighted = value;
                UpdateLineStyle();
            }
        }

        #region Handlers

        /// <summary>
        /// Losing either endpoint removes the whole edge.
        /// </summary>
        private void HandleSecondVerticeRemoved(object sender, EventArgs e)
        {
            Remove();
        }

        private void HandleFirstVerticeRemoved(object sender, EventArgs e)
        {
            Remove();
        }

        private void RaiseEdgeRemoved()
        {
            var handler = EdgeRemoved;
            if (handler != null)
            {
                handler(this, new ItemEventArgs<EdgeDrawer>(this));
            }
        }

        private void HandleSecondLocationChanged(object sender, EventArgs e)
        {
            ResetLocation();
        }

        private void HandleFirstLocationChanged(object sender, EventArgs e)
        {
            ResetLocation();
        }

        #endregion

        /// <summary>
        /// Copies both vertices' current positions into the endpoints; First at (10,20) and Second
        /// at (50,5) give a line from (10,20) to (50,5).
        /// </summary>
        private void ResetLocation()
        {
            _line.X1 = First.X;
            _line.Y1 = First.Y;

            _line.X2 = Second.X;
            _line.Y2 = Second.Y;
        }

        private void UpdateLineStyle()
        {
            // True selects the highlighted style; false selects the normal one.
            _line.Style = _isHighlighted ? _highlightedLineStyle : _lineStyle;
        }

        private bool _isHighlighted;
    }
}
