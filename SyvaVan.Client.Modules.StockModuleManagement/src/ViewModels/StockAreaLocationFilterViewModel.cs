/*
 * Backs a filter dialog for stock area location searches by exposing fields of the inherited
 * Filter object as bindable properties. Each setter writes through to Filter and raises a change
 * notification only when the value actually differs. When the view data is initialised, site
 * locations are loaded and sorted by description for selection. The default filter takes the
 * user's default site location, and a clone of Filter is then stored as OriginalFilter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.StockModuleManagement.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    [Export(typeof(IStockAreaLocationFilterViewModel))]
    public class StockAreaLocationFilterViewModel : EditFilterSearchViewModel<StockAreaLocationFilterDTO>,
                                     IStockAreaLocationFilterViewModel
    {
        private readonly IStockModuleManagementDataService _dataService;
        private readonly ILookupsDataService _lookupService;
        /// <summary>
        /// Backing field for SiteLocationList. It stays null until the lookup callback in
        /// InitViewData assigns it.
        /// </summary>
        private List<ForeignKeyItem> _siteLocationList;

        [ImportingConstructor]
        public StockAreaLocationFilterViewModel(IStockModuleManagementDataService dataService, ILookupsDataService lookupService)
        {
            _dataService = dataService;
            _lookupService = lookupService;
        }

        /// <summary>
        /// Read from the authorization service on every get. No change notification is ever raised
        /// for it.
        /// </summary>
        public bool IsMultiSite
        {
            get { return AuthorizationService.IsMultiSite; }
        }

        public string Title { get { return "Stock Area Location Filter"; } }

        /// <summary>
        /// The value lives on Filter rather than in this view model, so Filter must already exist
        /// before this or the other pass-through properties are used.
        /// </summary>
        public bool IncludeInactive
        {
            get { return Filter.IncludeInactive; }
            set
            {
                if (Filter.IncludeInactive != value)
                {
                    Filter.IncludeInactive = value;

                    RaisePropertyChanged(() => IncludeInactive);
                }
            }
        }

        public string LocationName
        {
            get { return Filter.LocationName; }
            set
            {
                if (Filter.LocationName != value)
                {
                    Filter.LocationName = value;

                    RaisePropertyChanged(() => LocationName);
                }
            }
        }


        public Guid? SiteLocationId
        {
            get { return Filter.SiteLocationId; }
            set
            {
                if (Filter.SiteLocationId != value)
                {
                    Filter.SiteLocationId = value;

                    RaisePropertyChanged(() => SiteLocationId);
                }
            }
        }

        /// <summary>
        /// Maps the dialog's page size to Filter.PageSize.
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

        public List<ForeignKeyItem> SiteLocationList
        {
            get { return _siteLocationList; }
            set
            {
                // This is a reference comparison, so a new list with the same items still replaces
                // the old one and notifies.
                if (_siteLocationList != value)
                {
                    _siteLocationList = value;

                    RaisePropertyChanged(() => SiteLocationList);
                }
            }
        }

        /// <summary>
        /// The site list is assigned through the property, so a change notification is raised
        /// when it arrives; a view bound before the callback returns will still see it.
        /// </summary>
        protected override void InitViewData()
        {
            // The base initialisation runs before the site lookup is requested.
            base.InitViewData();

            _lookupService.GetAllSiteLocations(list =>
            {
                // The sorted items are copied into a new list, so the setter sees a new reference
                // and raises its notification.
                SiteLocationList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, false);
        }

        protected override void CreateDefaultFilter(Action<StockAreaLocationFilterDTO> callback)
        {
            // The caller's callback is wrapped, so SiteLocationId is already the user's default
            // site when the caller receives the filter.
            base.CreateDefaultFilter(filter =>
            {
                filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
                callback(filter);
            });

            // Taken from whatever Filter holds once base.CreateDefaultFilter returns. The clone is
            // cast back to the filter DTO type.
            OriginalFilter = (StockAreaLocationFilterDTO)Filter.Clone();
        }
    }
}
