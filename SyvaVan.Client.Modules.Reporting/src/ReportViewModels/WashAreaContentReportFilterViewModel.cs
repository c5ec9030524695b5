/*
 * Backs the filter panel of the wash area content history report by reading and writing the
 * criteria of the Filter object that the base report view model owns. Simple criteria such as
 * dates, times, text, codes, numbers and flags pass straight through to Filter and raise change
 * notifications only when the value really changes. Seven multi-select pickers share one
 * interaction request. Each one builds a ticked list from a lookup that InitViewData loads
 * asynchronously, records itself in _selectedItemEnum and opens the dialog, and a confirmed result
 * is routed back to the matching id list on Filter. Overrides of the base search, default-filter
 * and save/load hooks tidy empty id lists, pre-select the default processing site and carry
 * time-of-day values across saved filters, with the two _time fields briefly holding dates during
 * a load.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// MEF exports this class under the IWashAreaContentReportFilterViewModel contract, so it is
    /// resolved through that interface and not through the concrete type.
    /// </summary>
    [Export(typeof(IWashAreaContentReportFilterViewModel))]
    public sealed class WashAreaContentReportFilterViewModel : ReportFilterSearchViewModel<ReportWashAreaContentFilterDTO>, IWashAreaContentReportFilterViewModel
    {
        #region Constructors

        /// <summary>
        /// MEF calls this constructor and supplies the lookup service. No lookup is fetched here;
        /// InitViewData does that later.
        /// </summary>
        [ImportingConstructor]
        public WashAreaContentReportFilterViewModel(ILookupsDataService dataService)
        {
            // Kept only for the lookup calls in InitViewData.
            _dataService = dataService;

            // Apart from the operator command, these commands have no CanExecute predicate, so
            // their buttons stay enabled. Each Show method returns quietly while its lookup list
            // is still null.
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectTransferPointReturnCommand = new DelegateCommand(ShowTransferPointReturn);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);
            _selectWasherCommand = new DelegateCommand(ShowWasher);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            // ShowOperatorEnabled is checked again only when RaiseCanExecuteChanged is called,
            // which happens in the operator lookup callback.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            // One request serves all seven pickers. Routing a result to the right id list depends
            // on _selectedItemEnum and not on the request.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #endregion

        #region Private Types

        /// <summary>
        /// Identifies which picker raised the shared SelectedItemRequest, so
        /// HandleMultiSelectResponse knows which id list the dialog result belongs to.
        /// </summary>
        private enum MultiSelectEnum
        {
            TransferPoint,
            Speciality,
            ItemType,
            Washer,
            TransferPointReturn,
            ProcessingSite,
            Operator
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Supplies every lookup list used by the pickers, and only inside InitViewData.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectSpecialityCommand;
        private DelegateCommand _selectItemTypeCommand;
        private DelegateCommand _selectWasherCommand;
        private DelegateCommand _selectTransferPointReturnCommand;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectOperatorCommand;

        /// <summary>
        /// Starts at TransferPoint, the enum's zero value, until a Show method assigns it.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;
        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// Each lookup list stays null until its data service callback assigns it. A null list
        /// means "not loaded yet", and the Show methods test for that before opening a dialog.
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList = null;
        private IList<LookupHeaderDTO> _specialityList = null;
        private IList<LookupHeaderDTO> _itemTypeList = null;
        private IList<WasherHeaderDTO> _washerList = null;
        private IList<ForeignKeyItem> _operatorList = null;
        private IList<ForeignKeyItem> _processingSiteList = null;

        /// <summary>
        /// Choice lists for the description and note match modes. InitViewData fills them once.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList = null;
        private ObservableCollection<ReportFilterTypeEnum> _noteFilterList = null;

        /// <summary>
        /// Values that the time pickers bind to. Only their converted time part reaches Filter, and
        /// during a saved-filter load they briefly hold the parked DateFrom and DateTo instead.
        /// </summary>
        private DateTime? _timeFrom = null;
        private DateTime? _timeTo = null;

        #endregion Private Fields

        #region Public Properties - ViewModel Commands

        public ICommand SelectTransferPointCommand
        {
            get { return _selectTransferPointCommand; }
        }

        public ICommand SelectTransferPointReturnCommand
        {
            get { return _selectTransferPointReturnCommand; }
        }

        public ICommand SelectSpecialityCommand
        {
            get { return _selectSpecialityCommand; }
        }

        public ICommand SelectItemTypeCommand
        {
            get { return _selectItemTypeCommand; }
        }

        public ICommand SelectWasherCommand
        {
            get { return _selectWasherCommand; }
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

        #region Public Properties - Section Titles

        public string Title
        {
            get
            {
                // A fixed caption that does not depend on the filter state.
                return "Wash Area Content History Report Filter";
            }
        }

        #endregion

        #region Public Properties - Date Parameters

        public DateTime? DateFrom
        {
            get
            {
                // Reads straight from Filter, so Filter must already exist when the view binds to
                // this property.
                return Filter.DateFrom;
            }

            set
            {
                // Comparing the nullable values first means that setting the same date again
                // raises no PropertyChanged.
                if (Filter.DateFrom != value)
                {
                    Filter.DateFrom = value;
                    RaisePropertyChanged(() => DateFrom);
                }
            }
        }

        public DateTime? DateTo
        {
            get
            {
                // Mirrors DateFrom. No check keeps DateTo later than DateFrom.
                return Filter.DateTo;
            }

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
        /// The picker value is kept as a DateTime, while the filter receives only its converted
        /// TimeSpan.
        /// </summary>
        public DateTime? TimeFrom
        {
            get
            {
                return _timeFrom;
            }

            set
            {
                if (_timeFrom != value)
                {
                    _timeFrom = value;
                    // The filter's TimeSpan is recomputed on every change through this setter.
                    // Code that writes _timeFrom directly has to update Filter.TimeFrom itself, as
                    // UpdateFilterSettingsAfterLoad does.
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        public DateTime? TimeTo
        {
            get
            {
                return _timeTo;
            }

            set
            {
                if (_timeTo != value)
                {
                    _timeTo = value;
                    // Same pairing as TimeFrom: the DateTime stays in _timeTo and only the
                    // converted TimeSpan goes to the filter.
                    Filter.TimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeTo);
                }
            }
        }

        #endregion Public Properties - Date Parameters

        #region Public Properties - Description Parameters

        /// <summary>
        /// The text criteria below are pass-throughs to Filter with no trimming or validation here.
        /// How an empty string differs from null is left to the report query.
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
        /// Picks how Description is matched. The view offers the values in DescriptionFilterList.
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

        #endregion

        #region Public Properties - Pack Tracking Identifier Parameters

        /// <summary>
        /// The pack tracking identifiers are stored as typed, with no format check.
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

        /// <summary>
        /// Nullable, so the view can leave the number blank. Zero and negative values pass through
        /// unchanged.
        /// </summary>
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

        /// <summary>
        /// Nullable, so the filter can hold a third, unset state besides true and false.
        /// </summary>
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

        #endregion

        #region Public Properties - Note Parameters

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
        /// Unlike DescriptionFilterType, the view offers only the two values in NoteFilterList.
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

        #endregion

        #region Public Properties - Filter Lists

        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get { return _descriptionFilterList; }
            set
            {
                if (_descriptionFilterList != value)
                {
                    // InitViewData assigns the backing field directly, so no PropertyChanged is
                    // raised when the list is first built. This setter is the way to replace it
                    // later with a notification.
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

        #region Public Properties - Toggle Multi Select

        public IInteractionRequest SelectedItemRequest
        {
            // Exposed as the interface so the view's interaction trigger can listen for Raise and
            // show the selection dialog.
            get { return _selectedItemRequest; }
        }

        #endregion Public Properties - Toggle Multi Select

        #region Private Methods - Toggle Multi Select

        /// <summary>
        /// The dialog edits the IsSelected flags on the content items and hands the same list back
        /// through Confirmation.Content. The cast expects it to still be a
        /// List&lt;SelectedItemViewModel&gt;. A cancelled dialog leaves the filter untouched.
        /// </summary>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // Raise hands the confirmation to the view, and the lambda runs when the dialog
            // closes. At that point _selectedItemEnum decides where the result goes, so it must
            // not be changed while a dialog is open.
            _selectedItemRequest.Raise(
                new Confirmation { Title = title, Content = content }, confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        // The list passed back is the same one the Show method built, with
                        // IsSelected changed in place by the dialog.
                        HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                    }
                }
            );
        }

        /// <summary>
        /// _selectedItemEnum records which picker was opened last, so the confirmed result is
        /// written to the matching filter list. Each Show method must set it before raising the
        /// request.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Every MultiSelectEnum member has its own case, so there is no default branch. A new
            // picker needs both an enum member and a case here.
            switch(_selectedItemEnum)
            {
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;
                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;
                case MultiSelectEnum.ItemType:
                    UpdateItemTypeFilter(response);
                    break;
                case MultiSelectEnum.Washer:
                    UpdateWasherFilter(response);
                    break;
                case MultiSelectEnum.TransferPointReturn:
                    UpdateTransferPointReturnFilter(response);
                    break;
                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;
                case MultiSelectEnum.Operator:
                    UpdateOperatorFilter(response);
                    break;
            }
        }

        /// <summary>
        /// With fullReset, every list becomes null except processing sites, which go back to the
        /// default site, the same as CreateDefaultFilter does. Without it, only lists that are
        /// present but empty are nulled, and non-empty selections are left alone. Does nothing when
        /// Filter is null.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            // Called before Search and from CreateDefaultFilter-like resets. With no Filter there
            // are no lists to tidy.
            if (Filter == null)
            {
                return;
            }

            if (fullReset)
            {
                Filter.TransferPointIds = null;
                Filter.SpecialityIds = null;
                Filter.ItemTypeIds = null;
                Filter.WasherIds = null;
                Filter.TransferPointReturnIds = null;
                // Uses a new list rather than clearing the old one, so no other holder of the
                // previous list sees it change.
                Filter.ProcessingSiteIds = new List<Guid>();
                // The reset ends with a one-item list, so IsProcessingSiteSelected is true
                // afterwards. No PropertyChanged is raised here, however.
                Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.OperatorIds = null;
            }
            else
            {
                // For example, a TransferPointIds list of zero ids becomes null, while a list
                // holding one id stays as it is. The same test is repeated below for each of the
                // other six lists.
                if (Filter.TransferPointIds != null
                    && Filter.TransferPointIds.Count == 0)
                {
                    Filter.TransferPointIds = null;
                }
                if (Filter.SpecialityIds != null
                    && Filter.SpecialityIds.Count == 0)
                {
                    Filter.SpecialityIds = null;
                }
                if (Filter.ItemTypeIds != null
                    && Filter.ItemTypeIds.Count == 0)
                {
                    Filter.ItemTypeIds = null;
                }
                if (Filter.WasherIds != null
                    && Filter.WasherIds.Count == 0)
                {
                    Filter.WasherIds = null;
                }
                if (Filter.TransferPointReturnIds != null
                    && Filter.TransferPointReturnIds.Count == 0)
                {
                    Filter.TransferPointReturnIds = null;
                }
                if (Filter.ProcessingSiteIds != null
                    && Filter.ProcessingSiteIds.Count == 0)
                {
                    Filter.ProcessingSiteIds = null;
                }
                if (Filter.OperatorIds != null
                    && Filter.OperatorIds.Count == 0)
                {
                    Filter.OperatorIds = null;
                }
            }
        }

        /// <summary>
        /// fieldId must match a filter property name exactly. Unknown ids are ignored. The related
        /// Is...Selected flag is raised so the view's selection indicator updates.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            // The case labels match the DTO property names letter for letter. Renaming a property
            // on the filter DTO without renaming it here makes clearing silently do nothing.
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
                case "ItemTypeIds":
                    Filter.ItemTypeIds = null;
                    RaisePropertyChanged(() => IsItemTypeSelected);
                    break;
                case "WasherIds":
                    Filter.WasherIds = null;
                    RaisePropertyChanged(() => IsWasherSelected);
                    break;
                case "TransferPointReturnIds":
                    Filter.TransferPointReturnIds = null;
                    RaisePropertyChanged(() => IsTransferPointReturnSelected);
                    break;
                case "ProcessingSiteIds":
                    // Clearing processing sites removes the default-site restriction that
                    // CreateDefaultFilter puts in place.
                    Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(() => IsProcessingSiteSelected);
                    break;
                case "OperatorIds":
                    Filter.OperatorIds = null;
                    RaisePropertyChanged(() => IsOperatorSelected);
                    break;
            }
        }

        /// <summary>
        /// When inactive items are hidden, an inactive item is still listed if it is already
        /// selected. That keeps a saved selection visible and lets the user untick it. Items whose
        /// ids are in the filter start ticked. No dialog opens until the lookup has loaded, because
        /// the list is null until then.
        /// </summary>
        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.TransferPoint;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            // Any value other than true for IsShowInactive takes the filtering branch below.
            if (IsShowInactive == true)
            {
                foreach (ForeignKeyItem item in _transferPointList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem item in _transferPointList)
                {
                    // For example, an inactive transfer point whose id is already in
                    // TransferPointIds is still listed, while an inactive one that is not selected
                    // is hidden.
                    if (item.IsActive || 
                            (Filter != null && 
                            Filter.TransferPointIds != null && 
                            Filter.TransferPointIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.TransferPointIds != null)
            {
                // Ticks every listed item whose id is already in the filter. Ids with no matching
                // lookup item have nothing to tick and are left out of the dialog.
                foreach (SelectedItemViewModel item in content.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Transfer Point");
        }

        /// <summary>
        /// Replaces the whole id list with the ticked items. Ticking none leaves an empty list,
        /// which Search later turns into null.
        /// </summary>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // The new list contains only items that were shown and ticked. A previously stored
                // id that had no item in the dialog is dropped here.
                Filter.TransferPointIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();

                // Refreshes the indicator that the view binds to IsTransferPointSelected.
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        public bool IsTransferPointSelected
        {
            get
            {
                // False both for null and for an empty list. It reads Filter without a null check.
                return Filter.TransferPointIds != null &&
                    Filter.TransferPointIds.Count > 0;
            }
        }

        /// <summary>
        /// Same build, tick and show sequence as ShowTransferPoint, using the speciality lookup and
        /// SpecialityIds.
        /// </summary>
        private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Speciality;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive == true)
            {
                foreach (LookupHeaderDTO item in _specialityList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (LookupHeaderDTO item in _specialityList)
                {
                    if (item.IsActive ||
                            (Filter != null &&
                            Filter.SpecialityIds != null &&
                            Filter.SpecialityIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (SelectedItemViewModel item in content.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Speciality");
        }

        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces SpecialityIds with the ticked items only. Ticking nothing leaves an
                // empty list until Search nulls it.
                Filter.SpecialityIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        public bool IsSpecialitySelected
        {
            get
            {
                // True only when at least one speciality id is stored.
                return Filter.SpecialityIds != null &&
                    Filter.SpecialityIds.Count > 0;
            }
        }

        /// <summary>
        /// Same sequence as ShowTransferPoint, using the item type lookup and ItemTypeIds.
        /// </summary>
        private void ShowItemType()
        {
            if (_itemTypeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ItemType;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive == true)
            {
                foreach (LookupHeaderDTO item in _itemTypeList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (LookupHeaderDTO item in _itemTypeList)
                {
                    if (item.IsActive ||
                            (Filter != null &&
                            Filter.ItemTypeIds != null &&
                            Filter.ItemTypeIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.ItemTypeIds != null)
            {
                foreach (SelectedItemViewModel item in content.Where(x => Filter.ItemTypeIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Item Type");
        }

        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces ItemTypeIds with the ticked items.
                Filter.ItemTypeIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        public bool IsItemTypeSelected
        {
            get
            {
                return Filter.ItemTypeIds != null &&
                    Filter.ItemTypeIds.Count > 0;
            }
        }

        /// <summary>
        /// Washers come as WasherHeaderDTO, so each one is wrapped in a ForeignKeyItem with Name as
        /// its description. That lets it use the same SelectedItemViewModel as the other pickers.
        /// </summary>
        private void ShowWasher()
        {
            if (_washerList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Washer;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive == true)
            {
                foreach (WasherHeaderDTO washer in _washerList)
                {
                    // A new ForeignKeyItem is built for each washer every time the dialog opens,
                    // so ticking items never changes _washerList itself.
                    ForeignKeyItem item = new ForeignKeyItem
                    {
                        Id = washer.Id,
                        Description = washer.Name,
                        IsActive = washer.IsActive
                    };
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (WasherHeaderDTO washer in _washerList)
                {
                    // The inactive check uses the washer's own IsActive flag, before it is
                    // wrapped.
                    if (washer.IsActive ||
                            (Filter != null &&
                            Filter.WasherIds != null &&
                            Filter.WasherIds.Contains(washer.Id)))
                    {
                        ForeignKeyItem item = new ForeignKeyItem
                        {
                            Id = washer.Id,
                            Description = washer.Name,
                            IsActive = washer.IsActive
                        };
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.WasherIds != null)
            {
                foreach (SelectedItemViewModel item in content.Where(x => Filter.WasherIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Washer");
        }

        private void UpdateWasherFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // The ids come from the wrapped items, which copied washer.Id, so they match the
                // washer lookup.
                Filter.WasherIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsWasherSelected);
            }
        }

        public bool IsWasherSelected
        {
            get
            {
                return Filter.WasherIds != null &&
                    Filter.WasherIds.Count > 0;
            }
        }

        /// <summary>
        /// "Returned from" transfer points use the same transfer point lookup, but their selection
        /// is stored in TransferPointReturnIds, separately from TransferPointIds.
        /// </summary>
        private void ShowTransferPointReturn()
        {
            // Reads the same _transferPointList as ShowTransferPoint. Both dialogs are available
            // as soon as that one lookup has loaded.
            if (_transferPointList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.TransferPointReturn;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive == true)
            {
                foreach (ForeignKeyItem item in _transferPointList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem item in _transferPointList)
                {
                    // Whether an inactive item is kept is decided by TransferPointReturnIds, so a
                    // point can be hidden in one picker and shown in the other.
                    if (item.IsActive ||
                            (Filter != null &&
                            Filter.TransferPointReturnIds != null &&
                            Filter.TransferPointReturnIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.TransferPointReturnIds != null)
            {
                foreach (SelectedItemViewModel item in content.Where(x => Filter.TransferPointReturnIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Returned From Transfer Point");
        }

        private void UpdateTransferPointReturnFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Writes only TransferPointReturnIds. TransferPointIds is left unchanged.
                Filter.TransferPointReturnIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsTransferPointReturnSelected);
            }
        }

        public bool IsTransferPointReturnSelected
        {
            get
            {
                return Filter.TransferPointReturnIds != null &&
                    Filter.TransferPointReturnIds.Count > 0;
            }
        }

        /// <summary>
        /// Same sequence as ShowTransferPoint, using the processing site lookup. A new filter
        /// already has the default site ticked here.
        /// </summary>
        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive == true)
            {
                foreach (ForeignKeyItem item in _processingSiteList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem item in _processingSiteList)
                {
                    if (item.IsActive ||
                            (Filter != null &&
                            Filter.ProcessingSiteIds != null &&
                            Filter.ProcessingSiteIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (SelectedItemViewModel item in content.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Processing Site");
        }

        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Confirming with nothing ticked removes the default-site restriction once Search
                // nulls the empty list.
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        public bool IsProcessingSiteSelected
        {
            get
            {
                // After CreateDefaultFilter this is true, because the default site id is in the
                // list.
                return Filter.ProcessingSiteIds != null &&
                    Filter.ProcessingSiteIds.Count > 0;
            }
        }

        /// <summary>
        /// The operator picker stays disabled until its lookup returns, because ShowOperator
        /// enumerates _operatorList. The other pickers have no such guard.
        /// </summary>
        private bool ShowOperatorEnabled()
        {
            // Any non-null list enables the command, even an empty one. An empty list opens a
            // dialog with no items.
            return _operatorList != null;
        }

        private void ShowOperator()
        {
            // There is no null check on _operatorList here. The method relies on the command's
            // CanExecute keeping it from running before the operator lookup arrives.
            _selectedItemEnum = MultiSelectEnum.Operator;

            List<SelectedItemViewModel> content = new List<SelectedItemViewModel>();

            if (IsShowInactive == true)
            {
                foreach (ForeignKeyItem item in _operatorList)
                {
                    content.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem item in _operatorList)
                {
                    if (item.IsActive ||
                            (Filter != null &&
                            Filter.OperatorIds != null &&
                            Filter.OperatorIds.Contains(item.Id)))
                    {
                        content.Add(new SelectedItemViewModel(item));
                    }
                }
            }

            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (SelectedItemViewModel item in content.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Operator");
        }

        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.OperatorIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();

                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        public bool IsOperatorSelected
        {
            get
            {
                return Filter.OperatorIds != null &&
                    Filter.OperatorIds.Count > 0;
            }
        }

        #endregion Private Methods - Toggle Multi Select

        #region Protected Methods - Setup Filter View

        /// <summary>
        /// The lookups load through callbacks, and each one replaces its list when it arrives.
        /// Transfer points, sites, washers and operators are sorted by name for display.
        /// </summary>
        protected override void InitViewData()
        {
            // The base runs first. The time conversion below reads Filter, which is expected to be
            // set by now.
            base.InitViewData();

            // Filter stores times as TimeSpan, but the pickers bind to DateTime, so the values are
            // converted back for the view.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => { TimeFrom = value; });
            // ConvertFilterTimeSpanToDate gives its result to the lambda, and the lambda writes it
            // through the TimeTo setter, so the view is notified.
            ConvertFilterTimeSpanToDate(Filter.TimeTo, value => { TimeTo = value; });

            // The choice lists are built only once, so they survive repeated initialisation. Note
            // text offers Begins and Contains only, with no Exact option.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Begins);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Exact);
            }

            if (_noteFilterList == null)
            {
                _noteFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _noteFilterList.Add(ReportFilterTypeEnum.Begins);
                _noteFilterList.Add(ReportFilterTypeEnum.Contains);
            }

            // The lookups are requested one after another without waiting, so their callbacks may
            // arrive in any order. Each callback copies the results into a new list owned by this
            // view model.
            _dataService.GetAllCombinedPackItemTypes(list =>
                {
                    // Item types and specialities keep the order the service returns. Only the
                    // other lookups are sorted.
                    _itemTypeList = new List<LookupHeaderDTO>(list);
                }, true);

            _dataService.GetAllTransferPoints(list =>
                {
                    // OrderBy sorts by Description with the default string comparer, and both
                    // transfer point pickers share this sorted list.
                    _transferPointList = new List<ForeignKeyItem>(
                        list.OrderBy(x => x.Description)
                    );
                }, true);

            _dataService.GetAllPackSpecialities(list =>
                {
                    _specialityList = new List<LookupHeaderDTO>(list);
                }, true);

            _dataService.GetAllProcessingSiteLocations(list =>
                {
                    _processingSiteList = new List<ForeignKeyItem>(
                        list.OrderBy(x => x.Description)
                    );
                }, true);

            _dataService.GetAllWasherList(list =>
                {
                    // Washers are sorted by Name, which is the text the washer picker shows.
                    _washerList = new List<WasherHeaderDTO>(
                        list.OrderBy(x => x.Name)
                    );
                }, true);

            // Operators are limited to those who recorded one of these wash or move statuses in
            // tracking history.
            var trackedEntityStatuses = new List<TrackedEntityStatusEnum>()
            {
                TrackedEntityStatusEnum.PackWashLoad,
                TrackedEntityStatusEnum.PackWashUnload,
                TrackedEntityStatusEnum.PackWashMarkUsed,
                TrackedEntityStatusEnum.PackWashCancel,
                TrackedEntityStatusEnum.PackItemMoveStart,
                TrackedEntityStatusEnum.PackItemMoveQuarantine,
                TrackedEntityStatusEnum.PackItemMoveCancelled,
                TrackedEntityStatusEnum.PackItemMoveMissing,
                TrackedEntityStatusEnum.PackDestroyed
            };

            // Of all the lookups, only the operator request is filtered by status. Its callback is
            // also the only one that changes a command's enabled state.
            _dataService.GetAllTrackingHistoryOperatorsByStatus(trackedEntityStatuses, list =>
                {
                    _operatorList = new List<ForeignKeyItem>(
                        list.OrderBy(x => x.Description)
                    );

                    // Re-evaluates SelectOperatorCommand now that _operatorList is set, so the
                    // operator picker becomes enabled.
                    _selectOperatorCommand.RaiseCanExecuteChanged();
                }, true
            );
        }

        /// <summary>
        /// Empty id lists are turned into null before searching. Here an empty list is left behind
        /// when the user confirms a picker with nothing ticked, while null means the criterion is
        /// not applied.
        /// </summary>
        protected override void Search()
        {
            // Must run before base.Search so the criteria that are sent carry null and not empty
            // lists. Non-empty selections are left as they are.
            ResetMultiSiteLists(false);

            // Which service is called and how the results are shown is left to the base.
            base.Search();
        }

        /// <summary>
        /// The base creates the new filter and then calls this lambda. Inside it, the time pickers
        /// are cleared and DateFrom defaults to the start of today, before the caller's callback
        /// runs. The statements after the base call assume Filter is already assigned when the base
        /// returns.
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportWashAreaContentFilterDTO> callback)
        {
            // Clearing TimeFrom and TimeTo inside the lambda also sets Filter.TimeFrom and
            // Filter.TimeTo from a null DateTime, through the setters.
            base.CreateDefaultFilter(filter =>
            {
                TimeFrom = null;
                TimeTo = null;
                // DateTime.Today is midnight at the start of the local date, so the default range
                // starts at the beginning of today. DateTo stays whatever the base set.
                filter.DateFrom = DateTime.Today;
                // The caller's callback sees the filter only after these defaults have been
                // applied.
                callback(filter);
            });

            // A fresh filter is pre-scoped to the user's default site location from
            // AuthorizationService, so a new search starts limited to one processing site instead
            // of all of them.
            Filter.ProcessingSiteIds = new List<Guid>();
            // Adds exactly one site id, so the processing site picker opens with that site ticked.
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);

            // Needed because the list was assigned directly on Filter and not through the picker
            // update methods.
            RaisePropertyChanged(() => IsProcessingSiteSelected);

            // A newly created default filter no longer matches any saved filter, so the
            // saved-filter selection is reset.
            ResetSavedFilter();
        }

        protected override ReportFilterNameEnum ReportFilterName()
        {
            // Tells the base which report the saved filters belong to, so only filters saved for
            // this report are listed.
            return ReportFilterNameEnum.WashAreaContentHistory;
        }

        /// <summary>
        /// Saved filters keep times of day but never calendar dates, so a restored filter applies
        /// to whatever dates are currently chosen. TimeSpan values are stored as ticks, presumably
        /// because the serialised form expects a numeric field. For example, 08:30 becomes
        /// 306,000,000,000 ticks.
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            // Both calendar bounds are cleared on the filter object before the base saves it.
            Filter.DateFrom = null;
            Filter.DateTo = null;

            // Copies each TimeSpan into its ticks field, because the save keeps the times in those
            // fields.
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

            // The base saves after these changes, so the saved data reflects them.
            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// Before the saved filter is applied, DateFrom and DateTo of the current filter are parked
        /// in _timeFrom and _timeTo, so the dates the user already has survive a load. Saved
        /// filters carry no dates, because AmendFilterSettingsBeforeSave clears them. Any later
        /// TimeFrom or TimeTo setter call overwrites these fields again.
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            // Parked through the fields and not the setters, so Filter.TimeFrom and Filter.TimeTo
            // are not recomputed from these dates.
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            // The base loads the saved filter after the dates are parked.
            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Runs after a saved filter is loaded. The parked dates go back into DateFrom and DateTo.
        /// The stored ticks are then rebuilt into TimeSpans, and those into the DateTime values the
        /// time pickers bind to. Order matters here: the dates must be restored before TimeFrom and
        /// TimeTo reuse _timeFrom and _timeTo.
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            // Goes through the setters so that the view is notified and Filter gets the parked
            // dates back.
            DateFrom = _timeFrom;
            DateTo = _timeTo;

            // Rebuilds the TimeSpans from ticks read from the loaded filter. The live TimeSpan
            // values are then taken from these.
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);

            // Going through the setters rather than the fields raises change notifications.
            // Because _timeFrom still holds the parked date, the inequality check passes and
            // Filter.TimeFrom is rewritten from the converted value.
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);
            
            // The base hook runs last, after the dates and time pickers have been restored.
            base.UpdateFilterSettingsAfterLoad();
        }


        #endregion Protected Methods - Setup Filter View
    }
}
