/*
 * Holds RTT statistics, the count of received packets, and name, address and AS data for one host
 * at a given hop, all copied from a UIHostInfo by Update. Each settable property raises
 * PropertyChanged only when the new value differs from the stored one, and uses event args cached
 * in static fields. Number, PacketsSent, Hosts, ShouldExpand and IsExpanded return fixed null or
 * false values, and the IsExpanded setter ignores its input, so an instance never reports itself
 * as expandable or as holding hosts. The constructor sets both cell styles to
 * CellStyles.HostCellStyle, then fills every value through Update.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using RENSAVIK.Foundation.BaseObjects;
using RENSAVIK.Foundation.Definitions;
using RENSAVIK.UI.Foundation.Messages;

namespace RENSAVIK.UI.Main.RouteStats {
    internal class UIExpandedHostInfo : ObservableObject, IUINodeInfo, INodeInfo {
        #region fields

        private int? _packetsReceived;

        private double? _averageRtt;
        private double? _bestRtt;
        private double? _worstRtt;
        private double? _lastRtt;
        private double? _standardDeviationRtt;

        /// <summary>
        /// Built once for the type and reused on every change, so a setter creates no new event
        /// args.
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs IPTextPropertyChangedArgs =
            PropertyHelper.CreateArgs<UIExpandedHostInfo>(p => p.HostIPText);

        private string _hostIPText;
        private EventHandler<ItemEventArgs<IUINodeInfo>> _isExpandedChanged;

        #endregion fields

        #region .ctor

        /// <summary>
        /// Update runs through the normal setters, so each value that differs from its default
        /// raises PropertyChanged during construction.
        /// </summary>
        public UIExpandedHostInfo(int hop, UIHostInfo hostInfo) {
            Hop = hop;
            AverageStyle = CellStyles.HostCellStyle;
            LossStyle = CellStyles.HostCellStyle;
            Update(hostInfo);
        }

        #endregion .ctor

        #region properties

        public PingStatus PingStatusResult {
            get;
            private set;
        }

        public int? Number {
            get { return null; }
        }

        public bool ShouldExpand {
            get { return false; }
        }

        public string HostIPText {
            get {
                return _hostIPText;
            }
            set {
                // String != compares by content, so assigning an equal string raises no event.
                if (_hostIPText != value) {
                    _hostIPText = value;
                    OnPropertyChanged(IPTextPropertyChangedArgs);
                }
            }
        }

        public event EventHandler<ItemEventArgs<IUINodeInfo>> IsExpandedChanged {
            add {
                _isExpandedChanged += value;
            }
            remove {
                _isExpandedChanged -= value;
            }
        }

        public Style Highlighting {
            get { return CellStyles.HostCellStyle; }
        }

        public int Hop {
            get;
            private set;
        }

        private IPAddress _hostIP;
        private static readonly System.ComponentModel.PropertyChangedEventArgs HostIPPropertyChangedArgs = PropertyHelper.CreateArgs<UIExpandedHostInfo>(p => p.HostIP);
        public IPAddress HostIP {
            get {
                return _hostIP;
            }
            set {
                // IPAddress has no == or != overload, so this compares references. A new IPAddress
                // object for the same address still counts as a change and raises PropertyChanged.
                if (_hostIP != value) {
                    _hostIP = value;
                    OnPropertyChanged(HostIPPropertyChangedArgs);
                }
            }
        }

        private string _hostName;
        private static readonly System.ComponentModel.PropertyChangedEventArgs HostNamePropertyChangedArgs = PropertyHelper.CreateArgs<IHostInfo>(p => p.HostName);
        public string HostName {
            get {
                return _hostName;
            }
            set {
                if (_hostName != value) {
                    _hostName = value;
                    OnPropertyChanged(HostNamePropertyChangedArgs);
                }
            }
        }

        private uint? _asNumber;
        private static readonly System.ComponentModel.PropertyChangedEventArgs ASNumberChangeArgs = PropertyHelper.CreateArgs<UINodeInfo>(x => x.ASNumber);
        public uint? ASNumber {
            get {
                return _asNumber;
            }
            set {
                // Lifted comparison on a nullable: null against null counts as equal, while null
                // against 0 counts as a change.
                if (_asNumber != value) {
                    _asNumber = value;
                    OnPropertyChanged(ASNumberChangeArgs);
                }
            }
        }

        private string _asName;
        private static readonly System.ComponentModel.PropertyChangedEventArgs ASNameChangeArgs = PropertyHelper.CreateArgs<UINodeInfo>(x => x.ASName);
        public string ASName {
            get {
                return _asName;
            }
            set {
                if (_asName != value) {
                    _asName = value;
                    OnPropertyChanged(ASNameChangeArgs);
                }
            }
        }

        public int? PacketsSent { get { return null; } }

        public int? PacketsReceived {
            get {
                return _packetsReceived;
            }
            set {
                if (_packetsReceived != value) {
                    _packetsReceived = value;
                    OnPropertyChanged(PacketsReceivedPropertyChangedArgs);
                }
            }
        }

        public double? AverageRtt {
            get {
                return _averageRtt;
            }
            set {
                // Lifted comparison on double?: NaN is never equal to NaN, so assigning NaN raises
                // PropertyChanged on every call, even when NaN is already stored. The other RTT
                // setters behave the same way.
                if (_averageRtt != value) {
                    _averageRtt = value;
                    OnPropertyChanged(AverageRttPropertyChangedArgs);
                }
            }
        }

        public double? BestRtt {
            get {
                return _bestRtt;
            }
            set {
                if (_bestRtt != value) {
                    _bestRtt = value;
                    OnPropertyChanged(BestRTTPropertyChangedArgs);
                }
            }
        }

        public double? WorstRtt {
            get {
                return _worstRtt;
            }
            set {
                if (_worstRtt != value) {
                    _worstRtt = value;
                    OnPropertyChanged(WorstRTTPropertyChangedArgs);
                }
            }
        }

        public double? LastRtt {
            get {
                return _lastRtt;
            }
            set {
                if (_lastRtt != value) {
                    _lastRtt = value;
                    OnPropertyChanged(LastRTTPropertyChangedArgs);
                }
            }
        }

        public double? StandardDeviationRtt {
            get {
                return _standardDeviationRtt;
            }
            set {
                if (_standardDeviationRtt != value) {
                    _standardDeviationRtt = value;
                    OnPropertyChanged(StandardDeviationRTTPropertyChangedArgs);
                }
            }
        }

        public List<IHostInfo> Hosts {
            get { return null; }
        }

        #endregion properties

        #region methods

        public void AddHop(TraceHop hop) {
        }

        #endregion methods

        /// <summary>
        /// These static initializers run in text order before any instance exists, and only
        /// instance setters read them, so their place after the properties does not matter.
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs PacketsReceivedPropertyChangedArgs = PropertyHelper.CreateArgs<IHostInfo>(p => p.PacketsReceived);
        private static readonly System.ComponentModel.PropertyChangedEventArgs AverageRttPropertyChangedArgs = PropertyHelper.CreateArgs<IHostInfo>(p => p.AverageRtt);
        private static readonly System.ComponentModel.PropertyChangedEventArgs BestRTTPropertyChangedArgs = PropertyHelper.CreateArgs<IHostInfo>(p => p.BestRtt);
        private static readonly System.ComponentModel.PropertyChangedEventArgs WorstRTTPropertyChangedArgs = PropertyHelper.CreateArgs<IHostInfo>(p => p.WorstRtt);
        private static readonly System.ComponentModel.PropertyChangedEventArgs LastRTTPropertyChangedArgs = PropertyHelper.CreateArgs<IHostInfo>(p => p.LastRtt);
        private static readonly System.ComponentModel.PropertyChangedEventArgs StandardDeviationRTTPropertyChangedArgs = PropertyHelper.CreateArgs<IHostInfo>(p => p.StandardDeviationRtt);

        public Style AverageStyle {
            get {
                return _averageStyle;
            }
            set {
                if (_averageStyle != value) {
                    _averageStyle = value;
                    OnPropertyChanged(AverageStylePropertyChangedArgs);
                }
            }
        }

        private static readonly System.ComponentModel.PropertyChangedEventArgs AverageStylePropertyChangedArgs = PropertyHelper.CreateArgs<UIExpandedHostInfo>(p => p.AverageStyle);
        private Style _averageStyle;
        /// <summary>
        /// An auto-property with no change notification, so bindings do not see later assignments,
        /// unlike AverageStyle.
        /// </summary>
        public Style LossStyle {
            get;
            set;
        }

        public bool IsExpanded {
            get {
                return false;
            }
            set {
            }
        }

        /// <summary>
        /// Copies every value through the setters, so only the fields that changed raise events.
        /// Repeated calls with the same data therefore stay quiet, apart from NaN values and new
        /// IPAddress objects.
        /// </summary>
        public void Update(UIHostInfo hostInfo) {
            AverageRtt = hostInfo.AverageRtt;
            WorstRtt = hostInfo.WorstRtt;
            BestRtt = hostInfo.BestRtt;
            PacketsReceived = hostInfo.PacketsReceived;
            StandardDeviationRtt = hostInfo.StandardDeviationRtt;
            LastRtt = hostInfo.LastRtt;

            HostName = hostInfo.HostName;
            HostIP = hostInfo.IP;
            HostIPText = hostInfo.IPText;
            // When ASInfo is null, ASName and ASNumber keep their earlier values rather than being
            // cleared.
            if (hostInfo.ASInfo != null) {
                ASName = hostInfo.ASInfo.Name;
                ASNumber = hostInfo.ASInfo.Number;
            }
        }
    }
}
