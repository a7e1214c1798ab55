using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using RENSAVIK.Foundation.Definitions;
using RENSAVIK.TopologyMap.Logic;

namespace RENSAVIK.UI.Main.RouteStats
{
  /// <summary>
  /// Fills the topology map from the session's traces: a vertice per level and host address,
  /// an unreachable vertice for a level without a reply (so that edges join adjacent levels only),
  /// and a region per AS number.
  /// </summary>
  internal class TopologyManager
  {
    #region Fields

    private readonly ISessionModel _session;

    /// <summary>
    /// Vertices by level and host address (null address: the level's unreachable vertice).
    /// </summary>
    private readonly Dictionary<Tuple<int, IPAddress>, Vertice> _vertices = new Dictionary<Tuple<int, IPAddress>, Vertice>();

    /// <summary>
    /// Traces still running, with the edges already added for each.
    /// </summary>
    private readonly Dictionary<ITracert, HashSet<Tuple<Vertice, Vertice>>> _traceEdges = new Dictionary<ITracert, HashSet<Tuple<Vertice, Vertice>>>();

    /// <summary>
    /// Traces that need no more updates: completed ones and the ones of a previous start.
    /// </summary>
    private readonly HashSet<ITracert> _doneTraces = new HashSet<ITracert>();

    /// <summary>
    /// The regions now on the map, as text, to redraw them only when they change.
    /// </summary>
    private string _regionsKey = string.Empty;

    #endregion

    #region Ctor

    public TopologyManager(ISessionModel session)
    {
      _session = session;
      HopMap = new HopMap();
    }

    #endregion

    #region Public members

    /// <summary>
    /// Gets the map shown by the topology map control.
    /// </summary>
    public HopMap HopMap { get; private set; }

    /// <summary>
    /// Clears the map before a new start.
    /// </summary>
    public void Reset()
    {
      foreach (var vertice in HopMap.Vertices.ToList())
      {
        HopMap.RemoveVertice(vertice);
      }

      HopMap.ClearRegions();
      _vertices.Clear();
      _traceEdges.Clear();
      _doneTraces.Clear();
      _regionsKey = string.Empty;

      if (_session != null)
      {
        _doneTraces.UnionWith(_session.GetTraces());
      }
    }

    /// <summary>
    /// Adds the new hops of the running traces to the map (on the UI thread).
    /// </summary>
    public void Update()
    {
      if (_session == null)
      {
        return;
      }

      try
      {
        foreach (var trace in _session.GetTraces().ToList())
        {
          if (trace == null || _doneTraces.Contains(trace))
          {
            continue;
          }

          if (!_traceEdges.ContainsKey(trace))
          {
            _traceEdges.Add(trace, new HashSet<Tuple<Vertice, Vertice>>());
            HopMap.AddNewTrace();
          }

          // read first, so that no hop comes after the last reading of a completed trace
          // (a cancelled trace may still add the hop in flight: done once the session has stopped)
          var isDone = trace.IsCompleted || (trace.IsCanceled && _session.Status == SessionStatus.Stop);
          TraceHop[] hops;
          lock (trace.HopsList)
          {
            hops = trace.HopsList.ToArray();
          }

          AddTraceHops(trace, hops, isDone);
          if (isDone)
          {
            _doneTraces.Add(trace);
            _traceEdges.Remove(trace);
          }
        }

        UpdateHosts();
        UpdateRegions();
      }
      catch (Exception ex)
      {
        Trace.TraceError("Error during topology map update. {0}", ex.Message);
      }
    }

    #endregion

    #region Processing

    private void AddTraceHops(ITracert trace, TraceHop[] hops, bool isDone)
    {
      var edges = _traceEdges[trace];
      List<Vertice> previous = null;
      var previousLevel = 0;
      var levels = hops.Where(p => p != null).GroupBy(p => p.Number).OrderBy(p => p.Key).ToList();
      foreach (var level in levels)
      {
        var replies = level.Where(p => p.HostIP != null).GroupBy(p => p.HostIP).ToList();

        // a level is without a reply once the trace has gone past it or has ended
        if (replies.Count == 0 && !isDone && level == levels.Last())
        {
          break;
        }

        var current = replies.Count > 0
          ? replies.Select(p => GetVertice(level.Key, p.Key, p.Any(h => h.IsFinal))).ToList()
          : new List<Vertice> { GetVertice(level.Key, null, false) };

        if (previous != null && previousLevel + 1 == level.Key)
        {
          foreach (var first in previous)
          {
            foreach (var second in current)
            {
              if (edges.Add(Tuple.Create(first, second)))
              {
                HopMap.AddEdge(first, second);
              }
            }
          }
        }

        previous = current;
        previousLevel = level.Key;
      }
    }

    private Vertice GetVertice(int level, IPAddress ip, bool isFinal)
    {
      var key = Tuple.Create(level, ip);
      Vertice vertice;
      if (!_vertices.TryGetValue(key, out vertice))
      {
        vertice = new Vertice(level, isFinal) { Item = new UIHostInfo(ip, isFinal), IsUnreachable = ip == null };
        _vertices.Add(key, vertice);
        HopMap.AddVertice(vertice);
      }
      else if (isFinal)
      {
        vertice.IsFinal = true;
      }

      return vertice;
    }

    /// <summary>
    /// Takes the host names and AS information the model has resolved since.
    /// </summary>
    private void UpdateHosts()
    {
      var nodes = _session.Nodes.ToList();
      foreach (var pair in _vertices.Where(p => p.Key.Item2 != null))
      {
        var node = nodes.FirstOrDefault(p => p != null && p.Hop == pair.Key.Item1);
        var host = node == null ? null : node.Hosts.ToList().FirstOrDefault(p => p != null && pair.Key.Item2.Equals(p.IP));
        if (host != null)
        {
          ((UIHostInfo)pair.Value.Item).Update(host);
        }
      }
    }

    private void UpdateRegions()
    {
      var regions = _vertices.Values
        .Select(p => new { p.Level, Host = (UIHostInfo)p.Item })
        .Where(p => p.Host.ASInfo != null && p.Host.ASInfo.Number.HasValue)
        .GroupBy(p => p.Host.ASInfo.Number.Value)
        .Select(p => new { Number = p.Key, StartLevel = p.Min(x => x.Level), EndLevel = p.Max(x => x.Level), p.First().Host.ASInfo.Name })
        .OrderBy(p => p.StartLevel)
        .ToList();

      var key = string.Join(";", regions.Select(p => string.Format("{0}:{1}-{2}:{3}", p.Number, p.StartLevel, p.EndLevel, p.Name)));
      if (key == _regionsKey)
      {
        return;
      }

      HopMap.ClearRegions();
      foreach (var region in regions)
      {
        // the title does not notify: set before adding; the start level before the end level
        HopMap.AddRegion(new Region(region.Number)
                           {
                             StartLevel = region.StartLevel,
                             EndLevel = region.EndLevel,
                             Title = "AS" + region.Number,
                             Subtitle = region.Name
                           });
      }

      _regionsKey = key;
    }

    #endregion
  }
}
