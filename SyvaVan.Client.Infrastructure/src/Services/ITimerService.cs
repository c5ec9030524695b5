/*
 * Creates a TimerInstance around a callback, with or without an interval.
 */
using System;

namespace SyvaVan.Client.Infrastructure.Services
{
    public interface ITimerService
    {
        TimerInstance Create(double interval, Action callback);

        TimerInstance Create(Action callback);
    }
}
