namespace SyvaVan.Client.Infrastructure.Services
{
    using System;
    using System.Threading;
    using System.Timers;

    /// <summary>
    /// A repeating timer that calls its callback every Interval milliseconds while started. The
    /// callback runs on the synchronization context the timer was created on (the UI thread of a
    /// view model), or on a pool thread when there is none.
    /// </summary>
    public sealed class TimerInstance : IDisposable
    {
        private readonly System.Timers.Timer _timer;
        private readonly Action _callback;
        private readonly SynchronizationContext _context;
        private readonly bool _isTicking;

        public TimerInstance(double interval, Action callback)
        {
            _callback = callback;
            _context = SynchronizationContext.Current;
            // A timer with no positive interval (a refresh rate never set) never ticks.
            _timer = new System.Timers.Timer(interval > 0 ? interval : TimerService.DefaultInterval) { AutoReset = true };
            _isTicking = interval > 0;
            _timer.Elapsed += OnElapsed;
        }

        public double Interval
        {
            get { return _timer.Interval; }
        }

        public void Start()
        {
            if (_isTicking)
            {
                _timer.Start();
            }
        }

        public void Stop()
        {
            _timer.Stop();
        }

        public bool IsRunning()
        {
            return _timer.Enabled;
        }

        public void Dispose()
        {
            _timer.Stop();
            _timer.Dispose();
        }

        private void OnElapsed(object sender, ElapsedEventArgs e)
        {
            if (!_timer.Enabled)
            {
                return;
            }

            if (_context != null)
            {
                _context.Post(state => { if (_timer.Enabled) { _callback(); } }, null);
            }
            else
            {
                _callback();
            }
        }
    }
}
