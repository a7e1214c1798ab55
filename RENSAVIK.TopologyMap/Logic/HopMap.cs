/*
 * Holds the graph of the topology map (vertices, edges between adjacent levels, and regions) and
 * announces each change through events. Adding an edge that already exists does not duplicate it
 * but raises EdgeHighlighted. Removing a vertex first removes every edge touching it, raising
 * EdgeRemoved for each before VerticeRemoved. Edge changes run under a lock, while vertex and
 * region changes do not. The Vertices, Edges and Regions properties return the live lists, so
 * changes made through them raise no events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.TopologyMap.Logic
{
    public class HopMap
    {
        /// <summary>
        /// Guards edge changes; handlers of EdgeAdded, EdgeRemoved and EdgeHighlighted run while it
        /// is held.
        /// </summary>
        private readonly object _locker = new object();
        private readonly List<Edge> _edges = new List<Edge>();
        private readonly List<Vertice> _vertices = new List<Vertice>();
        private readonly List<Region> _regions = new List<Region>();

        public void AddVertice(Vertice vertice)
        {
            if (vertice == null)
            {
                throw new ApplicationException("Can not add null vertice");
            }
            if (!_vertices.Contains(vertice))
            {
                _vertices.Add(vertice);
                RaiseEvent(VerticeAdded, vertice);
            }
        }

        public void RemoveVertice(Vertice vertice)
        {
            if (_vertices.Contains(vertice))
            {
                _vertices.Remove(vertice);
                // ToList takes a copy of the matches, because RemoveEdge changes _edges while the
                // loop runs.
                List<Edge> edges = _edges.Where(p => p.First == vertice || p.Second == vertice).ToList();
                foreach (Edge edge in edges)
                {
                    RemoveEdge(edge);
                }
                RaiseEvent(VerticeRemoved, vertice);
            }
        }

        public event EventHandler<ItemEventArgs<Vertice>> VerticeAdded;
        public event EventHandler<ItemEventArgs<Vertice>> VerticeRemoved;


        public void AddEdge(Vertice first, Vertice second)
        {
            lock (_locker)
            {
                // Edges match by direction, so (a, b) and (b, a) are different, although the Edge
                // constructor accepts only one of them for any pair.
                if (!HasEdge(first, second))
                {
                    // Throws on null or non-adjacent vertices before anything is added or raised.
                    var edge = new Edge(first, second);
                    _edges.Add(edge);
                    RaiseEvent(EdgeAdded, edge);
                }
                else
                {
                    RaiseEvent(EdgeHighlighted, GetEdge(first, second));
                }
            }

        }

        public void RemoveEdge(Vertice first, Vertice second)
        {
            // A pair with no edge yields null, which the private RemoveEdge ignores.
            RemoveEdge(GetEdge(first, second));
        }

        public event EventHandler<ItemEventArgs<Edge>> EdgeAdded;
        public event EventHandler<ItemEventArgs<Edge>> EdgeRemoved;
        public event EventHandler<ItemEventArgs<Edge>> EdgeHighlighted;

        public List<Vertice> GetVerticesByLevel(int level)
        {
            return _vertices.Where(p => p.Level == level).ToList();
        }

        public List<Vertice> Vertices
        {
            get { return _vertices; }
        }

        public List<Edge> Edges
        {
            get { return _edges; }
        }

        public List<Region> Regions
        {
            get { return _regions; }
        }

        /// <summary>
        /// Returns -1 for an empty map, which is below any level a Region accepts.
        /// </summary>
        public int GetMaximumLevel()
        {
            if (_vertices.Count > 0)
            {
                return _vertices.Max(p => p.Level);
            }
            return -1;
        }

        /// <summary>
        /// Only raises TraceAdded; the map's lists are left unchanged.
        /// </summary>
        public void AddNewTrace()
        {
            var evnt = TraceAdded;
            if (evnt != null) evnt(this, EventArgs.Empty);
        }

        public event EventHandler TraceAdded;

        public void AddRegion(Region region)
        {
            _regions.Add(region);
            RaiseEvent(RegionAdded, region);
        }

        public event EventHandler<ItemEventArgs<Region>> RegionAdded;

        /// <summary>
        /// A single RegionsCleared event covers the whole clear; no event is raised for each
        /// region.
        /// </summary>
        public void ClearRegions()
        {
            _regions.Clear();
            RaiseRegionCleared();
        }

        public event EventHandler RegionsCleared;

        private void RaiseEvent<T>(EventHandler<ItemEventArgs<T>> handler, T data)
        {
            if (handler != null) handler(this, new ItemEventArgs<T>(data));
        }

        private void RaiseRegionCleared()
        {
            EventHandler handler = RegionsCleared;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        private void RemoveEdge(Edge edge)
        {
            if (edge != null)
            {
                lock (_locker)
                {
                    _edges.Remove(edge);
                    RaiseEvent(EdgeRemoved, edge);
                }
            }
        }

        private Edge GetEdge(Vertice first, Vertice second)
        {
            return _edges.FirstOrDefault(p => p.First == first && p.Second == second);
        }

        private bool HasEdge(Vertice first, Vertice second)
        {
            return _edges.Any(p => p.First == first && p.Second == second);
        }
    }
}
