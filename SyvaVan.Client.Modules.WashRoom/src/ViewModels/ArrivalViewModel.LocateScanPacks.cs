using System.Linq;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// The locate button of the arrival screen: opens the pack lookup popup for packs still out
    /// of the department (on wards, in theatre or in transit back), leaving out the packs already
    /// in the arrival list; the chosen pack comes back to SetSelectedScannedCode.
    /// </summary>
    public sealed partial class ArrivalViewModel
    {
        private void LocateScanPacks()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);

            var lookUp = new ScanPackLookUpFilterDTO
            {
                IsTrackable = null,
                PackStatus = WashAreaLocateStatuses.ReturnableToWashArea,
                AddedPackIds = PacksToArrive.Select(p => p.Pack.Id).ToList()
            };

            NavigateToView("PopupRegion", "ScanPackLookUpView", null, lookUp);
        }
    }

    /// <summary>
    /// Pack statuses the wash area's locate lookups offer for packs coming back to be washed.
    /// </summary>
    internal static class WashAreaLocateStatuses
    {
        public static TrackedEntityStatusEnum[] ReturnableToWashArea
        {
            get
            {
                return new[]
                {
                    TrackedEntityStatusEnum.WithDepartment,
                    TrackedEntityStatusEnum.InTransitToDepartment,
                    TrackedEntityStatusEnum.InTransitToWard,
                    TrackedEntityStatusEnum.AtWardAwaitingRestock,
                    TrackedEntityStatusEnum.RestockedOnWard,
                    TrackedEntityStatusEnum.InChute,
                    TrackedEntityStatusEnum.InTransit,
                    TrackedEntityStatusEnum.InTransitBulkLoad,
                    TrackedEntityStatusEnum.TheatreWithTheatre,
                    TrackedEntityStatusEnum.TheatreInTransitToWashArea,
                    TrackedEntityStatusEnum.InTransitToWashAreaFromTheatre
                };
            }
        }
    }
}
