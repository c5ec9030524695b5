/*
 * Builds the filter for a wash area returns report and lets the view edit it. Most properties read
 * and write straight through to the base class's Filter object and raise change notifications for
 * binding. Six multi-select pickers share one interaction request. A Show method builds the choice
 * list and records in _selectedItemEnum which picker is open; the confirmed reply is then routed
 * to the matching Update method, which writes the selected Ids into Filter. InitViewData loads the
 * pick lists asynchronously from ILookupsDataService, Search turns empty selections into null
 * before the base search runs, and the save and load overrides keep dates out of the stored filter
 * while times are carried as tick counts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported through MEF under its interface, so consumers resolve it by
    /// IWashAreaReturnsPackReportFilterViewModel rather than by the concrete type.
    /// </summary>
    [Export(typeof(IWashAreaReturnsPackReportFilterViewModel))]
    public sealed class WashAreaReturnsPackReportFilterViewModel : ReportFilterSearchViewModel<ReportWashAreaReturnsPackFilterDTO>, IWashAreaReturnsPackReportFilterViewModel
    {
        /// <summary>
        /// Supplies every pick list; all of its calls are made from InitViewData and answer through
        /// callbacks.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// One command per picker; each wraps the matching Show method and is exposed read-only
        /// through an ICommand property below.
        /// </summary>
        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectSpecialityCommand;
        private DelegateCommand _selectItemTypeCommand;
        private DelegateCommand _selectCostCentreCommand;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectOperatorCommand;

        /// <summary>
        /// Records which picker was opened last, so the single shared confirmation callback in
        /// HandleMultiSelectResponse knows which filter list to update.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// A single request object serves all six pickers; the view listens on SelectedItemRequest
        /// and shows the dialog whenever Raise is called.
        /// </summary>
        private InteractionRequest< Confirmation > _selectedItemRequest;

        /// <summary>
        /// The pick lists stay null until their lookup callback in InitViewData runs; each Show
        /// method checks for null before building its dialog list.
        /// </summary>
        private IList< ForeignKeyItem > _transferPointList;
        private IList< LookupHeaderDTO > _specialityList;
        private IList< LookupHeaderDTO > _costCentreList;
        private IList< LookupHeaderDTO > _itemTypeList;
        private IList< ForeignKeyItem > _processingSiteList;
        private IList< ForeignKeyItem > _operatorList;

        /// <summary>
        /// Choices for the description match mode; built once in InitViewData and exposed through
        /// DescriptionFilterList.
        /// </summary>
        private ObservableCollection< ReportFilterTypeEnum > _descriptionFilterList;
        /// <summary>
        /// The view binds the time pickers to these DateTime values, while Filter keeps TimeSpan
        /// values; both are kept in step by the TimeFrom and TimeTo setters.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;
        /// <summary>
        /// Set from the navigation context; when it is false, Search forces
        /// Filter.ExportResultsDirect off.
        /// </summary>
        private bool _isExportResultsDirectVisible;

        /// <summary>
        /// MEF calls this constructor and injects the lookup service.
        /// </summary>
        [ImportingConstructor]
        public WashAreaReturnsPackReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);
            _selectCostCentreCommand = new DelegateCommand(ShowCostCentre);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            // Only the operator command has a CanExecute check; the other five commands can always
            // run and simply return while their list is null.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);

            _selectedItemRequest = new InteractionRequest< Confirmation >();
        }

        #region Commands

        public ICommand SelectTransferPointCommand
        {
            get { return _selectTransferPointCommand; }
        }

        public ICommand SelectSpecialityCommand
        {
            get { return _selectSpecialityCommand; }
        }

        public ICommand SelectItemTypeCommand
        {
            get { return _selectItemTypeCommand; }
        }

        public ICommand SelectCostCentreCommand
        {
            get { return _selectCostCentreCommand; }
        }

        public ICommand SelectProcessingSiteCommand
        {
            get { return _selectProcessingSiteCommand; }
        }

        public ICommand SelectOperatorCommand
        {
            get { return _selectOperatorCommand; }
        }
        #endregion

        public string Title
        {
            get { return "Wash Area Returns Item History Report Filter"; }
        }

        public bool IsExportResultsDirectVisible
        {
            get { return _isExportResultsDirectVisible; }
            set
            {
                // The equality check means PropertyChanged is only raised for a real change, not
                // when the same value is assigned again.
                if (_isExportResultsDirectVisible != value)
                {
                    _isExportResultsDirectVisible = value;
                    RaisePropertyChanged(() => IsExportResultsDirectVisible);
                }
            }
        }

        #region View Model Properties

        /// <summary>
        /// Gets or sets the date from filter field
        /// </summary>

        public DateTime? DateFrom
        {
            // No backing field: the value lives on Filter, so replacing Filter changes what this
            // getter returns, and the view only refreshes when a notification is raised.
            get { return Filter.DateFrom; }
            set
            {
                if (Filter.DateFrom != value)
                {
                    Filter.DateFrom = value;
                    RaisePropertyChanged(() => DateFrom);
                }
            }
        }

        /// <summary>
        /// Gets or sets the date to filter field
        /// </summary>
        public DateTime? DateTo
        {
            get { return Filter.DateTo; }
            set
            {
                if (Filter.DateTo != value)
                {
                    Filter.DateTo = value;
                    RaisePropertyChanged(() => DateTo);
                }
            }
        }

        /// <summary>
        /// Gets or sets the time from filter field
        /// </summary>
        public DateTime? TimeFrom
        {
            get{ return _timeFrom; }
            set
            {
                // Assigning the same DateTime again skips both the conversion and the
                // notification.
                if (_timeFrom != value)
                {
                    _timeFrom = value;
                    // Only the time-of-day part goes to the filter; for example a picker value of
                    // 14:30 on any day is stored as a TimeSpan through ConvertDateToTimeSpan, and
                    // null is passed through that same call.
                    Filter.TimeFrom = ConvertDateToTimeSpan( value );
                    RaisePropertyChanged( () => TimeFrom );
                }
            }
        }

        /// <summary>
        /// Gets or sets the time to filter field
        /// </summary>
        public DateTime? TimeTo
        {
            get{ return _timeTo; }
            set
            {
                if (_timeTo != value)
                {
                    _timeTo = value;
                    // Same conversion as TimeFrom, so Filter.TimeTo always follows the picker
                    // value set through this property.
                    Filter.TimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged( () => TimeTo );
                }
            }
        }
        /// <summary>
        /// Gets or sets the time linked to date filter option
        /// </summary>
        public bool IsTimeLinkedToDate
        {
            get { return Filter.IsTimeLinkedToDate; }
            set
            {
                // The two time-mode flags are stored separately on Filter, and this setter does
                // not clear the other one; the view is expected to set them as a pair, as radio
                // buttons do.
                if (Filter.IsTimeLinkedToDate != value)
                {
                    Filter.IsTimeLinkedToDate = value;
                    RaisePropertyChanged( () => IsTimeLinkedToDate );
                    // Both notifications are raised so that a control bound to the paired flag
                    // re-reads its value after this one changes.
                    RaisePropertyChanged( () => IsTimeIndependentFromDate );
                }
            }
        }

        /// <summary>
        /// Gets or sets the time independent from date filter option
        /// </summary>
        public bool IsTimeIndependentFromDate
        {
            get { return Filter.IsTimeIndependentFromDate; }
            set
            {
                if (Filter.IsTimeIndependentFromDate != value)
                {
                    Filter.IsTimeIndependentFromDate = value;
                    RaisePropertyChanged( () => IsTimeIndependentFromDate );
                    // Mirrors IsTimeLinkedToDate: a change to either flag refreshes the bindings
                    // of both.
                    RaisePropertyChanged( () => IsTimeLinkedToDate );
                }
            }
        }

        /// <summary>
        /// Gets or sets the description filter field
        /// </summary>
        public string Description
        {
            get { return Filter.Description; }
            set
            {
                // Uses string equality, so null and an empty string count as different values and
                // each change between them raises a notification.
                if( Filter.Description != value )
                {
                    Filter.Description = value;
                    RaisePropertyChanged( () => Description );
                }
            }
        }
        /// <summary>
        /// indicates the type of filtering for the Description field
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType
        {
            get
            {
                // Chooses how Description is matched; the options offered to the view come from
                // DescriptionFilterList.
                return Filter.DescriptionFilterType;
            }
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
        /// Gets or sets the unique code filter field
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
        /// Gets or sets the user code filter field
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
        /// Gets or sets the GIAI filter field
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
        /// Gets or sets the lot number filter field
        /// </summary>
        public int? LotNumber
        {
            get { return Filter.LotNumber; }
            set
            {
                // Nullable comparison: moving between null and any number counts as a change, so
                // clearing the field raises a notification.
                if (Filter.LotNumber != value)
                {
                    Filter.LotNumber = value;
                    RaisePropertyChanged(() => LotNumber);
                }
            }
        }
        /// <summary>
        /// Gets or sets the patient id filter field
        /// </summary>
        public string PatientID
        {
            // The view-facing name is PatientID while the filter field is PatientId; bindings must
            // use PatientID.
            get { return Filter.PatientId; }
            set
            {
                if (Filter.PatientId != value)
                {
                    Filter.PatientId = value;
                    RaisePropertyChanged(() => PatientID);
                }
            }
        }

        /// <summary>
        /// Gets or sets the trackable filter field
        /// </summary>
        public bool? IsTrackable
        {
            // Tri-state: null leaves the trackable condition unset, while true and false choose
            // one side.
            get { return Filter.IsTrackable; }
            set
            {
                if (Filter.IsTrackable != value)
                {
                    Filter.IsTrackable = value;
                    RaisePropertyChanged(() => IsTrackable);
                }
            }
        }

        #endregion
        /// <summary>
        /// Gets or sets the description filter list. (constant data)
        /// </summary>
        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get
            {
                return _descriptionFilterList;
            }
            set
            {
                // Compares references, so assigning a different collection with the same contents
                // still raises a notification.
                if (_descriptionFilterList != value)
                {
                    _descriptionFilterList = value;
                    RaisePropertyChanged( () => DescriptionFilterList );
                }
            }
        }

        /// <summary>
        /// Exposed as the interface so the view can attach its dialog trigger without access to
        /// Raise.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        private void ShowMultiSelect(List< SelectedItemViewModel > content, string title)
        {
            // The dialog receives the choice list as Content and returns it, with the ticks
            // changed, in the confirmation passed to the callback.
            _selectedItemRequest.Raise(
                new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    // On cancel nothing is written back; every Show method builds a fresh list, so
                    // ticks made before cancelling are dropped with it.
                    if (confirmation.Confirmed)
                    {
                        // The cast works because ShowMultiSelect placed a
                        // List<SelectedItemViewModel> in Content; a dialog that swapped in another
                        // type would make this cast throw.
                        HandleMultiSelectResponse((List< SelectedItemViewModel >) confirmation.Content);
                    }
                });
        }
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Routing depends on _selectedItemEnum, which each Show method sets before raising the
            // request, so only the most recently opened picker's filter is updated.
            switch (_selectedItemEnum)
            {
                // Any value not listed below leaves the filter untouched.
                default: return;
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;
                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;
                case MultiSelectEnum.ItemType:
                    UpdateItemTypeFilter(response);
                    break;
                case MultiSelectEnum.CostCentre:
                    UpdateCostCentreFilter(response);
                    break;
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
                case MultiSelectEnum.Operator:
                    UpdateOperatorFilter(response);
                    break;
            }
        }

        private void ResetMultiSiteLists(bool fullReset)
        {
            // With no filter loaded yet there is nothing to reset.
            if (Filter == null) return;
            // The full reset clears every multi-select, except that processing sites go back to a
            // new list holding only the user's default site location, the same default
            // CreateDefaultFilter applies.
            if (fullReset)
            {
                Filter.ReturnTransferPointIds = null;
                Filter.SpecialityIds = null;
                Filter.ItemTypeIds = null;
                Filter.CostCentreIds = null;
                Filter.ProcessingSiteIds = new List< Guid >();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.OperatorIds = null;
            }
            else
            {
                // The partial reset turns an empty selection into null and leaves non-empty ones
                // as they are; for example SpecialityIds of [] becomes null, while one Id stays.
                // This keeps "nothing ticked" the same as "no selection" when the filter is
                // searched.
                if (Filter.ReturnTransferPointIds != null && Filter.ReturnTransferPointIds.Count == 0)
                {
                    Filter.ReturnTransferPointIds = null;
                }

                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0)
                {
                    Filter.SpecialityIds = null;
                }

                if (Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count == 0)
                {
                    Filter.ItemTypeIds = null;
                }

                if (Filter.CostCentreIds != null && Filter.CostCentreIds.Count == 0)
                {
                    Filter.CostCentreIds = null;
                }

                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
                {
                    Filter.ProcessingSiteIds = null;
                }
                if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
                {
                    Filter.OperatorIds = null;
                }
            }
        }

        protected override void ClearMultiSelection( string fieldId )
        {
            // The field ids are the filter property names as strings, so a renamed property needs
            // a matching case here; an unknown id falls through the switch and changes nothing.
            switch( fieldId )
            {
                case "ReturnTransferPointIds":
                    Filter.ReturnTransferPointIds = null;
                    // The matching Is...Selected flag is raised so the view can update its
                    // selected indicator for that field.
                    RaisePropertyChanged(() => IsTransferPointSelected);
                    break;
                case "SpecialityIds":
                    Filter.SpecialityIds = null;
                    RaisePropertyChanged(() => IsSpecialitySelected);
                    break;
                case "ItemTypeIds":
                    Filter.ItemTypeIds = null;
                    RaisePropertyChanged(() => IsItemTypeSelected);
                    break;
                case "CostCentreIds":
                    Filter.CostCentreIds = null;
                    RaisePropertyChanged(() => IsCostCentreSelected);
                    break;
                case "ProcessingSiteIds":
                    Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(() => IsProcessingSiteSelected);
                    break;
                case "OperatorIds":
                    Filter.OperatorIds = null;
                    RaisePropertyChanged(() => IsOperatorSelected);
                    break;
                
            }
        }


        #region Select Code

        /// <summary>
        /// One value per picker; used only to route the shared dialog reply.
        /// </summary>
        private enum MultiSelectEnum
        {
            TransferPoint,
            Speciality,
            ItemType,
            CostCentre,
            ProcessingSite,
            Operator
        }
        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            // Set before the list is built so the reply reaches UpdateTransferPointFilter.
            _selectedItemEnum = MultiSelectEnum.TransferPoint;
            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();

            // With IsShowInactive set, inactive entries are listed as well.
            if (IsShowInactive)
            {
                foreach (var f in _transferPointList)
                {
                    list.Add(new SelectedItemViewModel(f));
                }
            }
            else
            {
                foreach (var f in _transferPointList)
                {
                    // Without it, an entry shows if it is active or is already in the filter, so
                    // an inactive transfer point chosen earlier stays visible and can be unticked.
                    // The && terms bind tighter than ||, so the Filter checks guard only the
                    // Contains call.
                    if ( f.IsActive || Filter != null && Filter.ReturnTransferPointIds != null && Filter.ReturnTransferPointIds.Contains( f.Id ) )
                    {
                        list.Add(new SelectedItemViewModel( f ));
                    }
                }
            }

            // Pre-ticks entries that are already in the filter, so the dialog opens showing the
            // current selection.
            if (Filter != null && Filter.ReturnTransferPointIds != null)
            {
                foreach (var itm in list.Where( x => Filter.ReturnTransferPointIds.Contains( x.Id ) ))
                {
                    itm.IsSelected = true;
                }
            }

            ShowMultiSelect(list, "Select Transfer Point");
        }

        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces the whole selection with the ticked Ids; for example three entries with
                // two ticked give a list of two Ids, and none ticked gives an empty list, which
                // Search later turns into null.
                Filter.ReturnTransferPointIds = response.Where( x => x.IsSelected).Select(x => x.Id ).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        public bool IsTransferPointSelected
        {
            // True only for a non-null, non-empty list, so both null and an empty list show as
            // "not selected".
            get { return Filter.ReturnTransferPointIds != null && Filter.ReturnTransferPointIds.Count > 0; }
        }


        /// <summary>
        /// Follows the same build, pre-tick and show steps as ShowTransferPoint, against
        /// _specialityList and Filter.SpecialityIds.
        /// </summary>
        private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Speciality;
            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var f in _specialityList)
                {
                    list.Add(new SelectedItemViewModel(f));
                }
            }
            else
            {
                foreach (var f in _specialityList)
                {
                    if (f.IsActive || Filter != null && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains( f.Id ) )
                    {
                        list.Add(new SelectedItemViewModel(f));
                    }
                }
            }

            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (var itm in list.Where( x => Filter.SpecialityIds.Contains( x.Id ) ))
                {
                    itm.IsSelected = true;
                }
            }

            ShowMultiSelect(list, "Select Speciality");
        }

        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Overwrites rather than merges, because the dialog list already held the previous
                // selection as ticks.
                Filter.SpecialityIds = response.Where( x => x.IsSelected).Select(x => x.Id ).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        public bool IsSpecialitySelected
        {
            get { return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0; }
        }

        /// <summary>
        /// Same pattern as the other pickers, using the item types loaded from the combined pack
        /// item type lookup.
        /// </summary>
        private void ShowItemType()
        {
            if (_itemTypeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ItemType;
            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var f in _itemTypeList)
                {
                    list.Add(new SelectedItemViewModel(f));
                }
            }
            else
            {
                foreach (var f in _itemTypeList)
                {
                    if (f.IsActive || Filter != null && Filter.ItemTypeIds != null && Filter.ItemTypeIds.Contains( f.Id ) )
                    {
                        list.Add(new SelectedItemViewModel(f));
                    }
                }
            }

            if (Filter != null && Filter.ItemTypeIds != null)
            {
                foreach ( var itm in list.Where( x => Filter.ItemTypeIds.Contains( x.Id ) ))
                {
                    itm.IsSelected = true;
                }
            }

            ShowMultiSelect(list, "Select Item Type");
        }
        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ItemTypeIds = response.Where( x => x.IsSelected).Select(x => x.Id ).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        public bool IsItemTypeSelected
        {
            get { return Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count > 0; }
        }

        /// <summary>
        /// Same pattern, for cost centres; note that their order is whatever the service returned,
        /// since no sort is applied when they load.
        /// </summary>
        private void ShowCostCentre()
        {
            if (_costCentreList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.CostCentre;
            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var f in _costCentreList)
                {
                    list.Add(new SelectedItemViewModel(f));
                }
            }
            else
            {
                foreach (var f in _costCentreList)
                {
                    if (f.IsActive || Filter != null && Filter.CostCentreIds != null && Filter.CostCentreIds.Contains( f.Id ) )
                    {
                        list.Add(new SelectedItemViewModel(f));
                    }
                }
            }

            if (Filter != null && Filter.CostCentreIds != null)
            {
                foreach (var itm in list.Where( x => Filter.CostCentreIds.Contains( x.Id ) ))
                {
                    itm.IsSelected = true;
                }
            }

            ShowMultiSelect(list, "Select Cost Centre");
        }
        private void UpdateCostCentreFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.CostCentreIds = response.Where( x => x.IsSelected).Select(x => x.Id ).ToList();
                RaisePropertyChanged(() => IsCostCentreSelected);
            }
        }

        public bool IsCostCentreSelected
        {
            get { return Filter.CostCentreIds != null && Filter.CostCentreIds.Count > 0; }
        }

        /// <summary>
        /// Same pattern, for processing sites. After a default filter is created this selection
        /// already holds the user's default site, so that entry opens ticked.
        /// </summary>
        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;
            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var f in _processingSiteList)
                {
                    list.Add(new SelectedItemViewModel(f));
                }
            }
            else
            {
                foreach (var f in _processingSiteList)
                {
                    if (f.IsActive || Filter != null && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains( f.Id ) )
                    {
                        list.Add(new SelectedItemViewModel(f));
                    }
                }
            }

            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (var itm in list.Where( x => Filter.ProcessingSiteIds.Contains( x.Id )))
                {
                    itm.IsSelected = true;
                }
            }

            ShowMultiSelect(list, "Select Processing Site");
        }
        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // An empty result here replaces the default-site list as well, so unticking
                // everything removes the processing site condition once Search turns it into null.
                Filter.ProcessingSiteIds = response.Where( x => x.IsSelected).Select(x => x.Id ).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public bool IsProcessingSiteSelected
        {
            get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; }
        }


        #region Show Operator

        /// <summary>
        /// Drives the operator command's CanExecute, so the operator button stays disabled until
        /// the operator list has loaded.
        /// </summary>
        private bool ShowOperatorEnabled()
        {
            return (_operatorList != null);
        }

        /// <summary>
        /// Has no null check of its own and relies on ShowOperatorEnabled; calling it directly
        /// before the operators load would throw in the foreach.
        /// </summary>
        private void ShowOperator()
        {
            _selectedItemEnum = MultiSelectEnum.Operator;
            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();

            // Same active-or-already-selected rule as the other pickers.
            if (IsShowInactive)
            {
                foreach (var f in _operatorList)
                {
                    list.Add(new SelectedItemViewModel(f));
                }
            }
            else
            {
                foreach (var f in _operatorList)
                {
                    if (f.IsActive || Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains( f.Id ) )
                    {
                        list.Add(new SelectedItemViewModel(f));
                    }
                }
            }

            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (var itm in list.Where( x => Filter.OperatorIds.Contains( x.Id ) ))
                {
                    itm.IsSelected = true;
                }
            }

            ShowMultiSelect(list, "Select Operator");
        }


        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.OperatorIds = response.Where( x => x.IsSelected).Select(x => x.Id ).ToList();
                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        public bool IsOperatorSelected
        {
            get { return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0; }
        }

        #endregion
        #endregion


        #region Navigation and Init

        /// <summary>
        /// called before the view is displayed. This is the input point for context sensitive filtering.
        /// Caller passes a context in navigation context, and it gets parsed and used.
        /// </summary>
        /// <param name="navigationContext"></param>
        /// <param name="callback">callback invoked to sync return to the caller</param>
        public override void OnNavigatedToView( NavigationContext navigationContext, Action callback )
        {
            // The export flag comes from the navigation context, so the caller decides whether the
            // direct-export option is shown.
            var isExportable = GetValueFromContextBool("IsExportable");
            // Comparing with true means only a true value makes the option visible; any other
            // value hides it.
            IsExportResultsDirectVisible = isExportable == true;
            // Runs after the flag is set, so the base navigation sees the final visibility.
            base.OnNavigatedToView(navigationContext, callback);
        }
        /// <summary>
        /// called from base onNavigatedTo method to allow to initialize the view with any pre-select data and run single server calls necessary
        /// this is called AFTE the default filter is set from App Settings
        /// </summary>
        protected override void InitViewData()
        {
            // Runs the base setup first, so Filter holds the loaded or default values before the
            // time pickers are filled from it.
            base.InitViewData(); 
            // set the format for display
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => TimeFrom = value);
            // Each conversion hands its result to a setter lambda, so assigning through TimeFrom
            // and TimeTo also raises their notifications.
            ConvertFilterTimeSpanToDate(Filter.TimeTo, value => TimeTo = value);
 
            // ---------------------
            // setup the available over-ride filters list
            // ---------------------
            if (_descriptionFilterList == null)
            {
                // Filled through the field rather than the property, so no change notification is
                // raised; the null check keeps repeated InitViewData calls from adding the three
                // options again.
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Is);

            }
            // ---------------------
            // setup the lists that need to be loaded from the server
            // ---------------------
            _dataService.GetAllCostCentres(list => _costCentreList = new List<LookupHeaderDTO>(list), true);
            // Each lookup fills its list in a callback, so a picker opened before its callback has
            // run simply returns. Cost centres, item types and specialities keep the service's
            // order.
            _dataService.GetAllCombinedPackItemTypes(list => _itemTypeList = new List< LookupHeaderDTO >( list ), true);
            // Transfer points, processing sites and operators are sorted by Description before
            // they are stored.
            _dataService.GetAllTransferPoints(list => _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)), true);
            _dataService.GetAllPackSpecialities(list => _specialityList = new List<LookupHeaderDTO>(list), true);
            _dataService.GetAllProcessingSiteLocations(list => _processingSiteList = new List< ForeignKeyItem >( list.OrderBy( x => x.Description ) ), true);
            // Operators are limited to those in the tracking history for the Decontamination and
            // NonReusable statuses.
            var statuses = new List< TrackedEntityStatusEnum >();
            statuses.Add( TrackedEntityStatusEnum.Decontamination );
            statuses.Add( TrackedEntityStatusEnum.NonReusable );
            _dataService.GetAllTrackingHistoryOperatorsByStatus( statuses, list =>
            {
                _operatorList = new List<ForeignKeyItem>( list.OrderBy(x => x.Description));
                // The operator command is the only one with a CanExecute check, so it must be told
                // to re-query once its list is in place.
                _selectOperatorCommand.RaiseCanExecuteChanged();
            }, true);
        }

        /// <summary>
        /// Search for records based on a set of filter parameters
        /// </summary>
        protected override void Search()
        {
            // Turns empty selections into null first, so a picker where everything was unticked
            // adds no condition to the search.
            ResetMultiSiteLists(false);
            if (!IsExportResultsDirectVisible)
            {
                // When the option is hidden, a stored ExportResultsDirect value is overridden so
                // the search cannot export directly from this screen.
                Filter.ExportResultsDirect = false;
            }
            base.Search();
        }

        /// <summary>
        /// replace this method in your derived class to create a new default filter if no saved filter exists
        /// </summary>
        protected override void CreateDefaultFilter( Action< ReportWashAreaReturnsPackFilterDTO > callback )
        {
            // The lambda adjusts the default filter before handing it to the caller: the time
            // pickers are cleared, the date range starts today, and the time mode defaults to
            // independent.
            base.CreateDefaultFilter( filter =>
            {
                TimeFrom = default(DateTime?);
                TimeTo = default(DateTime?);
                filter.DateFrom = DateTime.Today;
                filter.IsTimeIndependentFromDate = true;
                filter.IsTimeLinkedToDate = false;
                callback( filter );
            } );

            // These lines run once base.CreateDefaultFilter returns and act on whatever Filter
            // holds at that point, setting the processing site selection to just the user's
            // default site location.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add( AuthorizationService.DefaultSiteLocationId );
            RaisePropertyChanged(() => IsProcessingSiteSelected);
            // Both time-mode notifications are raised because the lambda set the flags directly on
            // the filter object, which bypasses the property setters.
            RaisePropertyChanged(() => IsTimeIndependentFromDate);
            RaisePropertyChanged( () => IsTimeLinkedToDate );
            ResetSavedFilter();
        }

        /// <summary>
        /// Gets the report filter name. This is the key to which the settings are saved to the local file store
        /// </summary>
        /// <returns></returns>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            // The returned value is the key the filter settings are saved under, so each report
            // filter needs its own value here.
            return ReportFilterNameEnum.WashAreaReturnsPackFilter;
        }
        #endregion

        #region date and time handling

        protected override void AmendFilterSettingsBeforeSave()
        {
            //NB: Do not store date values server side, server is in a different time zone and will amend data to reflect time shifts
            Filter.DateFrom = null;
            // Setting DateFrom and DateTo on Filter directly raises no notification, so the date
            // pickers are not refreshed by this step.
            Filter.DateTo = null;
            // The TimeSpan values are also stored as tick counts, which
            // UpdateFilterSettingsAfterLoad converts back with ConvertTicksToTimeSpan.
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

            // The base save runs last, after the dates are cleared and the ticks are filled in.
            base.AmendFilterSettingsBeforeSave();
        }

        protected override void CheckFilterSettingsBeforeLoad()
        {
            // Keeps the current date values in the time fields before the base load replaces
            // Filter, so UpdateFilterSettingsAfterLoad can put them back onto the loaded filter.
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;
            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            //NB: Do not store date values server side, server is in a different time zone and will amend data to reflect time shifts
            DateFrom = _timeFrom;
            // Restores the stashed dates through the properties, so the date pickers are notified;
            // the date values themselves are not read from the stored settings.
            DateTo = _timeTo;
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            // The time values are rebuilt from the stored ticks, and the picker values are then
            // rebuilt from those TimeSpans; going through TimeFrom and TimeTo also writes back to
            // Filter.TimeFrom and Filter.TimeTo.
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            // A loaded filter with both time-mode flags true, or both false, is not a valid
            // choice, so it falls back to time independent from date; for example false and false
            // becomes independent true and linked false.
            if (Filter.IsTimeIndependentFromDate == Filter.IsTimeLinkedToDate)
            {
                IsTimeIndependentFromDate = true;
                IsTimeLinkedToDate = false;
            }

            // The base load step runs only after the dates, times and time mode have been put back
            // in order.
            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion
    }
}
