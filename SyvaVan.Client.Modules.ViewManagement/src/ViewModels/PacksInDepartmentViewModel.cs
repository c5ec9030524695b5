/*
 * A filter editor for packs still in the department. It builds a PackFilterDTO that excludes a
 * fixed set of statuses and limits processing sites to the user's default site. It also offers an
 * instrument pack item type lookup headed by an "ALL" entry whose id is Guid.Empty. InitViewData
 * shows "ALL" at once, replaces the list when the lookup service answers, and applies the
 * defaults. CreateDefaultFilter applies the same defaults and selects "ALL". LatestScanDate is
 * stored as the last second of the chosen day.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;

using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    [Export(typeof (IPacksInDepartmentViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class PacksInDepartmentViewModel : EditFilterSearchViewModel<PackFilterDTO>, IPacksInDepartmentViewModel
    {
        /// <summary>
        /// This lookup service is used only to load the instrument pack item types.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        private ObservableCollection<LookupHeaderDTO> _instrumentPackItemTypes;

        [ImportingConstructor]
        public PacksInDepartmentViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
        }

        public string Title
        {
            get { return "Items in Department"; }
        }
        public Guid? InstrumentPackItemTypeId
        {
            get
            {
                return Filter.InstrumentPackItemTypeId;
            }
            set
            {
                // The filter is written only on a change, but PropertyChanged is raised on every
                // set. Assigning Guid.Empty again after a reload therefore still refreshes
                // bindings.
                if (Filter.InstrumentPackItemTypeId != value)
                {
                    Filter.InstrumentPackItemTypeId = value;
                }

                RaisePropertyChanged(() => InstrumentPackItemTypeId);
            }
        }

        public DateTime? LatestScanDate
        {
            get
            {
                return Filter.LatestScanDate;
            }
            set
            {
                if (Filter.LatestScanDate != value)
                {
                    // The time is dropped and then 23:59:59 is added. A pick at 14:30 becomes
                    // 00:00 and then 23:59:59 on the same day. A null value stays null, because
                    // adding a TimeSpan to a null DateTime? gives null.
                    Filter.LatestScanDate = value.HasValue ? value.Value.Date : value;
                    //Extend the date to the end of the selected day.
                    var timeSpan = new TimeSpan(23, 59, 59);
                    Filter.LatestScanDate = Filter.LatestScanDate + timeSpan;
                    // Only raised on change; setting the extended value again compares equal and
                    // leaves the stored date as it is.
                    RaisePropertyChanged(() => LatestScanDate);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> InstrumentPackItemTypes
        {
            get
        {
            return _instrumentPackItemTypes;
        }

            set
            {
                if (_instrumentPackItemTypes != value)
                {
                    _instrumentPackItemTypes = value;
                    RaisePropertyChanged(() => InstrumentPackItemTypes);
                }
            }
        }

        private void SetFilterDefaultSettings()
        {
            // With no filter this returns without changes. CreateDefaultFilter calls it again
            // after base.CreateDefaultFilter.
            if (Filter == null)
                return;

            // The list is replaced on each call, so these 23 excluded statuses overwrite any
            // earlier exclusion list.
            Filter.PackStatusToExclude = new List<TrackedEntityStatusEnum>
                                                 {
                                                     TrackedEntityStatusEnum.LostInRfidGate
                                                     ,TrackedEntityStatusEnum.AvailableForUse
                                                     ,TrackedEntityStatusEnum.AtCustomer
                                                     ,TrackedEntityStatusEnum.InUseByCustomer
                                                     ,TrackedEntityStatusEnum.UsedByCustomer
                                                     ,TrackedEntityStatusEnum.Pending
                                                     ,TrackedEntityStatusEnum.Quarantined
                                                     ,TrackedEntityStatusEnum.ReadyForTransferToWard
                                                     ,TrackedEntityStatusEnum.TransferredToWard
                                                     ,TrackedEntityStatusEnum.TransferredToAtWard
                                                     ,TrackedEntityStatusEnum.ScannedAtWard
                                                     ,TrackedEntityStatusEnum.ContaminatedInTransit
                                                     ,TrackedEntityStatusEnum.GoodsInDiscarded
                                                     ,TrackedEntityStatusEnum.ReadyForTransferToSplitProcessingArea
                                                     ,TrackedEntityStatusEnum.Issued
                                                     ,TrackedEntityStatusEnum.ReadyForDecontamination
                                                     ,TrackedEntityStatusEnum.WaitingForAutoclaveCycle
                                                     ,TrackedEntityStatusEnum.LoadedIntoAutoclave
                                                     ,TrackedEntityStatusEnum.AutoclaveCycleComplete
                                                     ,TrackedEntityStatusEnum.ReadyForInspection
                                                     ,TrackedEntityStatusEnum.InspectionFailed
                                                     ,TrackedEntityStatusEnum.RepairNotWarranted
                                                     ,TrackedEntityStatusEnum.SentForRepair
                                                 };

            // A new list is created holding only the user's default site, so any previously chosen
            // sites are dropped.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);            
        }

        protected override void InitViewData()
        {
            base.InitViewData();

            // The same "ALL" instance serves as the placeholder item and is reinserted into the
            // loaded list.
            var defaultEntry = new LookupHeaderDTO
                                   {
                                       Id = Guid.Empty,
                                       Description = "ALL",
                                   };

            // This seeds the list so the selector has "ALL" before the asynchronous lookup
            // returns.
            InstrumentPackItemTypes = new ObservableCollection<LookupHeaderDTO> {defaultEntry};

            _dataService.GetAllInstrumentPackItemTypes(list =>
            {
                // The collection is replaced rather than filled, and the property setter raises
                // the change. "ALL" is then inserted at index 0, ahead of the loaded types.
                InstrumentPackItemTypes = new ObservableCollection<LookupHeaderDTO>(list);
                InstrumentPackItemTypes.Insert(0, defaultEntry);

                // "ALL" is selected only when no type is set yet, so an existing selection
                // survives the reload.
                if (InstrumentPackItemTypeId == null)
                {
                    InstrumentPackItemTypeId = Guid.Empty;
                }
            }, false);

            // The defaults are applied right after the lookup is dispatched, without waiting for
            // its callback.
            SetFilterDefaultSettings();
        }

        protected override void CreateDefaultFilter(Action<PackFilterDTO> callback)
        {
            base.CreateDefaultFilter(callback);

            SetFilterDefaultSettings();

            // This selects "ALL" for the new filter. The setter raises PropertyChanged even if the
            // id was already Guid.Empty.
            InstrumentPackItemTypeId = Guid.Empty; 
        }
    }
}
