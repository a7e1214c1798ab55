/*
 * Draws one region of the topology map on a WPF canvas as a full-height background rectangle plus
 * a templated title control bound to the region. The rectangle is placed horizontally between
 * level columns, using the Left positions of the level drawers, whose list index matches the level
 * number. Layout is redone whenever the region raises PropertyChanged or Update is called. The
 * fill alternates between two brushes by the parity of Number. Remove undoes both canvas additions
 * and unsubscribes from the region.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using RENSAVIK.TopologyMap.Logic;

namespace RENSAVIK.TopologyMap.Drawers
{
    internal sealed class RegionDrawer
    {
        private static readonly Color OddColor = (Color)ColorConverter.ConvertFromString("#d1dadf");
        private static readonly Color EvenColor = (Color)ColorConverter.ConvertFromString("#aabdc4");

        private readonly Region _region;
        private readonly List<LevelDrawer> _levelDrawers;
        private readonly Canvas _canvas;
        private readonly Rectangle _rectangle;
        private readonly Control _regionTitle;
        /// <summary>
        /// Starting at -1 means a constructor argument other than -1 counts as a change, so the
        /// setter applies a fill.
        /// </summary>
        private int _number = -1;

        private static readonly Brush OddBrush = new SolidColorBrush(OddColor);
        private static readonly Brush EvenBrush = new SolidColorBrush(EvenColor);

        public RegionDrawer(Region region, List<LevelDrawer> levelDrawers, Canvas canvas, int number,
            ControlTemplate controlTemplate)
        {
            _region = region;
            _region.PropertyChanged += HandleRegionPropertyChangedEvent;
            _levelDrawers = levelDrawers;
            _canvas = canvas;
            _rectangle = new Rectangle();
            // Z-index -1 keeps the rectangle behind other canvas children, such as vertex controls
            // at 10.
            Panel.SetZIndex(_rectangle, -1);
            // Number is assigned after _rectangle exists, so the setter's null check passes and
            // the fill is set on first use.
            Number = number;
            _canvas.Children.Add(_rectangle);
            _regionTitle = new Control();
            _regionTitle.Template = controlTemplate;
            _regionTitle.DataContext = _region;
            _canvas.Children.Add(_regionTitle);
        }

        private void HandleRegionPropertyChangedEvent(
            object sender,
            PropertyChangedEventArgs e)
        {
            Draw();
        }

        public void Update()
        {
            Draw();
        }

        public void Remove()
        {
            _canvas.Children.Remove(_regionTitle);
            _canvas.Children.Remove(_rectangle);
            _regionTitle.DataContext = null;
            _region.PropertyChanged -= HandleRegionPropertyChangedEvent;
        }

        public int Number
        {
            get { return _number; }
            set
            {
                if (_number != value)
                {
                    _number = value;
                    if (_rectangle != null)
                    {
                        // Numbers 0, 1, 2 give Even, Odd and Even fills, so regions numbered in
                        // sequence alternate.
                        _rectangle.Fill = _number%2 == 0 ? EvenBrush : OddBrush;
                    }
                }
            }
        }

        public Region Item
        {
            get { return _region; }
        }

        public void UpdateTitleTemplate(ControlTemplate controlTemplate)
        {
            _regionTitle.Template = controlTemplate;
        }

        private void Draw()
        {
            // The title sits just under the rectangle's bottom edge, since the rectangle spans the
            // canvas's current ActualHeight.
            Canvas.SetTop(_regionTitle, _canvas.ActualHeight);
            Canvas.SetTop(_rectangle, 0);
            _rectangle.Height = _canvas.ActualHeight;
            int left = CalculateLeft();
            int right = CalculateRight();
            int width = right - left;
            Canvas.SetLeft(_rectangle, left);
            Canvas.SetLeft(_regionTitle, left);
            // A zero or negative width leaves the previous size in place. For example, a
            // StartLevel past the last level drawer gives left and right both equal to the canvas
            // width.
            if (width > 0)
            {
                _rectangle.Width = width;
                _regionTitle.Width = width;
            }
        }

        /// <summary>
        /// The left edge is the midpoint between the column of StartLevel and the column before it.
        /// Level 1 starts at 0, and a StartLevel with no drawer pushes the edge to the canvas
        /// width. Example: with StartLevel 3, and drawers 2 and 3 at Left 100 and 200, the result
        /// is 150.
        /// </summary>
        private int CalculateLeft()
        {
            int result = 0;
            if (_region.StartLevel > 1)
            {
                if (_levelDrawers.Count > _region.StartLevel)
                {
                    result = (_levelDrawers[_region.StartLevel].Left + _levelDrawers[_region.StartLevel - 1].Left) / 2;
                }
                else
                {
                    result = (int)_canvas.ActualWidth;
                }
            }
            return result;
        }

        /// <summary>
        /// The right edge is the midpoint between the column of EndLevel and the next column. With
        /// no next drawer, the edge goes to the canvas width; this includes the default EndLevel of
        /// Int32.MaxValue, where the Count - 1 comparison avoids EndLevel + 1. Example: EndLevel 2
        /// with drawers at 100 and 200 gives 150, so the right edge meets the left edge of a region
        /// starting at 3.
        /// </summary>
        private int CalculateRight()
        {
            int result = 0;
            if (_region.EndLevel > 0)
            {
                if (_levelDrawers.Count - 1 > _region.EndLevel)
                {
                    result = (_levelDrawers[_region.EndLevel].Left + _levelDrawers[_region.EndLevel + 1].Left) / 2;
                }
                else
                {
                    result = (int)_canvas.ActualWidth;
                }
            }
            return result;
        }
    }
}
