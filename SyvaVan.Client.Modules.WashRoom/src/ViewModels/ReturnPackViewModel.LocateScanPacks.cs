using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// The locate button of the returns screen: opens the pack lookup popup for packs that can be
    /// returned, leaving out the packs already added; the chosen pack comes back to
    /// SetSelectedScannedCode.
    /// </summary>
    public sealed partial class ReturnPackViewModel
    {
        private void LocateScanPacks()
        {
            EventAggregator.GetEvent<Microsoft.Practices.Prism.Events.CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);

            var lookUp = new ScanPackLookUpFilterDTO
            {
                IsTrackable = null,
                PackStatus = WashAreaLocateStatuses.ReturnableToWashArea,
                AddedPackIds = _alreadyAddedPackIds
            };

            NavigateToView("PopupRegion", "ScanPackLookUpView", null, lookUp);
        }
    }
}
