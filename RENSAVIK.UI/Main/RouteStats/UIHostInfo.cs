using System;
using System.ComponentModel;
using System.Net;
using RENSAVIK.Foundation.BaseObjects;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.UI.Main.RouteStats
{
  /// <summary>
  /// A host of a grid row (and of a map vertice): a copy of the model's host info, taken on each update.
  /// </summary>
  internal class UIHostInfo : ObservableObject, IHostInfo
  {
    /// <summary>
    /// Tells the bindings that every property may have changed.
    /// </summary>
    private static readonly PropertyChangedEventArgs AllPropertiesChangeArgs = new PropertyChangedEventArgs(string.Empty);

    public UIHostInfo(IPAddress ip, bool isFinal)
    {
      IP = ip;
      IsFinal = isFinal;
    }

    public IPAddress IP { get; private set; }

    public string IPText
    {
      get { return IP == null ? Constants.UI.EmptyIP : IP.ToString(); }
    }

    public string HostName { get; set; }

    public bool IsFinal { get; private set; }

    public ASInformation ASInfo { get; set; }

    public int? PacketsReceived { get; private set; }

    public double? AverageRtt { get; private set; }

    public double? BestRtt { get; private set; }

    public double? WorstRtt { get; private set; }

    public double? LastRtt { get; private set; }

    public double? StandardDeviationRtt { get; private set; }

    /// <summary>
    /// Copies the model's host info.
    /// </summary>
    public void Update(IHostInfo info)
    {
      IsFinal = IsFinal || info.IsFinal;
      HostName = info.HostName;
      ASInfo = info.ASInfo;
      PacketsReceived = info.PacketsReceived;
      AverageRtt = info.AverageRtt;
      BestRtt = info.BestRtt;
      WorstRtt = info.WorstRtt;
      LastRtt = info.LastRtt;
      StandardDeviationRtt = info.StandardDeviationRtt;
      OnPropertyChanged(AllPropertiesChangeArgs);
    }

    /// <summary>
    /// The hops are counted by the model's host info; this copy takes its values through Update(IHostInfo).
    /// </summary>
    void IHostInfo.Update(TraceHop hop)
    {
      throw new NotSupportedException("UIHostInfo is updated from the model's host info.");
    }
  }
}
