namespace SyvaVan.Client.Infrastructure.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Common.Requests.Inventory;
    using SyvaVan.Common.Responses.Inventory;
    using SyvaVan.Common.TransferObjects.Inventory;

    /// <summary>
    /// Shows the alerts set on scanned packs. Each alert found for the packs in the scanned area is
    /// shown in the AlertScanView popup, one after the other, and must be acknowledged by an
    /// operator scan; the acknowledged alerts are then saved. A pack whose alert locks it may not
    /// proceed.
    /// </summary>
    [Export(typeof(IPackAlertService))]
    public sealed class PackAlertService : IPackAlertService
    {
        public const string AlertRegionName = "PopupRegion";
        public const string AlertViewName = "AlertScanView";

        private readonly IDispatcherService _dispatcherService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IRegionManager _regionManager;

        [ImportingConstructor]
        public PackAlertService(IDispatcherService dispatcherService, IEventAggregator eventAggregator, IRegionManager regionManager)
        {
            _dispatcherService = dispatcherService;
            _eventAggregator = eventAggregator;
            _regionManager = regionManager;
        }

        public void GetPackAlerts(PackAlertRequirement packAlertRequirement)
        {
            var filter = new PackAlertFilterDTO
            {
                PackDetailId = packAlertRequirement.PackDetailId,
                PackDetailIds = packAlertRequirement.PackDetailIds,
                ScannedArea = packAlertRequirement.ScannedArea
            };

            _dispatcherService.DispatchRequest<SearchPackAlertScanRequest, PackAlertScanResponse>(
                new SearchPackAlertScanRequest { filter = filter },
                response =>
                {
                    var alerts = response.Entities != null ? response.Entities.ToList() : new List<PackAlertScanDTO>();

                    if (alerts.Count == 0)
                    {
                        Answer(packAlertRequirement, new List<PackAlertScanDTO>());
                        return;
                    }

                    ShowAlerts(packAlertRequirement, new Queue<PackAlertScanDTO>(alerts), new List<PackAlertScanDTO>());
                });
        }

        /// <summary>
        /// Shows the next alert; once every alert has been acknowledged they are saved and the
        /// requirement is answered.
        /// </summary>
        private void ShowAlerts(PackAlertRequirement requirement, Queue<PackAlertScanDTO> alerts, List<PackAlertScanDTO> acknowledged)
        {
            if (alerts.Count == 0)
            {
                SaveAlerts(requirement, acknowledged);
                return;
            }

            PackAlertScanDTO alert = alerts.Dequeue();
            alert.ScannedArea = requirement.ScannedArea;

            var alertEvent = _eventAggregator.GetEvent<CompositePresentationEvent<PackAlertScanDTO>>();
            Action<PackAlertScanDTO> onAcknowledged = null;
            onAcknowledged = scanned =>
            {
                alertEvent.Unsubscribe(onAcknowledged);
                acknowledged.Add(scanned ?? alert);
                ShowAlerts(requirement, alerts, acknowledged);
            };
            alertEvent.Subscribe(onAcknowledged);

            // The alert view takes its alert from the region's context.
            _regionManager.Regions[AlertRegionName].Context = alert;
            _regionManager.RequestNavigate(AlertRegionName, new Uri(AlertViewName, UriKind.Relative));
        }

        private void SaveAlerts(PackAlertRequirement requirement, List<PackAlertScanDTO> acknowledged)
        {
            _dispatcherService.DispatchRequest<SavePackAlertsScanRequest, SavePackAlertsScanResponse>(
                new SavePackAlertsScanRequest
                {
                    Entities = acknowledged,
                    ScannedArea = requirement.ScannedArea
                },
                response => Answer(requirement, acknowledged));
        }

        /// <summary>
        /// The packs may proceed when no alert locks them; the locking alerts' messages are the
        /// reason given otherwise.
        /// </summary>
        private static void Answer(PackAlertRequirement requirement, List<PackAlertScanDTO> alerts)
        {
            List<PackAlertScanDTO> locking = alerts.Where(a => a.IsLocked).ToList();
            bool canProceed = locking.Count == 0;
            string info = string.Join(Environment.NewLine, locking.Select(a => a.FlagMessage).Where(m => !string.IsNullOrEmpty(m)));
            if (!canProceed && info.Length == 0)
            {
                info = "The pack is locked by an alert";
            }

            if (requirement.Callback != null)
            {
                requirement.Callback(canProceed, info);
            }

            if (requirement.ListCallback != null)
            {
                requirement.ListCallback(canProceed, info, locking.Select(a => a.PackDetailId).Distinct().ToList());
            }
        }
    }
}
