/*
 * Builds and edits the filter for the autoclave content history report, held in the base class's
 * Filter object, which this view model exposes field by field for binding. Six lookup lists load
 * asynchronously when the view data is initialised. Each select command turns one list into
 * selectable items, opens a shared multi-select dialog through a single interaction request, and
 * writes the chosen ids back into Filter. A private enum field records which list the dialog was
 * opened for, so the one confirmation handler knows which id list to update. Before a search,
 * empty id lists become null. Around saving and loading a stored filter, dates and times move
 * between their DateTime, TimeSpan and tick forms.
 */
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Autoclave;
using SyvaVan.Common.TransferObjects.Report;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported to MEF under its interface, so consumers resolve it as
    /// IAutoclaveContentReportFilterViewModel. The generic argument fixes the type of the base
    /// class's Filter object.
    /// </summary>
    [Export(typeof(IAutoclaveContentReportFilterViewModel))]
    public sealed class AutoclaveContentReportFilterViewModel : ReportFilterSearchViewModel<ReportAutoclaveContentFilterDTO>, IAutoclaveContentReportFilterViewModel
    {
        #region Private Variables

        /// <summary>
        /// Source of every lookup list. Each call hands its result to a callback rather than
        /// returning it, so the list fields below stay null until that callback has run.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        /// <summary>
        /// One command per multi-select field. Only the operator command is built with a
        /// can-execute check; the others return early from their handler while their list is still
        /// null.
        /// </summary>
        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectSpecialityCommand;
        private DelegateCommand _selectAutoclaveCommand;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectOperatorCommand;
        private DelegateCommand _selectItemTypeCommand;

        /// <summary>
        /// Set by each Show method just before the dialog is raised and read by
        /// HandleMultiSelectResponse, so a confirmation is applied to the list that was opened
        /// last.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// A single request shared by all six dialogs; the view binds to it through
        /// SelectedItemRequest.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Lookup results, null until the matching data service callback in InitViewData has run.
        /// Transfer points, processing sites and operators arrive as ForeignKeyItem; autoclaves are
        /// converted to that shape only when their dialog is built.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;
        private IList<LookupHeaderDTO> _specialityList;
        private IList<AutoclaveHeaderDTO> _autoclaveList;
        private IList<ForeignKeyItem> _processingSiteList;
        private IList<ForeignKeyItem> _operatorList;
        private IList<LookupHeaderDTO> _itemTypeList;

        /// <summary>
        /// Choices for the text-match drop-downs, filled once in InitViewData.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        private ObservableCollection<ReportFilterTypeEnum> _noteFilterList;
        /// <summary>
        /// The DateTime form of the time bounds that the pickers bind to. Filter holds the
        /// converted TimeSpan form, and the TimeFrom and TimeTo setters keep the two in step.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public AutoclaveContentReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            // The operator command can run only once the operator list has arrived. InitViewData
            // raises CanExecuteChanged at that point so the bound control re-checks.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectAutoclaveCommand = new DelegateCommand(ShowAutoclave);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);

            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #endregion

        #region Commands

        public ICommand SelectTransferPointCommand { get { return _selectTransferPointCommand; } }
        public ICommand SelectSpecialityCommand { get { return _selectSpecialityCommand; } }
        public ICommand SelectAutoclaveCommand { get { return _selectAutoclaveCommand; } }
        public ICommand SelectProcessingSiteCommand { get { return _selectProcessingSiteCommand; } }
        public ICommand SelectOperatorCommand { get { return _selectOperatorCommand; } }
        public ICommand SelectItemTypeCommand { get { return _selectItemTypeCommand; } }
        
        #endregion

        #region Properties

        public string Title
        {
            get { return "Autoclave Content History Report Filter"; }
        }

        /// <summary>
        /// The option is offered only when the authorization service reports the admin rights flag.
        /// The value itself lives in Filter.UseOriginalRequest.
        /// </summary>
        public bool ShowOriginalRequestOption
        {
            get { return AuthorizationService.HasCaldaLiaAdminRights; }
        }

        /// <summary>
        /// This and the pass-through properties below write to Filter and raise change notification
        /// only when the value differs, so assigning the same value raises nothing.
        /// </summary>
        public bool UseOriginalRequest
        {
            get { return Filter.UseOriginalRequest; }
            set
            {
                if (Filter.UseOriginalRequest != value)
                {
                    Filter.UseOriginalRequest = value;
                    RaisePropertyChanged(() => UseOriginalRequest);
                }
            }
        }

        public DateTime? DateFrom
        {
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
        /// Unlike the date properties, the picker value is kept in its own field. The setter also
        /// writes the converted TimeSpan into Filter.TimeFrom, so both forms always change
        /// together.
        /// </summary>
        public DateTime? TimeFrom
        {
            get { return _timeFrom; }
            set
            {
                if (_timeFrom != value)
                {
                    _timeFrom = value;
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        /// <summary>
        /// Same pairing as TimeFrom: _timeTo for the picker and Filter.TimeTo for the search.
        /// </summary>
        public DateTime? TimeTo
        {
            get { return _timeTo; }
            set
            {
                if (_timeTo != value)
                {
                    _timeTo = value;
                    Filter.TimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeTo);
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
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        /// <summary>
        /// Chooses how Description is matched; the allowed values come from DescriptionFilterList.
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

        public int? LotNumber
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

        public int? CycleNumber
        {
            get { return Filter.CycleNumber; }
            set
            {
                if (Filter.CycleNumber != value)
                {
                    Filter.CycleNumber = value;
                    RaisePropertyChanged(() => CycleNumber);
                }
            }
        }

        public bool? IsLoad
        {
            get { return Filter.IsLoad; }
            set
            {
                if (Filter.IsLoad != value)
                {
                    Filter.IsLoad = value;
                    RaisePropertyChanged(() => IsLoad);
                }
            }
        }

        public bool? IsTrackable
        {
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

        /// <summary>
        /// Chooses how NoteText is matched. NoteFilterList offers None and Contains but not
        /// StartsWith.
        /// </summary>
        public ReportFilterTypeEnum NoteFilterType
        {
            get { return Filter.NoteFilterType; }
            set
            {
                if (Filter.NoteFilterType != value)
                {
                    Filter.NoteFilterType = value;
                    RaisePropertyChanged(() => NoteFilterType);
                }
            }
        }

        /// <summary>
        /// InitViewData assigns the backing field directly, so filling the list there raises no
        /// change notification; only this setter does.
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

        public ObservableCollection<ReportFilterTypeEnum> NoteFilterList
        {
            get { return _noteFilterList; }
            set
            {
                if (_noteFilterList != value)
                {
                    _noteFilterList = value;
                    RaisePropertyChanged(() => NoteFilterList);
                }
            }
        }

        #endregion

        #region Interaction Requests

        /// <summary>
        /// Exposed as the interface so the view's interaction trigger can bind to it.
        /// </summary>
        public IInteractionRequest SelectedItemRequest { get { return _selectedItemRequest; } }

        /// <summary>
        /// Passes the item list as the confirmation content. The callback acts only when the dialog
        /// is confirmed and reads the list back from that content, so cancelling leaves the filter
        /// unchanged. The items marked IsSelected in the returned list become the new ids.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content }, confirmation =>
            {
                if (confirmation.Confirmed)
                    HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
            });
        }

        /// <summary>
        /// Routes the confirmed list by _selectedItemEnum, which the Show method set before raising
        /// the dialog. That field must not change between raising the dialog and this callback.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;

                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;

                case MultiSelectEnum.Autoclave:
                    UpdateAutoclaveFilter(response);
                    break;

                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;

                case MultiSelectEnum.Operator:
                    UpdateOperatorFilter(response);
                    break;

                case MultiSelectEnum.ItemType:
                    UpdateItemTypeFilter(response);
                    break;
            }
        }

        #endregion

        #region Interaction Filters

        /// <summary>
        /// With reset true, every id list is cleared, and processing sites are limited to the
        /// user's default site. With false, each empty list is turned into null, so an emptied
        /// selection is sent the same way as no selection. Example: confirming the transfer point
        /// dialog with nothing ticked leaves TransferPointIds as an empty list; Search calls this
        /// with false, and it becomes null. Returns early when Filter is null.
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {
            if (Filter == null) return;

            if (reset)
            {
                Filter.TransferPointIds = null;
                Filter.SpecialityIds = null;
                Filter.AutoclaveIds = null;
                // A fresh list holding only the default site id, not null, so the search stays
                // restricted to that site.
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.OperatorIds = null;
                Filter.ItemTypeIds = null;
            }
            else
            {
                if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0)
                    Filter.TransferPointIds = null;

                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0)
                    Filter.SpecialityIds = null;

                if (Filter.AutoclaveIds != null && Filter.AutoclaveIds.Count == 0)
                    Filter.AutoclaveIds = null;

                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
                    Filter.ProcessingSiteIds = null;

                if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
                    Filter.OperatorIds = null;

                if (Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count == 0)
                    Filter.ItemTypeIds = null;
            }
        }

        /// <summary>
        /// fieldId is matched against the Filter property names; an unknown id does nothing. Each
        /// case nulls the list and raises the matching Is...Selected flag so bound indicators
        /// refresh.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            switch (fieldId)
            {
                case "TransferPointIds":
                    Filter.TransferPointIds = null;
                    RaisePropertyChanged(() => IsTransferPointSelected);
                    break;

                case "SpecialityIds":
                    Filter.SpecialityIds = null;
                    RaisePropertyChanged(() => IsSpecialitySelected);
                    break;

                case "AutoclaveIds":
                    Filter.AutoclaveIds = null;
                    RaisePropertyChanged(() => IsAutoclaveSelected);
                    break;

                case "ProcessingSiteIds":
                    Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(() => IsProcessingSiteSelected);
                    break;

                case "OperatorIds":
                    Filter.OperatorIds = null;
                    RaisePropertyChanged(() => IsOperatorSelected);
                    break;

                case "ItemTypeIds":
                    Filter.ItemTypeIds = null;
                    RaisePropertyChanged(() => IsItemTypeSelected);
                    break;
            }
        }

        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            // Must be set before ShowMultiSelect, because the confirmation handler dispatches on
            // it.
            _selectedItemEnum = MultiSelectEnum.TransferPoint;
            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                // _transferPointList is filled by an asynchronous lookup in InitViewData. This
                // command has no can-execute guard, unlike the operator command, but it opens no
                // dialog until the list has arrived.
                foreach (var transferPoint in _transferPointList)
                {
                    list.Add(new SelectedItemViewModel(transferPoint));
                }
            }
            else
            {
                // Inactive entries are normally hidden, but one is still listed when its id is
                // already in the filter, so a saved selection stays visible and can be unticked.
                // Example: active A, inactive B in TransferPointIds, and inactive C not in it give
                // a list of A and B.
                foreach (var transferPoint in _transferPointList)
                {
                    // && binds tighter than ||, so this reads IsActive || (Filter != null && ids
                    // != null && ids contain the id).
                    if (transferPoint.IsActive || Filter != null
                        && Filter.TransferPointIds != null && Filter.TransferPointIds.Contains(transferPoint.Id))
                    {
                        list.Add(new SelectedItemViewModel(transferPoint));
                    }
                }
            }

            // Pre-ticks the items whose ids are already in the filter, so the dialog opens showing
            // the current selection.
            if (Filter != null && Filter.TransferPointIds != null)
            {
                foreach (var item in list.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(list, "Select Transfer Point");
        }

        /// <summary>
        /// A null response leaves the filter as it was. Otherwise the ticked ids replace the whole
        /// list; ticking none gives an empty list, which Search later turns into null.
        /// </summary>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        /// <summary>
        /// Drives the view's selection indicator: true only when at least one id is set, while both
        /// null and empty read false. Filter is read without a null check.
        /// </summary>
        public bool IsTransferPointSelected
        {
            get { return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0; }
        }

        /// <summary>
        /// Same steps as ShowTransferPoint, applied to the speciality list and SpecialityIds.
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
                foreach (var speciality in _specialityList)
                {
                    list.Add(new SelectedItemViewModel(speciality));
                }
            }
            else
            {
                foreach (var speciality in _specialityList)
                {
                    if (speciality.IsActive || Filter != null
                        && Filter.SpecialityIds != null && Filter.SpecialityIds.Contains(speciality.Id))
                    {
                        list.Add(new SelectedItemViewModel(speciality));
                    }
                }
            }

            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (var item in list.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(list, "Select Speciality");
        }

        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        public bool IsSpecialitySelected
        {
            get { return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0; }
        }

        /// <summary>
        /// Same steps as ShowTransferPoint, except that each autoclave header is wrapped in a
        /// ForeignKeyItem, with Name as its Description, so the dialog receives the same item shape
        /// as the other lists.
        /// </summary>
        private void ShowAutoclave()
        {
            if (_autoclaveList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Autoclave;
            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var autoclave in _autoclaveList)
                {
                    var id = new ForeignKeyItem { Id = autoclave.Id, Description = autoclave.Name, IsActive = autoclave.IsActive };
                    list.Add(new SelectedItemViewModel(id));
                }
            }
            else
            {
                foreach (var autoclave in _autoclaveList)
                {
                    if (autoclave.IsActive || Filter != null
                        && Filter.AutoclaveIds != null && Filter.AutoclaveIds.Contains(autoclave.Id))
                    {
                        var id = new ForeignKeyItem { Id = autoclave.Id, Description = autoclave.Name, IsActive = autoclave.IsActive };
                        list.Add(new SelectedItemViewModel(id));
                    }
                }
            }

            if (Filter != null && Filter.AutoclaveIds != null)
            {
                foreach (var item in list.Where(x => Filter.AutoclaveIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(list, "Select Autoclave");
        }

        private void UpdateAutoclaveFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.AutoclaveIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsAutoclaveSelected);
            }
        }

        public bool IsAutoclaveSelected
        {
            get { return Filter.AutoclaveIds != null && Filter.AutoclaveIds.Count > 0; }
        }

        /// <summary>
        /// Same steps as ShowTransferPoint. After CreateDefaultFilter, the user's default site is
        /// in ProcessingSiteIds, so it opens pre-ticked, and it is listed even if inactive.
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
                foreach (var processingSite in _processingSiteList)
                {
                    list.Add(new SelectedItemViewModel(processingSite));
                }
            }
            else
            {
                foreach (var processingSite in _processingSiteList)
                {
                    if (processingSite.IsActive || Filter != null
                        && Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Contains(processingSite.Id))
                    {
                        list.Add(new SelectedItemViewModel(processingSite));
                    }
                }
            }

            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (var item in list.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(list, "Select Processing Site");
        }

        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public bool IsProcessingSiteSelected
        {
            get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; }
        }

        /// <summary>
        /// Can-execute check for the operator command: false until the operator lookup callback has
        /// stored its list.
        /// </summary>
        private bool ShowOperatorEnabled()
        {
            return _operatorList != null;
        }

        /// <summary>
        /// Has no early return for a null _operatorList. It depends on the command's can-execute
        /// check, so the command must be the only way it is invoked before the list arrives.
        /// </summary>
        private void ShowOperator()
        {
            _selectedItemEnum = MultiSelectEnum.Operator;
            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();

            if (IsShowInactive)
            {
                foreach (var performedBy in _operatorList)
                {
                    list.Add(new SelectedItemViewModel(performedBy));
                }
            }
            else
            {
                foreach (var performedBy in _operatorList)
                {
                    if (performedBy.IsActive || Filter != null
                        && Filter.OperatorIds != null && Filter.OperatorIds.Contains(performedBy.Id))
                    {
                        list.Add(new SelectedItemViewModel(performedBy));
                    }
                }
            }

            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (var item in list.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(list, "Select Operator");
        }

        /// <summary>
        /// Same rules as UpdateTransferPointFilter: null keeps the filter, and an empty selection
        /// gives an empty list.
        /// </summary>
        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.OperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        public bool IsOperatorSelected
        {
            get { return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0; }
        }

        /// <summary>
        /// Same steps as ShowTransferPoint, applied to the item type list and ItemTypeIds.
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
                foreach (var itemType in _itemTypeList)
                {
                    list.Add(new SelectedItemViewModel(itemType));
                }
            }
            else
            {
                foreach (var itemType in _itemTypeList)
                {
                    if (itemType.IsActive || Filter != null
                        && Filter.ItemTypeIds != null && Filter.ItemTypeIds.Contains(itemType.Id))
                    {
                        list.Add(new SelectedItemViewModel(itemType));
                    }
                }
            }

            if (Filter != null && Filter.ItemTypeIds != null)
            {
                foreach (var item in list.Where(x => Filter.ItemTypeIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(list, "Select Item Type");
        }

        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ItemTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        public bool IsItemTypeSelected
        {
            get { return Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count > 0; }
        }

        #endregion

        #region ViewLifecycle

        /// <summary>
        /// Runs the base initialisation first and only then reads the times stored in Filter,
        /// converting each back to a picker value through a callback.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // The callbacks assign through the TimeFrom and TimeTo setters, so _timeFrom and
            // Filter.TimeFrom are updated together.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, (value) => { TimeFrom = value; });
            ConvertFilterTimeSpanToDate(Filter.TimeTo, (value) => { TimeTo = value; });

            // Built only while null, so a repeated initialisation keeps the existing collections.
            // Description matching offers three modes; note matching below offers two.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.None);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
            }

            if (_noteFilterList == null)
            {
                _noteFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _noteFilterList.Add(ReportFilterTypeEnum.None);
                _noteFilterList.Add(ReportFilterTypeEnum.Contains);
            }

            // Five lookups start without waiting for each other, and each callback replaces its
            // field whenever its data arrives, in any order. Processing sites, transfer points and
            // autoclaves are sorted by display text; specialities and item types keep the order
            // received.
            _dataService.GetAllProcessingSiteLocations(list => { _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)); }, true);
            _dataService.GetAllTransferPoints(list => { _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description)); }, true);
            _dataService.GetAllPackSpecialities(list => { _specialityList = new List<LookupHeaderDTO>(list); }, true);
            _dataService.GetAllAutoclaveList(list => { _autoclaveList = new List<AutoclaveHeaderDTO>(list.OrderBy(x => x.Name)); }, true);
            _dataService.GetAllCombinedPackItemTypes(list => { _itemTypeList = new List<LookupHeaderDTO>(list); }, true);

            // The fourteen statuses passed to the operator lookup, which returns the operators
            // recorded in tracking history for these statuses.
            List<TrackedEntityStatusEnum> operatorStatuses = new List<TrackedEntityStatusEnum>();
            operatorStatuses.Add(TrackedEntityStatusEnum.Desorption);
            operatorStatuses.Add(TrackedEntityStatusEnum.Decontaminate);
            operatorStatuses.Add(TrackedEntityStatusEnum.Decontam);
            operatorStatuses.Add(TrackedEntityStatusEnum.AutoclaveEmptyLidLoaded);
            operatorStatuses.Add(TrackedEntityStatusEnum.PackedReadyForLoadingAutoclave);
            operatorStatuses.Add(TrackedEntityStatusEnum.ReadyForLoadingAutoclave);
            operatorStatuses.Add(TrackedEntityStatusEnum.AutoclavingFailed);
            operatorStatuses.Add(TrackedEntityStatusEnum.AutoclavingPassed);
            operatorStatuses.Add(TrackedEntityStatusEnum.EOLFailed);
            operatorStatuses.Add(TrackedEntityStatusEnum.Scrapped);
            operatorStatuses.Add(TrackedEntityStatusEnum.Loan);
            operatorStatuses.Add(TrackedEntityStatusEnum.Repair);
            operatorStatuses.Add(TrackedEntityStatusEnum.Issue);
            operatorStatuses.Add(TrackedEntityStatusEnum.Dispatch);

            // Besides storing the sorted list, the callback raises CanExecuteChanged, which is
            // what enables the operator command once data exists.
            _dataService.GetAllTrackingHistoryOperatorsByStatus(operatorStatuses, list => 
            { 
                _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                _selectOperatorCommand.RaiseCanExecuteChanged(); 
            }, true);
        }

        /// <summary>
        /// Empty id lists are nulled before the base search runs, so the search receives null
        /// rather than an empty list.
        /// </summary>
        protected override void Search()
        {
            ResetMultiSiteLists(false);
            base.Search();
        }

        /// <summary>
        /// Wraps the caller's callback so every new default filter first clears both picker times
        /// and sets DateFrom to today. After the base call returns, the current Filter is limited
        /// to the default site, and the saved-filter state is reset.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportAutoclaveContentFilterDTO> callback)
        {
            base.CreateDefaultFilter((filter) =>
            {
                TimeFrom = null;
                TimeTo = null;
                // A new default filter starts at the start of today, with no time-of-day
                // limits.
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });

            // Replaces whatever site list Filter had with the user's default site alone, then
            // raises IsProcessingSiteSelected so the indicator shows it.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsProcessingSiteSelected);

            ResetSavedFilter();
        }

        /// <summary>
        /// Identifies this report's stored filters to the base class.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            return ReportFilterNameEnum.AutoclaveContent;
        }

        /// <summary>
        /// Clears both dates so the stored filter carries none, and copies the TimeSpan bounds into
        /// TimeFromTicks and TimeToTicks. UpdateFilterSettingsAfterLoad reads those tick fields
        /// back.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            Filter.DateFrom = null;
            Filter.DateTo = null;
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);
            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// Holds the current Filter dates in _timeFrom and _timeTo across the base load. Here the
        /// fields serve as temporary storage for dates, not as times.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;
            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Restores the held dates through the DateFrom and DateTo setters, rebuilds the TimeSpan
        /// bounds from the stored ticks, and then sets the picker values from them. The order
        /// matters: _timeFrom and _timeTo must be read before the TimeFrom and TimeTo setters
        /// overwrite them.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            DateFrom = _timeFrom;
            DateTo = _timeTo;
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            // Through the setters, Filter.TimeFrom and Filter.TimeTo are written again from the
            // converted picker values.
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);
            base.UpdateFilterSettingsAfterLoad();
        }

        #endregion

        #region enums

        /// <summary>
        /// One value per multi-select list, used only inside this class to route a confirmed dialog
        /// to the right id list.
        /// </summary>
        private enum MultiSelectEnum
        {
            TransferPoint,
            Speciality,
            Autoclave,
            ProcessingSite,
            Operator,
            ItemType
        }

        #endregion
    }
}
