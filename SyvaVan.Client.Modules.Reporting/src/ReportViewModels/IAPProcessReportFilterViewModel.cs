/*
 * Drives the filter form for the IAP process item history report and keeps the user's choices in
 * the base class's Filter, a ReportIAPProcessFilterDTO. Most filter properties read and write
 * Filter directly. The two time pickers keep DateTime values locally and push converted TimeSpans
 * into Filter. Six multi-select fields follow one pattern: InitViewData loads lookup lists through
 * ILookupsDataService, and a Show method builds rows with the current choices ticked and raises
 * the single shared popup request. On confirmation, HandleMultiSelectResponse uses the recorded
 * _selectedItemEnum to send the ticked ids to the matching Filter list. Overrides of base hooks
 * set defaults, tidy empty selections before searching, and convert dates and times around saving
 * and loading a filter.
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
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// Exported to MEF under the interface, so consumers obtain it by importing
    /// IIAPProcessReportFilterViewModel; the base class is closed over this report's filter DTO
    /// type, which is what Filter returns.
    /// </summary>
    [Export(typeof(IIAPProcessReportFilterViewModel))]
    public sealed class IAPProcessReportFilterViewModel : ReportFilterSearchViewModel<ReportIAPProcessFilterDTO>, IIAPProcessReportFilterViewModel
    {
        /// <summary>
        /// Lookup service used only by InitViewData, to fetch the six lists that back the selection
        /// popups.
        /// </summary>
        private readonly ILookupsDataService _dataService;
        /// <summary>
        /// The commands are kept as DelegateCommand rather than ICommand so that the operator
        /// command can call RaiseCanExecuteChanged once its list arrives.
        /// </summary>
        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectSpecialityCommand;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectOperatorCommand;
        private DelegateCommand _selectItemTypeCommand;
        private DelegateCommand _selectCategoryCommand;

        /// <summary>
        /// This enum records which selection popup is open, as the popups are all handled by a single request.
        /// </summary>
        private enum MultiSelectEnum { TransferPoint, Speciality, ProcessingSite, Operator, ItemType, Category }
        /// <summary>
        /// Each Show method sets this just before opening the popup, and HandleMultiSelectResponse
        /// reads it when the popup closes. The returned list of rows does not say which field it
        /// belongs to, so this must be set before the request is raised.
        /// </summary>
        private MultiSelectEnum _selectedItemEnum;

        /// <summary>
        /// A single request serves all six popups; the view binds to it through
        /// SelectedItemRequest.
        /// </summary>
        private InteractionRequest<Confirmation> _selectedItemRequest;

        /// <summary>
        /// List of Transfer Points
        /// </summary>
        private IList<ForeignKeyItem> _transferPointList;

        /// <summary>
        /// List of Specialities
        /// </summary>
        private IList<LookupHeaderDTO> _specialityList;

        /// <summary>
        /// List of Operators
        /// </summary>
        private IList<ForeignKeyItem> _operatorList;

        /// <summary>
        /// List of Processing Site Locations
        /// </summary>
        private IList<ForeignKeyItem> _processingSiteList;

        /// <summary>
        /// List of Item Types
        /// </summary>
        private IList<LookupHeaderDTO> _itemTypeList;

        /// <summary>
        /// List of Categories
        /// </summary>
        private IList<LookupHeaderDTO> _categoryList;

        /// <summary>
        /// List of display description filtering options
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;

        /// <summary>
        /// Time From
        /// </summary>
        private DateTime? _timeFrom;

        /// <summary>
        /// Time To
        /// </summary>
        private DateTime? _timeTo;

        /// <summary>
        /// Constructor
        /// </summary>
        [ImportingConstructor]
        public IAPProcessReportFilterViewModel(ILookupsDataService dataService) : base()
        {
            // Only the operator command gets a can-execute check. The other five guard against a
            // missing list inside their Show method and simply return without opening anything.
            _dataService = dataService;
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);
            _selectCategoryCommand = new DelegateCommand(ShowCategory);
            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        /// <summary>
        /// Select Transfer Point Command
        /// </summary>
        public ICommand SelectTransferPointCommand { get { return _selectTransferPointCommand; } }

        /// <summary>
        /// Select Speciality Command
        /// </summary>
        public ICommand SelectSpecialityCommand { get { return _selectSpecialityCommand; } }

        /// <summary>
        /// Select Processing Site Command
        /// </summary>
        public ICommand SelectProcessingSiteCommand { get { return _selectProcessingSiteCommand; } }

        /// <summary>
        /// Select Operator Command
        /// </summary>
        public ICommand SelectOperatorCommand { get { return _selectOperatorCommand; } }

        /// <summary>
        /// Select Item Type Command
        /// </summary>
        public ICommand SelectItemTypeCommand { get { return _selectItemTypeCommand; } }

        /// <summary>
        /// Select Category Command
        /// </summary>
        public ICommand SelectCategoryCommand { get { return _selectCategoryCommand; } }

        /// <summary>
        /// Fixed text bound by the view as the form title; it does not change with the filter
        /// contents.
        /// </summary>
        public string Title { get { return "IAP Process Item History Report Filter"; } }

        #region Filter Properties

        /// <summary>
        /// Date From
        /// </summary>
        public DateTime? DateFrom
        {
            // DateFrom and the other filter properties below have no backing field and read and
            // write Filter directly, so whatever the base class places in Filter is what the view
            // shows.
            get { return Filter.DateFrom; }
            set
            {
                // The equality check avoids raising a notification when the view writes back the
                // value it already holds.
                if (Filter.DateFrom != value)
                {
                    Filter.DateFrom = value;
                    RaisePropertyChanged(() => DateFrom);
                }
            }
        }

        /// <summary>
        /// Date To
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
        /// Time From
        /// </summary>
        public DateTime? TimeFrom
        {
            // The picker's DateTime is kept in _timeFrom, while Filter holds only a TimeSpan, so
            // the two are updated together in this setter.
            get { return _timeFrom; }
            set
            {
                if (_timeFrom != value)
                {
                    _timeFrom = value;
                    // Conversion runs on every change, including a change to null. Only this
                    // setter keeps Filter.TimeFrom in step, so assigning _timeFrom directly leaves
                    // Filter.TimeFrom as it was.
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        /// <summary>
        /// Time To
        /// </summary>
        public DateTime? TimeTo
        {
            get { return _timeTo; }
            set
            {
                if (_timeTo != value)
                {
                    _timeTo = value;
                    // Same pairing as TimeFrom: Filter.TimeTo changes only when this setter runs
                    // with a new value.
                    Filter.TimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeTo);
                }
            }
        }

        /// <summary>
        /// Description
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
        /// Description Filter Type
        /// </summary>
        public ReportFilterTypeEnum DescriptionFilterType
        {
            // The view picks this value from DescriptionFilterList, which InitViewData fills with
            // Contains, StartsWith and Equals.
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
        /// Pack Ref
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
        /// Individual Pack Ref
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
        /// IAP ID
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
        /// Lot No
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

        /// <summary>
        /// Is Process Start
        /// </summary>
        public bool? IsProcessStart
        {
            get { return Filter.IsProcessStart; }
            set
            {
                if (Filter.IsProcessStart != value)
                {
                    Filter.IsProcessStart = value;
                    RaisePropertyChanged(() => IsProcessStart);
                }
            }
        }

        /// <summary>
        /// Is Trackable
        /// </summary>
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

        /// <summary>
        /// Hours
        /// </summary>
        public int? DurationHours
        {
            get { return Filter.DurationHours; }
            set
            {
                if (Filter.DurationHours != value)
                {
                    Filter.DurationHours = value;
                    RaisePropertyChanged(() => DurationHours);
                }
            }
        }

        /// <summary>
        /// Minutes
        /// </summary>
        public int? DurationMins
        {
            get { return Filter.DurationMins; }
            set
            {
                if (Filter.DurationMins != value)
                {
                    Filter.DurationMins = value;
                    RaisePropertyChanged(() => DurationMins);
                }
            }
        }

        /// <summary>
        /// Duration Filter Type
        /// </summary>
        public ReportNumericFilterTypeEnum DurationFilterType
        {
            // Stored as given alongside DurationHours and DurationMins; this class does not
            // combine or check the three values.
            get { return Filter.DurationFilterType; }
            set
            {
                if (Filter.DurationFilterType != value)
                {
                    Filter.DurationFilterType = value;
                    RaisePropertyChanged(() => DurationFilterType);
                }
            }
        }

        #endregion Filter Properties

        #region List Properties

        /// <summary>
        /// List of Description Filtering options.
        /// </summary>
        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            // InitViewData fills the backing field directly rather than through this setter, so no
            // change notification is raised when the list is first built.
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

        #endregion List Properties

        #region Request Properties

        /// <summary>
        /// Selected Item interaction request (for popups)
        /// </summary>
        public IInteractionRequest SelectedItemRequest { get { return _selectedItemRequest; } }

        #endregion Request Properties

        /// <summary>
        /// Multiple Selection
        /// </summary>
        /// <param name="content">Content to show in popup.</param>
        /// <param name="title">Title of popup.</param>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // The list of rows is passed as the popup's Content and the title as its Title; the
            // callback runs when the popup closes.
            _selectedItemRequest.Raise(new Confirmation { Title = title, Content = content }, (confirmation) =>
            {
                // A cancelled popup leaves every Filter list exactly as it was.
                if (confirmation.Confirmed)
                {
                    // The cast needs the popup to leave a List<SelectedItemViewModel> in Content,
                    // normally the same list with IsSelected changed on its rows.
                    HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                }
            });
        }

        /// <summary>
        /// Handles the return from the selection popup.
        /// </summary>
        /// <param name="response"></param>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // There is no default branch, so a value outside these six cases leaves the filter
            // unchanged.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.TransferPoint: UpdateTransferPointFilter(response); break;
                case MultiSelectEnum.Speciality: UpdateSpecialityFilter(response); break;
                case MultiSelectEnum.ProcessingSite: UpdateProcessingSiteFilter(response); break;
                case MultiSelectEnum.Operator: UpdateOperatorFilter(response); break;
                case MultiSelectEnum.ItemType: UpdateItemTypeFilter(response); break;
                case MultiSelectEnum.Category: UpdateCategoryFilter(response); break;
            }
        }

        /// <summary>
        /// Resets Multi Site lists to null if empty. Allows for user to unselect all and not have a selection. Will 
        /// default processing site to the default site location if reset is true.
        /// </summary>
        /// <param name="reset">Resets processing site to the default site location if true</param>
        private void ResetMultiSiteLists(bool reset)
        {
            // With no Filter yet there is nothing to tidy, whichever value reset has.
            if (Filter == null)
            {
                return;
            }
            else if (reset)
            {
                // Reset clears five lists and sets the processing sites back to a one-item list
                // holding AuthorizationService.DefaultSiteLocationId, the same default that
                // CreateDefaultFilter sets.
                Filter.TransferPointIds = null;
                Filter.SpecialityIds = null;
                Filter.ProcessingSiteIds = new List<Guid>() { AuthorizationService.DefaultSiteLocationId };
                Filter.OperatorIds = null;
                Filter.ItemTypeIds = null;
                Filter.PackCategoryIds = null;
            }
            else
            {
                // An empty list is set to null, the same state that ClearMultiSelection leaves. An
                // empty list is what an Update method produces when every row is unticked. A
                // non-empty list is kept: Count 0 becomes null, and Count 2 stays as it is.
                if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0)
                {
                    Filter.TransferPointIds = null;
                }

                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0)
                {
                    Filter.SpecialityIds = null;
                }

                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
                {
                    Filter.ProcessingSiteIds = null;
                }

                if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
                {
                    Filter.OperatorIds = null;
                }

                if (Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count == 0)
                {
                    Filter.ItemTypeIds = null;
                }

                if (Filter.PackCategoryIds != null && Filter.PackCategoryIds.Count == 0)
                {
                    Filter.PackCategoryIds = null;
                }
            }
        }

        /// <summary>
        /// Clear Multi Selections
        /// </summary>
        /// <param name="fieldId">The field that is to be cleared.</param>
        protected override void ClearMultiSelection(string fieldId)
        {
            // fieldId must match the Filter property name exactly; a name that matches no case
            // falls through the switch with no effect and no notification.
            switch (fieldId)
            {
                case "TransferPointIds":
                    {
                        Filter.TransferPointIds = null;
                        // The Is...Selected properties have no setter and are computed from
                        // Filter, so each change to a list must be followed by a manual
                        // notification for the view to refresh.
                        RaisePropertyChanged(() => IsTransferPointSelected);
                    }
                    break;

                case "SpecialityIds":
                    {
                        Filter.SpecialityIds = null;
                        RaisePropertyChanged(() => IsSpecialitySelected);
                    }
                    break;

                case "ProcessingSiteIds":
                    {
                        Filter.ProcessingSiteIds = null;
                        RaisePropertyChanged(() => IsProcessingSiteSelected);
                    }
                    break;

                case "OperatorIds":
                    {
                        Filter.OperatorIds = null;
                        RaisePropertyChanged(() => IsOperatorSelected);
                    }
                    break;

                case "ItemTypeIds":
                    {
                        Filter.ItemTypeIds = null;
                        RaisePropertyChanged(() => IsItemTypeSelected);
                    }
                    break;

                // The key is the Filter property name PackCategoryIds, while the notified property
                // is IsCategorySelected.
                case "PackCategoryIds":
                    {
                        Filter.PackCategoryIds = null;
                        RaisePropertyChanged(() => IsCategorySelected);
                    }
                    break;
            }
        }

        #region TransferPointIds Field

        /// <summary>
        /// ShowTransferPoint
        /// </summary>
        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            // The field is recorded before the shared popup opens, so that the confirmed response
            // is sent to UpdateTransferPointFilter.
            _selectedItemEnum = MultiSelectEnum.TransferPoint;
            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();
            // With IsShowInactive every row is offered. Otherwise only active rows are offered,
            // plus inactive rows already in the filter, so a saved choice of an inactive entry
            // stays visible and can be unticked.
            if (IsShowInactive)
            {
                // The list comes from InitViewData's asynchronous lookup, so it is null until that
                // callback has run. No dialog opens until then; the operator command is also
                // disabled, through its can-execute check.
                foreach (ForeignKeyItem item in _transferPointList)
                {
                    list.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem item in _transferPointList)
                {
                    // Example: A is active, B is inactive but in TransferPointIds, and C is
                    // inactive and not chosen; the popup lists A and B.
                    if (item.IsActive || (Filter != null
                        && Filter.TransferPointIds != null
                        && Filter.TransferPointIds.Contains(item.Id)))
                    {
                        list.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            // Rows whose Id is already in the filter start ticked. With A and B listed and
            // TransferPointIds = {B}, only B is ticked when the popup opens.
            if (Filter != null && Filter.TransferPointIds != null)
            {
                foreach (SelectedItemViewModel item in list.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            // The string becomes the popup title.
            ShowMultiSelect(list, "Select Transfer Point");
        }

        /// <summary>
        /// Update TransferPointIds filter
        /// </summary>
        /// <param name="response">response</param>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // The Ids of ticked rows are kept in popup order. If every row is unticked, the
                // result is an empty list rather than null, so IsTransferPointSelected turns false
                // and Search later sets the list to null.
                Filter.TransferPointIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        /// <summary>
        /// Selected item(s)
        /// </summary>
        public bool IsTransferPointSelected
        {
            // True only for a non-null, non-empty list: null gives false, {} gives false, and {one
            // id} gives true. Filter is read without a null check.
            get { return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0; }
        }

        #endregion TransferPointIds Field

        #region SpecialityIds Field

        /// <summary>
        /// ShowSpeciality
        /// </summary>
        private void ShowSpeciality()
        {
            // Same guard as transfer points: until the speciality lookup's callback has stored its
            // list, the command does nothing.
            if (_specialityList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Speciality;
            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (LookupHeaderDTO item in _specialityList)
                {
                    list.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (LookupHeaderDTO item in _specialityList)
                {
                    // Specialities are LookupHeaderDTO rows, but the active-or-already-chosen test
                    // works exactly as for transfer points.
                    if (item.IsActive || (Filter != null
                        && Filter.SpecialityIds != null
                        && Filter.SpecialityIds.Contains(item.Id)))
                    {
                        list.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (SelectedItemViewModel item in list.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(list, "Select Speciality");
        }

        /// <summary>
        /// Update SpecialityIds filter
        /// </summary>
        /// <param name="response">response</param>
        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces the whole speciality selection with the ticked Ids; earlier choices not
                // shown in this popup are not carried over.
                Filter.SpecialityIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        /// <summary>
        /// Selected item(s)
        /// </summary>
        public bool IsSpecialitySelected
        {
            // False for null or empty, true once at least one speciality Id is stored.
            get { return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0; }
        }

        #endregion SpecialityIds Field

        #region ProcessingSiteIds Field

        /// <summary>
        /// ShowProcessingSite
        /// </summary>
        private void ShowProcessingSite()
        {
            // Returns early while the processing site list has not been loaded, so the popup never
            // opens with nothing to show.
            if (_processingSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;
            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _processingSiteList)
                {
                    list.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem item in _processingSiteList)
                {
                    // Inactive sites still in ProcessingSiteIds, such as a default site that has
                    // since been deactivated, stay listed so they can be unticked.
                    if (item.IsActive || (Filter != null
                        && Filter.ProcessingSiteIds != null
                        && Filter.ProcessingSiteIds.Contains(item.Id)))
                    {
                        list.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (SelectedItemViewModel item in list.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(list, "Select Processing Site");
        }

        /// <summary>
        /// Update ProcessingSiteIds filter
        /// </summary>
        /// <param name="response">response</param>
        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Replaces the default-site list set by CreateDefaultFilter with whatever sites
                // were ticked; unticking them all gives an empty list.
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        /// <summary>
        /// Selected item(s)
        /// </summary>
        public bool IsProcessingSiteSelected
        {
            // Right after CreateDefaultFilter this is true, because the list then holds the
            // default site.
            get { return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0; }
        }

        #endregion ProcessingSiteIds Field

        #region OperatorIds Field

        /// <summary>
        /// Enable Show Operator
        /// </summary>
        /// <returns></returns>
        private bool ShowOperatorEnabled()
        {
            // False until the operator lookup's callback sets _operatorList and calls
            // RaiseCanExecuteChanged. This check is what stops ShowOperator from running against a
            // null list.
            return _operatorList != null;
        }

        /// <summary>
        /// ShowOperator
        /// </summary>
        private void ShowOperator()
        {
            // There is no null check here; the method relies on the command's can-execute check
            // through ShowOperatorEnabled.
            _selectedItemEnum = MultiSelectEnum.Operator;
            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem item in _operatorList)
                {
                    list.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (ForeignKeyItem item in _operatorList)
                {
                    // Operators that are inactive but already chosen stay listed, as with the
                    // other fields.
                    if (item.IsActive || (Filter != null
                        && Filter.OperatorIds != null
                        && Filter.OperatorIds.Contains(item.Id)))
                    {
                        list.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (SelectedItemViewModel item in list.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(list, "Select Operator");
        }

        /// <summary>
        /// Update OperatorIds filter
        /// </summary>
        /// <param name="response">response</param>
        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Stores the ticked operator Ids; the popup order follows the Description sort
                // applied when the list was loaded.
                Filter.OperatorIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        /// <summary>
        /// Selected item(s)
        /// </summary>
        public bool IsOperatorSelected
        {
            // False for null or empty, true once any operator Id is stored.
            get { return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0; }
        }

        #endregion OperatorIds Field

        #region ItemTypeIds Field

        /// <summary>
        /// ShowItemType
        /// </summary>
        private void ShowItemType()
        {
            // Returns early until the item type lookup's callback has filled _itemTypeList.
            if (_itemTypeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ItemType;
            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (LookupHeaderDTO item in _itemTypeList)
                {
                    list.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (LookupHeaderDTO item in _itemTypeList)
                {
                    // Item types use the same active-or-already-chosen test as the other
                    // LookupHeaderDTO lists.
                    if (item.IsActive || (Filter != null
                        && Filter.ItemTypeIds != null
                        && Filter.ItemTypeIds.Contains(item.Id)))
                    {
                        list.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.ItemTypeIds != null)
            {
                foreach (SelectedItemViewModel item in list.Where(x => Filter.ItemTypeIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(list, "Select Item Type");
        }

        /// <summary>
        /// Update ItemTypeIds filter
        /// </summary>
        /// <param name="response">response</param>
        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Stores the ticked item type Ids; an all-unticked popup gives an empty list that
                // Search later sets to null.
                Filter.ItemTypeIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        /// <summary>
        /// Selected item(s)
        /// </summary>
        public bool IsItemTypeSelected
        {
            // False for null or empty, true once any item type Id is stored.
            get { return Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count > 0; }
        }

        #endregion ItemTypeIds Field

        #region PackCategoryIds Field

        /// <summary>
        /// ShowCategory
        /// </summary>
        private void ShowCategory()
        {
            // Returns early until the category lookup's callback has filled _categoryList.
            if (_categoryList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Category;
            List<SelectedItemViewModel> list = new List<SelectedItemViewModel>();
            if (IsShowInactive)
            {
                foreach (LookupHeaderDTO item in _categoryList)
                {
                    list.Add(new SelectedItemViewModel(item));
                }
            }
            else
            {
                foreach (LookupHeaderDTO item in _categoryList)
                {
                    // The current selection is checked against PackCategoryIds, the Filter
                    // property that this Category field writes to.
                    if (item.IsActive || (Filter != null
                        && Filter.PackCategoryIds != null
                        && Filter.PackCategoryIds.Contains(item.Id)))
                    {
                        list.Add(new SelectedItemViewModel(item));
                    }
                }
            }
            if (Filter != null && Filter.PackCategoryIds != null)
            {
                foreach (SelectedItemViewModel item in list.Where(x => Filter.PackCategoryIds.Contains(x.Id)))
                {
                    item.IsSelected = true;
                }
            }
            ShowMultiSelect(list, "Select Category");
        }

        /// <summary>
        /// Update PackCategoryIds filter
        /// </summary>
        /// <param name="response">response</param>
        private void UpdateCategoryFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Writes to PackCategoryIds; the name matches the key that ClearMultiSelection
                // uses for this field.
                Filter.PackCategoryIds = response.Where(x => x.IsSelected == true).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsCategorySelected);
            }
        }

        /// <summary>
        /// Selected item(s)
        /// </summary>
        public bool IsCategorySelected
        {
            // False for null or empty, true once any category Id is stored.
            get { return Filter.PackCategoryIds != null && Filter.PackCategoryIds.Count > 0; }
        }

        #endregion PackCategoryIds Field

        /// <summary>
        /// Initialises the view data filters, if the filters have not been previously set the a default filter is set.
        /// </summary>
        protected override void InitViewData()
        {
            // The base call comes first; the lines after it read Filter.TimeFrom and Filter.TimeTo
            // to rebuild the picker values.
            base.InitViewData();
            // The callback assigns through the TimeFrom setter, so _timeFrom is set and
            // Filter.TimeFrom is converted back from it.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, (value) => { TimeFrom = value; });
            ConvertFilterTimeSpanToDate(Filter.TimeTo, (value) => { TimeTo = value; });

            #region ListFilters

            // The list is built only once; later calls keep the same collection and its three
            // options.
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.StartsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Equals);
            }
            // Each lookup callback replaces its list with a fresh copy, and until a callback runs
            // the matching Show method does nothing. Item types, categories and specialities keep
            // the order the service returns.
            _dataService.GetAllCombinedPackItemTypes(list => {
                _itemTypeList = new List<LookupHeaderDTO>(list);
            }, true);
            _dataService.GetAllPackCategories(list => {
                _categoryList = new List<LookupHeaderDTO>(list);
            }, true);
            // Processing sites, transfer points and operators are sorted by Description before
            // they are stored, so their popups list rows in that order.
            _dataService.GetAllProcessingSiteLocations(list => {
                _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);
            _dataService.GetAllTransferPoints(list => {
                _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);
            _dataService.GetAllPackSpecialities(list => {
                _specialityList = new List<LookupHeaderDTO>(list);
            }, true);
            // Operators are fetched only for these six tracking statuses.
            List<TrackedEntityStatusEnum> statusList = new List<TrackedEntityStatusEnum>();
            statusList.Add(TrackedEntityStatusEnum.ProcessStart);
            statusList.Add(TrackedEntityStatusEnum.Completed);
            statusList.Add(TrackedEntityStatusEnum.OwningUnitDispatch);
            statusList.Add(TrackedEntityStatusEnum.IntraProcessorTransferOut);
            statusList.Add(TrackedEntityStatusEnum.IntraProcessorTransferIn);
            statusList.Add(TrackedEntityStatusEnum.PackageFinalisation);
            _dataService.GetAllTrackingHistoryOperatorsByStatus(statusList, list => {
                _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                // The command is enabled only now that its list exists; without this call the
                // operator button would stay disabled.
                _selectOperatorCommand.RaiseCanExecuteChanged();
            }, true);

            #endregion ListFilters
        }

        /// <summary>
        /// Clear/Reset list for Multi Selection filters when performing a search and init the multi selection filters.
        /// </summary>
        protected override void Search()
        {
            // Runs before the base search so that empty selections are sent as null; passing false
            // leaves the user's non-empty choices untouched.
            ResetMultiSiteLists(false);
            base.Search();
        }

        /// <summary>
        /// Generates the report filter, added filters specific to selection, and calls the callback to return the populated filter.
        /// </summary>
        /// <param name="callback">The call to invoke to return the filter</param>
        protected override void CreateDefaultFilter(Action<ReportIAPProcessFilterDTO> callback)
        {
            // The lambda runs when the base class hands over its default filter. It clears both
            // time pickers and sets the start date to today before passing the filter to the
            // caller's callback.
            base.CreateDefaultFilter((filter) =>
            {
                //CLEAR/SET ALL SELECT/MULTI-SELECT FILTERS
                TimeFrom = null;
                // These setters write to Filter, not to the lambda's filter parameter, and they
                // convert only when the value was not already null.
                TimeTo = null;

                //SET DEFAULT FILTER
                filter.DateFrom = DateTime.Today;

                //CALL CALLBACK WITH FILTER
                callback(filter);
            });

            // After the base call returns, a fresh filter is limited to
            // AuthorizationService.DefaultSiteLocationId. That site shows ticked when the
            // processing site popup opens, and the indicator is notified because it has no setter.
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsProcessingSiteSelected);
            ResetSavedFilter();
        }

        /// <summary>
        /// Tells the base class which report filter name this view model works with.
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName() { return ReportFilterNameEnum.IAPProcess; }

        protected override void AmendFilterSettingsBeforeSave()
        {
            // A saved filter keeps no dates, and its times are kept as tick counts in
            // TimeFromTicks and TimeToTicks. The base save runs last so that it sees these
            // changes.
            Filter.DateFrom = null;
            Filter.DateTo = null;
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);
            base.AmendFilterSettingsBeforeSave();
        }

        protected override void CheckFilterSettingsBeforeLoad()
        {
            // The current dates are held in the time backing fields for the length of the load;
            // UpdateFilterSettingsAfterLoad writes them back into DateFrom and DateTo.
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;
            base.CheckFilterSettingsBeforeLoad();
        }

        protected override void UpdateFilterSettingsAfterLoad()
        {
            // The dates must be restored before the time setters run below, because TimeFrom and
            // TimeTo overwrite the same _timeFrom and _timeTo fields.
            DateFrom = _timeFrom;
            DateTo = _timeTo;
            // Tick counts become TimeSpans and then DateTime values for the pickers. Assigning
            // through the TimeFrom and TimeTo setters also notifies the view.
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);
            base.UpdateFilterSettingsAfterLoad();
        }
    }
}
