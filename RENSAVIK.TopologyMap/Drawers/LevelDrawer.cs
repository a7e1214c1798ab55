/*
 * Draws one level of the topology map onto a shared Canvas: a vertical grid line, a label showing
 * the level number, and one VerticeDrawer per vertex stacked along that line. Left sets the
 * horizontal position and moves the line, the label and every vertex together. UpdateVertices sets
 * the vertical positions again whenever a vertex is added or removed or the canvas is resized. The
 * canvas is shared, so this class adds and removes only its own line and label, and Remove takes
 * them off and detaches the SizeChanged handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows;
using RENSAVIK.TopologyMap.Logic;

namespace RENSAVIK.TopologyMap.Drawers
{
    /// <summary>
    /// Zeichnet eine Ebene
    /// </summary>
    class LevelDrawer
    {
        /// <summary>
        /// Vertex drawers in top-to-bottom order; UpdateVertices hands out vertical slots in this
        /// list order.
        /// </summary>
        private readonly List<VerticeDrawer> _vertices = new List<VerticeDrawer>();
        private readonly Canvas _canvas;
        private readonly int _number;
        private int _left;
        private readonly Line _line = new Line();
        private readonly TextBlock _textBlock = new TextBlock();
        /// <summary>
        /// Gap in pixels kept free above and below the grid line inside the canvas.
        /// </summary>
        private const int YMargin = 20;

        private Style _labelStyle;
        private Style _gridStyle;

        /// <summary>
        /// The fields are assigned before InitializeLegend, so the legend receives the given styles
        /// at once; the SizeChanged subscription lasts until Remove is called.
        /// </summary>
        public LevelDrawer(int number, Canvas canvas, ControlTemplate controlTemplate, Style labelStyle, Style gridStyle)
        {
            this._canvas = canvas;
            this._verticeTemplate = controlTemplate;
            _canvas.SizeChanged += CanvasSizeChanged;
            this._number = number;
            _labelStyle = labelStyle;
            _gridStyle = gridStyle;
            InitializeLegend();
        }

        /// <summary>
        /// Initialisieren der Gitterlinien und der Ebenenbezeichnung
        /// </summary>
        private void InitializeLegend()
        {
            _line.Style = _gridStyle;
            _textBlock.Style = _labelStyle;
            _textBlock.Text = _number.ToString();
            Canvas.SetTop(_textBlock, 5);
            // _legendVisible starts out false, so this assignment runs the setter's change branch
            // and adds the line and label to the canvas.
            LegendVisible = true;
        }

        /// <summary>
        /// Zeichenstil für Ebenenbeschreibung
        /// </summary>
        public Style LabelStyle
        {
            set
            {
                if (_labelStyle != value)
                {
                    _labelStyle = value;
                    _textBlock.Style = _labelStyle;
                }
            }
            get { return _labelStyle; }
        }

        /// <summary>
        /// Gitterlinienstil
        /// </summary>
        public Style GridStyle
        {
            set
            {
                if (_gridStyle != value)
                {
                    _gridStyle = value;
                    _line.Style = _gridStyle;
                }
            }
            get { return _gridStyle; }
        }

        private ControlTemplate _verticeTemplate;
        /// <summary>
        /// Element pro Stufe
        /// </summary>
        public ControlTemplate VerticeTemplate
        {
            set
            {
                if (_verticeTemplate != value)
                {
                    _verticeTemplate = value;
                }
                // This runs even when the template is unchanged, so assigning the same template
                // applies it again to every existing vertex drawer.
                foreach (VerticeDrawer drawer in _vertices) //set vertice template
                {
                    drawer.Template = _verticeTemplate;
                }
            }
            get { return _verticeTemplate; }
        }

        /// <summary>
        /// Fügt ein Element hinzu
        /// </summary>
        /// <param name="vertice"></param>
        /// <returns></returns>
        public VerticeDrawer AddVertice(Vertice vertice)
        {
            if (vertice == null) return null;
            // The new drawer takes the current horizontal position; its vertical position is set
            // by UpdateVertices together with all the others.
            VerticeDrawer drawer = new VerticeDrawer(vertice, _verticeTemplate, _canvas)
                                   {
                                       X = Left
                                   };
            _vertices.Add(drawer);
            UpdateVertices();
            return drawer;
        }

        /// <summary>
        /// Entfernt ein Element
        /// </summary>
        /// <param name="vertice"></param>
        /// <returns></returns>
        public VerticeDrawer RemoveVertice(Vertice vertice)
        {
            // Matches by reference; if the vertex is not on this level, nothing changes and null
            // is returned.
            VerticeDrawer drawer = _vertices.FirstOrDefault(p => p.Vertice == vertice);
            if (drawer == null) return null;
            drawer.Remove();
            _vertices.Remove(drawer);
            UpdateVertices();
            return drawer;
        }

        /// <summary>
        /// Gitterlinien entfernen
        /// </summary>
        public void Remove()
        {
            LegendVisible = false;
            // Unsubscribing stops resize handling for this level; the vertex drawers themselves
            // are not touched here.
            _canvas.SizeChanged -= CanvasSizeChanged;
        }

        /// <summary>
        /// Keine Elemente
        /// </summary>
        public bool IsEmpty { get { return _vertices.Count == 0; } }
        private bool _legendVisible;

        /// <summary>
        /// Gitterlinien aktiv
        /// </summary>
        public bool LegendVisible
        {
            set
            {
                if (_legendVisible != value)
                {
                    _legendVisible = value;
                    if (_legendVisible)
                    {
                        // The Contains checks keep each element from being added twice, which WPF
                        // rejects for an element that already has a parent.
                        if (!_canvas.Children.Contains(_line)) _canvas.Children.Add(_line);

                        if (!_canvas.Children.Contains(_textBlock)) _canvas.Children.Add(_textBlock);
                    }
                    else
                    {
                        if (_canvas.Children.Contains(_line)) _canvas.Children.Remove(_line);
                        if (_canvas.Children.Contains(_textBlock)) _canvas.Children.Remove(_textBlock);
                    }
                }
            }
            get { return _legendVisible; }
        }

        public int Left
        {
            get { return _left; }
            set
            {
                // Only a real change moves anything, so assigning the initial value 0 does
                // nothing.
                if (value != _left)
                {
                    _left = value;
                    _line.X1 = value;
                    _line.X2 = value;
                    // Centers the label on the line using the label's current ActualWidth.
                    Canvas.SetLeft(_textBlock, value - _textBlock.ActualWidth / 2);

                    //vertice positions
                    foreach (VerticeDrawer drawer in _vertices)
                    {
                        drawer.X = value;
                    }
                }
            }
        }

        /// <summary>
        /// Elementanzahl
        /// </summary>
        public int VerticesCount { get { return _vertices.Count; } }

        /// <summary>
        /// Enthält Elemente in der Endphase
        /// </summary>
        public bool HasFinalVertices
        {
            get
            {
                // True only when at least one vertex on this level is marked final.
                return _vertices != null && _vertices.Count > 0 && _vertices.Any(p => p.Vertice.IsFinal);
            }
        }

        /// <summary>
        /// Positionen bei Größenänderung aktualisieren
        /// </summary>
        private void CanvasSizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateVertices();
        }

        /// <summary>
        /// Länge der Linie und Mitte für VertexDrawer
        /// </summary>
        private void UpdateVertices()
        {
            // The grid line spans the canvas height minus YMargin at both ends; for example, a
            // height of 300 gives a line from 20 to 280.
            _line.Y1 = YMargin;
            _line.Y2 = _canvas.ActualHeight - YMargin;

            double allVerticeAreaHeight = _canvas.ActualHeight;
            // The full height is split into equal slots, one per vertex, and each vertex sits in
            // the middle of its slot: with a height of 300 and 3 vertices the slots are 100 high
            // and the Y values are 50, 150 and 250. With no vertices the division yields infinity,
            // but the loop does not run.
            double oneVerticeAreaHeight = allVerticeAreaHeight / _vertices.Count();
            double oneVerticeCenterPos = oneVerticeAreaHeight / 2;
            foreach (VerticeDrawer drawer in _vertices)
            {
                // The cast truncates toward zero, so fractional centers are cut to whole pixels.
                drawer.Y = (int)oneVerticeCenterPos;
                oneVerticeCenterPos += oneVerticeAreaHeight;
            }
        }

    }
}
