using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    /// <summary>
    /// The locate button of the trolley load screen: opens the pack lookup popup for packs ready
    /// to be loaded, leaving out the packs already on the trolley; the chosen pack comes back to
    /// SetSelectedScannedCode.
    /// </summary>
    public partial class AutoclaveTrolleyLoadViewModel
    {
        private void LocateScanPacks()
        {
            EventAggregator.GetEvent<CompositePresentationEvent<ScanPackLookUpResultDTO>>().Subscribe(SetSelectedScannedCode);

            var lookUp = new ScanPackLookUpFilterDTO
            {
                IsTrackable = null,
                PackStatus = AutoclaveLocateStatuses.ReadyForAutoclave,
                AddedPackIds = _alreadyAddedPackIds
            };

            NavigateToView(RegionNames.PopupRegion, "ScanPackLookUpView", null, lookUp);
        }
    }
}
