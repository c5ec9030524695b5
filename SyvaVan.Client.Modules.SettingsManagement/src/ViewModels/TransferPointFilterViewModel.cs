/*
 * Backs the transfer point filter popup by reading and writing fields of the inherited Filter
 * object directly, raising a change notification only when a value actually changes, so bindings
 * edit the filter in place. InitViewData asks the lookup service for five option lists and
 * replaces the matching collection as each callback arrives. CreateDefaultFilter lets the base
 * build the filter, then stamps the user's default site location onto it and snapshots the result
 * as OriginalFilter.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Collections.ObjectModel;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    /// <summary>
    /// Exported under its interface so MEF can supply it wherever ITransferPointFilterViewModel is
    /// imported; the lookup service comes in through the importing constructor.
    /// </summary>
    [Export(typeof(ITransferPointFilterViewModel))]
    public class TransferPointFilterViewModel :
        EditFilterSearchViewModel<TransferPointFilterDTO>,
        ITransferPointFilterViewModel
    {
        /// <summary>
        /// Used only by InitViewData to fill the five option lists below.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// Backing fields for the dropdown sources; each stays null until its lookup callback
        /// assigns a new collection.
        /// </summary>
        private ObservableCollection<LookupHeaderDTO> _costCentreList;
        private ObservableCollection<LookupHeaderDTO> _budgetHolderList;
        private ObservableCollection<LookupHeaderDTO> _levelOneList;
        private ObservableCollection<LookupHeaderDTO> _levelTwoList;
        /// <summary>
        /// Unlike the other four lists, site locations are held as ForeignKeyItem items.
        /// </summary>
        private ObservableCollection<ForeignKeyItem> _siteLocationList;

        [ImportingConstructor]
        public TransferPointFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
        }



        public string Title
        {
            get { return "Transfer Point Filter"; }
        }

        /// <summary>
        /// The scalar properties hold no state of their own and dereference Filter on every get and
        /// set, so Filter must be set before bindings touch them.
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

        public string Location
        {

            get { return Filter.Location; }
            set
            {
                // String != compares by value and is case-sensitive, so changing "a" to "A" raises
                // a notification, and null to "" also counts as a change.
                if (Filter.Location != value)
                {
                    Filter.Location = value;
                    RaisePropertyChanged(() => Location);
                }
            }
        }

        public string GlobalLocationNumber
        {

            get { return Filter.GlobalLocationNumber; }
            set
            {
                if (Filter.GlobalLocationNumber != value)
                {
                    Filter.GlobalLocationNumber = value;
                    RaisePropertyChanged(() => GlobalLocationNumber);
                }
            }
        }

        public Guid? CostCentreId
        {

            get { return Filter.CostCentreId; }
            set
            {
                // Lifted != on Guid? treats two nulls as equal, so clearing an already empty
                // selection raises nothing, while null to an id or one id to another does.
                if (Filter.CostCentreId != value)
                {
                    Filter.CostCentreId = value;
                    RaisePropertyChanged(() => CostCentreId);
                }
            }
        }

        public Guid? BudgetHolderId
        {

            get { return Filter.BudgetHolderId; }
            set
            {
                if (Filter.BudgetHolderId != value)
                {
                    Filter.BudgetHolderId = value;
                    RaisePropertyChanged(() => BudgetHolderId);
                }
            }
        }

        public Guid? LevelOneId
        {

            get { return Filter.LevelOneId; }
            set
            {
                if (Filter.LevelOneId != value)
                {
                    Filter.LevelOneId = value;
                    RaisePropertyChanged(() => LevelOneId);
                }
            }
        }

        public Guid? LevelTwoId
        {

            get { return Filter.LevelTwoId; }
            set
            {
                if (Filter.LevelTwoId != value)
                {
                    Filter.LevelTwoId = value;
                    RaisePropertyChanged(() => LevelTwoId);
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
        /// Bound under a different name from the field it wraps: the value is stored in
        /// Filter.PageSize.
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

        /// <summary>
        /// The list setters compare references, not contents, so a new ObservableCollection holding
        /// the same items still counts as a change and notifies the view; InitViewData always
        /// assigns a new instance.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> CostCentreList
        {
            get { return _costCentreList; }
            set
            {
                if (_costCentreList != value)
                {
                    _costCentreList = value;
                    RaisePropertyChanged(() => CostCentreList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> BudgetHolderList
        {
            get { return _budgetHolderList; }
            set
            {
                if (_budgetHolderList != value)
                {
                    _budgetHolderList = value;
                    RaisePropertyChanged(() => BudgetHolderList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> LevelOneList
        {
            get { return _levelOneList; }
            set
            {
                if (_levelOneList != value)
                {
                    _levelOneList = value;
                    RaisePropertyChanged(() => LevelOneList);
                }
            }
        }

        public ObservableCollection<LookupHeaderDTO> LevelTwoList
        {
            get { return _levelTwoList; }
            set
            {
                if (_levelTwoList != value)
                {
                    _levelTwoList = value;
                    RaisePropertyChanged(() => LevelTwoList);
                }
            }
        }

        public ObservableCollection<ForeignKeyItem> SiteLocationList
        {
            get { return _siteLocationList; }
            set
            {
                if (_siteLocationList != value)
                {
                    _siteLocationList = value;
                    RaisePropertyChanged(() => SiteLocationList);
                }
            }
        }

        /// <summary>
        /// Runs the base initialisation first, then issues five lookup requests that do not depend
        /// on one another; each callback copies the returned sequence into a fresh
        /// ObservableCollection and assigns it through the property so the view is notified. The
        /// trailing false argument is passed unchanged to every call.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            _dataService.GetAllCostCentres(list => CostCentreList = new ObservableCollection<LookupHeaderDTO>(list), false);
            _dataService.GetAllLevel1s(list => LevelOneList = new ObservableCollection<LookupHeaderDTO>(list), false);
            _dataService.GetAllLevel2s(list => LevelTwoList = new ObservableCollection<LookupHeaderDTO>(list), false);
            _dataService.GetAllBudgetHolders(list => BudgetHolderList = new ObservableCollection<LookupHeaderDTO>(list), false);
            _dataService.GetAllProcessingSiteLocations(list => SiteLocationList = new ObservableCollection<ForeignKeyItem>(list), false);
        }

        /// <summary>
        /// Requires the base call to leave Filter populated, since the next steps write to it and
        /// clone it. SiteLocationId is set on Filter directly, bypassing the property setter, so
        /// the notification is raised by hand; the clone must come after the site is stamped or
        /// OriginalFilter would lack it.
        /// </summary>
        protected override void CreateDefaultFilter(Action<TransferPointFilterDTO> callback)
        {
            base.CreateDefaultFilter(callback);

            //apply default site location
            Filter.SiteLocationId = AuthorizationService.DefaultSiteLocationId;
            RaisePropertyChanged(() => SiteLocationId);

            //update the original filter to reflect the default site filter
            //(prevents reset button clearing site filter)
            OriginalFilter = (TransferPointFilterDTO)Filter.Clone();
        }
    }
}
