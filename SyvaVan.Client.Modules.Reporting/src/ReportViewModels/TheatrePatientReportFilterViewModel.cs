/*
 * Drives the filter screen for a theatre patient report: each bindable property reads and writes
 * the shared Filter object held by the ReportFilterSearchViewModel base and raises a change
 * notice. InitViewData fills the text-match choices and starts six lookups, and their callbacks
 * fill the private lists. Each Select command builds a checklist from one list, ticks the ids
 * already in Filter and raises SelectedItemRequest; on confirm, HandleMultiSelectResponse uses
 * _selectedItemEnum to write the ticked values back. Times are DateTime for the view, TimeSpan in
 * Filter and ticks in a saved filter, while dates are cleared on save and carried over on load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// MEF exports the view model under ITheatrePatientReportFilterViewModel, so consumers get it
    /// through that interface. The constructor marked ImportingConstructor receives the lookup
    /// service from the container.
    /// </summary>
    [Export(typeof(ITheatrePatientReportFilterViewModel))] 
    public sealed class TheatrePatientReportFilterViewModel : ReportFilterSearchViewModel<ReportTheatrePatientFilterDTO>, ITheatrePatientReportFilterViewModel
    {
        /// <summary>
        /// Used only in InitViewData, where it starts the six lookups that fill the lists below.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// Each command opens one multi-select dialog. All six are created once in the constructor
        /// and exposed read-only through the command properties.
        /// </summary>
        private DelegateCommand _selectOperatorCommand;
        private DelegateCommand _selectTheatreGroupCommand;
        private DelegateCommand _selectTheatreCommand;
        private DelegateCommand _selectTheatreProductTypeCommand;
        private DelegateCommand _selectTheatreSupplierCommand;
        private DelegateCommand _selectPackWarningCommand;

        /// <summary>
        /// Lookup results stay null until their InitViewData callback runs, and the Show methods
        /// and Search treat null as not yet loaded. Each of the five ForeignKeyItem lists is stored
        /// as a new list sorted by Description.
        /// </summary>
        private IList<ForeignKeyItem> _operatorList = null;
        private IList<ForeignKeyItem> _theatreGroupList = null;
        private IList<ForeignKeyItem> _theatreList = null;
        private IList<ForeignKeyItem> _theatreProductTypeList = null;
        private IList<ForeignKeyItem> _theatreSupplierList = null;
        /// <summary>
        /// Stored in the order it arrives. ShowPackWarning orders it by EnumeratedValue each time
        /// and overwrites the Description of known kinds in place.
        /// </summary>
        private IList<EnumeratedValuesDTO> _packWarningList = null;

        /// <summary>
        /// Choices for how Description and NoteText are matched. InitViewData builds both lists
        /// once, with the same three values.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList = null;
        private ObservableCollection<ReportFilterTypeEnum> _noteTextFilterList = null;

        /// <summary>
        /// Records which list the open dialog carries, so the one shared confirmation callback
        /// knows which Filter field to write. Each Show method sets it after its null check and
        /// before raising the request.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Time of day as the view binds it, as a DateTime; Filter holds the matching TimeSpan.
        /// Between CheckFilterSettingsBeforeLoad and UpdateFilterSettingsAfterLoad these four
        /// fields hold the screen's dates instead.
        /// </summary>
        private DateTime? _createTimeFrom;
        private DateTime? _createTimeTo;
        private DateTime? _signOffTimeFrom;
        private DateTime? _signOffTimeTo;

        [ImportingConstructor]
        public TheatrePatientReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            // Only the operator command gets a can-execute delegate. SetOperatorFilter raises
            // RaiseCanExecuteChanged once the operator list has arrived, which enables the button.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            _selectTheatreGroupCommand = new DelegateCommand(ShowTheatreGroup);
            _selectTheatreCommand = new DelegateCommand(ShowTheatre);
            _selectTheatreProductTypeCommand = new DelegateCommand(ShowTheatreProductType);
            _selectTheatreSupplierCommand = new DelegateCommand(ShowTheatreSupplier);
            _selectPackWarningCommand = new DelegateCommand(ShowPackWarning);

            // One request object serves all six dialogs, and _selectedItemEnum tells the
            // confirmation which list it carried.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #region commands

        public ICommand SelectOperatorCommand { get { return _selectOperatorCommand; } }
        public ICommand SelectTheatreProductTypeCommand { get { return _selectTheatreProductTypeCommand; } }
        public ICommand SelectTheatreSupplierCommand { get { return _selectTheatreSupplierCommand; } }
        public ICommand SelectTheatreGroupCommand { get { return _selectTheatreGroupCommand; } }
        public ICommand SelectTheatreCommand { get { return _selectTheatreCommand; } }
        public ICommand SelectPackWarningCommand { get { return _selectPackWarningCommand; } }

        #endregion

        #region properties

        public string Title { get { return "Theatre Patient History Report Filter"; } }

        /// <summary>
        /// The date properties pass straight through to Filter. Each setter compares first, so
        /// writing an unchanged value raises no notice.
        /// </summary>
        public DateTime? CreateDateFrom
        {
            get { return Filter.CreateDateFrom; }
            set
            {
                if (Filter.CreateDateFrom != value)
                {
                    Filter.CreateDateFrom = value;
                    RaisePropertyChanged(() => CreateDateFrom);
                }
            }
        }

        public DateTime? CreateDateTo
        {
            get { return Filter.CreateDateTo; }
            set
            {
                if (Filter.CreateDateTo != value)
                {
                    Filter.CreateDateTo = value;
                    RaisePropertyChanged(() => CreateDateTo);
                }
            }
        }

        /// <summary>
        /// The setter keeps the DateTime for the view and writes its converted TimeSpan into
        /// Filter. The value goes through the same conversion when it is null, so clearing the
        /// property also rewrites Filter's span.
        /// </summary>
        public DateTime? CreateTimeFrom
        {
            get { return _createTimeFrom; }
            set
            {
                if (_createTimeFrom != value)
                {
                    _createTimeFrom = value;

                    Filter.CreateTimeFrom = ConvertDateToTimeSpan(value);
                    
                    RaisePropertyChanged(() => CreateTimeFrom);
                }
            }
        }

        public DateTime? CreateTimeTo
        {
            get { return _createTimeTo; }
            set
            {
                if (_createTimeTo != value)
                {
                    _createTimeTo = value;

                    Filter.CreateTimeTo = ConvertDateToTimeSpan(value);
                    
                    RaisePropertyChanged(() => CreateTimeTo);
                }
            }
        }

        public DateTime? SignOffDateFrom
        {
            get { return Filter.SignOffDateFrom; }
            set
            {
                if (Filter.SignOffDateFrom != value)
                {
                    Filter.SignOffDateFrom = value;
                    RaisePropertyChanged(() => SignOffDateFrom);
                }
            }
        }

        public DateTime? SignOffDateTo
        {
            get { return Filter.SignOffDateTo; }
            set
            {
                if (Filter.SignOffDateTo != value)
                {
                    Filter.SignOffDateTo = value;
                    RaisePropertyChanged(() => SignOffDateTo);
                }
            }
        }

        /// <summary>
        /// Same pattern as the create-time pair: the DateTime is held here and the converted span
        /// goes into Filter.SignOffTimeFrom.
        /// </summary>
        public DateTime? SignOffTimeFrom
        {
            get { return _signOffTimeFrom; }
            set
            {
                if (_signOffTimeFrom != value)
                {
                    _signOffTimeFrom = value;

                    Filter.SignOffTimeFrom = ConvertDateToTimeSpan(value);

                    RaisePropertyChanged(() => SignOffTimeFrom);
                }
            }
        }

        public DateTime? SignOffTimeTo
        {
            get { return _signOffTimeTo; }
            set
            {
                if (_signOffTimeTo != value)
                {
                    _signOffTimeTo = value;

                    Filter.SignOffTimeTo = ConvertDateToTimeSpan(value);
                    
                    RaisePropertyChanged(() => SignOffTimeTo);
                }
            }
        }

        public bool IncludeCancelledRecords
        {
            get { return Filter.IncludeCancelledRecords; }
            set
            {
                if (Filter.IncludeCancelledRecords != value)
                {
                    Filter.IncludeCancelledRecords = value;
                    RaisePropertyChanged(() => IncludeCancelledRecords);
                }
            }
        }

        /// <summary>
        /// While OnlyShowChangedRecords is on, the new value is written and then forced back to
        /// true. The notice makes the view re-read the getter. Example: with changed-only set,
        /// unticking stores false, then true again, so the box shows ticked.
        /// </summary>
        public bool ShowRemovedItems
        {
            get { return Filter.ShowRemovedItems; }
            set
            {
                if (Filter.ShowRemovedItems != value)
                {
                    Filter.ShowRemovedItems = value;

                    // This check runs after the write, so the forced true is what stays in Filter.
                    if (Filter.OnlyShowChangedRecords) { Filter.ShowRemovedItems = true; }

                    RaisePropertyChanged(() => ShowRemovedItems);
                }
            }
        }

        /// <summary>
        /// Turning this on also turns ShowRemovedItems on, so notices are raised for both
        /// properties. Turning it off leaves ShowRemovedItems as it was.
        /// </summary>
        public bool OnlyShowChangedRecords
        {
            get { return Filter.OnlyShowChangedRecords; }
            set
            {
                if (Filter.OnlyShowChangedRecords != value)
                {
                    Filter.OnlyShowChangedRecords = value;

                    if (value) { Filter.ShowRemovedItems = true; }

                    RaisePropertyChanged(() => OnlyShowChangedRecords);
                    RaisePropertyChanged(() => ShowRemovedItems);
                }
            }
        }

        public string Description
        {
            get { return Filter.Description; }
            set
            {
                if(Filter.Description != value)
                {
                    Filter.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        /// <summary>
        /// Holds one of the DescriptionFilterList values and selects how Description is matched.
        /// The NoteText pair below works the same way with its own list.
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

        public string UserCode
        {
            get { return Filter.UserCode; }
            set
            {
                if(Filter.UserCode != value)
                {
                    Filter.UserCode = value;
                    RaisePropertyChanged(() => UserCode);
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
                    RaisePropertyChanged(() => GIAI);
                }
            }
        }

        public string Code
        {
            get { return Filter.Code; }
            set
            {
                if (Filter.Code != value)
                {
                    Filter.Code = value;
                    RaisePropertyChanged(() => Code);
                }
            }
        }

        public string LotNumber
        {
            get { return Filter.LotNumber; }
            set
            {
                if (Filter.LotNumber != value)
                {
                    Filter.LotNumber = value;
                    RaisePropertyChanged(() => LotNumber);
                }
            }
        }

        public string PatientRef
        {
            get { return Filter.PatientRef; }
            set
            {
                if (Filter.PatientRef != value)
                {
                    Filter.PatientRef = value;
                    RaisePropertyChanged(() => PatientRef);
                }
            }
        }

        public string NoteText
        {
            get { return Filter.NoteText; }
            set
            {
                if (Filter.NoteText != value)
                {
                    Filter.NoteText = value;
                    RaisePropertyChanged(() => NoteText);
                }
            }
        }

        public ReportFilterTypeEnum NoteTextFilterType
        {
            get { return Filter.NoteTextFilterType; }
            set
            {
                if (Filter.NoteTextFilterType != value)
                {
                    Filter.NoteTextFilterType = value;
                    RaisePropertyChanged(() => NoteTextFilterType);
                }
            }
        }

        /// <summary>
        /// Nullable, so null, true and false are three distinct stored values. A change from null
        /// to false still passes the inequality check and raises a notice.
        /// </summary>
        public bool? IsRecordOfAutoclave
        {
            get { return Filter.IsRecordOfAutoclave; }
            set
            {
                if (Filter.IsRecordOfAutoclave != value)
                {
                    Filter.IsRecordOfAutoclave = value;
                    RaisePropertyChanged(() => IsRecordOfAutoclave);
                }
            }
        }

        /// <summary>
        /// The setter exists for binding, but InitViewData assigns the backing field directly, so
        /// the first fill raises no notice.
        /// </summary>
        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get { return _descriptionFilterList; }
            set
            {
                if (_descriptionFilterList != value)
                {
                    _descriptionFilterList = value;

                    RaisePropertyChanged(() => DescriptionFilterList);
                }
            }
        }

        public ObservableCollection<ReportFilterTypeEnum> NoteTextFilterList
        {
            get { return _noteTextFilterList; }
            set
            {
                if (_noteTextFilterList != value)
                {
                    _noteTextFilterList = value;

                    RaisePropertyChanged(() => NoteTextFilterList);
                }
            }
        }

        /// <summary>
        /// Exposed only as IInteractionRequest for the view. It is raised only from
        /// ShowMultiSelect.
        /// </summary>
        public IInteractionRequest SelectedItemRequest { get { return _selectedItemRequest; } }

        /// <summary>
        /// Sends the checklist as Content with a title. Only a confirmed result is handled: the
        /// callback casts Content back to List&lt;SelectedItemViewModel&gt; and reads each item's
        /// IsSelected. A cancelled dialog leaves Filter and the Is…Selected flags untouched.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation
            {
                Title = title,
                Content = content
            }, confirmation =>
            {
                if (confirmation.Confirmed)
                {
                    HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                }
            }
            );
        }

        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Dispatches on the list opened last. Each of the six MultiSelectEnum values has its
            // own update method.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Operator: 
                    UpdateOperatorFilter(response);
                    break;
                case MultiSelectEnum.TheatreProductType: 
                    UpdateTheatreProductTypeFilter(response);
                    break;
                case MultiSelectEnum.Supplier: 
                    UpdateTheatreSupplierFilter(response);
                    break;
                case MultiSelectEnum.TheatreGroup: 
                    UpdateTheatreGroupFilter(response);
                    break;
                case MultiSelectEnum.Theatre: 
                    UpdateTheatreFilter(response);
                    break;
                case MultiSelectEnum.PackWarning: 
                    UpdatePackWarningFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With fullReset, every multi-select field becomes null. Otherwise only lists left empty
        /// are nulled: for example, an empty OperatorIds becomes null, while a list with one id
        /// stays. Either way null is the single "nothing chosen" state, the same one
        /// ClearMultiSelection sets. The method returns at once when no Filter exists.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            if (Filter == null) { return; }

            if (fullReset)
            {
                Filter.OperatorIds = null;
                Filter.TheatreProductTypeIds = null;
                Filter.SupplierIds = null;
                Filter.TheatreGroupIds = null;
                Filter.TheatreIds = null;
                Filter.TheatreOperatorNames = null;
                Filter.PackWarnings = null;
            }
            else
            {
                if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0) { Filter.OperatorIds = null; }
                if (Filter.TheatreProductTypeIds != null && Filter.TheatreProductTypeIds.Count == 0) { Filter.TheatreProductTypeIds = null; }
                if (Filter.SupplierIds != null && Filter.SupplierIds.Count == 0) { Filter.SupplierIds = null; }
                if (Filter.TheatreGroupIds != null && Filter.TheatreGroupIds.Count == 0) { Filter.TheatreGroupIds = null; }
                if (Filter.TheatreIds != null && Filter.TheatreIds.Count == 0) { Filter.TheatreIds = null; }
                if (Filter.TheatreOperatorNames != null && Filter.TheatreOperatorNames.Count == 0) { Filter.TheatreOperatorNames = null; }
                if (Filter.PackWarnings != null && Filter.PackWarnings.Count == 0) { Filter.PackWarnings = null; }
            }
        }

        /// <summary>
        /// fieldId is matched against Filter property names, and an unknown id does nothing.
        /// Clearing operators also clears TheatreOperatorNames, because SetOperatorFilter would
        /// otherwise rebuild ids from the leftover names. Each case raises its Is…Selected flag so
        /// the view updates.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "OperatorIds":
                    Filter.OperatorIds = null;
                    Filter.TheatreOperatorNames = null;
                    RaisePropertyChanged(() => IsOperatorSelected);
                    break;

                case "TheatreProductTypeIds":
                    Filter.TheatreProductTypeIds = null;
                    RaisePropertyChanged(() => IsTheatreProductTypeSelected);
                    break;

                case "SupplierIds":
                    Filter.SupplierIds = null;
                    RaisePropertyChanged(() => IsTheatreSupplierSelected);
                    break;

                case "TheatreGroupIds":
                    Filter.TheatreGroupIds = null;
                    RaisePropertyChanged(() => IsTheatreGroupSelected);
                    break;

                case "TheatreIds":
                    Filter.TheatreIds = null;
                    RaisePropertyChanged(() => IsTheatreSelected);
                    break;

                case "PackWarnings":
                    Filter.PackWarnings = null;
                    RaisePropertyChanged(() => IsPackWarningSelected);
                    break;
            }
        }

        #endregion

        #region Operator

        /// <summary>
        /// Only the operator command has a can-execute check. The other Show methods open no dialog
        /// until the lookup callbacks have run.
        /// </summary>
        private bool ShowOperatorEnabled()
        {
            return _operatorList != null;
        }

        /// <summary>
        /// With IsShowInactive, every operator is listed. Otherwise the list has active operators
        /// plus inactive ones already in OperatorIds, so an existing choice never disappears.
        /// Example: A active, B inactive and chosen, C inactive gives A and B, with B ticked.
        /// _operatorList is not checked here, because the command's can-execute keeps it non-null.
        /// </summary>
        private void ShowOperator()
        {
            _selectedItemEnum = MultiSelectEnum.Operator;

            var itemList = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var operatorItem in _operatorList)
                {
                    itemList.Add(new SelectedItemViewModel(operatorItem));
                }
            }
            else
            {
                foreach (var operatorItem in _operatorList)
                {
                    if (operatorItem.IsActive || Filter != null && Filter.OperatorIds != null && Filter.OperatorIds.Contains(operatorItem.Id))
                    {
                        itemList.Add(new SelectedItemViewModel(operatorItem));
                    }
                }
            }

            // Ticks every listed item whose Id is already in the filter, so reopening the dialog
            // shows the current selection.
            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (var s in itemList.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    s.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Operator");
        }

        /// <summary>
        /// Stores the ids and descriptions of the ticked items in the same order. SetOperatorFilter
        /// later matches ids by these names. Ticking nothing leaves two empty lists, which
        /// IsOperatorSelected reads as false and Search turns into null.
        /// </summary>
        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.OperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                Filter.TheatreOperatorNames = response.Where(x => x.IsSelected).Select(x => x.Description).ToList();
                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        /// <summary>
        /// Both a null list and an empty list read as not selected.
        /// </summary>
        public bool IsOperatorSelected
        {
            get { return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0; }
        }

        #endregion

        #region TheatreProductType

        /// <summary>
        /// Same checklist rules as ShowOperator, applied to product types. Here the null check
        /// stands in for a can-execute delegate.
        /// </summary>
        private void ShowTheatreProductType()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_theatreProductTypeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.TheatreProductType;

            var itemList = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var productType in _theatreProductTypeList)
                {
                    itemList.Add(new SelectedItemViewModel(productType));
                }
            }
            else
            {
                foreach (var productType in _theatreProductTypeList)
                {
                    if (productType.IsActive || Filter != null && Filter.TheatreProductTypeIds != null && Filter.TheatreProductTypeIds.Contains(productType.Id))
                    {
                        itemList.Add(new SelectedItemViewModel(productType));
                    }
                }
            }

            if (Filter != null && Filter.TheatreProductTypeIds != null)
            {
                foreach (var s in itemList.Where(x => Filter.TheatreProductTypeIds.Contains(x.Id)))
                {
                    s.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Theatre Product Type");
        }

        private void UpdateTheatreProductTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TheatreProductTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTheatreProductTypeSelected);
            }
        }

        public bool IsTheatreProductTypeSelected
        {
            get { return Filter.TheatreProductTypeIds != null && Filter.TheatreProductTypeIds.Count > 0; }
        }

        #endregion

        #region TheatreSupplier

        /// <summary>
        /// Supplier checklist, built like the others. Its ids go to Filter.SupplierIds under
        /// MultiSelectEnum.Supplier.
        /// </summary>
        private void ShowTheatreSupplier()
        {
            if (_theatreSupplierList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Supplier;

            var itemList = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var supplier in _theatreSupplierList)
                {
                    itemList.Add(new SelectedItemViewModel(supplier));
                }
            }
            else
            {
                foreach (var supplier in _theatreSupplierList)
                {
                    if (supplier.IsActive || Filter != null && Filter.SupplierIds != null && Filter.SupplierIds.Contains(supplier.Id))
                    {
                        itemList.Add(new SelectedItemViewModel(supplier));
                    }
                }
            }

            if (Filter != null && Filter.SupplierIds != null)
            {
                foreach (var s in itemList.Where(x => Filter.SupplierIds.Contains(x.Id)))
                {
                    s.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Supplier");
        }

        private void UpdateTheatreSupplierFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SupplierIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTheatreSupplierSelected);
            }
        }

        public bool IsTheatreSupplierSelected
        {
            get { return Filter.SupplierIds != null && Filter.SupplierIds.Count > 0; }
        }

        #endregion

        #region TheatreGroup

        /// <summary>
        /// Theatre group checklist. A chosen group also stops CheckForReportGroupFiltering from
        /// filling TheatreIds.
        /// </summary>
        private void ShowTheatreGroup()
        {
            if (_theatreGroupList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.TheatreGroup;

            var itemList = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var theatreGroup in _theatreGroupList)
                {
                    itemList.Add(new SelectedItemViewModel(theatreGroup));
                }
            }
            else
            {
                foreach (var theatreGroup in _theatreGroupList)
                {
                    if (theatreGroup.IsActive || Filter != null && Filter.TheatreGroupIds != null && Filter.TheatreGroupIds.Contains(theatreGroup.Id))
                    {
                        itemList.Add(new SelectedItemViewModel(theatreGroup));
                    }
                }
            }

            if (Filter != null && Filter.TheatreGroupIds != null)
            {
                foreach (var s in itemList.Where(x => Filter.TheatreGroupIds.Contains(x.Id)))
                {
                    s.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Theatre Group");
        }

        private void UpdateTheatreGroupFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TheatreGroupIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTheatreGroupSelected);
            }
        }

        public bool IsTheatreGroupSelected
        {
            get { return Filter.TheatreGroupIds != null && Filter.TheatreGroupIds.Count > 0; }
        }

        #endregion

        #region Theatre

        /// <summary>
        /// Theatre checklist. _theatreList here holds only the theatres loaded for the
        /// workstation's report group id.
        /// </summary>
        private void ShowTheatre()
        {
            if (_theatreList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Theatre;

            var itemList = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var theatre in _theatreList)
                {
                    itemList.Add(new SelectedItemViewModel(theatre));
                }
            }
            else
            {
                foreach (var theatre in _theatreList)
                {
                    if (theatre.IsActive || Filter != null && Filter.TheatreIds != null && Filter.TheatreIds.Contains(theatre.Id))
                    {
                        itemList.Add(new SelectedItemViewModel(theatre));
                    }
                }
            }

            if (Filter != null && Filter.TheatreIds != null)
            {
                foreach (var s in itemList.Where(x => Filter.TheatreIds.Contains(x.Id)))
                {
                    s.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Theatre");
        }

        private void UpdateTheatreFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TheatreIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTheatreSelected);
            }
        }

        public bool IsTheatreSelected
        {
            get { return Filter.TheatreIds != null && Filter.TheatreIds.Count > 0; }
        }

        #endregion

        #region PackWarning

        /// <summary>
        /// Unlike the other lists, there is no active-only filtering, and items are matched by
        /// Value rather than Id. The EnumeratedValue is what Filter.PackWarnings stores. Ordering
        /// by EnumeratedValue gives a fixed order whatever order the lookup returned.
        /// </summary>
        private void ShowPackWarning()
        {
            if (_packWarningList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.PackWarning;

            var itemList = new List<SelectedItemViewModel>();

            foreach (var packWarning in _packWarningList.OrderBy(x => x.EnumeratedValue))
            {
                // Known warning kinds get fixed display text written into the cached DTO itself,
                // so the text persists across openings. Any other kind keeps the Description it
                // was loaded with.
                switch (packWarning.EnumeratedValueEnum)
                {
                    case EnumeratedValueEnum.TheatreNoAutoclaveRecord: packWarning.Description = "No Autoclaving record"; break;
                    case EnumeratedValueEnum.TheatrePackExpired: packWarning.Description = "Item had expired"; break;
                    case EnumeratedValueEnum.TheatrePackOutIfCirculationInOffice: packWarning.Description = "Item registered in office"; break;
                    case EnumeratedValueEnum.TheatrePackLocked: packWarning.Description = "Item was locked"; break;
                    case EnumeratedValueEnum.TheatreNonConformanceConcessionExpiry: packWarning.Description = "Concession expired - non conformance"; break;
                    case EnumeratedValueEnum.TheatreItemActionConcessionExpiry: packWarning.Description = "Concession expired - item action"; break;
                    case EnumeratedValueEnum.TheatreAlertAsWarning: packWarning.Description = "Post sign off pack added and would have triggered alert"; break;
                    case EnumeratedValueEnum.TheatreNvalneNixableCannotVerifyAutoclaveRecord: packWarning.Description = "Non trackable item cannot verify autoclave record"; break;
                }
                
                itemList.Add(new SelectedItemViewModel(packWarning.Description, packWarning.EnumeratedValue, true));
            }

            // Preselection compares against Value, which matches what UpdatePackWarningFilter
            // writes.
            if (Filter != null && Filter.PackWarnings != null)
            {
                foreach (var s in itemList.Where(x => Filter.PackWarnings.Contains(x.Value)))
                {
                    s.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Item Scan Warnings");
        }

        private void UpdatePackWarningFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Stores the Value of each ticked warning. Ticking none leaves an empty list that
                // reads as not selected.
                Filter.PackWarnings = response.Where(x => x.IsSelected).Select(x => x.Value).ToList();
                RaisePropertyChanged(() => IsPackWarningSelected);
            }
        }

        public bool IsPackWarningSelected
        {
            get { return Filter.PackWarnings != null && Filter.PackWarnings.Count > 0; }
        }

        #endregion

        /// <summary>
        /// When the workstation has a theatre report group and the user picked neither a theatre
        /// nor a theatre group, the search is limited to every theatre in _theatreList. That list
        /// was loaded using the same report group id, so results stay inside that group. Search
        /// runs this only once the GetAllTheatres callback has filled _theatreList.
        /// </summary>
        private void CheckForReportGroupFiltering()
        {
            // Once filled, TheatreIds counts as a theatre selection, so later searches keep the
            // list without rebuilding it. If _theatreList is empty, the result is an empty list;
            // the next Search nulls it and then fills it again.
            if (!IsTheatreSelected && !IsTheatreGroupSelected)
            {
                if (AuthorizationService.WorkstationTheatreReportGroupId != null) 
                {
                    Filter.TheatreIds = _theatreList.Select(x => x.Id).ToList();
                }
            }
        }

        /// <summary>
        /// Runs from the operator lookup callback. When Filter has both ids and names, the ids are
        /// rebuilt from the current list by matching Description against the stored names. Example:
        /// names ["Op1"] against Op1 (id X) and Op2 gives OperatorIds [X]. Two operators with the
        /// same description would both match. A name with no match adds no id but stays in
        /// TheatreOperatorNames.
        /// </summary>
        private void SetOperatorFilter(IList<ForeignKeyItem> operatorList)
        {
            _operatorList = new List<ForeignKeyItem>(operatorList.OrderBy(x => x.Description));

            if (Filter != null && Filter.OperatorIds != null && Filter.TheatreOperatorNames != null)
            {
                Filter.OperatorIds = new List<Guid>();

                foreach (var op in _operatorList)
                {
                    if (Filter.TheatreOperatorNames.FirstOrDefault(x => x == op.Description) != null)
                    {
                        Filter.OperatorIds.Add(op.Id);
                    }
                }
            }

            // Re-evaluates ShowOperatorEnabled, which is now true because _operatorList has been
            // set above.
            _selectOperatorCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The base step runs first, and Filter is read right after it. The four time conversions
        /// go through the property setters, so the DateTime fields and Filter's spans are set
        /// together.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // Convert filter time span to date time and update view
            ConvertFilterTimeSpanToDate(Filter.CreateTimeFrom, (value) => { CreateTimeFrom = value; });
            ConvertFilterTimeSpanToDate(Filter.CreateTimeTo, (value) => { CreateTimeTo = value; });

            ConvertFilterTimeSpanToDate(Filter.SignOffTimeFrom, (value) => { SignOffTimeFrom = value; });
            ConvertFilterTimeSpanToDate(Filter.SignOffTimeTo, (value) => { SignOffTimeTo = value; });

            // The null checks stop a repeated InitViewData from rebuilding the match-type lists
            // that are already bound.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Equals);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
            }

            if (_noteTextFilterList == null)
            {
                _noteTextFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _noteTextFilterList.Add(ReportFilterTypeEnum.Contains);
                _noteTextFilterList.Add(ReportFilterTypeEnum.Equals);
                _noteTextFilterList.Add(ReportFilterTypeEnum.StartsWith);
            }

            // Theatre groups and theatres are requested with the workstation's report group id,
            // which CheckForReportGroupFiltering relies on. The other lookups take no group id.
            // Each callback replaces its list, so a repeated InitViewData refreshes them.
            _dataService.GetAllTheatreGroups(list =>
            {
                _theatreGroupList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            },
            true, AuthorizationService.WorkstationTheatreReportGroupId);

            _dataService.GetAllTheatres(list =>
            {
                _theatreList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, 
            true, AuthorizationService.WorkstationTheatreReportGroupId);

            _dataService.GetAllTheatreProductTypes(list =>
            {
                _theatreProductTypeList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            },
            true);

            _dataService.GetAllTheatreSuppliers(list =>
            {
                _theatreSupplierList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            },
            true);

            // Operators go through SetOperatorFilter rather than a plain assignment, so the stored
            // operator ids are re-matched and the command becomes enabled.
            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.TheatreInstrument, list =>
            {
                SetOperatorFilter(list);
            },
            true);

            _dataService.GetAllEnumertedValuesByType(EnumeratedTypeEnum.ReportFilter, list =>
            {
                _packWarningList = new List<EnumeratedValuesDTO>(list);
            });
        }

        /// <summary>
        /// Empty selections are nulled first, so the checks below and the search see only null or
        /// non-empty lists.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);

            // A search that falls back to the report group's theatres does not run until they
            // have arrived.
            if (!IsTheatreSelected && !IsTheatreGroupSelected && AuthorizationService.WorkstationTheatreReportGroupId != null && _theatreList == null)
            {
                return;
            }

            // Runs only after the guard above, so _theatreList is loaded whenever the report-group
            // fallback applies.
            CheckForReportGroupFiltering();

            base.Search();
        }

        /// <summary>
        /// The time properties are reset through their setters, so the filter's time spans are
        /// cleared as well. The defaults then restrict the search to sign-offs from the start of
        /// today onward.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportTheatrePatientFilterDTO> callback)
        {
            // The four time properties are reset inside the callback, before the caller receives
            // the filter, so the caller sees the cleared times.
            base.CreateDefaultFilter((filter) =>
            {
                // Reset time filters - date time type, need to clear all. Through the normal binding all time conditions are removed, if time is not set.
                CreateTimeFrom = null;
                CreateTimeTo = null;
                SignOffTimeFrom = null;
                SignOffTimeTo = null;

                // Only search on completed Theatre Patient History Reports
                filter.SignOffDateFrom = DateTime.Today;

                // The default filter reaches the caller only after the time reset and the sign-off
                // date default are applied.
                callback(filter);
            });

            // Runs after the base call returns, outside the callback.
            ResetSavedFilter();
        }

        /// <summary>
        /// Tells the base class which report this filter belongs to.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.ReportTheatre;
        }

        /// <summary>
        /// Prepares Filter for saving: all four dates are cleared, so a saved filter holds none,
        /// and each TimeSpan is also written as ticks. No change notices are raised here. The base
        /// step runs last, on the amended Filter.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            Filter.CreateDateFrom = null;
            Filter.CreateDateTo = null;
            Filter.SignOffDateFrom = null;
            Filter.SignOffDateTo = null;

            Filter.CreateTimeFromTicks = ConvertTimeSpanToTicks(Filter.CreateTimeFrom);
            Filter.CreateTimeToTicks = ConvertTimeSpanToTicks(Filter.CreateTimeTo);

            Filter.SignOffTimeFromTicks = ConvertTimeSpanToTicks(Filter.SignOffTimeFrom);
            Filter.SignOffTimeToTicks = ConvertTimeSpanToTicks(Filter.SignOffTimeTo);

            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// Must run before UpdateFilterSettingsAfterLoad. It stashes the current dates in the four
        /// time fields before the base loads a saved filter, since saved filters carry no dates.
        /// UpdateFilterSettingsAfterLoad then sets these fields to real times again.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _createTimeFrom = Filter.CreateDateFrom;
            _createTimeTo = Filter.CreateDateTo;

            _signOffTimeFrom = Filter.SignOffDateFrom;
            _signOffTimeTo = Filter.SignOffDateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Puts the stashed dates back through the setters, so the view is notified. Then each time
        /// is rebuilt in two steps: ticks to TimeSpan into Filter, then TimeSpan to DateTime into
        /// the property.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            // Date has been kept accross
            CreateDateFrom = _createTimeFrom;
            CreateDateTo = _createTimeTo;

            SignOffDateFrom = _signOffTimeFrom;
            SignOffDateTo = _signOffTimeTo;

            // Time has been extracted to convert to timespan
            Filter.CreateTimeFrom = ConvertTicksToTimeSpan(Filter.CreateTimeFromTicks);
            Filter.CreateTimeTo = ConvertTicksToTimeSpan(Filter.CreateTimeToTicks);

            CreateTimeFrom = ConvertTimeSpanToDate(Filter.CreateTimeFrom);
            CreateTimeTo = ConvertTimeSpanToDate(Filter.CreateTimeTo);

            Filter.SignOffTimeFrom = ConvertTicksToTimeSpan(Filter.SignOffTimeFromTicks);
            Filter.SignOffTimeTo = ConvertTicksToTimeSpan(Filter.SignOffTimeToTicks);

            SignOffTimeFrom = ConvertTimeSpanToDate(Filter.SignOffTimeFrom);
            SignOffTimeTo = ConvertTimeSpanToDate(Filter.SignOffTimeTo);

            base.UpdateFilterSettingsAfterLoad();
        }

        /// <summary>
        /// One value per dialog, which tells HandleMultiSelectResponse which Filter field to
        /// update. Supplier stands for the theatre supplier list.
        /// </summary>
        private enum MultiSelectEnum
        {
            Operator, TheatreProductType, Supplier, TheatreGroup, Theatre, PackWarning
        }

    }

}
