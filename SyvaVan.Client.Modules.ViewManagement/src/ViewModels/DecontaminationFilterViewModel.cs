/*
 * Edit view model for a decontamination search filter. Each bound value property reads from and
 * writes straight to the shared Filter DTO, raising a change notice only when the new value
 * differs. InitViewData fills the fixed choice lists once and asks the lookups service for
 * operators and processing sites, whose callbacks replace the bound collections.
 * CreateDefaultFilter sets the ad-hoc choice to Include and then snapshots the filter as
 * OriginalFilter, so that default is part of the starting state.
 */
namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;
    using SyvaVan.Client.Infrastructure.Services;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.TransferObjects;
    using SyvaVan.Common.TransferObjects.Inventory;

    /// <summary>
    /// Defines an <see cref="DecontaminationFilterViewModel"/> object.
    /// </summary>
    [Export(typeof(IDecontaminationFilterViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class DecontaminationFilterViewModel: EditFilterSearchViewModel<DecontaminationFilterDTO>, IDecontaminationFilterViewModel
    {
        /// <summary>
        /// Injected through the importing constructor and used only in InitViewData to load the
        /// operator and processing site lists.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// Stays null until the lookup callback in InitViewData assigns it through the
        /// ProcessingSites setter.
        /// </summary>
        private ObservableCollection<ForeignKeyItem> _processingSites;
        /// <summary>
        /// Built once in InitViewData with the three exclusion choices; the null check there keeps
        /// a second call from rebuilding it.
        /// </summary>
        private ObservableCollection<FilterExclusionTypeEnum> _adHocFilterList;
        /// <summary>
        /// Stays null until the operator lookup callback assigns a sorted collection through the
        /// OperatorList setter.
        /// </summary>
        private ObservableCollection<ForeignKeyItem> _operatorList;
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        /// <summary>
        /// Created once in the constructor and exposed read-only through ClearSiteLocationCommand.
        /// </summary>
        private DelegateCommand _clearSiteLocationCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="DecontaminationFilterViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public DecontaminationFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;
            // No can-execute delegate is passed, so the command can run whenever the view invokes
            // it.
            _clearSiteLocationCommand = new DelegateCommand(ClearSiteLocation);
        }

        #region ICommand Properties
        /// <summary>
        /// Gets the ClearSiteLocationCommand
        /// </summary>
        public System.Windows.Input.ICommand ClearSiteLocationCommand
        {
            get { return _clearSiteLocationCommand; }
        }
        #endregion

        #region IView Properties
        /// <summary>
        /// Gets the title for the view.
        /// </summary>
        public string Title
        {
            get { return "Decontamination Filter"; }
        }

        /// <summary>
        /// Gets or sets the DateRaised from property.
        /// </summary>
        public DateTime? DateRaisedFrom
        {
            // The value lives only in Filter; there is no local copy, so replacing Filter changes
            // what every one of these properties returns.
            get { return Filter.DateRaisedFrom; }
            set
            {
                // Nullable comparison: null against a date counts as a change, two nulls do not,
                // so setting null twice raises one notice at most.
                if (Filter.DateRaisedFrom != value)
                {
                    Filter.DateRaisedFrom = value;
                    RaisePropertyChanged(() => DateRaisedFrom);
                }
            }
        }

        /// <summary>
        /// Gets or sets the DateRaised to property.
        /// </summary>
        public DateTime? DateRaisedTo
        {
            get { return Filter.DateRaisedTo; }
            set
            {
                if (Filter.DateRaisedTo != value)
                {
                    Filter.DateRaisedTo = value;
                    RaisePropertyChanged(() => DateRaisedTo);
                }
            }
        }

        /// <summary>
        /// Gets or sets the ItemReference property.
        /// </summary>
        public string ItemReference
        {
            get { return Filter.ItemReference; }
            set
            {
                // String inequality compares values, so null and an empty string count as
                // different and switching between them raises a notice.
                if (Filter.ItemReference != value)
                {
                    Filter.ItemReference = value;
                    RaisePropertyChanged(() => ItemReference);
                }
            }
        }

        /// <summary>
        /// Gets or sets the ItemDescription property.
        /// </summary>
        public string ItemDescription
        {
            get { return Filter.ItemDescription; }
            set
            {
                if (Filter.ItemDescription != value)
                {
                    Filter.ItemDescription = value;
                    RaisePropertyChanged(() => ItemDescription);
                }
            }
        }

        /// <summary>
        /// Gets or sets the ItemDescriptionFilterType property.
        /// </summary>
        public ReportFilterTypeEnum ItemDescriptionFilterType
        {
            get { return Filter.ItemDescriptionFilterType; }
            set
            {
                if (Filter.ItemDescriptionFilterType != value)
                {
                    Filter.ItemDescriptionFilterType = value;
                    RaisePropertyChanged(() => ItemDescriptionFilterType);
                }
            }
        }

        /// <summary>
        /// Gets or sets the SiteLocationId property.
        /// </summary>
        public Guid? SiteLocationId
        {
            // A null site means no site is chosen; ClearSiteLocation relies on this setter to
            // reset it.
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
        /// Gets or sets the AdHocFilterType property.
        /// </summary>
        public FilterExclusionTypeEnum AdHocFilterType
        {
            // Starts as Include once CreateDefaultFilter has run.
            get { return Filter.AdHocFilterType; }
            set
            {
                if (Filter.AdHocFilterType != value)
                {
                    Filter.AdHocFilterType = value;
                    RaisePropertyChanged(() => AdHocFilterType);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Operator property.
        /// </summary>
        public Guid? Operator
        {
            get { return Filter.Operator; }
            set
            {
                if (Filter.Operator != value)
                {
                    Filter.Operator = value;
                    RaisePropertyChanged(() => Operator);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Description property.
        /// </summary>
        public string Description
        {
            get { return Filter.Description; }
            set
            {
                if (Filter.Description != value)
                {
                    Filter.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        /// <summary>
        /// Gets or sets the DescriptionFilterType property.
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType
        {
            get { return Filter.DescriptionFilterType; }
            set
            {
                if (Filter.DescriptionFilterType != value)
                {
                    Filter.DescriptionFilterType = value;
                    RaisePropertyChanged(() => DescriptionFilterType);
                }
            }
        }

        /// <summary>
        /// Gets or sets the UniqueCode property.
        /// </summary>
        public string UniqueCode
        {
            get { return Filter.UniqueCode; }
            set
            {
                if (Filter.UniqueCode != value)
                {
                    Filter.UniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        /// <summary>
        /// Gets or sets the UserCode property.
        /// </summary>
        public string UserCode
        {
            get { return Filter.UserCode; }
            set
            {
                if (Filter.UserCode != value)
                {
                    Filter.UserCode = value;
                    RaisePropertyChanged(() => UserCode);
                }
            }
        }

        /// <summary>
        /// Gets or sets the GIAI property.
        /// </summary>
        public string GIAI
        {
            get { return Filter.GIAI; }
            set
            {
                if (Filter.GIAI != value)
                {
                    Filter.GIAI = value;
                    RaisePropertyChanged(() => GIAI);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Description Filter list.
        /// </summary>
        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            // Unlike the filter values, the choice lists are held in this view model's own fields
            // rather than in Filter.
            get { return _descriptionFilterList; }
            set
            {
                // Reference comparison: assigning a new collection, even with the same items,
                // raises a notice, which is how the lookup callbacks refresh the bound lists.
                if (_descriptionFilterList != value)
                {
                    _descriptionFilterList = value;
                    RaisePropertyChanged(() => DescriptionFilterList);
                }
            }
        }
        /// <summary>
        /// Gets or sets the ProcessingSites property.
        /// </summary>
        public ObservableCollection<ForeignKeyItem> ProcessingSites
        {
            get { return _processingSites; }
            set
            {
                if (_processingSites != value)
                {
                    _processingSites = value;
                    RaisePropertyChanged(() => ProcessingSites);
                }
            }
        }

        /// <summary>
        /// Gets or sets the AdHocFilter list.
        /// </summary>
        public ObservableCollection<FilterExclusionTypeEnum> AdHocFilterList
        {
            get { return _adHocFilterList; }
            set
            {
                if (_adHocFilterList != value)
                {
                    _adHocFilterList = value;
                    RaisePropertyChanged(() => AdHocFilterList);
                }
            }
        }


        /// <summary>
        /// Gets or sets the OperatorList property.
        /// </summary>
        public ObservableCollection<ForeignKeyItem> OperatorList
        {
            get { return _operatorList; }
            set
            {
                // Each operator lookup callback builds a new collection, so this check always
                // passes for it and the view is notified.
                if (_operatorList != value)
                {
                    _operatorList = value;
                    RaisePropertyChanged(() => OperatorList);
                }
            }
        }

        #endregion
        #region Overrides

        protected override void InitViewData()
        {
            // Base setup runs first; the lists below are filled afterwards.
            base.InitViewData();

            // The fields are set directly rather than through the setters, so no change notice is
            // raised when these fixed lists are built.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                // Added in this order, so StartsWith is the first choice shown.
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }

            if (_adHocFilterList == null)
            {
                _adHocFilterList = new ObservableCollection<FilterExclusionTypeEnum>();
                // Include is added first and is also the value CreateDefaultFilter applies.
                _adHocFilterList.Add(FilterExclusionTypeEnum.Include);
                _adHocFilterList.Add(FilterExclusionTypeEnum.Exclude);
                _adHocFilterList.Add(FilterExclusionTypeEnum.ExclusiveOnly);
            }

            // The operators arrive through the callback and are ordered by Description before
            // being assigned; for example descriptions B, A, C are shown as A, B, C.
            _dataService.GetAllDeconCertOperators(list =>
            {
                OperatorList = new ObservableCollection<ForeignKeyItem>(list.OrderBy(x => x.Description));
            });

            // Processing sites are kept in the order the service returns them; the false argument
            // is passed to the service as shown.
            _dataService.GetAllProcessingSiteLocations(list => { ProcessingSites = new ObservableCollection<ForeignKeyItem>(list); }, false);
        }

        protected override void CreateDefaultFilter(Action<DecontaminationFilterDTO> callback)
        {
            // The base default is built first so the ad-hoc setting below is applied on top of it.
            base.CreateDefaultFilter(callback);

            //Set the default filter for the adHoc Filter type to include
            AdHocFilterType = FilterExclusionTypeEnum.Include;

            // The snapshot is taken after Include is set, so that value belongs to the baseline;
            // cloning means later edits to Filter leave OriginalFilter unchanged.
            OriginalFilter = (DecontaminationFilterDTO)Filter.Clone();
        }
        #endregion

        private void ClearSiteLocation()
        {
            // Going through the property raises the change notice, and does nothing if the site is
            // already null.
            SiteLocationId = null;
        }
    }
}
