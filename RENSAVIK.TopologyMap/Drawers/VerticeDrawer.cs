/*
 * Shows one vertex as a templated WPF control on a canvas, with the control's DataContext kept on
 * the vertex's current Item. X and Y move the control on the canvas and raise LocationChanged.
 * Remove takes the control off the canvas, unsubscribes from the vertex and then raises
 * VerticeRemoved.
 */
using System;
using System.Windows.Controls;
using RENSAVIK.TopologyMap.Logic;

namespace RENSAVIK.TopologyMap.Drawers
{
    internal sealed class VerticeDrawer
    {
        private readonly Vertice _vertice;
        private readonly Canvas _canvas;
        private readonly Control _control;
        private int _x;
        private int _y;

        public VerticeDrawer(Vertice vertice, ControlTemplate controlTemplate, Canvas canvas)
        {
            _vertice = vertice;
            vertice.ItemChanged += HandleItemChanged;
            _canvas = canvas;
            _control = new Control();
            // The control is kept out of tab order and given an empty focus style, so no focus
            // rectangle is drawn around it.
            _control.SetValue(System.Windows.Input.KeyboardNavigation.IsTabStopProperty, false);
            _control.SetValue(System.Windows.FrameworkElement.FocusVisualStyleProperty, new System.Windows.Style());
            _control.Template = controlTemplate;
            _control.DataContext = vertice.Item;
            // Z-index 10 draws vertices above region rectangles, which use -1.
            Panel.SetZIndex(_control, 10);
            _canvas.Children.Add(_control);
        }

        public ControlTemplate Template
        {
            get { return _control.Template; }
            set
            {
                if (_control.Template != value)
                {
                    _control.Template = value;
                }
            }
        }

        public Vertice Vertice
        {
            get { return _vertice; }
        }

        public int X
        {
            get { return _x; }
            set
            {
                // Assigning the current value does nothing, so LocationChanged fires only when the
                // position actually moves.
                if (_x != value)
                {
                    _x = value;
                    Canvas.SetLeft(_control, _x);
                    RaiseLocationChanged();
                }
            }
        }

        public int Y
        {
            get { return _y; }
            set
            {
                if (_y != value)
                {
                    _y = value;
                    Canvas.SetTop(_control, _y);
                    RaiseLocationChanged();
                }
            }
        }

        public event EventHandler LocationChanged;
        public event EventHandler VerticeRemoved;

        private void HandleItemChanged(object sender, EventArgs e)
        {
            // Follows the vertex when it swaps its Item, so the template always shows the current
            // item.
            _control.DataContext = _vertice.Item;
        }

        private void RaiseLocationChanged()
        {
            EventHandler handler = LocationChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        private void RaiseVerticeRemoved()
        {
            EventHandler handler = VerticeRemoved;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public void Remove()
        {
            _canvas.Children.Remove(_control);
            _control.DataContext = null;
            _vertice.ItemChanged -= HandleItemChanged;
            // Raised last, after the control and the ItemChanged subscription are gone.
            RaiseVerticeRemoved();
        }
    }
}
