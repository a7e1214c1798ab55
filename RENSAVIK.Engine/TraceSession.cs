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

        // Each run has its own stop token, so a run that Start has replaced ends by itself.
        private CancellationTokenSource _stop = new CancellationTokenSource();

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
            Stop();
            CancellationToken stop;
            lock (_locker)
            {
                _traces.Clear();
                _stop = new CancellationTokenSource();
                stop = _stop.Token;
            }

            SetStatus(SessionStatus.Run);
            new Thread(() => Run(settings, logger, stop)) { IsBackground = true, Name = "TraceSession" }.Start();
        }

        public void Stop()
        {
            lock (_locker)
            {
                _stop.Cancel();
                if (_currentTrace != null)
                    _currentTrace.Cancel();
            }
        }

        // Single: TraceCount заданий; Timed: повторять их до истечения TraceTime; Continuous: до Stop.
        private void Run(SessionSettings settings, ILogger logger, CancellationToken stop)
        {
            try
            {
                var endTime = DateTime.UtcNow + settings.TraceTime;
                do
                {
                    for (var i = 0; i < settings.TraceCount && !stop.IsCancellationRequested; i++)
                    {
                        RunTrace(settings, logger, stop);
                    }
                }
                while (!stop.IsCancellationRequested &&
                       (settings.Type == SessionType.Continuous || (settings.Type == SessionType.Timed && DateTime.UtcNow < endTime)));
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error during trace. {0}", ex.Message);
            }
            finally
            {
                // A run that Start has replaced leaves the current trace and the status to the new run.
                bool isCurrentRun;
                lock (_locker)
                {
                    isCurrentRun = stop == _stop.Token;
                    if (isCurrentRun)
                        _currentTrace = null;
                }

                if (isCurrentRun)
                    SetStatus(SessionStatus.Stop);
            }
        }

        private void RunTrace(SessionSettings settings, ILogger logger, CancellationToken stop)
        {
            var tracert = new Tracert(_pingerFactory, logger);
            lock (_locker)
            {
                if (stop.IsCancellationRequested)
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
