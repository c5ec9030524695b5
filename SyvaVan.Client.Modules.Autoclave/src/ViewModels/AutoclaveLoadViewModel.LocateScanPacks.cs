using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    /// <summary>
    /// The locate button of the load screen: opens the pack lookup popup for packs ready to be
    /// loaded into an autoclave, leaving out the packs already in the load; the chosen pack comes
    /// back to SetSelectedScannedCode. Also the autoclave notes the screen offers.
    /// </summary>
    public partial class AutoclaveLoadViewModel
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

        private void InitAutoclaveNoteLookUp()
        {
            AddAsyncInitAction(callback => _lookupDataService.GetAllAutoclaveNotes(callback, false),
                list => AutoclaveNotes = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description)));
        }
    }

    /// <summary>
    /// Pack statuses the autoclave locate lookups offer: packed and waiting for an autoclave.
    /// </summary>
    internal static class AutoclaveLocateStatuses
    {
        public static TrackedEntityStatusEnum[] ReadyForAutoclave
        {
            get
            {
                return new[]
                {
                    TrackedEntityStatusEnum.PackedReadyForLoadingAutoclave,
                    TrackedEntityStatusEnum.ReadyForLoadingAutoclave,
                    TrackedEntityStatusEnum.PackIAPAutoclavePending
                };
            }
        }
    }
}
