using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RENSAVIK.Foundation.Definitions;
using RENSAVIK.TopologyMap.Drawers;
using RENSAVIK.TopologyMap.Logic;

namespace RENSAVIK.TopologyMap
{
    /// <summary>
    /// Draws a <see cref="Logic.HopMap"/>: a column (LevelDrawer) per level with its vertices,
    /// the edges between them and the regions under them. Templates and styles come from Themes/Generic.xaml.
    /// </summary>
    [TemplatePart(Name = CanvasPartName, Type = typeof(Canvas))]
    public class TopologyMapControl : Control
    {
        private const string CanvasPartName = "PART_Canvas";

        /// <summary>
        /// Indexed by level number, level 0 included (RegionDrawer reads levelDrawers[level])
        /// </summary>
        private readonly List<LevelDrawer> _levelDrawers = new List<LevelDrawer>();
        private readonly Dictionary<Vertice, VerticeDrawer> _verticeDrawers = new Dictionary<Vertice, VerticeDrawer>();
        private readonly Dictionary<Edge, EdgeDrawer> _edgeDrawers = new Dictionary<Edge, EdgeDrawer>();
        private readonly List<RegionDrawer> _regionDrawers = new List<RegionDrawer>();

        private Canvas _canvas;

        /// <summary>
        /// The map drawn on _canvas and followed through its events
        /// </summary>
        private HopMap _hopMap;

