/*
 * Backs a filter panel for searching archived items. Each bindable property reads and writes a
 * field of the inherited Filter object and raises change notifications so bound controls refresh.
 * Choosing a top-level item type clears the three subtype selections. It also re-evaluates
 * IsLimitedUseItem and IsImplantItem, which ask the pack item type service about the current type.
 * InitViewData requests five lookup lists; each result arrives through a callback and is wrapped
 * in a new ObservableCollection, assigned through its property so the view is notified.
 * FilterChangedEvent replaces the base class's filter event with ArchiveFilterEvent from the event
 * aggregator.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.ViewManagement.Services;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    /// <summary>
    /// Exported through MEF under its interface; KeepAlive = false lets Prism remove the instance
    /// from its region on navigation away, so each visit gets a fresh one.
    /// </summary>
    [Export(typeof(IArchivedPackFilterViewModel))]
    [Microsoft.Practices.Prism.Regions.RegionMemberLifetime(KeepAlive = false)]
    public class ArchivedPackFilterViewModel : EditFilterSearchViewModel<PackFilterDTO>, IArchivedPackFilterViewModel
    {
        #region Fields (7) 

        /// <summary>
        /// Source of the five lookup lists requested in InitViewData.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// Classifies the selected item type for IsLimitedUseItem and IsImplantItem.
        /// </summary>
        private readonly IPackItemTypeService _packItemService;
        /// <summary>
        /// The lookup lists bound by the view stay null until their callbacks in InitViewData
        /// assign them.
        /// </summary>
        private ObservableCollection<LookupHeaderDTO> _packItems;
        private ObservableCollection<LookupHeaderDTO> _instrumentPackItemTypes;
        private ObservableCollection<LookupHeaderDTO> _limitedUsePackItemTypes;
        private ObservableCollection<LookupHeaderDTO> _implantPackItemTypes;
        private ObservableCollection<ForeignKeyItem> _transferPoints;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// MEF supplies both services; the base constructor takes no arguments.
        /// </summary>
        [ImportingConstructor]
        public ArchivedPackFilterViewModel(ILookupsDataService dataService, IPackItemTypeService packItemService)
            :base()
        {
            _dataService = dataService;
            _packItemService = packItemService;
        }

        #endregion Constructors 

        #region Properties (18) 

        public string Title
        {
            get { return "Archived Item Filter"; }
        }
        /// <summary>
        /// The top-level item type filter, stored in Filter.PackItemTypeId.
        /// </summary>
        public Guid? PackItemId
        {
            get { return Filter.PackItemTypeId; }
            set
            {
                // Re-selecting the same type leaves the subtype choices untouched.
                if (Filter.PackItemTypeId != value)
                {
                    Filter.PackItemTypeId = value;
                    // Subtype selections belong to the previous type, so all three are cleared.
                    // For example, switching from an implant type to an instrument type with
                    // ImplantPackItemTypeId set nulls it, and the notifications below make bound
                    // controls reread null and a fresh IsImplantItem.
                    Filter.InstrumentPackItemTypeId = null;
                    Filter.LimitedUsePackItemTypeId = null;
                    Filter.ImplantPackItemTypeId = null;

                    // IsLimitedUseItem and IsImplantItem are computed from Filter.PackItemTypeId,
                    // so they refresh only through these extra notifications.
                    this.RaisePropertyChanged(() => this.PackItemId);
                    this.RaisePropertyChanged(() => this.InstrumentPackItemTypeId);
                    this.RaisePropertyChanged(() => this.LimitedUsePackItemTypeId);
                    this.RaisePropertyChanged(() => this.ImplantPackItemTypeId);
                    this.RaisePropertyChanged(() => this.IsLimitedUseItem);
                    this.RaisePropertyChanged(() => this.IsImplantItem);
                }
            }
        }

        public bool IsLimitedUseItem
        {
            // Computed on each read with no cached value, so the view sees a new result only after
            // PackItemId raises a change for this property.
            get { return _packItemService.IsLimitedUsePackItem(Filter.PackItemTypeId); }
        }

        public bool IsImplantItem
        {
            get { return _packItemService.IsImplantPackItem(Filter.PackItemTypeId); }
        }

        public Guid? InstrumentPackItemTypeId
        {
            get { return Filter.InstrumentPackItemTypeId; }
            set
            {
                if (Filter.InstrumentPackItemTypeId != value)
                {
                    Filter.InstrumentPackItemTypeId = value;

                    this.RaisePropertyChanged(() => this.InstrumentPackItemTypeId);
                }
            }
        }

        public Guid? LimitedUsePackItemTypeId
        {
            get { return Filter.LimitedUsePackItemTypeId; }
            set
            {
                if (Filter.LimitedUsePackItemTypeId != value)
                {
                    Filter.LimitedUsePackItemTypeId = value;
                }
            }
        }

        public Guid? ImplantPackItemTypeId
        {
            get { return Filter.ImplantPackItemTypeId; }
            set
            {
                if (Filter.ImplantPackItemTypeId != value)
                {
                    Filter.ImplantPackItemTypeId = value;
                }
            }
        }

        public string UniqueCode
        {
            get { return Filter.UniqueCode; }
            // != on strings compares contents, so assigning an equal string raises no
            // notification.
            set
            {
                if (Filter.UniqueCode != value)
                {
                    Filter.UniqueCode = value;

                    this.RaisePropertyChanged(() => this.UniqueCode);
                }
            }
        }
        public string UserCode
        {
            get { return Filter.UserCode; }
            set
            {
                if (Filter.UserCode != value)
                {
                    Filter.UserCode = value;

                    this.RaisePropertyChanged(() => this.UserCode);
                }
            }
        }
        public string GIAI
        {
            get { return Filter.GIAI; }
            set
            {
                if (Filter.GIAI != value)
                {
                    Filter.GIAI = value;

                    this.RaisePropertyChanged(() => this.GIAI);
                }
            }
        }
        public string Description
        {
            get { return Filter.Description; }
            set
            {
                if (Filter.Description != value)
                {
                    Filter.Description = value;

                    this.RaisePropertyChanged(() => this.Description);
                }
            }
        }
        /// <summary>
        /// Holds an id chosen from the TransferPoints list.
        /// </summary>
        public Guid? DefaultTransferPointId
        {
            get { return Filter.DefaultTransferPointId; }
            set
            {
                if (Filter.DefaultTransferPointId != value)
                {
                    Filter.DefaultTransferPointId = value;

                    this.RaisePropertyChanged(() => this.DefaultTransferPointId);
                }
            }
        }
        /// <summary>
        /// Exposes the filter's PageSize under a view-facing name; there is no range check here, so
        /// any int, including zero or a negative value, is written to Filter.
        /// </summary>
        public int MaximumRecordsPerPage
        {
            get { return Filter.PageSize; }
            set
            {
                if (Filter.PageSize != value)
                {
                    Filter.PageSize = value;

                    this.RaisePropertyChanged(() => this.MaximumRecordsPerPage);
                }
            }
        }
        /// <summary>
        /// Notification fires only when the collection reference changes. Each InitViewData
        /// callback builds a new collection, so every load notifies.
        /// </summary>
        public ObservableCollection<LookupHeaderDTO> PackItems
        {
            get { return _packItems; }
            set
            {
                if (_packItems != value)
                {
                    _packItems = value;
                    this.RaisePropertyChanged(() => this.PackItems);
                }
            }
        }
        public ObservableCollection<LookupHeaderDTO> InstrumentPackItemTypes
        {
            get { return _instrumentPackItemTypes; }
            set
            {
                if (_instrumentPackItemTypes != value)
                {
                    _instrumentPackItemTypes = value;
                    this.RaisePropertyChanged(() => this.InstrumentPackItemTypes);
                }
            }
        }
        public ObservableCollection<LookupHeaderDTO> LimitedUsePackItemTypes
        {
            get { return _limitedUsePackItemTypes; }
            set
            {
                if (_limitedUsePackItemTypes != value)
                {
                    _limitedUsePackItemTypes = value;
                    this.RaisePropertyChanged(() => this.LimitedUsePackItemTypes);
                }
            }
        }
        public ObservableCollection<LookupHeaderDTO> ImplantPackItemTypes
        {
            get { return _implantPackItemTypes; }
            set
            {
                if (_implantPackItemTypes != value)
                {
                    _implantPackItemTypes = value;
                    this.RaisePropertyChanged(() => this.ImplantPackItemTypes);
                }
            }
        }
        public ObservableCollection<ForeignKeyItem> TransferPoints
        {
            get { return _transferPoints; }
            set
            {
                if (_transferPoints != value)
                {
                    _transferPoints = value;
                    this.RaisePropertyChanged(() => this.TransferPoints);
                }
            }
        }

        #endregion Properties 

        #region Methods (1) 

        // Protected Methods (1) 

        protected override void InitViewData()
        {
            // Base initialisation runs first. Each of the five lists below is then filled only
            // when its own callback runs.
            base.InitViewData();

            // Each callback copies the returned list into a new ObservableCollection and assigns
            // it through the property, not the field, so PropertyChanged is raised.
            _dataService.GetAllPackItemTypes(list => this.PackItems = new ObservableCollection<LookupHeaderDTO>(list), false);
            _dataService.GetAllInstrumentPackItemTypes(list => this.InstrumentPackItemTypes = new ObservableCollection<LookupHeaderDTO>(list), false);
            _dataService.GetAllLimitedUsePackItemTypes(list => this.LimitedUsePackItemTypes = new ObservableCollection<LookupHeaderDTO>(list), false);
            _dataService.GetAllImplantPackItemTypes(list => this.ImplantPackItemTypes = new ObservableCollection<LookupHeaderDTO>(list), false);
            // Only transfer points are sorted, by Description, before wrapping; for example, items
            // described "North" and "Central" appear as Central, North.
            _dataService.GetAllTransferPoints(delegate(IList<ForeignKeyItem> list) { this.TransferPoints = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description)); }, false);
        }

        /// <summary>
        /// Returns ArchiveFilterEvent, so filter changes from this panel go to subscribers of that
        /// event.
        /// </summary>
        public override Microsoft.Practices.Prism.Events.CompositePresentationEvent<PackFilterDTO> FilterChangedEvent
        {
            get { return EventAggregator.GetEvent<ArchiveFilterEvent>(); }
        }

        #endregion Methods
    }
}
