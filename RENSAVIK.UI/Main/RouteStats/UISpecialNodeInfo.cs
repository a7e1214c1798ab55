/*
 * Builds a row model for the route-statistics view that stands in for the hop after a given node.
 * The row takes that node's ping status, shows the "destination unreachable" text as its host
 * name, and has no number or IP. UpdateFromNodeInfo merges the source node's hosts into a
 * dispatchered collection, matching them by IP, and switches on ShouldExpand when more than one
 * host has a real address. Each property setter raises PropertyChanged only when the value
 * actually changes, using cached event args. IsExpanded also fires a separate IsExpandedChanged
 * event that carries this node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Windows;

using RENSAVIK.Foundation.BaseObjects;
using RENSAVIK.Foundation.Definitions;
using RENSAVIK.UI.Foundation.Messages;
using RENSAVIK.UI.Properties;

namespace RENSAVIK.UI.Main.RouteStats
{
  internal class UISpecialNodeInfo : ObservableObject, IUINodeInfo, INodeInfo
  {
    public UISpecialNodeInfo(INodeInfo info)
    {
      // The collection must exist before UpdateFromNodeInfo runs, because the merge both searches
      // and appends to _hosts.
      _hosts = new DispatcheredObservableCollection<UIHostInfo>();
      UpdateFromNodeInfo(info);
    }

    public void UpdateFromNodeInfo(INodeInfo info)
    {
      // The row sits one hop past its source, so a source at hop 7 gives 8.
      Hop = info.Hop + 1;
      Number = null;
      HostIP = null;
      HostName = Resources.UISpecialNodeInfoDestinationUnreachableText;
      ASName = string.Empty;
      PingStatusResult = info.PingStatusResult;

      // Walks the source hosts from last to first, so new entries are appended in reverse: source
      // [A, B] with an empty collection yields [B, A]. Hosts already in _hosts that are missing
      // from info stay in the collection.
      for (int i = info.Hosts.Count - 1; i >= 0; i--)
      {
        IHostInfo currentInfo = info.Hosts[i];
        // A host matches when both IPs are null or the addresses are equal, so every null-IP entry
        // in info maps onto one shared UIHostInfo.
        var host = _hosts.FirstOrDefault(p => (p.IP == null && currentInfo.IP == null) || (p.IP != null && p.IP.Equals(currentInfo.IP)));
        if (host == null)
        {
          host = new UIHostInfo(currentInfo.IP, currentInfo.IsFinal);
          _hosts.Add(host);
        }

        host.Update(currentInfo);
      }

      // Only hosts with an IP count: one real address plus a null-IP entry gives false.
      ShouldExpand = _hosts.Count(p => p.IP != null) > 1;
    }

    public PingStatus PingStatusResult { get; private set; }

    public int? Number { get; private set; }

    public int Hop { get; private set; }

    /// <summary>
    /// These args are built from UINodeInfo's members, so the property name they carry comes from
    /// that type, not from this class.
    /// </summary>
    private static readonly PropertyChangedEventArgs HostIPChangeArgs = PropertyHelper.CreateArgs<UINodeInfo>(p => p.HostIP);
    private IPAddress _hostIP;

    public IPAddress HostIP
    {
      get { return _hostIP; }
      private set
      {
        // A null-to-null or same-address assignment raises nothing. HostIPText and Highlighting
        // are both derived from HostIP, so they are notified together with it.
        if ((_hostIP == null && value != null) || (_hostIP != null && !_hostIP.Equals(value)))
        {
          _hostIP = value;
          OnPropertyChanged(HostIPChangeArgs);
          OnPropertyChanged(HostIPTextChangeArgs);
          OnPropertyChanged(HighlightingChangeArgs);
        }
      }
    }

    private static readonly PropertyChangedEventArgs HostIPTextChangeArgs = PropertyHelper.CreateArgs<UINodeInfo>(p => p.HostIPText);

    public string HostIPText
    {
      // HostIP is only ever assigned null in this class, so this always shows
      // Constants.UI.EmptyIP.
      get { return HostIP == null ? Constants.UI.EmptyIP : HostIP.ToString(); }
    }

    private static readonly PropertyChangedEventArgs HostNameChangeArgs = PropertyHelper.CreateArgs<UINodeInfo>(p => p.HostName);
    private string _hostName;

    public string HostName
    {
      get { return _hostName; }
      set
      {
        // String != compares values, so assigning an equal but separate string raises nothing.
        if (_hostName != value)
        {
          _hostName = value;
          OnPropertyChanged(HostNameChangeArgs);
        }
      }
    }

    private static readonly PropertyChangedEventArgs ASNumberChangeArgs = PropertyHelper.CreateArgs<UINodeInfo>(x => x.ASNumber);
    private uint? _asNumber;

    public uint? ASNumber
    {
      get { return _asNumber; }
      set
      {
        if (_asNumber != value)
        {
          _asNumber = value;
          OnPropertyChanged(ASNumberChangeArgs);
        }
      }
    }

    private static readonly PropertyChangedEventArgs ASNameChangeArgs = PropertyHelper.CreateArgs<UINodeInfo>(x => x.ASName);
    private string _asName;

    public string ASName
    {
      get { return _asName; }
      set
      {
        if (_asName != value)
        {
          _asName = value;
          OnPropertyChanged(ASNameChangeArgs);
        }
      }
    }

    private static readonly PropertyChangedEventArgs PacketsSentChangeArgs = PropertyHelper.CreateArgs<UINodeInfo>(p => p.PacketsSent);
    private int? _packetsSent;

    public int? PacketsSent
    {
      get { return _packetsSent; }
      private set
      {
        if (_packetsSent != value)
        {
          _packetsSent = value;
          OnPropertyChanged(PacketsSentChangeArgs);
        }
      }
    }

    private static readonly PropertyChangedEventArgs PacketsReceivedChangeArgs = PropertyHelper.CreateArgs<UINodeInfo>(p => p.PacketsReceived);
    private int? _packetsReceived;

    public int? PacketsReceived
    {
      get { return _packetsReceived; }
      private set
      {
        if (_packetsReceived != value)
        {
          _packetsReceived = value;
          OnPropertyChanged(PacketsReceivedChangeArgs);
        }
      }
    }

    private static readonly PropertyChangedEventArgs AverageRttChangeArgs = PropertyHelper.CreateArgs<UINodeInfo>(p => p.AverageRtt);
    private double? _averageRtt;

    public double? AverageRtt
    {
      get { return _averageRtt; }
      private set
      {
        if (_averageRtt != value)
        {
          _averageRtt = value;
          OnPropertyChanged(AverageRttChangeArgs);
        }
      }
    }

    private static readonly PropertyChangedEventArgs BestRttChangeArgs = PropertyHelper.CreateArgs<UINodeInfo>(p => p.BestRtt);
    private double? _bestRtt;

    public double? BestRtt
    {
      // int.MaxValue is treated as a sentinel and reads as 0 (stored 2147483647 returns 0), while
      // null stays null.
      get { return _bestRtt == int.MaxValue ? 0 : _bestRtt; }
      private set
      {
        if (_bestRtt != value)
        {
          _bestRtt = value;
          OnPropertyChanged(BestRttChangeArgs);
        }
      }
    }

    public static readonly PropertyChangedEventArgs WorstRttChangeArgs = PropertyHelper.CreateArgs<UINodeInfo>(p => p.WorstRtt);
    private double? _worstRtt;

    public double? WorstRtt
    {
      get { return _worstRtt; }
      private set
      {
        if (_worstRtt != value)
        {
          _worstRtt = value;
          OnPropertyChanged(WorstRttChangeArgs);
        }
      }
    }

    private static readonly PropertyChangedEventArgs LastRttChangeArgs = PropertyHelper.CreateArgs<UINodeInfo>(p => p.LastRtt);
    private double? _lastRtt;

    public double? LastRtt
    {
      get { return _lastRtt; }
      private set
      {
        if (_lastRtt != value)
        {
          _lastRtt = value;
          OnPropertyChanged(LastRttChangeArgs);
        }
      }
    }

    private static readonly PropertyChangedEventArgs StandardDeviationRttChangeArgs = PropertyHelper.CreateArgs<UINodeInfo>(p => p.StandardDeviationRtt);
    private double? _standardDeviationRtt;

    public double? StandardDeviationRtt
    {
      get { return _standardDeviationRtt; }
      private set
      {
        if (_standardDeviationRtt != value)
        {
          _standardDeviationRtt = value;
          OnPropertyChanged(StandardDeviationRttChangeArgs);
        }
      }
    }

    private static readonly PropertyChangedEventArgs IsExpandedChangeArgs = PropertyHelper.CreateArgs<UINodeInfo>(p => p.IsExpanded);
    private bool _isExpanded;

    public bool IsExpanded
    {
      get { return _isExpanded; }
      set
      {
        // PropertyChanged fires before IsExpandedChanged, so bound views are already updated when
        // event listeners run.
        if (value != _isExpanded)
        {
          _isExpanded = value;
          OnPropertyChanged(IsExpandedChangeArgs);
          RaiseIsExpandedChanged();
        }
      }
    }

    private static readonly PropertyChangedEventArgs ShouldExpandChangeArgs = PropertyHelper.CreateArgs<UINodeInfo>(p => p.ShouldExpand);
    private bool _shouldExpand;

    public bool ShouldExpand
    {
      get { return _shouldExpand; }
      set
      {
        if (value != _shouldExpand)
        {
          _shouldExpand = value;
          OnPropertyChanged(ShouldExpandChangeArgs);
        }
      }
    }

    private readonly DispatcheredObservableCollection<UIHostInfo> _hosts;

    /// <summary>
    /// Each call returns a new list, so adding to or removing from it leaves _hosts unchanged,
    /// though the host objects themselves are shared.
    /// </summary>
    public List<IHostInfo> Hosts
    {
      get { return _hosts.Cast<IHostInfo>().ToList(); }
    }

    public void AddHop(TraceHop hop)
    {

    }

    public event EventHandler<ItemEventArgs<IUINodeInfo>> IsExpandedChanged;

    private static readonly PropertyChangedEventArgs HighlightingChangeArgs = PropertyHelper.CreateArgs<UINodeInfo>(p => p.Highlighting);

    public Style Highlighting
    {
      // Because HostIP is always null here, this resolves to NullIPCellStyle.
      get { return HostIP != null ? CellStyles.GeneralCellStyle : CellStyles.NullIPCellStyle; }
    }

    private static readonly PropertyChangedEventArgs AverageStyleChangeArgs = PropertyHelper.CreateArgs<UINodeInfo>(x => x.AverageStyle);
    private Style _averageStyle;

    public Style AverageStyle
    {
      get { return _averageStyle; }
      set
      {
        // Styles are compared by reference, so only assigning a different Style instance raises
        // the change.
        if (_averageStyle != value)
        {
          _averageStyle = value;
          OnPropertyChanged(AverageStyleChangeArgs);
        }
      }
    }

    private static readonly PropertyChangedEventArgs LossStyleChangeArgs = PropertyHelper.CreateArgs<UISpecialNodeInfo>(x => x.LossStyle);
    private Style _lossStyle;

    public Style LossStyle
    {
      get { return _lossStyle; }
      set
      {
        // Uses LossStyle's own class in its args, unlike the other properties, which use
        // UINodeInfo.
        if (_lossStyle != value)
        {
          _lossStyle = value;
          OnPropertyChanged(LossStyleChangeArgs);
        }
      }
    }

    private void RaiseIsExpandedChanged()
    {
      // Copying the delegate to a local first means a handler removed between the null check and
      // the call cannot cause a null invocation.
      EventHandler<ItemEventArgs<IUINodeInfo>> changed = IsExpandedChanged;
      if (changed != null)
      {
        changed(this, new ItemEventArgs<IUINodeInfo>(this));
      }
    }
  }
}
