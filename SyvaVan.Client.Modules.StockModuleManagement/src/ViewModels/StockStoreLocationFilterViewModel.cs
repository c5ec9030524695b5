/*
 * Exposes the fields of a StoreLocationFilterDTO as bindable properties for a store location
 * filter popup, exported through MEF under its interface. Each property reads from and writes to
 * the inherited Filter object, and raises a change notification only when the value actually
 * differs. The base class builds the default filter, which is then narrowed to the user's stock
 * area and default site from the authorization service. A clone of the result is kept as
 * OriginalFilter.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.StockModuleManagement.Services;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    [Export(typeof(IStockStoreLocationFilterViewModel))]
    public class StockStoreLocationFilterViewModel : EditFilterSearchViewModel<StoreLocationFilterDTO>, IStockStoreLocationFilterViewModel
    {
        private readonly IStockModuleManagementDataService _dataService;

        [ImportingConstructor]
        public StockStoreLocationFilterViewModel(IStockModuleManagementDataService dataService)
        {
            _dataService = dataService;
        }

        public string Title
        {
            get { return "Store Location Filter"; }
        }

        public bool IncludeInactive
        {
            get { return Filter.IncludeInactive; }
            set
            {
                // The comparison stops repeated writes of the same value from firing
                // PropertyChanged, so bindings are not woken for no change. Every setter below
                // follows the same pattern.
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;
                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }

        public string StoreLocationLevel1
        {
            get { return Filter.StoreLocationLevel1; }
            set
            {
                // The string != operator compares by value, so assigning an equal but distinct
                // string instance raises nothing, while null and empty count as different.
                if (Filter.StoreLocationLevel1 != value)
                {
                    Filter.StoreLocationLevel1 = value;
                    RaisePropertyChanged(() => StoreLocationLevel1);
                }
            }
        }

        public string StoreLocationLevel2
        {
            get { return Filter.StoreLocationLevel2; }
            set
            {
                if (Filter.StoreLocationLevel2 != value)
                {
                    Filter.StoreLocationLevel2 = value;
                    RaisePropertyChanged(() => StoreLocationLevel2);
                }
            }
        }

        public string StoreLocationLevel3
        {
            get { return Filter.StoreLocationLevel3; }
            set
            {
                if (Filter.StoreLocationLevel3 != value)
                {
                    Filter.StoreLocationLevel3 = value;
                    RaisePropertyChanged(() => StoreLocationLevel3);
                }
            }
        }

        public bool IncludeAllAreaLocation
        {
            get { return Filter.IncludeAllAreaLocation; }
            set
            {
                if (Filter.IncludeAllAreaLocation != value)
                {
                    Filter.IncludeAllAreaLocation = value;
                    RaisePropertyChanged(() => IncludeAllAreaLocation);
                }
            }
        }

        /// <summary>
        /// The view sees this as MaximumRecordsPerPage, but it is backed by the filter's PageSize,
        /// so setting 50 here stores PageSize = 50 on the DTO.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get { return Filter.PageSize; }
            set
            {
                if (Filter.PageSize != value)
                {
                    Filter.PageSize = value;
                    RaisePropertyChanged(() => MaximumRecordsPerPage);
                }
            }
        }

        protected override void InitViewData()
        {
            base.InitViewData();
        }

        protected override void CreateDefaultFilter(Action<StoreLocationFilterDTO> callback)
        {
            // The lines below write to Filter directly, so they rely on the base call having
            // assigned Filter by the time it returns.
            base.CreateDefaultFilter(callback);
            // An area is applied only when the user has one; without a StockAreaLocationId the
            // base default AreaLocationId stays. SiteLocationId is overwritten unconditionally.
            if (this.AuthorizationService.StockAreaLocationId.HasValue)
            {
                Filter.AreaLocationId = this.AuthorizationService.StockAreaLocationId.Value;
            }
            Filter.SiteLocationId = this.AuthorizationService.DefaultSiteLocationId;
            // Cloning after the area and site overrides makes the saved original include them.
            // Storing Filter itself would share one object, so later edits through the properties
            // above would alter the snapshot too.
            OriginalFilter = (StoreLocationFilterDTO)Filter.Clone();
        }
    }
}
