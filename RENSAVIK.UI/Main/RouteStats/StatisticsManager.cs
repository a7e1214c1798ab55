/*
 * Keeps two UI collections in step with the latest trace snapshot: a grid of hop rows and a chart
 * series of per-hop round-trip times. Update is the entry point; under a shared lock it merges the
 * nodes into the grid, refreshes the chart and threshold styles while a trace runs or has just
 * stopped, and broadcasts a message when a run turns into a stop. Expanding a grid row inserts
 * per-host child rows beneath it, and that handler takes the same lock. Changes to the threshold
 * settings are watched, so the latency and loss styles of every row are recomputed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using GalaSoft.MvvmLight.Messaging;
using RENSAVIK.Foundation.BaseObjects;
using RENSAVIK.Foundation.Definitions;
using RENSAVIK.UI.Foundation.Messages;
using RENSAVIK.UI.Foundation.Definitions;

namespace RENSAVIK.UI.Main.RouteStats
{
   internal class StatisticsManager: ObservableObject
   {     
      #region Fields

      #region HopPropertyName

      /// <summary>
      /// Used as the primary sort key of the grid's default view in the constructor.
      /// </summary>
      private string HopPropertyName = PropertyHelper.GetPropertyName<INodeInfo>(p => p.Hop);

      #endregion

      #region PacketReceivedPropertyName

      /// <summary>
      /// Used as the secondary sort key, so rows with the same hop order by packets received.
      /// </summary>
      private string PacketReceivedPropertyName = PropertyHelper.GetPropertyName<INodeInfo>(p => p.PacketsReceived);

      #endregion

      #region AverageRTTsPropertyChangedArgs

      /// <summary>
      /// Built once and reused on every replacement of AverageRTTs rather than creating new args
      /// each time.
      /// </summary>
      private PropertyChangedEventArgs AverageRTTsPropertyChangedArgs = PropertyHelper.CreateArgs<StatisticsManager>(p => p.AverageRTTs);

      #endregion

      #region _averageRTTs

      private DispatcheredObservableCollection<UIChartItem>   _averageRTTs;

      #endregion

      #region _thresholds

      private ThresholdsSettings _thresholds;

      #endregion

      #region _locker

      /// <summary>
      /// Serializes Update and row-expansion handling, since both insert into and remove from
      /// Nodes.
      /// </summary>
      private readonly object _locker = new object();

      #endregion
      
      #region _previousStatus
      
      /// <summary>
      /// Status passed to the previous Update; compared with the new status to tell a running trace
      /// from one that has just stopped.
      /// </summary>
      private SessionStatus _previousStatus = SessionStatus.Stop;
      
      #endregion
      
      #endregion
      
      #region Ctor

      public StatisticsManager()
      {
        this.Nodes = new DispatcheredObservableCollection<IUINodeInfo>();        
        this.AverageRTTs = new DispatcheredObservableCollection<UIChartItem>();                
        // Bindings to Nodes go through this shared default view, so rows show by hop ascending,
        // then packets received descending, whatever order they were inserted in.
        var view = CollectionViewSource.GetDefaultView(this.Nodes);
        view.SortDescriptions.Add(new SortDescription(HopPropertyName, ListSortDirection.Ascending));
        view.SortDescriptions.Add(new SortDescription(PacketReceivedPropertyName, ListSortDirection.Descending));
      }

      #endregion

      #region Public methods

      public void Update(List<INodeInfo> nodes, SessionStatus traceStatus)
      {
        try
        {
          lock (_locker)
          {
            // The grid is merged on every call, whatever the trace status.
            UpdateGridData(nodes);          

            // True while running and also for one more call after the run ends, so the final
            // values reach the chart and styles.
            if (traceStatus == SessionStatus.Run || _previousStatus == SessionStatus.Run)
            {                                   
              UpdateChartData(nodes);
              UpdateThresholdsStyle();
            }

            // Fires only on the Run to Stop transition, so the message goes out once per stop.
            if (traceStatus == SessionStatus.Stop && _previousStatus == SessionStatus.Run)
            {
              UpdateLatencyTreshold();
            }
          }
          // Reached only when the locked block finished; if it threw, the old status stays and the
          // next call sees the same transition again.
          _previousStatus = traceStatus;
        }
        catch (Exception ex)
        {          
          // Errors are logged and swallowed so a bad snapshot does not stop later updates.
          Trace.TraceError("Error during grid update. {0}", ex.Message);
        }
      }

      private void UpdateLatencyTreshold()
      {
        // Broadcast through the MvvmLight default messenger to any registered recipient.
        Messenger.Default.Send(new UpdateLatencyRangeBindingMessage());
      }

      public void Reset()
      {
        // Pretending the last status was Run makes the next Update refresh chart and styles even
        // if it reports Stop, and in that case also send the latency range message.
        _previousStatus = SessionStatus.Run;

        this.Nodes.Clear();        
        this.AverageRTTs.Clear();
      }

      #endregion

      #region Properties

      public DispatcheredObservableCollection<IUINodeInfo>    Nodes    { get; private set; }

      public DispatcheredObservableCollection<UIChartItem> AverageRTTs
      {
        get { return _averageRTTs; }
        
        private set
        {
          if (_averageRTTs != value)
          {
            _averageRTTs = value;            
            OnPropertyChanged(AverageRTTsPropertyChangedArgs);            
          }
        }
      }

      public ThresholdsSettings Thresholds
      {
        get
        {
          return _thresholds;
        }
        set
        {
          // The old object is unsubscribed before replacement so it stops triggering restyles; a
          // null value skips both subscribe and unsubscribe.
          if (_thresholds != value)
          {
            UnsubscribeThresholdsChanged();
            _thresholds = value;
            UpdateThresholdsStyle();
            SubscribeThresholdsChanged();
          }
        }
      }

      #endregion

      #region Event Handlers

      private void HandleNodeIsExpandedChanged(object sender, ItemEventArgs<IUINodeInfo> e)
      {
        try
        {
          lock (_locker)
          {
            // Runs under the lock so expansion edits to Nodes do not interleave with Update.
            ProcessNodeExpanded(e.Item as UINodeInfo);
          }
        }
        catch (Exception ex)
        {
          Trace.TraceError("Error in row expanded processing {0}", ex.Message);
        }
      }

      private void HandleThresholdsPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
        UpdateThresholdsStyle();        
      }

      #endregion

      #region Processing

      /// <summary>
      /// Keeps one chart item per hop, matched on XValue, creating missing items in hop order and
      /// refreshing values and tooltip on each.
      /// </summary>
      private void UpdateChartData(List<INodeInfo> nodes)
      {              
        for (int i = nodes.Count - 1; i >= 0; i--)
        {
          var sessionNode = nodes[i];          

          var chartItem   = this.AverageRTTs.FirstOrDefault(p => p.XValue == sessionNode.Hop);          
          if (chartItem == null)
          {            
            chartItem = new UIChartItem(sessionNode.Hop);

            // Finds the first item with a larger hop; with hops 1, 2, 4 a new hop 3 lands at index
            // 2, keeping the series sorted.
            var index = 0;
            while (index < this.AverageRTTs.Count && this.AverageRTTs[index].XValue < sessionNode.Hop)
            {
              index ++;
            }            
            this.AverageRTTs.Insert(index, chartItem);            
          }

          // Negative or missing values become null, so the chart has no point for that hop.
          int? average = (sessionNode.AverageRtt >= 0 && sessionNode.AverageRtt != null) ? (int?)sessionNode.AverageRtt : null;
          int? min     = (sessionNode.BestRtt >= 0 && sessionNode.BestRtt != null) ? (int?)sessionNode.BestRtt : null;
          int? max     = (sessionNode.WorstRtt >= 0 && sessionNode.WorstRtt != null) ? (int?)sessionNode.WorstRtt : null;
          var hostIp   = sessionNode.HostIP != null ? sessionNode.HostIP.ToString() : Constants.UI.EmptyIP;
          
          chartItem.YValue   = average;
          chartItem.YValue1  = average ?? 0; // if yValue1 specified it must be int. that is why we assign int here
          chartItem.MinValue = min;
          chartItem.MaxValue = max;
          chartItem.Host     = hostIp;
          // Standard deviation is only shown when there is an average to go with it.
          chartItem.StdDev   = average != null ? sessionNode.StandardDeviationRtt : null;
          var avg    = chartItem.YValue == null ? string.Empty : chartItem.YValue.Value.ToString("F0");
          var stdDev = chartItem.StdDev == null ? string.Empty : chartItem.StdDev.Value.ToString("F1");
            
          // Tooltip is the host, a blank line, then min, max, average with no decimals and
          // standard deviation with one decimal.
          chartItem.ToolTip =  " " + chartItem.Host + chartItem.NewLine + chartItem.NewLine + "Min: " + chartItem.MinValue + chartItem.NewLine + "Max: " + chartItem.MaxValue + chartItem.NewLine + "Avg: " + avg + chartItem.NewLine + "StdDev: " + stdDev;
        }        
      }

      private void ResetCollectionForChart()
      {
        var data = this.AverageRTTs;
        this.AverageRTTs = null;
        this.AverageRTTs = data;      
      }                

      private void UpdateGridData(List<INodeInfo> nodes)
      {
        for (int i = nodes.Count - 1; i >= 0; i--)
        {
          var node = nodes[i];          

          var number = node.Hop;
          // Grid rows are matched to snapshot nodes by Number against the node's hop.
          var uiNode = this.Nodes.FirstOrDefault(p => p != null && p.Number == number);
          if (uiNode == null)
          {
            uiNode = new UINodeInfo(node);
            // Only new rows are subscribed here; existing rows keep the handler from when they
            // were created.
            uiNode.IsExpandedChanged += HandleNodeIsExpandedChanged;

            var index = 0;
            // Same ordered insertion as the chart: the row goes before the first row with a higher
            // hop.
            while (index < this.Nodes.Count && this.Nodes[index].Hop < uiNode.Hop)
            {
              index++;
            }
            this.Nodes.Insert(index, uiNode);

            // An unreachable hop gets an extra special row placed directly after its own row.
            if (uiNode.PingStatusResult == PingStatus.DestinationUnreachable)
            {
              uiNode = new UISpecialNodeInfo(node);
              index++;
              this.Nodes.Insert(index, uiNode);
            }
          }
          else if (uiNode is UINodeInfo)
          {
            var uiNodeInfo = uiNode as UINodeInfo;
            uiNodeInfo.UpdateFromNodeInfo(node);

            // Rows that are already expanded get their host child rows added or refreshed with the
            // new data.
            ProcessNodeExpanded(uiNodeInfo);
          }
        }         
      }

      private void ProcessNodeExpanded(UINodeInfo node)
      {        
        // Child rows go directly below the parent row.
        var index = this.Nodes.IndexOf(node) + 1;

        if (index >= 0)
        {
          if (node.IsExpanded)
          {
            foreach (var hostInfo in node.Hosts)
            {
              if (hostInfo.IP != null)
              {                                
                var hostIp = hostInfo.IP;
                // An existing child row is found by host IP and hop, so repeated updates refresh
                // it instead of adding a duplicate.
                var item = this.Nodes.OfType<UIExpandedHostInfo>().FirstOrDefault(p => p.HostIP.Equals(hostIp) && p.Hop == node.Hop);
                if (item == null)
                {
                  item = new UIExpandedHostInfo(node.Hop, (UIHostInfo)hostInfo);                                                                           
                  // Each new host is inserted at the same index, pushing earlier ones down, so
                  // hosts appear under the parent in reverse order of node.Hosts.
                  this.Nodes.Insert(index, item);      
                  item.AverageStyle = this.GetStyleForAverageNode(item);
                }
                else
                {                    
                  item.Update((UIHostInfo)hostInfo);
                  item.AverageStyle = this.GetStyleForAverageNode(item);
                }
              }
            }
          }
          else if (index < this.Nodes.Count)
          {            
            // Collapsing removes the run of expanded-host rows with this hop right after the
            // parent, stopping at the first row that does not match.
            while (this.Nodes.Count > index && (this.Nodes[index].Hop == node.Hop) && this.Nodes[index] is UIExpandedHostInfo)
            {
              this.Nodes.RemoveAt(index);
            }
          }
        }        
      }

      private Style GetStyleForAverageNode(IUINodeInfo node)
      {
        // Rows without an average keep their own highlighting style.
        if (node.AverageRtt != null)
        {
          var style = new Style();
          style.BasedOn = CellStyles.GeneralCellStyle;
          style.TargetType = typeof(TextBlock);

          if (Thresholds.IsLatencyEnabled)
          {            
            // Average is rounded before comparison; with 49.6, low 50 and high 100 it rounds to
            // 50, which is neither below 50 nor above 100, so the medium color is used.
            var latency = (int)Math.Round(node.AverageRtt.Value);
            Color color;
            if (latency < Thresholds.LowLatency)
            {
              color = Thresholds.LowColor;              
            }
            else if (latency > Thresholds.HighLatency)
            {
              color = Thresholds.HighColor;
            }
            else
            {
              color = Thresholds.MediumColor;
            }            

            style.Setters.Add(new Setter(TextBlock.BackgroundProperty, this.GetTransparentBrush(color)));
          }

          return style;
        }

        // Rows without an average fall back to this highlighting.
        return node.Highlighting;
      }

      private Style GetStyleForLossNode(IUINodeInfo node)
      {
        // Loss cannot be computed without both counts, so the row keeps its highlighting.
        if (node.PacketsReceived == null || node.PacketsSent == null)
        {
          return node.Highlighting;
        }

        // Percent of sent packets not received: 8 received of 10 sent gives (1 - 0.8) * 100 = 20.
        var loss = (1 - (double)node.PacketsReceived.Value / node.PacketsSent.Value) * 100;

        var style = new Style();
        style.BasedOn = node.Highlighting;
        style.TargetType = typeof (TextBlock);

        // The comparison is inclusive, so with a threshold of 20 a loss of exactly 20 is colored
        // high.
        if (Thresholds.IsLossEnabled && Thresholds.LossValue <= loss)
        {
          style.Setters.Add(new Setter(TextBlock.BackgroundProperty, this.GetTransparentBrush(Thresholds.HighColor)));
        }

        return style;
      }


      private SolidColorBrush GetTransparentBrush(Color color)
      {
        return new SolidColorBrush(color);       
      }

      private void SubscribeThresholdsChanged()
      {
        if (_thresholds != null)
        {
          // Any change to a threshold property restyles every row.
          _thresholds.PropertyChanged += this.HandleThresholdsPropertyChanged;
        }
      }


      private void UnsubscribeThresholdsChanged()
      {
        if (_thresholds != null)
        {
          _thresholds.PropertyChanged -= this.HandleThresholdsPropertyChanged;
        }
      }

      private void UpdateThresholdsStyle()
      {
        // Every row in Nodes is restyled, special and expanded-host rows included.
        foreach (var uiNodeInfo in this.Nodes)
        {          
          uiNodeInfo.AverageStyle = GetStyleForAverageNode(uiNodeInfo);
          uiNodeInfo.LossStyle = GetStyleForLossNode(uiNodeInfo);
        }
      }


      #endregion
   }
}
