namespace SyvaVan.Client.Infrastructure.Services
{
    using System;
    using System.ComponentModel.Composition;

    /// <summary>
    /// Creates stopped timers; the caller starts them.
    /// </summary>
    [Export(typeof(ITimerService))]
    public sealed class TimerService : ITimerService
    {
        /// <summary>
        /// Interval used when the caller names none: one second.
        /// </summary>
        public const double DefaultInterval = 1000;

        public TimerInstance Create(double interval, Action callback)
        {
            return new TimerInstance(interval, callback);
        }

        public TimerInstance Create(Action callback)
        {
            return new TimerInstance(DefaultInterval, callback);
        }
    }
}
