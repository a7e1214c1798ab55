using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using RENSAVIK.Engine.Pingers;
using RENSAVIK.Foundation.Definitions;

namespace RENSAVIK.Engine
{
    /// <summary>
    /// Сессия трассировки: выполняет задания трассировки в фоновом потоке согласно типу сессии
    /// </summary>
    public class TraceSession : ITraceSession
    {
        private readonly IPingerFactory _pingerFactory;

        private readonly List<ITracert> _traces = new List<ITracert>();

        private readonly object _locker = new object();

        private ITracert _currentTrace;

        private volatile bool _isStopRequested;

        private SessionStatus _status = SessionStatus.Stop;

        public TraceSession(IPingerFactory pingerFactory)
        {
            _pingerFactory = pingerFactory;
        }

        public SessionStatus Status
        {
            get { return _status; }
        }

        public event EventHandler<ItemEventArgs<ITracert>> TraceAdded;

        public event EventHandler SessionStatusChanged;

        public List<ITracert> GetTraces()
        {
            lock (_locker)
            {
                return new List<ITracert>(_traces);
            }
        }

        public void Start(SessionSettings sessionSettings, ILogger logger)
        {
            var settings = sessionSettings.Clone();
            lock (_locker)
            {
                _traces.Clear();
                _isStopRequested = false;
            }

            SetStatus(SessionStatus.Run);
            new Thread(() => Run(settings, logger)) { IsBackground = true, Name = "TraceSession" }.Start();
        }

        public void Stop()
        {
            lock (_locker)
            {
                _isStopRequested = true;
                if (_currentTrace != null)
                    _currentTrace.Cancel();
            }
        }

        // Single: TraceCount заданий; Timed: повторять их до истечения TraceTime; Continuous: до Stop.
        private void Run(SessionSettings settings, ILogger logger)
        {
            try
            {
                var endTime = DateTime.UtcNow + settings.TraceTime;
                do
                {
                    for (var i = 0; i < settings.TraceCount && !_isStopRequested; i++)
                    {
                        RunTrace(settings, logger);
                    }
                }
                while (!_isStopRequested &&
                       (settings.Type == SessionType.Continuous || (settings.Type == SessionType.Timed && DateTime.UtcNow < endTime)));
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error during trace. {0}", ex.Message);
            }
            finally
            {
                lock (_locker)
                {
                    _currentTrace = null;
                }

                SetStatus(SessionStatus.Stop);
            }
        }

        private void RunTrace(SessionSettings settings, ILogger logger)
        {
            var tracert = new Tracert(_pingerFactory, logger);
            lock (_locker)
            {
                if (_isStopRequested)
                    return;

                _traces.Add(tracert);
                _currentTrace = tracert;
            }

            var traceAdded = TraceAdded;
            if (traceAdded != null)
                traceAdded(this, new ItemEventArgs<ITracert>(tracert));

            tracert.DoTrace(settings);
        }

        private void SetStatus(SessionStatus status)
        {
            _status = status;
            var statusChanged = SessionStatusChanged;
            if (statusChanged != null)
                statusChanged(this, EventArgs.Empty);
        }
    }
}
