/*
 * Backs a route-statistics screen: it holds the trace settings the user edits, validates them and
 * writes accepted values into the session's settings, and it starts and stops the session through
 * commands. Starting checks the host name, clears logs, statistics and topology, records the host
 * in a persisted history and launches a background task that builds a target report from DNS,
 * whois and geocode lookups. A one-second timer, started by Initialize and stopped by ShutDown,
 * sends statistics and topology refreshes to the UI dispatcher. Session log messages and
 * configuration changes arrive through events and are folded into bound properties. Initialize
 * must succeed before Start is executed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using RENSAVIK.Engine.GeoCode;
using RENSAVIK.Foundation.BaseObjects;
using RENSAVIK.Foundation.ComponentSettings;
using RENSAVIK.Foundation.Definitions;
using RENSAVIK.UI.Foundation.Definitions;
using RENSAVIK.UI.Foundation.Messages;
using RENSAVIK.UI.Foundation.Services;
using RENSAVIK.UI.Main.RouteStats.ColumnsContextMenu;
using RENSAVIK.UI.Properties;
using Timer = System.Timers.Timer;

namespace RENSAVIK.UI.Main.RouteStats
{
    /// <summary>
    /// Represents the view model object for the route statistics view.
    /// </summary>
    internal class RouteStatsViewModel : DataErrorInfoObject
    {
        #region Constants

        /// <summary>
        /// XML namespace used by ParseXml and GetLocation to find the GML elements in the geocode
        /// reply; the Hostip, countryName and ipLocation elements are looked up without a
        /// namespace.
        /// </summary>
        private const string gmlNameSpace = "http://www.opengis.net/gml";

        #endregion

        #region Fields

        /// <summary>
        /// Set only at the end of the main steps in Initialize; StartExecute throws while it is
        /// false, so an Initialize that failed early leaves the view unable to start a trace.
        /// </summary>
        private bool _isInitialized;
        private readonly ISessionModel _session;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why its handler
        /// goes through the UI dispatcher instead of touching bound state directly.
        /// </summary>
        private readonly Timer _updateGridTimer;
        private readonly IWhoisProviderFactory _whoisProviderFactory;

        private readonly IMessageBoxService _messageBoxService;

        /// <summary>
        /// Each property's change arguments are built once per type and reused for every
        /// notification, so the property name passed to OnPropertyChanged and to
        /// RemoveError/SetError comes from the lambda and not from a hand-typed string.
        /// </summary>
        private static readonly PropertyChangedEventArgs TitleChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.Title);
        private string _title;

        private static readonly PropertyChangedEventArgs HostNameChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.HostName);
        private string _hostName;

        private static readonly PropertyChangedEventArgs RecentHostsChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.RecentHosts);
        private ObservableCollection<string> _recentHosts;

        private static readonly PropertyChangedEventArgs ThresholdsSettingsChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.ThresholdsSettings);
        private ThresholdsSettings _thresholdsSettings;

        private static readonly PropertyChangedEventArgs SessionTypeChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.SessionType);

        /// <summary>
        /// The *PropName strings are the keys under which CheckInt and the TraceTime setter record
        /// and clear validation errors for each property.
        /// </summary>
        private static readonly string TraceTimePropName = PropertyHelper.GetPropertyName<RouteStatsViewModel>(x => x.TraceTime);
        private static readonly PropertyChangedEventArgs TraceTimeChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.TraceTime);

        private static readonly string TraceCountPropName = PropertyHelper.GetPropertyName<RouteStatsViewModel>(x => x.TraceCount);
        private static readonly PropertyChangedEventArgs TraceCountChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.TraceCount);
        private int _traceCount;

        private static readonly string PacketSizePropName = PropertyHelper.GetPropertyName<RouteStatsViewModel>(x => x.PacketSize);
        private static readonly PropertyChangedEventArgs PacketSizeChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.PacketSize);
        private int _packetSize;

        private static readonly string TimeoutPropName = PropertyHelper.GetPropertyName<RouteStatsViewModel>(x => x.Timeout);
        private static readonly PropertyChangedEventArgs TimeoutChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.Timeout);
        private int _timeout;

        private static readonly string TTLPropName = PropertyHelper.GetPropertyName<RouteStatsViewModel>(x => x.TTL);
        private static readonly PropertyChangedEventArgs TTLChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.TTL);
        private int _ttl;

        private static readonly string SourcePortPropName = PropertyHelper.GetPropertyName<RouteStatsViewModel>(x => x.SourcePort);
        private static readonly PropertyChangedEventArgs SourcePortChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.SourcePort);
        private ushort _sourcePort;

        private static readonly PropertyChangedEventArgs IsSourceRandomChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.IsSourcePortRandom);

        private static readonly string DestinationPortPropName = PropertyHelper.GetPropertyName<RouteStatsViewModel>(x => x.DestinationPort);
        private static readonly PropertyChangedEventArgs DestinationPortChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.DestinationPort);
        private ushort _destinationPort;

        private static readonly PropertyChangedEventArgs IsDestinationPortDefaultChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.IsDestinationPortDefault);

        private static readonly string PingsPerTtlPropName = PropertyHelper.GetPropertyName<RouteStatsViewModel>(x => x.PingsPerTtl);
        private static readonly PropertyChangedEventArgs PingsPerTtlChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.PingsPerTtl);
        private int _pingsPerTtl;

        private static readonly string ProtocolPropName = PropertyHelper.GetPropertyName<RouteStatsViewModel>(x => x.Protocol);
        private static readonly PropertyChangedEventArgs ProtocolChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.Protocol);

        private static readonly PropertyChangedEventArgs SessionStatusChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.SessionStatus);

        private static readonly PropertyChangedEventArgs LogTextChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.LogText);
        private string _logText;

        private static readonly PropertyChangedEventArgs WhoisSettingsChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.WhoisSettings);
        private ASResolverSettings _whoisSettings;

        private static readonly PropertyChangedEventArgs TargetInfoTextChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.TargetInfoText);
        private string _targetInfoText;

        private ICommand _hostNameKeyDownCommand;
        private ICommand _startCommand;
        private ICommand _stopCommand;
        private ICommand _copySelectedToClipboardCommand;

        /// <summary>
        /// Null until IsWinPcapInstalled is first read; after that the first probe result is reused
        /// for the life of the view model.
        /// </summary>
        private bool? _isWinPcapInstalled;

        private static readonly PropertyChangedEventArgs SelectedTcpPingTypeChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.SelectedTcpPingType);
        /// <summary>
        /// Bound list of TCP ping variants offered to the user; SelectedTcpPingType holds the
        /// chosen value in the session settings.
        /// </summary>
        private readonly BindingList<TcpPingTypeItem> _availableTcpPingTypes = new BindingList<TcpPingTypeItem>(TcpPingTypeItem.Items);

        private static readonly PropertyChangedEventArgs IsTcpPingTypeDefaultChangeArgs = PropertyHelper.CreateArgs<RouteStatsViewModel>(x => x.IsTcpPingTypeDefault);
        /// <summary>
        /// Starts true, so the TCP ping type follows the default until the user turns this flag
        /// off.
        /// </summary>
        private bool _isTcpPingTypeDefault = true;

       
        /// <summary>
        /// Exclusive upper bound for TraceTime: a parsed duration must be strictly shorter than one
        /// day to be accepted.
        /// </summary>
        private readonly TimeSpan DayTimeSpan = new TimeSpan(1, 0, 0, 0);

        #endregion

        #region Constructors

        /// <summary>
        /// The session may be null here; then no session events are subscribed and the numeric
        /// fields keep their zero defaults, while the managers, history list, thresholds and timer
        /// are still created.
        /// </summary>
        public RouteStatsViewModel(
               ISessionModel session
            , IConfigurationManager configurationManager
            , IWhoisProviderFactory whoisProviderFactory
            , IMessageBoxService messageBoxService
            )
        {
            _whoisProviderFactory = whoisProviderFactory;
            _messageBoxService = messageBoxService;

            _session = session;
            if (_session != null)
            {
                _session.StatusChanged += SessionStatusChangedHandler;

                //we save default values in view model because two-way
                //bindings needs properties, not fields.
                _ttl = session.Settings.MaxTtl;
                _timeout = session.Settings.Timeout;
                _packetSize = session.Settings.PacketSize;
                _traceCount = session.Settings.TraceCount;
                _sourcePort = session.Settings.SourcePort;
                _destinationPort = session.Settings.DestinationPort;
                _pingsPerTtl = session.Settings.PingsPerTtl;

                // These subscriptions keep LogText in step with the session logger and clear the
                // log when a new trace begins in single or continuous mode.
                _session.Logger.Messages.CollectionChanged += HandleLogMessagesCollectionChanged;
                _session.TraceAdded += HandleTraceAdded;
            }

            // Assigned through the properties rather than the fields so that bindings receive
            // change notifications and the HostName setter clears any stale error.
            HostName = string.Empty;
            LogText = string.Empty;
            TargetInfoText = String.Empty;

            // TopologyManager receives the same session as this view model; both managers are
            // reset on each start and refreshed by UpdateNodes on every timer tick.
            StatisticsManager = new StatisticsManager();
            TopologyManager = new TopologyManager(_session);

            _recentHosts = new ObservableCollection<string>();
            ColumnContextMenuItems = new ColumnsContextMenuViewModel(configurationManager);

            _thresholdsSettings = new ThresholdsSettings();

            #region UpdateGridTimer

            // Interval of 1000 ms; the timer is not started here, only in Initialize, so no grid
            // refresh happens before configuration has been loaded.
            _updateGridTimer = new Timer(1000);
            _updateGridTimer.Elapsed += UpdateGridTimerElapsedHandler;

            #endregion

            ConfigurationManager = configurationManager;

            Title = Resources.RouteStatsViewModelNewTraceTitle;
        }

        #endregion

        #region Public members

        public IConfigurationManager ConfigurationManager { get; private set; }

        public string Title
        {
            get { return _title; }

            set
            {
                if (_title != value)
                {
                    _title = value; 
                    
                    OnPropertyChanged(TitleChangeArgs);
                }
            }
        }

        /// <summary>
        /// Any edit to the host name drops its previous validation error; the name is checked again
        /// only when a trace is started, by CheckHostName.
        /// </summary>
        public string HostName
        {
            get
            {   
                return _hostName;
            }

            set
            {
                if (_hostName != value)
                {
                    // Clearing before assignment means a host flagged as invalid stops showing the
                    // error as soon as the user types something different.
                    RemoveError(HostNameChangeArgs.PropertyName);

                    _hostName = value;

                    OnPropertyChanged(HostNameChangeArgs);
                }
            }
        }

        public ObservableCollection<string> RecentHosts
        {
            get
            {
                return _recentHosts;
            }

            set
            {
                if (!ReferenceEquals(_recentHosts, value))
                {
                    _recentHosts = value;
                    OnPropertyChanged(RecentHostsChangeArgs);
                }
            }
        }

        public ColumnsContextMenuViewModel ColumnContextMenuItems { get; private set; }

        public ThresholdsSettings ThresholdsSettings
        {
            get
            {
                return _thresholdsSettings;
            }

            set 
            {
                if (!ReferenceEquals(_thresholdsSettings, value))
                {
                    _thresholdsSettings = value;
                    // The statistics manager is given the same thresholds object, so grid
                    // colouring follows whatever configuration InitializeThresholds last loaded.
                    StatisticsManager.Thresholds = _thresholdsSettings;
                    OnPropertyChanged(ThresholdsSettingsChangeArgs);
                }
            }
        }

        /// <summary>
        /// Reads and writes go straight to the session settings, with no copy held here; a null
        /// session would make this getter throw.
        /// </summary>
        public SessionType SessionType
        {
            get { return _session.Settings.Type; }

            set 
            {
                if (_session.Settings.Type != value)
                {
                    _session.Settings.Type = value;
                    OnPropertyChanged(SessionTypeChangeArgs);
                }
            }
        }

        /// <summary>
        /// Exposed as text so a masked input can bind to it; the getter shows the hours, minutes
        /// and seconds components of the session's trace time.
        /// </summary>
        public string TraceTime
        {
            get 
            {
                // Each part is zero-padded to two digits, e.g. 1 h 5 min 9 s gives "01:05:09"; any
                // whole days are not shown, which the setter's one-day bound avoids.
                return String.Format("{0}:{1}:{2}",
                                     _session.Settings.TraceTime.Hours.ToString("00"),
                                     _session.Settings.TraceTime.Minutes.ToString("00"),
                                    _session.Settings.TraceTime.Seconds.ToString("00")
                                              );
            }

            set 
            {
                // The error is cleared but never set here, so a malformed entry is silently
                // ignored instead of being reported.
                RemoveError(TraceTimePropName);

                // Only a six-character digit string in HHmmss form is accepted; anything shorter
                // or longer leaves the session value as it was.
                if (value.Length != 6) return;
                
                TimeSpan time;

                // Inserts the separators TimeSpan.TryParse needs, e.g. "013000" becomes
                // "01:30:00", which parses to 1 h 30 min.
                string formattedString = String.Format("{0}:{1}:{2}", value.Substring(0, 2), value.Substring(2, 2), value.Substring(4, 2));
                bool success = TimeSpan.TryParse(formattedString, out time);

                // The change is stored and announced only when parsing succeeds, the duration is
                // under a day and it differs from the current value, so re-entering the same time
                // raises no notification.
                if(success && time < DayTimeSpan && _session.Settings.TraceTime != time)
                {
                    _session.Settings.TraceTime = time;
                    OnPropertyChanged(TraceTimeChangeArgs);
                }
            }
        }

        /// <summary>
        /// The entered value is always kept in the field, valid or not; the session settings
        /// receive it only when CheckInt accepts it, so an out-of-range entry never reaches the
        /// session.
        /// </summary>
        public int TraceCount
        {
            get { return _traceCount; }

            set
            {
                if (value != _traceCount)
                {
                    _traceCount = value;

                    var isValid = CheckInt(TraceCountPropName, value, Constants.UI.MinTraceCount, Constants.UI.MaxTraceCount,
                        String.Format(Resources.RouteStatsViewModelTraceCountRange,Constants.UI.MinTraceCount,Constants.UI.MaxTraceCount));

                    if (isValid)
                    {
                        _session.Settings.TraceCount = _traceCount;
                    }

                    // This setter announces the change even when the value is out of range, while
                    // PacketSize, Timeout, TTL and the port and ping setters announce only
                    // accepted values.
                    OnPropertyChanged(TraceCountChangeArgs);
                }
            }
        }

        /// <summary>
        /// Follows the shared pattern: keep the typed value, validate against the Constants.UI
        /// bounds, and on success copy it into the session settings and notify.
        /// </summary>
        public int PacketSize
        {
            get
            {
                return _packetSize;
            }

            set
            {
                if (value != _packetSize)
                {
                    _packetSize = value;
                  
                    var isValid = CheckInt(PacketSizePropName, value, Constants.UI.MinPacketSize, Constants.UI.MaxPacketSize, 
                        String.Format(Resources.RouteStatsViewModelPacketSizeRange, Constants.UI.MinPacketSize, Constants.UI.MaxPacketSize));
                    
                    if (isValid)
                    {
                        _session.Settings.PacketSize = _packetSize;
                        OnPropertyChanged(PacketSizeChangeArgs);
                    }
                }
            }
        }

        public int Timeout
        {
            get
            {
                return _timeout;
            }

            set
            {
                if (value != _timeout)
                {
                    _timeout = value;

                    var isValid = CheckInt(TimeoutPropName, value, Constants.UI.MinTimeout, Constants.UI.MaxTimeout,
                        String.Format(Resources.RouteStatsViewModelWrongTimeoutRange, Constants.UI.MinTimeout, Constants.UI.MaxTimeout));
                    
                    if (isValid)
                    {
                        _session.Settings.Timeout = _timeout;
                        OnPropertyChanged(TimeoutChangeArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the bound TTL onto the session's MaxTtl setting, the upper hop limit for the trace.
        /// </summary>
        public int TTL
        {
            get
            {
                return _ttl;
            }

            set
            {
                if (value != _ttl)
                {
                    _ttl = value;
                    
                    var isValid = CheckInt(TTLPropName, value, Constants.UI.MinTTL, Constants.UI.MaxTTL,
                        String.Format(Resources.RouteStatsViewModelTTLRange, Constants.UI.MinTTL, Constants.UI.MaxTTL));
                    
                    if (isValid)
                    {
                        _session.Settings.MaxTtl = _ttl;
                        OnPropertyChanged(TTLChangeArgs);
                    }
                }
            }
        }

        public ISessionModel Session
        {
            get { return _session; }
        }

        public List<SessionTypeItem> SessionTypes { get { return SessionTypeItem.Items; } }

        /// <summary>
        /// Also set from code by SetDefaultValueForSourcePort, which writes 0 for ICMP or a random
        /// port when the random option is on.
        /// </summary>
        public ushort SourcePort
        {
            get
            {
                return _sourcePort;
            }

            set
            {
                if (value != _sourcePort)
                {
                    _sourcePort = value;

                    // A ushort already lies within 0 to 65535, so this check always passes; its
                    // effect is to clear any earlier error recorded for the port.
                    var isValid = CheckInt(SourcePortPropName, value, 0, UInt16.MaxValue,
                        String.Format(Resources.RouteStatsViewModelPortRange, 0, UInt16.MaxValue));
                    
                    if (isValid)
                    {
                        _session.Settings.SourcePort = _sourcePort;
                        OnPropertyChanged(SourcePortChangeArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Toggling the flag writes the session setting and then recomputes the source port, so
        /// turning it on immediately assigns a fresh random port (or 0 under ICMP).
        /// </summary>
        public bool IsSourcePortRandom
        {
            get
            {
                return _session.Settings.UseRandomSourcePort;
            }

            set
            {
                if (_session.Settings.UseRandomSourcePort != value)
                {
                    _session.Settings.UseRandomSourcePort = value;
                    SetDefaultValueForSourcePort();

                    OnPropertyChanged(IsSourceRandomChangeArgs);
                }
            }
        }

        public ushort DestinationPort
        {
            get
            {
                return _destinationPort;
            }

            set
            {
                if (value != _destinationPort)
                {
                    _destinationPort = value;

                    var isValid = CheckInt(DestinationPortPropName, value, 0, UInt16.MaxValue,
                        String.Format(Resources.RouteStatsViewModelPortRange, 0, UInt16.MaxValue));
                    
                    if (isValid)
                    {
                        _session.Settings.DestinationPort = _destinationPort;
                        OnPropertyChanged(DestinationPortChangeArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Turning the default on immediately replaces the destination port with the protocol's
        /// default; turning it off keeps the current port for the user to edit.
        /// </summary>
        public bool IsDestinationPortDefault
        {
            get
            {
                return _session.Settings.UseDefaultDestinationPort;
            }

            set
            {
                if (_session.Settings.UseDefaultDestinationPort != value)
                {
                    _session.Settings.UseDefaultDestinationPort = value;
                    SetDefaultValueForDestinationPort();

                    OnPropertyChanged(IsDestinationPortDefaultChangeArgs);
                }
            }
        }

        public int PingsPerTtl
        {
            get
            {
                return _pingsPerTtl;
            }

            set
            {
                if (value != _pingsPerTtl)
                {
                    _pingsPerTtl = value;

                    bool isValid = CheckInt(PingsPerTtlPropName, value, Constants.UI.MinPingsPerTtl, Constants.UI.MaxPingsPerTtl,
                        String.Format(Resources.RouteStatsViewModelPingsPerTtlRange, Constants.UI.MinPingsPerTtl, Constants.UI.MaxPingsPerTtl));

                    if (isValid)
                    {
                        _session.Settings.PingsPerTtl = _pingsPerTtl;
                        OnPropertyChanged(PingsPerTtlChangeArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Changing the protocol resets both ports and the automatic flags, e.g. switching to ICMP
        /// forces both ports to 0 and turns the random, default-port and default TCP-type flags on.
        /// </summary>
        public EnumPingerType Protocol
        {
            get
            {
                return _session.Settings.PingerType;
            }

            set
            {
                if (value != _session.Settings.PingerType)
                {
                    _session.Settings.PingerType = value;
                    SetDefaultValueForSourceAndDestPort();
                    OnPropertyChanged(ProtocolChangeArgs);
                }
            }
        }

        /// <summary>
        /// Read-only view of the session status; SessionStatusChangedHandler raises its change so
        /// bindings refresh when the session starts or stops.
        /// </summary>
        public SessionStatus SessionStatus
        {
            get { return _session.Status; }
        }

        public StatisticsManager StatisticsManager { get; private set; }

        public TopologyManager TopologyManager { get; private set; }

        public string LogText
        {
            get
            {
                return _logText;
            }

            set
            {
                if (_logText != value)
                {
                    _logText = value;
                    OnPropertyChanged(LogTextChangeArgs);
                }
            }
        }

        public ASResolverSettings WhoisSettings 
        {
            get 
            {
                return _whoisSettings;
            }

            set
            {
                if (!ReferenceEquals(_whoisSettings, value))
                {
                    _whoisSettings = value;
                    OnPropertyChanged(WhoisSettingsChangeArgs);
                }
            }  
        }

        public string TargetInfoText
        {
            get
            {
                return _targetInfoText;
            }

            set
            {
                if (_targetInfoText != value)
                {
                    _targetInfoText = value;
                    OnPropertyChanged(TargetInfoTextChangeArgs);
                }
            }
        }

        /// <summary>
        /// The installation probe runs lazily on first read and is cached in _isWinPcapInstalled;
        /// IsNotWinPcapInstalled is its negation for bindings that need the inverse.
        /// </summary>
        public bool IsWinPcapInstalled
        {
            get
            {
                if (!_isWinPcapInstalled.HasValue)
                {
                    _isWinPcapInstalled = WinPCapInstallationHelper.IsWpcapInstalled();
                }

                return _isWinPcapInstalled.Value;
            }
        }

        public bool IsNotWinPcapInstalled { get { return !IsWinPcapInstalled; } }

        public BindingList<TcpPingTypeItem> AvailableTcpPingTypes { get { return _availableTcpPingTypes; } }

        /// <summary>
        /// Stored directly in the session settings; IsTcpPingTypeDefault also writes here when it
        /// resets the choice.
        /// </summary>
        public TcpPingType SelectedTcpPingType
        {
            get
            {
                return _session.Settings.TcpPingerType;
            }

            set
            {
                if (_session.Settings.TcpPingerType != value)
                {
                    _session.Settings.TcpPingerType = value;
                    OnPropertyChanged(SelectedTcpPingTypeChangeArgs);
                }
            }
        }

        /// <summary>
        /// Only the transition to true has an effect on the selection: it resets
        /// SelectedTcpPingType to Constants.UI.DefaultTcpPingType; switching it off leaves the
        /// current selection.
        /// </summary>
        public bool IsTcpPingTypeDefault
        {
            get
            {
                return _isTcpPingTypeDefault;
            }

            set
            {
                if (_isTcpPingTypeDefault != value)
                {
                    _isTcpPingTypeDefault = value;

                    if (_isTcpPingTypeDefault)
                    {
                        SelectedTcpPingType = Constants.UI.DefaultTcpPingType;
                    }

                    OnPropertyChanged(IsTcpPingTypeDefaultChangeArgs);
                }
            }
        }  

        /// <summary>
        /// These bounds mirror the ones CheckInt enforces, so input controls can limit entry to the
        /// same ranges the setters accept.
        /// </summary>
        public int MinPacketSize { get { return Constants.UI.MinPacketSize; } }
        public int MaxPacketSize { get { return Constants.UI.MaxPacketSize; } }

        public int MinTTL { get { return Constants.UI.MinTTL; } }
        public int MaxTTL { get { return Constants.UI.MaxTTL; } }

        public int MinPort { get { return UInt16.MinValue; } }
        public int MaxPort { get { return UInt16.MaxValue; } }

        public int MinTimeout { get { return Constants.UI.MinTimeout; } }
        public int MaxTimeout { get { return Constants.UI.MaxTimeout; } }

        public int MinTraceCount { get { return Constants.UI.MinTraceCount; } }
        public int MaxTraceCount { get { return Constants.UI.MaxTraceCount; } }

        public int MinPingsPerTtl { get { return Constants.UI.MinPingsPerTtl; } }
        public int MaxPingsPerTtl { get { return Constants.UI.MaxPingsPerTtl; } }

        /// <summary>
        /// Commands are created lazily on first access and cached in their fields, so every binding
        /// receives the same instance.
        /// </summary>
        public ICommand HostNameKeyDownCommand
        {
            get
            {
                return _hostNameKeyDownCommand
                ?? 
                (_hostNameKeyDownCommand = new RelayCommand<KeyEventArgs>(HostNameKeyDownExecute));
            }
        }

        /// <summary>
        /// Pressing Enter in the host box starts a trace unless the session is already running; the
        /// status check is done here because Execute is called directly on the command.
        /// </summary>
        private void HostNameKeyDownExecute(KeyEventArgs parameter)
        {
            if (parameter.Key == Key.Return && SessionStatus != SessionStatus.Run)
            {
                StartCommand.Execute(null);
            }
        }

        /// <summary>
        /// The timer handler casts this command to RelayCommand to re-raise CanExecuteChanged every
        /// second, so it must stay a RelayCommand.
        /// </summary>
        public ICommand StartCommand
        {
            get
            {
                return _startCommand
                ??
                (_startCommand = new RelayCommand(StartExecute, StartCanExecute, "Trace"));
            }
        }       

        /// <summary>
        /// Order matters: the host is validated first, and only when no validation error is
        /// recorded are the logs, target info and managers cleared before the session starts.
        /// </summary>
        private void StartExecute()
        {
            if (!_isInitialized)
            {
                // Guards against starting before Initialize has loaded configuration and the
                // recent-host list that AddHostNameToHistory writes to.
                throw new InvalidOperationException(@"RouteStatsViewModel hasn't been initialized yet.");
            }
            // CheckHostName returns the IP text or the ASCII DNS name, or null when invalid; in
            // the invalid case it also records an error, which the HasErrors test below picks up.
            var hostName = CheckHostName();

            if (!HasErrors)
            {
                ClearLogsCache();
                ClearTargetInfo();

                StatisticsManager.Reset();
                TopologyManager.Reset();

                // The tab title and history use the host text as typed, while TargetHost receives
                // the normalised form from CheckHostName, e.g. an internationalised name in its
                // ASCII encoding.
                Title = HostName;

                AddHostNameToHistory(HostName);

                Session.Settings.TargetHost = hostName;
                Session.Settings.Title = Title;

                // The session is started before the target report is launched, so trace and
                // lookups run side by side; the report task gets the normalised host as its state
                // object.
                Session.Start();

                Task.Factory.StartNew(GetTargetInformation, hostName, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
            }
        }         

        /// <summary>
        /// Start is enabled only while the session exists and is stopped; this state is
        /// re-evaluated once per timer tick.
        /// </summary>
        private bool StartCanExecute()
        {
            if (Session == null) return false;

            return Session.Status == SessionStatus.Stop;
        }

        public ICommand StopCommand
        {
            get
            {
                return _stopCommand
                ??
                (_stopCommand = new RelayCommand(StopExecute, StopCanExecute, "Stop"));
            }
        }        

        /// <summary>
        /// StopCanExecute limits this to a running session.
        /// </summary>
        private void StopExecute()
        {
            Session.Stop();
        }

        private bool StopCanExecute()
        {
            if (Session == null) return false;

            return Session.Status == SessionStatus.Run;
        }

        /// <summary>
        /// Set from outside this class; nothing here assigns it.
        /// </summary>
        public ICommand CloseCommand { get; set; }

        public ICommand CopySelectedToClipboardCommand
        {
            get
            {
                return _copySelectedToClipboardCommand
                ??
                (_copySelectedToClipboardCommand = new RelayCommand<IList>(CopySelectedToClipboardExecute, CopySelectedToClipboardCanExecute, "Copy"));
            }
        }

        /// <summary>
        /// Copies the selected grid rows as text, one line per node, using the currently shown
        /// columns.
        /// </summary>
        private void CopySelectedToClipboardExecute(IList parameter)
        {
            try
            {
                var sb = new StringBuilder();
                // Items that are not IUINodeInfo make Cast throw, which lands in the outer catch
                // and shows the error box.
                var selectedNodes = parameter.Cast<IUINodeInfo>().ToList();
                // Sorted by hop number ascending so the copied text follows route order whatever
                // order the rows were selected in.
                selectedNodes.Sort((x, y) => x.Hop - y.Hop);
                foreach (var node in selectedNodes)
                {
                    // A row whose formatting throws is skipped, so one bad node does not prevent
                    // copying the rest.
                    try
                    {
                        sb.AppendLine(GetStringFromNode(node));
                    }
                    catch (Exception)
                    {
                        //nothing
                    }
                }
                // Clipboard failures also reach the outer catch and are reported to the user
                // through the message box service.
                Clipboard.SetText(sb.ToString());
            }
            catch (Exception)
            {
                _messageBoxService.ShowError("Error", "Cannot copy items to clipboard.");
            }
        }

        /// <summary>
        /// Copy is enabled only for a non-null, non-empty selection.
        /// </summary>
        private bool CopySelectedToClipboardCanExecute(IList parameter)
        {
            return parameter != null && parameter.Count > 0;
        }

        /// <summary>
        /// Reports one generic message whenever any property has an error, instead of the
        /// per-property texts.
        /// </summary>
        public override string Error
        {
            get
            {
                if (!HasErrors) return String.Empty;

                return Resources.RouteStatsViewModelErrorMessage;
            }
        }

        #endregion

        #region Private members

        /// <summary>
        /// Must be called once before Start; any exception is logged and swallowed, so callers
        /// cannot tell from the return that initialisation failed.
        /// </summary>
        public void Initialize()
        {
            try
            {
                if (ConfigurationManager == null)
                {
                    throw new InvalidOperationException(@"ConfigurationManager should be set prior calling Initialize method.");
                }

                InitializeRecentHosts();
                ColumnContextMenuItems.Initialize();
                InitializeThresholds();
                // After this subscription, later changes to host history, whois or threshold
                // settings are picked up by HandleConfigurationChanged.
                ConfigurationManager.ConfigurationChanged += HandleConfigurationChanged;

                // Set before the port defaults and whois settings are applied, so an exception in
                // those later steps still leaves the view marked as initialised.
                _isInitialized = true;

                // Applies the port rules for the protocol loaded from the session settings, e.g. a
                // random source port if that option is on.
                SetDefaultValueForSourceAndDestPort();

                WhoisSettings = ConfigurationManager.GetConfiguration<ASResolverSettings>();

                // Grid refreshes begin only now that thresholds and column settings are loaded.
                _updateGridTimer.Start();
            }
            catch (Exception exception)
            {
                // The failure is only written to the trace output; the view stays up without the
                // settings that were not loaded.
                Trace.TraceError("Error in session initializing. {0}", exception.Message);
            }
        }

        /// <summary>
        /// Stops the periodic grid refresh; event subscriptions made in the constructor and
        /// Initialize stay in place.
        /// </summary>
        public void ShutDown()
        {
            _updateGridTimer.Stop();
        }

        /// <summary>
        /// Binds RecentHosts to the collection held by the stored history settings, so inserts made
        /// by AddHostNameToHistory change that same collection.
        /// </summary>
        private void InitializeRecentHosts()
        {
            var recentHostsSettings = ConfigurationManager.GetConfiguration<TraceHostsHistorySettings>();
            RecentHosts = recentHostsSettings.RecentHosts;
        }

        /// <summary>
        /// Matches the short type name with an ordinal comparison and reloads only the setting that
        /// changed; other type names are ignored.
        /// </summary>
        private void HandleConfigurationChanged(object sender, string typename)
        {
            if (string.CompareOrdinal(typename, typeof(TraceHostsHistorySettings).Name) == 0) 
            {
                InitializeRecentHosts();
            }
            else if (string.CompareOrdinal(typename, typeof(ASResolverSettings).Name) == 0)
            {
                WhoisSettings = ConfigurationManager.GetConfiguration<ASResolverSettings>();
            }
            else if (string.CompareOrdinal(typename, typeof(ThresholdsSettings).Name) == 0)
            {
                InitializeThresholds();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread every second.
        /// </summary>
        private void UpdateGridTimerElapsedHandler(object sender, ElapsedEventArgs e)
        {
            // Queued asynchronously so the timer thread does not wait for the statistics and
            // topology update.
            DispatcherHelper.UIDispatcher.BeginInvoke(new Action(UpdateNodes));
            // Invoked synchronously so the Start button's enabled state follows session status
            // changes that happened since the last tick.
            DispatcherHelper.UIDispatcher.Invoke(new Action(((RelayCommand)StartCommand).FireExecuteChanged));
        }

        /// <summary>
        /// Resets the session logger first and then empties the text, so messages already logged
        /// for an earlier trace are not shown again.
        /// </summary>
        private void ClearLogsCache()
        {
            _session.Logger.Reset();

            LogText = String.Empty;
        }

        /// <summary>
        /// Feeds the session's current nodes and status into the statistics manager, then refreshes
        /// the topology view; called only on the UI dispatcher.
        /// </summary>
        private void UpdateNodes()
        {
            StatisticsManager.Update(Session.Nodes, SessionStatus);
            TopologyManager.Update();
        }

        private string CheckHostName()
        {

            var isEmpty = String.IsNullOrWhiteSpace(HostName);
            var isInvalid = false;
            string ipOrDns = null;

            if (!isEmpty)
            {
                // Text that is not four dot-separated byte values is treated as a DNS name.
                if(!ValidateIP(HostName))
                {
                    //it isn't IP-address, check DNS

                    try
                    {
                        // Wrapping the input in an http URI lets Uri extract the host part, so
                        // input such as "example.com/path" yields just the host.
                        var uri = new Uri(string.Format("http://{0}", HostName));

                        // IdnMapping converts an internationalised host to its ASCII form, which
                        // is what DNS resolution and the session need.
                        var idn = new IdnMapping();
                        var host = idn.GetAscii(uri.DnsSafeHost);
                        // The lookup result is discarded; the call only proves the name resolves,
                        // and a failure raises an exception that marks the host invalid.
                        Dns.GetHostEntry(host);

                        ipOrDns = host;
                    }
                    catch (Exception exception)
                    {
                        Trace.TraceError("Error in DNS resolving. {0}", exception.Message);
                        isInvalid = true;
                    }
                }
                else
                {
                    //check 0.0.0.0
                    if (string.CompareOrdinal("0.0.0.0", HostName) == 0)
                    {
                        // The unspecified address passes the dotted-quad check but is rejected as
                        // a trace target.
                        isInvalid = true;
                    }
                    else
                    {
                        ipOrDns = HostName;
                    }
                }
            }
            else
            {
                // Empty or whitespace-only input is invalid without any lookup.
                isInvalid = true;
            }

            if (isInvalid)
            {
                // Raising HostName's change after setting the error makes the binding re-query the
                // error and show it.
                SetError(HostNameChangeArgs.PropertyName, Resources.RouteStatsViewModelInvalidHostNameString);

                OnPropertyChanged(HostNameChangeArgs);
            }

            return ipOrDns;
        }

        /// <summary>
        /// Builds a fresh settings object with defaults, replaces its host list with the current
        /// collection and stores it through the configuration manager.
        /// </summary>
        private void SaveRecentHosts()
        {
            var recentHostsSettings = new TraceHostsHistorySettings();
            recentHostsSettings.SetDefault();

            recentHostsSettings.RecentHosts = RecentHosts;
            ConfigurationManager.SetConfiguration(recentHostsSettings);
        }

        /// <summary>
        /// New hosts are inserted at the front so the list runs newest first; a host already in the
        /// list is neither moved nor saved again.
        /// </summary>
        private void AddHostNameToHistory(string hostName)
        {
            if(!RecentHosts.Contains(hostName))
            {
                _recentHosts.Insert(0, HostName);
                SaveRecentHosts();
            }
        }

        /// <summary>
        /// Goes through the ThresholdsSettings property so the statistics manager receives the
        /// loaded thresholds as well.
        /// </summary>
        private void InitializeThresholds()
        {
            ThresholdsSettings = ConfigurationManager.GetConfiguration<ThresholdsSettings>();
        }

        /// <summary>
        /// Relays session status changes to the UI as a SessionStatus change notification.
        /// </summary>
        private void SessionStatusChangedHandler(object sender, ItemEventArgs<SessionStatus> e)
        {
            OnPropertyChanged(SessionStatusChangeArgs);
        }

        /// <summary>
        /// Bounds are inclusive, e.g. with 1 to 255 the value 255 passes and 0 fails; the old error
        /// is removed first so a corrected value clears the message.
        /// </summary>
        private bool CheckInt(string propName, int value, int minValue, int maxValue, string valueErrorText)
        {
            RemoveError(propName);

            if (value > maxValue || value < minValue)
            {
                SetError(propName, valueErrorText);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Recomputes both ports and then adjusts the automatic flags for the current protocol;
        /// called on each protocol change and once during Initialize.
        /// </summary>
        private void SetDefaultValueForSourceAndDestPort()
        {
            SetDefaultValueForSourcePort();
            SetDefaultValueForDestinationPort();

            // Setting these flags can call the port setters again through IsSourcePortRandom and
            // IsDestinationPortDefault; under ICMP that simply rewrites 0.
            UpdateTraceTypeAutoProperties();
        }

        /// <summary>
        /// ICMP has no ports, so the source port is forced to 0; otherwise a port is drawn only
        /// when the random option is on, and a manual port is left alone.
        /// </summary>
        private void SetDefaultValueForSourcePort()
        {
            if (Protocol == EnumPingerType.IcmpPinger)
            {
                SourcePort = 0;
                return;
            }

            if (IsSourcePortRandom)
            {
                Random rand = new Random();
                // Random.Next excludes its upper bound, so the port lies from MinSourcePort up to
                // MaxSourcePort minus one.
                SourcePort = (ushort)rand.Next(Constants.UI.MinSourcePort, Constants.UI.MaxSourcePort);
            }
        }

        /// <summary>
        /// Like the source port, 0 for ICMP; otherwise the default flag selects the UDP or TCP
        /// default destination port from Constants.UI.
        /// </summary>
        private void SetDefaultValueForDestinationPort()
        {
            if (Protocol == EnumPingerType.IcmpPinger)
            {
                DestinationPort = 0;
                return;
            }

            if (IsDestinationPortDefault)
            {
                if (Protocol == EnumPingerType.UdpPinger)
                {
                    DestinationPort = Constants.UI.UdpDestinationPort;
                }
                else if (Protocol == EnumPingerType.TcpPinger)
                {
                    DestinationPort = Constants.UI.TcpDestinationPort;
                }
            }
        }

        /// <summary>
        /// ICMP turns every automatic option on; UDP turns only the TCP ping type back to its
        /// default; TCP leaves the user's choices unchanged.
        /// </summary>
        private void UpdateTraceTypeAutoProperties()
        {
            if (Protocol == EnumPingerType.IcmpPinger)
            {
                IsSourcePortRandom = true;
                IsDestinationPortDefault = true;
                IsTcpPingTypeDefault = true;
                return;
            }

            if (Protocol == EnumPingerType.UdpPinger)
            {
                IsTcpPingTypeDefault = true;
            }
        }

        /// <summary>
        /// Appends each newly added log message as its own line; removals and resets of the
        /// collection bring no NewItems and are ignored, so ClearLogsCache empties the text itself.
        /// </summary>
        private void HandleLogMessagesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var message in e.NewItems.Cast<ILogMessage>())
                {
                    LogText += string.Format("{0}{1}", message, Environment.NewLine);
                }
            }
        }

        /// <summary>
        /// In single and continuous modes each new trace starts with an empty log, so only messages
        /// from the latest trace are shown; other session types keep accumulating.
        /// </summary>
        private void HandleTraceAdded(object sender, ItemEventArgs<ITracert> e)
        {
            if ((SessionType == SessionType.Single) || (SessionType == SessionType.Continuous))
            {
                ClearLogsCache();    
            }
        }

        private static bool ValidateIP(string strIPAddressField)
        {
            if (String.IsNullOrWhiteSpace(strIPAddressField))
            {
                return false;
            }
            // Splitting "1.2.3.4.5" gives five parts, so any count other than four fails.
            string[] ipNodesStr = strIPAddressField.Split('.');
            if (ipNodesStr.Length != 4)
            {
                return false;
            }

            return IsValidIPPart(ipNodesStr[0])
                && IsValidIPPart(ipNodesStr[1])
                && IsValidIPPart(ipNodesStr[2])
                && IsValidIPPart(ipNodesStr[3]);
        }

        /// <summary>
        /// A part is valid when it parses as a byte, which limits each octet to 0 through 255.
        /// </summary>
        private static bool IsValidIPPart(string s)
        {
            if (String.IsNullOrWhiteSpace(s))
            {
                return false;
            }

            byte res;
            return byte.TryParse(s, out res);
        }

        private void UpdateLatencyTreshold()
        {
            Messenger.Default.Send(new UpdateLatencyRangeBindingMessage());
        }

        /// <summary>
        /// Empties the target report before a new StartExecute run begins adding to it.
        /// </summary>
        private void ClearTargetInfo()
        {
            TargetInfoText = string.Empty;
        }

        /// <summary>
        /// Runs on a thread-pool task started by StartExecute and builds the report by appending to
        /// TargetInfoText section by section: target, DNS, whois, then geocode.
        /// </summary>
        private void GetTargetInformation(object hostName)
        {  
            // The state object is the host string returned by CheckHostName, either an IPv4 text
            // or an ASCII DNS name.
            var hostNameStr = hostName.ToString();
            try
            {
                TargetInfoText += String.Format("{0} is specified as target.", hostNameStr);
                TargetInfoText += Environment.NewLine;
                TargetInfoText += Environment.NewLine;
                
                // The address used for whois and geocode lookups; failure to resolve skips all
                // later sections and ends the report with the general error text.
                IPAddress targetIP = GetTargetIP(hostNameStr);

                // A DNS failure appends an error line but lets the whois and geocode sections
                // still run.
                try
                {
                    TargetInfoText += Resources.RouteStatsViewModelGetTargetInformationDnsLookup;
                    TargetInfoText += Environment.NewLine;
                    TargetInfoText += Environment.NewLine;
                    
                    //look for DNS records
                    TargetInfoText += GetExtendedDnsInfo(hostNameStr);
                }
                catch (Exception)
                {
                    TargetInfoText += Resources.RouteStatsViewModeGetTargetInformationError;
                }
                
                TargetInfoText += Environment.NewLine;
                

                // The provider is built from the whois settings loaded in Initialize or refreshed
                // by HandleConfigurationChanged.
                IWhoisProvider whoisProvider = _whoisProviderFactory.CreateWhoisProvider(_whoisSettings);

                TargetInfoText += String.Format(Resources.RouteStatsViewModelGetTargetInformationWhoisFormat, Environment.NewLine);
                // An unrecognised source makes GetWhoisSoureTypeString throw, which ends the
                // report through the outer catch.
                TargetInfoText += String.Format("Whois source: {0}", GetWhoisSoureTypeString(_whoisSettings.SourceType));
                TargetInfoText += Environment.NewLine;
                TargetInfoText += Environment.NewLine;
                try
                {
                    //look for whois
                    TargetInfoText += whoisProvider.GetWhoisResponse(targetIP);
                }
                catch (Exception)
                {
                    TargetInfoText += Resources.RouteStatsViewModeGetTargetInformationError;
                }

                TargetInfoText += Environment.NewLine;

                // The geocode reply is XML; a null result is reported as having no information
                // instead of being parsed.
                var geoCodeProvider = new GeoCodeWhoisProvider();
                XElement geoCode = geoCodeProvider.ResolveGeoCode(targetIP);
                TargetInfoText += String.Format(Resources.RouteStatsViewModelGetTargetInformationGeoCodeFormat, Environment.NewLine);
                if (CheckXml(geoCode))
                {
                    TargetInfoText += ParseXml(geoCode);
                }
                else
                {
                    TargetInfoText += Resources.RouteStatsViewModelGetTargetInformationNoInfo;
                }
            }
            catch (Exception)
            {
                // Catches failures from the target address lookup, provider creation, source
                // naming or geocode step; text appended before the failure stays in the report.
                TargetInfoText += Resources.RouteStatsViewModelGetTargetInformationError;
            }
        }

        /// <summary>
        /// Maps each supported whois source to its display label for the report; any other value
        /// throws.
        /// </summary>
        private string GetWhoisSoureTypeString(WhoisSource whoisSource)
        {
            string res;
            switch (whoisSource)
            {
                case WhoisSource.PrefixWhois:
                    res = "Prefix Whois";
                    break;
                case WhoisSource.RIPENCC:
                    res = "RIPE NCC";
                    break;
                case WhoisSource.TeamCymru:
                    res = "Team Cymru";
                    break;
                default:
                    throw new ArgumentOutOfRangeException("whoisSource");
            }

            return res;
        }

        /// <summary>
        /// Dotted-quad text is parsed directly without DNS; a name resolves to its first returned
        /// address, and an empty result makes First throw.
        /// </summary>
        private IPAddress GetTargetIP(string hostName)
        {
            if (ValidateIP(hostName))
            {
                return IPAddress.Parse(hostName);
            }

            return GetAdresses(hostName).First();
        }

        /// <summary>
        /// For an IP target it lists reverse names and each name's forward addresses, printing
        /// "None" when no name is found; for a host name it lists each forward address with its
        /// reverse names indented.
        /// </summary>
        private string GetExtendedDnsInfo(string hostName)
        {
            StringBuilder sb = new StringBuilder();
            if (ValidateIP(hostName))
            {
                sb.AppendLine("Reverse DNS (PTR-record):");
                sb.AppendLine();
                int hostCounter = 0;
                IPAddress ipaddr = GetTargetIP(hostName);
                // GetHosts returns an empty array when the address has no PTR record, so the loop
                // body does not run and hostCounter stays 0.
                foreach (var host in GetHosts(ipaddr))
                {
                    hostCounter++;
                    sb.AppendLine(host);
                    IPAddress[] hostIps = GetAdresses(host);
                    foreach (var hostIp in hostIps)
                    {
                        sb.AppendLine(String.Format("{0}{1}", "\tIP:", hostIp));
                    }
                }

                if (hostCounter == 0)
                {
                    sb.AppendLine("None");
                }
            }
            else
            {
                // Each address is printed on its own line, followed by its reverse names prefixed
                // with a tab and "Host:".
                sb.AppendLine("Forward DNS (A-records):");
                sb.AppendLine();
                IPAddress[] addresses = GetAdresses(hostName);
                foreach (var ip in addresses)
                {
                    sb.AppendLine(ip.ToString());
                    foreach (var host in GetHosts(ip))
                    {
                        sb.AppendLine(String.Format("{0}{1}", "\tHost:", host));
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Resolves the name with the system resolver and returns every address it reports.
        /// </summary>
        private IPAddress[] GetAdresses(string hostName)
        {
            return Dns.GetHostAddresses(hostName);
        }

        /// <summary>
        /// Reverse-resolves an address into its primary name followed by its aliases.
        /// </summary>
        private string[] GetHosts(IPAddress ipAddress)
        {
            IPHostEntry hostEntry;
            try
            {
                hostEntry = Dns.GetHostEntry(ipAddress);
            }
            catch (System.Net.Sockets.SocketException exception)
            {
                // Only "host not found" counts as an empty answer; any other socket error is
                // rethrown to the caller, which reports the DNS section as failed.
                if (exception.SocketErrorCode != System.Net.Sockets.SocketError.HostNotFound)
                {
                    throw;
                }

                // the address has no PTR record
                return new string[0];
            }

            // The primary host name comes first, e.g. a name with two aliases gives a
            // three-element array.
            return new[] { hostEntry.HostName }.Concat(hostEntry.Aliases).ToArray();
        }

        /// <summary>
        /// The only check is that a reply exists; the XML structure is examined later by ParseXml.
        /// </summary>
        private bool CheckXml(XElement xml)
        {
            if (xml == null)
                return false;

            return true;
        }

        /// <summary>
        /// Walks gml:featureMember, then Hostip, and appends the place name, country name and
        /// coordinates when each is present; Element returns only the first match at each level.
        /// </summary>
        private string ParseXml(XElement xml)
        {
            // The report starts with the source label, then one line per item that was found.
            var stringBuilder = new StringBuilder(Resources.RouteStatsViewModelParseXmlGeoCodeSource);

            var foundSomething = false;

            var featureMemberName = XName.Get("featureMember", gmlNameSpace);

            var featureMemberElement = xml.Element(featureMemberName);
            if (featureMemberElement != null)
            {
                
                // Hostip is looked up without a namespace, unlike the GML elements around it.
                var hostipElem = featureMemberElement.Element("Hostip");
                if (hostipElem != null)
                {
                    //name

                    var ipNameName = XName.Get("name", gmlNameSpace);

                    var ipNameElem = hostipElem.Element(ipNameName);
                    if (ipNameElem != null)
                    {
                        stringBuilder.AppendLine(ipNameElem.Value);
                        foundSomething = true;
                    }

                    //countryname

                    var countryNameElem = hostipElem.Element("countryName");

                    if (countryNameElem != null)
                    {
                        stringBuilder.AppendLine(countryNameElem.Value);
                        foundSomething = true;
                    }

                    //coordinates
                    
                    var coordinates = GetLocation(hostipElem);
                    if (!string.IsNullOrEmpty(coordinates))
                    {
                        stringBuilder.AppendLine(String.Format(Resources.RouteStatsViewModelParseXmlCoordinatesLabel, coordinates));
                        foundSomething = true;
                    }
                }
            }

            // Without any of the three items the report gets a no-information line instead of an
            // empty section.
            if(!foundSomething)
            {
                stringBuilder.AppendLine(Resources.RouteStatsViewModelParseXmlNoInfo);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Follows ipLocation, gml:pointProperty, gml:Point and gml:coordinates, returning the
        /// coordinate text or an empty string if any level is missing.
        /// </summary>
        private string GetLocation(XElement hostip)
        {
            var res = string.Empty;

            var ipLocationName = XName.Get("ipLocation");

            var ipLocationElem = hostip.Element(ipLocationName);
            if (ipLocationElem != null)
            {
                //pointproperty
                var pointPropertyName = XName.Get("pointProperty", gmlNameSpace);
                var pointPropetryElem = ipLocationElem.Element(pointPropertyName);
                if (pointPropetryElem != null)
                {
                    //point
                    var pointName = XName.Get("Point", gmlNameSpace);
                    var pointElem = pointPropetryElem.Element(pointName);

                    if (pointElem != null)
                    {
                        //coord
                        var coodsName = XName.Get("coordinates", gmlNameSpace);
                        var coodsElem = pointElem.Element(coodsName);

                        if (coodsElem != null)
                        {
                            res = coodsElem.Value;
                        }
                    }
                }
            }

            return res;
        }

        
        #region Helper methods

        private string GetStringFromNode(IUINodeInfo node)
        {
            var sb = new StringBuilder();
            foreach (var columnId in ColumnContextMenuItems.ColumnSettings.ShownColumns)
            {
                sb.AppendFormat("| {0} ", GetStringById(node, columnId));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Formats one node value for a column; missing nullable counts or statistics become empty
        /// strings, and an unknown column id throws, which the copy loop treats as a skipped row.
        /// </summary>
        private string GetStringById(IUINodeInfo node, ColumnID id)
        {
            string res;
            switch (id)
            {
                case ColumnID.Hop:
                    res = node.Hop.ToString();
                    break;
                case ColumnID.HostName:
                    res = node.HostName;
                    break;
                case ColumnID.HostIP:
                    res = node.HostIPText;
                    break;
                case ColumnID.Lost:
                    res = GetLostValue(node).ToString();
                    break;
                case ColumnID.LossPercent:
                    var lostPercent = GetLossPercentValue(node);
                    // "P1" formats a fraction as a percentage with one decimal, e.g. 0.3 becomes
                    // 30.0 with the culture's percent sign.
                    res = lostPercent.HasValue ? lostPercent.Value.ToString("P1") : string.Empty;
                    break;
                case ColumnID.Received:
                    res = node.PacketsReceived.HasValue ? node.PacketsReceived.Value.ToString() : string.Empty;
                    break;
                case ColumnID.ReceiptPercent:
                    var lostPerc = GetLossPercentValue(node);
                    // Receipt is shown as the complement of loss, e.g. loss 0.3 gives 70.0
                    // percent.
                    res = lostPerc.HasValue ? (1 - lostPerc.Value).ToString("P1") : string.Empty;
                    break;
                case ColumnID.Sent:
                    res = node.PacketsSent.ToString();
                    break;
                case ColumnID.Last:
                    res = node.LastRtt.ToString();
                    break;
                case ColumnID.Best:
                    res = node.BestRtt.ToString();
                    break;
                case ColumnID.Worst:
                    res = node.WorstRtt.ToString();
                    break;
                case ColumnID.Average:
                    var avg = node.AverageRtt;
                    // Average round-trip time is shown without decimals and standard deviation
                    // with one decimal.
                    res = avg.HasValue ? node.AverageRtt.Value.ToString("F0") : string.Empty;
                    break;
                case ColumnID.StdDev:
                    var stdDev = node.StandardDeviationRtt;
                    res = stdDev.HasValue ? node.StandardDeviationRtt.Value.ToString("F1") : string.Empty;
                    break;
                case ColumnID.ASNumber:
                    res = node.ASNumber.ToString();
                    break;
                case ColumnID.ASName:
                    res = node.ASName;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("id");
            }
            return res;
        }

        /// <summary>
        /// Lost packets equal sent minus received, e.g. 10 sent and 7 received give 3; null when
        /// either count is unknown.
        /// </summary>
        private int? GetLostValue(IUINodeInfo node)
        {
            int? res;
            var sent = node.PacketsSent;
            var rec = node.PacketsReceived;
            if (sent.HasValue && rec.HasValue)
            {
                res = sent.Value - rec.Value;
            }
            else
            {
                res = null;
            }
            return res;
        }

        /// <summary>
        /// Loss fraction equals lost divided by sent, e.g. 3 lost of 10 sent gives 0.3; null when
        /// either value is missing.
        /// </summary>
        private double? GetLossPercentValue(IUINodeInfo node)
        {
            double? res;
            var lostVal = GetLostValue(node);
            // Multiplying the nullable int by 1.0 turns it into a nullable double, so the later
            // division is floating point and a null stays null.
            var lostDouble = 1.0 * lostVal;
            var sent = node.PacketsSent;
            if (lostDouble.HasValue && sent.HasValue)
            {
                // Because this is floating-point division, zero sent packets give NaN instead of
                // throwing.
                res = lostDouble.Value / sent.Value;
            }
            else
            {
                res = null;
            }
            return res;
        }
        #endregion

        #endregion
    }
}