        static TopologyMapControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TopologyMapControl), new FrameworkPropertyMetadata(typeof(TopologyMapControl)));
        }

        #region HopMap

        public static readonly DependencyProperty HopMapProperty = DependencyProperty.Register(
            "HopMap", typeof(HopMap), typeof(TopologyMapControl),
            new PropertyMetadata(null, (d, e) => ((TopologyMapControl)d).Attach()));

        public HopMap HopMap
        {
            get { return (HopMap)GetValue(HopMapProperty); }
            set { SetValue(HopMapProperty, value); }
        }

        #endregion

        #region VerticeTemplate

        public static readonly DependencyProperty VerticeTemplateProperty = DependencyProperty.Register(
            "VerticeTemplate", typeof(ControlTemplate), typeof(TopologyMapControl),
            new PropertyMetadata(null, (d, e) =>
            {
                foreach (LevelDrawer drawer in ((TopologyMapControl)d)._levelDrawers)
                {
                    drawer.VerticeTemplate = (ControlTemplate)e.NewValue;
                }
            }));

        /// <summary>
        /// Template of a vertice (DataContext: Vertice.Item); it has to centre itself on its top-left corner
        /// </summary>
        public ControlTemplate VerticeTemplate
        {
            get { return (ControlTemplate)GetValue(VerticeTemplateProperty); }
            set { SetValue(VerticeTemplateProperty, value); }
        }

        #endregion

        #region RegionTitleTemplate

        public static readonly DependencyProperty RegionTitleTemplateProperty = DependencyProperty.Register(
            "RegionTitleTemplate", typeof(ControlTemplate), typeof(TopologyMapControl),
            new PropertyMetadata(null, (d, e) =>
            {
                foreach (RegionDrawer drawer in ((TopologyMapControl)d)._regionDrawers)
                {
                    drawer.UpdateTitleTemplate((ControlTemplate)e.NewValue);
                }
            }));

        /// <summary>
        /// Template of a region title (DataContext: Region), shown under the canvas
        /// </summary>
        public ControlTemplate RegionTitleTemplate
        {
            get { return (ControlTemplate)GetValue(RegionTitleTemplateProperty); }
            set { SetValue(RegionTitleTemplateProperty, value); }
        }

        #endregion

        #region LevelLabelStyle

        public static readonly DependencyProperty LevelLabelStyleProperty = DependencyProperty.Register(
            "LevelLabelStyle", typeof(Style), typeof(TopologyMapControl),
            new PropertyMetadata(null, (d, e) =>
            {
                foreach (LevelDrawer drawer in ((TopologyMapControl)d)._levelDrawers)
                {
                    drawer.LabelStyle = (Style)e.NewValue;
                }
            }));

        /// <summary>
        /// Style of a level number (TextBlock)
        /// </summary>
        public Style LevelLabelStyle
        {
            get { return (Style)GetValue(LevelLabelStyleProperty); }
            set { SetValue(LevelLabelStyleProperty, value); }
        }

        #endregion

        #region GridLineStyle

        public static readonly DependencyProperty GridLineStyleProperty = DependencyProperty.Register(
            "GridLineStyle", typeof(Style), typeof(TopologyMapControl),
            new PropertyMetadata(null, (d, e) =>
            {
                foreach (LevelDrawer drawer in ((TopologyMapControl)d)._levelDrawers)
                {
                    drawer.GridStyle = (Style)e.NewValue;
                }
            }));

        /// <summary>
        /// Style of a level's grid line (Line)
        /// </summary>
        public Style GridLineStyle
        {
            get { return (Style)GetValue(GridLineStyleProperty); }
            set { SetValue(GridLineStyleProperty, value); }
        }

        #endregion

        #region EdgeStyle

        public static readonly DependencyProperty EdgeStyleProperty = DependencyProperty.Register(
            "EdgeStyle", typeof(Style), typeof(TopologyMapControl),
            new PropertyMetadata(null, (d, e) =>
            {
                foreach (EdgeDrawer drawer in ((TopologyMapControl)d)._edgeDrawers.Values)
                {
                    drawer.LineStyle = (Style)e.NewValue;
                }
            }));

        /// <summary>
        /// Style of an edge (Line)
        /// </summary>
        public Style EdgeStyle
        {
            get { return (Style)GetValue(EdgeStyleProperty); }
            set { SetValue(EdgeStyleProperty, value); }
        }

        #endregion

        #region HighlightedEdgeStyle

        public static readonly DependencyProperty HighlightedEdgeStyleProperty = DependencyProperty.Register(
            "HighlightedEdgeStyle", typeof(Style), typeof(TopologyMapControl),
            new PropertyMetadata(null, (d, e) =>
            {
                foreach (EdgeDrawer drawer in ((TopologyMapControl)d)._edgeDrawers.Values)
                {
                    drawer.HighlightedLineStyle = (Style)e.NewValue;
                }
            }));

        /// <summary>
        /// Style of an edge passed again by the current trace (Line)
        /// </summary>
        public Style HighlightedEdgeStyle
        {
            get { return (Style)GetValue(HighlightedEdgeStyleProperty); }
            set { SetValue(HighlightedEdgeStyleProperty, value); }
        }

        #endregion

        #region EmptyText

        public static readonly DependencyProperty EmptyTextProperty = DependencyProperty.Register(
            "EmptyText", typeof(string), typeof(TopologyMapControl),
            new PropertyMetadata(Properties.Resources.TopologyMapDefaultEmptyText));

        /// <summary>
        /// Text shown while the map has no vertices
        /// </summary>
        public string EmptyText
        {
            get { return (string)GetValue(EmptyTextProperty); }
            set { SetValue(EmptyTextProperty, value); }
        }

        #endregion

        #region IsEmpty

        private static readonly DependencyPropertyKey IsEmptyPropertyKey = DependencyProperty.RegisterReadOnly(
            "IsEmpty", typeof(bool), typeof(TopologyMapControl), new PropertyMetadata(true));

        public static readonly DependencyProperty IsEmptyProperty = IsEmptyPropertyKey.DependencyProperty;

        /// <summary>
        /// No vertice is drawn (the template shows EmptyText)
        /// </summary>
        public bool IsEmpty
        {
            get { return (bool)GetValue(IsEmptyProperty); }
        }

        #endregion

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            Detach();
            if (_canvas != null) _canvas.SizeChanged -= HandleCanvasSizeChanged;
            _canvas = GetTemplateChild(CanvasPartName) as Canvas;
            if (_canvas != null) _canvas.SizeChanged += HandleCanvasSizeChanged;
            Attach();
        }

        #region Attach / detach

        /// <summary>
        /// Draws HopMap on the canvas and follows its events
        /// </summary>
        private void Attach()
        {
            Detach();
            if (_canvas == null || HopMap == null) return;

            _hopMap = HopMap;
            _hopMap.VerticeAdded += HandleVerticeAdded;
            _hopMap.VerticeRemoved += HandleVerticeRemoved;
            _hopMap.EdgeAdded += HandleEdgeAdded;
            _hopMap.EdgeRemoved += HandleEdgeRemoved;
            _hopMap.EdgeHighlighted += HandleEdgeHighlighted;
            _hopMap.TraceAdded += HandleTraceAdded;
            _hopMap.RegionAdded += HandleRegionAdded;
            _hopMap.RegionsCleared += HandleRegionsCleared;

            // copies: the producer may change the lists meanwhile, its events are queued behind this
            CreateLevels(_hopMap.GetMaximumLevel());
            foreach (Vertice vertice in _hopMap.Vertices.ToArray()) AddVertice(vertice);
            foreach (Edge edge in _hopMap.Edges.ToArray()) AddEdge(edge);
            foreach (Region region in _hopMap.Regions.ToArray()) AddRegion(region);
            ArrangeLevels();
        }

        /// <summary>
        /// Stops following the map and removes its drawing
        /// </summary>
        private void Detach()
        {
            if (_hopMap == null) return;

            _hopMap.VerticeAdded -= HandleVerticeAdded;
            _hopMap.VerticeRemoved -= HandleVerticeRemoved;
            _hopMap.EdgeAdded -= HandleEdgeAdded;
            _hopMap.EdgeRemoved -= HandleEdgeRemoved;
            _hopMap.EdgeHighlighted -= HandleEdgeHighlighted;
            _hopMap.TraceAdded -= HandleTraceAdded;
            _hopMap.RegionAdded -= HandleRegionAdded;
            _hopMap.RegionsCleared -= HandleRegionsCleared;
            _hopMap = null;

            ClearRegions();
            foreach (EdgeDrawer drawer in _edgeDrawers.Values.ToList()) drawer.Remove();
            foreach (Vertice vertice in _verticeDrawers.Keys) _levelDrawers[vertice.Level].RemoveVertice(vertice);
            _verticeDrawers.Clear();
            foreach (LevelDrawer drawer in _levelDrawers) drawer.Remove();
            _levelDrawers.Clear();
            SetValue(IsEmptyPropertyKey, true);
        }

        #endregion

        #region HopMap handlers (producer's thread)

        private void HandleVerticeAdded(object sender, ItemEventArgs<Vertice> e)
        {
            Invoke(sender, () => AddVertice(e.Item));
        }

        private void HandleVerticeRemoved(object sender, ItemEventArgs<Vertice> e)
        {
            Invoke(sender, () => RemoveVertice(e.Item));
        }

        private void HandleEdgeAdded(object sender, ItemEventArgs<Edge> e)
        {
            Invoke(sender, () => AddEdge(e.Item));
        }

        private void HandleEdgeRemoved(object sender, ItemEventArgs<Edge> e)
        {
            Invoke(sender, () => RemoveEdge(e.Item));
        }

        private void HandleEdgeHighlighted(object sender, ItemEventArgs<Edge> e)
        {
            Invoke(sender, () => HighlightEdge(e.Item));
        }

        private void HandleTraceAdded(object sender, EventArgs e)
        {
            Invoke(sender, ResetHighlighting);
        }

        private void HandleRegionAdded(object sender, ItemEventArgs<Region> e)
        {
            Invoke(sender, () => AddRegion(e.Item));
        }

        private void HandleRegionsCleared(object sender, EventArgs e)
        {
            Invoke(sender, ClearRegions);
        }

        /// <summary>
        /// Runs the action on the UI thread, unless the map has been replaced meanwhile
        /// </summary>
        private void Invoke(object sender, Action action)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (sender == _hopMap) action();
            }));
        }

        #endregion

        #region Drawing (UI thread)

        private void CreateLevels(int maximumLevel)
        {
            while (_levelDrawers.Count <= maximumLevel)
            {
                _levelDrawers.Add(new LevelDrawer(_levelDrawers.Count, _canvas, VerticeTemplate, LevelLabelStyle, GridLineStyle));
            }
        }

        private void AddVertice(Vertice vertice)
        {
            if (_verticeDrawers.ContainsKey(vertice)) return;
            CreateLevels(vertice.Level);
            _verticeDrawers.Add(vertice, _levelDrawers[vertice.Level].AddVertice(vertice));
            ArrangeLevels();
            SetValue(IsEmptyPropertyKey, false);
        }

        private void RemoveVertice(Vertice vertice)
        {
            if (!_verticeDrawers.Remove(vertice)) return;
            _levelDrawers[vertice.Level].RemoveVertice(vertice);
            // levels beyond the last vertice go
            while (_levelDrawers.Count > 0 && _levelDrawers[_levelDrawers.Count - 1].IsEmpty)
            {
                _levelDrawers[_levelDrawers.Count - 1].Remove();
                _levelDrawers.RemoveAt(_levelDrawers.Count - 1);
            }
            ArrangeLevels();
            SetValue(IsEmptyPropertyKey, _verticeDrawers.Count == 0);
        }

        private void AddEdge(Edge edge)
        {
            VerticeDrawer first, second;
            // an edge whose vertices are not drawn yet comes again with its queued EdgeAdded
            if (_edgeDrawers.ContainsKey(edge)
                || !_verticeDrawers.TryGetValue(edge.First, out first)
                || !_verticeDrawers.TryGetValue(edge.Second, out second)) return;

            var drawer = new EdgeDrawer(first, second, _canvas, EdgeStyle, HighlightedEdgeStyle);
            drawer.EdgeRemoved += HandleEdgeDrawerRemoved;
            _edgeDrawers.Add(edge, drawer);
        }

        private void RemoveEdge(Edge edge)
        {
            EdgeDrawer drawer;
            if (_edgeDrawers.TryGetValue(edge, out drawer)) drawer.Remove();
        }

        /// <summary>
        /// An edge drawer went, through RemoveEdge or with one of its vertices
        /// </summary>
        private void HandleEdgeDrawerRemoved(object sender, ItemEventArgs<EdgeDrawer> e)
        {
            e.Item.EdgeRemoved -= HandleEdgeDrawerRemoved;
            _edgeDrawers.Remove(_edgeDrawers.First(p => p.Value == e.Item).Key);
        }

        private void HighlightEdge(Edge edge)
        {
            EdgeDrawer drawer;
            if (_edgeDrawers.TryGetValue(edge, out drawer)) drawer.IsHighlighted = true;
        }

        /// <summary>
        /// A new trace starts: the edges it passes again get highlighted anew
        /// </summary>
        private void ResetHighlighting()
        {
            foreach (EdgeDrawer drawer in _edgeDrawers.Values) drawer.IsHighlighted = false;
        }

        private void AddRegion(Region region)
        {
            if (_regionDrawers.Any(p => p.Item == region)) return;
            // numbered from 1: RegionDrawer colours odd and even numbers
            var drawer = new RegionDrawer(region, _levelDrawers, _canvas, _regionDrawers.Count + 1, RegionTitleTemplate);
            _regionDrawers.Add(drawer);
            drawer.Update();
        }

        private void ClearRegions()
        {
            foreach (RegionDrawer drawer in _regionDrawers) drawer.Remove();
            _regionDrawers.Clear();
        }

        private void HandleCanvasSizeChanged(object sender, SizeChangedEventArgs e)
        {
            ArrangeLevels();
        }

        /// <summary>
        /// Splits the canvas width into one column per level and redraws the regions over them.
        /// Level 0 takes a column only while it has vertices (hops are numbered from 1).
        /// </summary>
        private void ArrangeLevels()
        {
            if (_levelDrawers.Count > 0)
            {
                int first = _levelDrawers[0].IsEmpty ? 1 : 0;
                _levelDrawers[0].LegendVisible = first == 0;
                int count = _levelDrawers.Count - first;
                if (count > 0)
                {
                    double width = _canvas.ActualWidth / count;
                    for (int level = first; level < _levelDrawers.Count; level++)
                    {
                        _levelDrawers[level].Left = (int)(width * (level - first) + width / 2);
                    }
                }
            }
            foreach (RegionDrawer drawer in _regionDrawers) drawer.Update();
        }

        #endregion
    }
}
