namespace SyvaVan.Client.Infrastructure.Services
{
    using System;
    using System.ComponentModel.Composition;
    using Microsoft.Practices.Prism.Events;
    using SyvaVan.Client.Infrastructure.Events;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Core;
    using SyvaVan.Common.Responses.Core;
    using SyvaVan.Common.TransferObjects.Core;

    /// <summary>
    /// Bulk updates larger than the BackgroundProcessTrigger system setting run on the server as
    /// background processes. Starting one records it on the server and publishes its id
    /// (BackgroundProcessStartedEvent) so the view that asked can send its update under that id;
    /// the process is then read again every BackgroundProcessRefreshRate seconds until it has
    /// processed its whole quantity (BackgroundProcessCompletedEvent).
    /// </summary>
    [Export(typeof(IBackgroundProcessService))]
    public sealed class BackgroundProcessService : IBackgroundProcessService
    {
        private readonly IDispatcherService _dispatcherService;
        private readonly ISettingsService _settingsService;
        private readonly IEventAggregator _eventAggregator;
        private readonly ITimerService _timerService;

        [ImportingConstructor]
        public BackgroundProcessService(IDispatcherService dispatcherService, ISettingsService settingsService, IEventAggregator eventAggregator, ITimerService timerService)
        {
            _dispatcherService = dispatcherService;
            _settingsService = settingsService;
            _eventAggregator = eventAggregator;
            _timerService = timerService;
        }

        public void StartBackgroundProcess(BackgroundProcessEnum process, int quantityToUpdate)
        {
            _dispatcherService.DispatchRequest<CreateBackgroundProcessRequest, BackgroundProcessResponse>(
                new CreateBackgroundProcessRequest
                {
                    Entity = new BackgroundProcessDTO
                    {
                        BackgroundProcess = process,
                        TotalQuantity = quantityToUpdate,
                        ProcessedQuantity = 0
                    }
                },
                response =>
                {
                    if (response.Entity != null)
                    {
                        _eventAggregator.GetEvent<BackgroundProcessStartedEvent>().Publish(response.Entity.Id);
                        WatchProcess(response.Entity.Id);
                    }
                });
        }

        /// <summary>
        /// Reads the process every refresh period (at least one second) until it is complete.
        /// </summary>
        private void WatchProcess(Guid backgroundProcessId)
        {
            int refreshSeconds = Math.Max(1, _settingsService.GetSystemSettingInteger(SystemSettingEnum.BackgroundProcessRefreshRate));
            TimerInstance timer = null;
            timer = _timerService.Create(refreshSeconds * 1000, () =>
            {
                timer.Stop();
                _dispatcherService.DispatchRequest<GetBackgroundProcessRequest, BackgroundProcessResponse>(
                    true,
                    new GetBackgroundProcessRequest { EntityId = backgroundProcessId },
                    response =>
                    {
                        BackgroundProcessDTO process = response.Entity;
                        if (process == null)
                        {
                            // The server no longer knows the process: stop watching it.
                            timer.Dispose();
                        }
                        else if (process.ProcessedQuantity >= process.TotalQuantity)
                        {
                            timer.Dispose();
                            _eventAggregator.GetEvent<BackgroundProcessCompletedEvent>().Publish(backgroundProcessId);
                        }
                        else
                        {
                            timer.Start();
                        }
                    });
            });
            timer.Start();
        }

        /// <summary>
        /// True when the quantity is over the trigger; a trigger of 0 or less never applies.
        /// </summary>
        public bool IsBackgroundProcessOverTrigger(BackgroundProcessEnum process, int quantityToUpdate)
        {
            int trigger = _settingsService.GetSystemSettingInteger(SystemSettingEnum.BackgroundProcessTrigger);
            return trigger > 0 && quantityToUpdate > trigger;
        }

        public string GetConfimationMessage(int quantityToUpdate)
        {
            return string.Format(
                "{0} records will be updated.{1}{1}The update will run as a background process and you will be told when it has finished.{1}{1}Do you want to continue?",
                quantityToUpdate,
                Environment.NewLine);
        }
    }
}
