using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;
using Microsoft.Practices.Prism.Interactivity;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Client.Infrastructure.ViewModels;

namespace SyvaVan.Client.Modules.Reporting.ReportViewModels
{
    /// <summary>
    /// This is the filter screen for the item action history report. Multi-select fields are edited
    /// through one shared popup request, and text and flag fields go straight into Filter.
    /// </summary>
    [Export(typeof(IItemActionHistoryReportFilterViewModel))]
    public sealed class ItemActionHistoryReportFilterViewModel
        : ReportFilterSearchViewModel<ReportItemActionHistoryFilterDTO>, IItemActionHistoryReportFilterViewModel
    {
        /// <summary>
        /// Enum to identify which multi select field the popup will handle
        /// </summary>
        private enum MultiSelectEnum
        {
            TransferPoint,
            Speciality,
            OwnerSite,
            SentOperator,
            ReturnOperator,
            Location,
            ActionType,
            Type,
        }

        #region vars

        private readonly ILookupsDataService _dataService;

        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectSpecialityCommand;
        private DelegateCommand _selectOwnerSiteCommand;
        private DelegateCommand _selectSentOperatorCommand;
        private DelegateCommand _selectReturnOperatorCommand;
        private DelegateCommand _selectLocationCommand;
        private DelegateCommand _selectActionTypeCommand;
        private DelegateCommand _selectTypeCommand;

        private MultiSelectEnum _selectedItemEnum;
        private InteractionRequest<Confirmation> _selectedItemRequest;

        private IList<ForeignKeyItem> _transferPointList;
        private IList<LookupHeaderDTO> _specialityList;
        private IList<ForeignKeyItem> _sentOperatorList;
        private IList<ForeignKeyItem> _returnOperatorList;
        private IList<ForeignKeyItem> _ownerSiteList;
        private IList<ForeignKeyItem> _locationList;

        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        private ObservableCollection<ReportFilterTypeEnum> _stockDescriptionFilterList;
        private ObservableCollection<ReportFilterTypeEnum> _reasonFilterList;
        private ObservableCollection<ConcessionStatusEnum> _concessionStatusList;

        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        [ImportingConstructor]
        public ItemActionHistoryReportFilterViewModel(
            ILookupsDataService dataService)
        {
            _dataService = dataService;

            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectOwnerSiteCommand = new DelegateCommand(ShowOwnerSite);
            _selectSentOperatorCommand = new DelegateCommand(ShowSentOperator, ShowSentOperatorEnabled);
            _selectReturnOperatorCommand = new DelegateCommand(ShowReturnOperator, ShowReturnOperatorEnabled);
            _selectLocationCommand = new DelegateCommand(ShowLocation);
            _selectActionTypeCommand = new DelegateCommand(ShowActionType);
            _selectTypeCommand = new DelegateCommand(ShowType);

            _selectedItemRequest = new InteractionRequest<Confirmation>();
        }

        #region properties

        /// <summary>
        /// Select TransferPoint Command
        /// </summary>
        public ICommand SelectTransferPointCommand
        {
            get { return _selectTransferPointCommand; }
        }

        /// <summary>
        /// Select Speciality Command
        /// </summary>
        public ICommand SelectSpecialityCommand
        {
            get { return _selectSpecialityCommand; }
        }

        /// <summary>
        /// Select OwnerSite Command
        /// </summary>
        public ICommand SelectOwnerSiteCommand
        {
            get { return _selectOwnerSiteCommand; }
        }

        /// <summary>
        /// Select SentOperator Command
        /// </summary>
        public ICommand SelectSentOperatorCommand
        {
            get { return _selectSentOperatorCommand; }
        }

        /// <summary>
        /// Select ReturnOperator Command
        /// </summary>
        public ICommand SelectReturnOperatorCommand
        {
            get { return _selectReturnOperatorCommand; }
        }

        /// <summary>
        /// Select Location Command
        /// </summary>
        public ICommand SelectLocationCommand
        {
            get { return _selectLocationCommand; }
        }

        /// <summary>
        /// Select ActionType Command
        /// </summary>
        public ICommand SelectActionTypeCommand
        {
            get { return _selectActionTypeCommand; }
        }

        /// <summary>
        /// Select Type Command
        /// </summary>
        public ICommand SelectTypeCommand
        {
            get { return _selectTypeCommand; }
        }

        /// <summary>
        /// Returns the title of this screen
        /// </summary>
        public string Title
        {
            get { return "Item Action History Report Filter"; }
        }

        /// <summary>
        /// Only show OwnerSite when there's more than one to select
        /// </summary>
        public bool IsDisplayOwnerSite
        {
            // With one site or none, the owner-site picker is hidden, and the default from
            // CreateDefaultFilter applies. The flag is raised again once the site list arrives in
            // InitViewData.
            get { return _ownerSiteList != null && _ownerSiteList.Count > 1; }
        }

        /// <summary>
        /// From DateTime
        /// </summary>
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

        /// <summary>
        /// To DateTime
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
        /// Time From field
        /// </summary>
        public DateTime? TimeFrom
        {
            get { return _timeFrom; }
            set
            {
                // The picker's DateTime is kept as it is for binding. Only its time part, through
                // ConvertDateToTimeSpan, goes into the filter.
                if (_timeFrom != value)
                {
                    _timeFrom = value;
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        /// <summary>
        /// Time To field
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
        /// UniqueCode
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
        /// UserCode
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
        /// GIAI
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
        /// Stock Description
        /// </summary>
        public string StockDescription
        {
            get { return Filter.StockDescription; }
            set
            {
                if (Filter.StockDescription != value)
                {
                    Filter.StockDescription = value;
                    RaisePropertyChanged(() => StockDescription);
                }
            }
        }

        /// <summary>
        /// Stock Description Filter Type
        /// </summary>
        public ReportFilterTypeEnum StockDescriptionFilterType
        {
            get { return Filter.StockDescriptionFilterType; }
            set
            {
                if (Filter.StockDescriptionFilterType != value)
                {
                    Filter.StockDescriptionFilterType = value;
                    RaisePropertyChanged(() => StockDescriptionFilterType);
                }
            }
        }

        /// <summary>
        /// Stock UniqueCode
        /// </summary>
        public string StockUniqueCode
        {
            get { return Filter.StockUniqueCode; }
            set
            {
                if (Filter.StockUniqueCode != value)
                {
                    Filter.StockUniqueCode = value;
                    RaisePropertyChanged(() => StockUniqueCode);
                }
            }
        }

        /// <summary>
        /// Stock GIAI
        /// </summary>
        public string StockGIAI
        {
            get { return Filter.StockGIAI; }
            set
            {
                if (Filter.StockGIAI != value)
                {
                    Filter.StockGIAI = value;
                    RaisePropertyChanged(() => StockGIAI);
                }
            }
        }

        /// <summary>
        /// Stock UserCode
        /// </summary>
        public string StockUserCode
        {
            get { return Filter.StockUserCode; }
            set
            {
                if (Filter.StockUserCode != value)
                {
                    Filter.StockUserCode = value;
                    RaisePropertyChanged(() => StockUserCode);
                }
            }
        }

        /// <summary>
        /// LotNumber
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
        /// Reason
        /// </summary>
        public string Reason
        {
            get { return Filter.Reason; }
            set
            {
                if (Filter.Reason != value)
                {
                    Filter.Reason = value;
                    RaisePropertyChanged(() => Reason);
                }
            }
        }

        /// <summary>
        /// Reason Filter Type
        /// </summary>
        public ReportFilterTypeEnum ReasonFilterType
        {
            get { return Filter.ReasonFilterType; }
            set
            {
                if (Filter.ReasonFilterType != value)
                {
                    Filter.ReasonFilterType = value;
                    RaisePropertyChanged(() => ReasonFilterType);
                }
            }
        }

        /// <summary>
        /// Flag for Item Returned 
        /// </summary>
        public bool? IsItemReturned
        {
            get { return Filter.IsItemReturned; }
            set
            {
                if (Filter.IsItemReturned != value)
                {
                    Filter.IsItemReturned = value;
                    RaisePropertyChanged(() => IsItemReturned);
                }
            }
        }

        /// <summary>
        /// Returns or Sets how pending records are handled
        /// </summary>
        public string ShowPendingRecords
        {
            get { return Filter.ShowPendingRecords; }
            set
            {
                if (Filter.ShowPendingRecords != value)
                {
                    Filter.ShowPendingRecords = value;
                    RaisePropertyChanged(() => ShowPendingRecords);

                    // if only pending, clear out the action type list
                    if (Filter.ShowPendingRecords == "OnlyPending")
                    {
                        // The list is set to null, not emptied, so the field stops filtering.
                        // IsActionTypeSelected is raised so the UI stops showing a selection.
                        Filter.ActionTypeEnums = null;
                        RaisePropertyChanged(() => IsActionTypeSelected);
                    }
                }
            }
        }

        /// <summary>
        /// Concession Status
        /// </summary>
        public ConcessionStatusEnum? ConcessionStatus
        {
            get { return Filter.ConcessionStatus; }
            set
            {
                if (Filter.ConcessionStatus != value)
                {
                    Filter.ConcessionStatus = value;
                    RaisePropertyChanged(() => ConcessionStatus);
                }
            }
        }

        /// <summary>
        /// Flag to tell if Pack has been returned
        /// If true - Only show Pack that has not been returned
        /// If false - Only show Pack that has been returned
        /// </summary>
        public bool? IsPackActive
        {
            get { return Filter.IsPackActive; }
            set
            {
                if (Filter.IsPackActive != value)
                {
                    Filter.IsPackActive = value;
                    RaisePropertyChanged(() => IsPackActive);
                }
            }
        }

        /// <summary>
        /// Description Filter Type List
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

        /// <summary>
        /// Stock Description Filter Type List
        /// </summary>
        public ObservableCollection<ReportFilterTypeEnum> StockDescriptionFilterList
        {
            get { return _stockDescriptionFilterList; }
            set
            {
                if (_stockDescriptionFilterList != value)
                {
                    _stockDescriptionFilterList = value;
                    RaisePropertyChanged(() => StockDescriptionFilterList);
                }
            }
        }

        /// <summary>
        /// Reason Filter Type List
        /// </summary>
        public ObservableCollection<ReportFilterTypeEnum> ReasonFilterList
        {
            get { return _reasonFilterList; }
            set
            {
                if (_reasonFilterList != value)
                {
                    _reasonFilterList = value;
                    RaisePropertyChanged(() => ReasonFilterList);
                }
            }
        }

        /// <summary>
        /// Concession Status List
        /// </summary>
        public ObservableCollection<ConcessionStatusEnum> ConcessionStatusList
        {
            get { return _concessionStatusList; }
            set
            {
                if (_concessionStatusList != value)
                {
                    _concessionStatusList = value;
                    RaisePropertyChanged(() => ConcessionStatusList);
                }
            }
        }

        public IInteractionRequest SelectedItemRequest
        {
            get { return _selectedItemRequest; }
        }

        //---MULTISELECT STUFF----------------

        /// <summary>
        /// Handles the MultiSelect display request
        /// </summary>
        /// <param name="content"></param>
        /// <param name="title"></param>
        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // The callback runs when the popup closes. The dispatch in HandleMultiSelectResponse
            // depends on _selectedItemEnum, which the Show method set just before raising.
            _selectedItemRequest.Raise(
                new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    // A cancelled popup leaves the filter untouched.
                    if (confirmation.Confirmed)
                    {
                        // The same list object passed in as Content comes back here, with
                        // IsSelected changed on its entries.
                        HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                    }
                });
        }

        /// <summary>
        /// Handles the return from the MultiSelect popup
        /// </summary>
        /// <param name="response"></param>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // Only the field whose popup was last opened is updated. _selectedItemEnum must be set
            // before every ShowMultiSelect call.
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;
                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;
                case MultiSelectEnum.OwnerSite:
                    UpdateOwnerSiteFilter(response);
                    break;
                case MultiSelectEnum.SentOperator:
                    UpdateSentOperatorFilter(response);
                    break;
                case MultiSelectEnum.ReturnOperator:
                    UpdateReturnOperatorFilter(response);
                    break;
                case MultiSelectEnum.Location:
                    UpdateLocationFilter(response);
                    break;
                case MultiSelectEnum.ActionType:
                    UpdateActionTypeFilter(response);
                    break;
                case MultiSelectEnum.Type:
                    UpdateTypeFilter(response);
                    break;
            }
        }

        /// <summary>
        /// Sets the crucial lists which indicate site filtering to null if multi
        /// selections have been cleared
        /// </summary>
        private void ResetMultiSiteLists(bool reset)
        {   
            // if the filter hasn't been initialised yet, bail
            if (Filter == null) return;

            // if reset flag is set, set everything to null/empty
            if (reset)
            {
                // A reset puts the site rule back to the default site, the same as a new filter in
                // CreateDefaultFilter. Every other multi-select goes back to null, meaning no
                // filtering.
                Filter.TransferPointIds = null;
                Filter.SpecialityIds = null;
                Filter.OwnerSiteIds = new List<Guid>();
                Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
                Filter.SentOperatorIds = null;
                Filter.ReturnOperatorIds = null;
                Filter.RepairServiceLocationIds = null;
                Filter.ActionTypeEnums = null;
                Filter.TypeEnums = null;
            }
            else
            {
                // otherwise just do a cleanup of null or empty lists
                if ((Filter.TransferPointIds != null) && (Filter.TransferPointIds.Count == 0))
                {
                    Filter.TransferPointIds = null;
                }
                if ((Filter.SpecialityIds != null) && (Filter.SpecialityIds.Count == 0))
                {
                    Filter.SpecialityIds = null;
                }
                if ((Filter.OwnerSiteIds != null) && (Filter.OwnerSiteIds.Count == 0))
                {
                    Filter.OwnerSiteIds = null;
                }
                if ((Filter.SentOperatorIds != null) && (Filter.SentOperatorIds.Count == 0))
                {
                    Filter.SentOperatorIds = null;
                }
                if ((Filter.ReturnOperatorIds != null) && (Filter.ReturnOperatorIds.Count == 0))
                {
                    Filter.ReturnOperatorIds = null;
                }
                if ((Filter.RepairServiceLocationIds != null) && (Filter.RepairServiceLocationIds.Count == 0))
                {
                    Filter.RepairServiceLocationIds = null;
                }
                if ((Filter.ActionTypeEnums != null) && (Filter.ActionTypeEnums.Count == 0))
                {
                    Filter.ActionTypeEnums = null;
                }
                if ((Filter.TypeEnums != null) && (Filter.TypeEnums.Count == 0))
                {
                    Filter.TypeEnums = null;
                }
            }
        }

        /// <summary>
        /// Provides a central point for clearing out MultiSelect lists that were previously
        /// cleared from the UI
        /// </summary>
        /// <param name="fieldId"></param>
        protected override void ClearMultiSelection(string fieldId)
        {
            // fieldId matches the filter property names. The matching Is...Selected flag is raised
            // so the UI stops showing a selection. An unknown id is ignored.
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
                // Clearing the owner sites sets them to null, which removes the default-site limit
                // as well, not just the user's choice.
                case "OwnerSiteIds":
                    Filter.OwnerSiteIds = null;
                    RaisePropertyChanged(() => IsOwnerSiteSelected);
                    break;
                case "SentOperatorIds":
                    Filter.SentOperatorIds = null;
                    RaisePropertyChanged(() => IsSentOperatorSelected);
                    break;
                case "ReturnOperatorIds":
                    Filter.ReturnOperatorIds = null;
                    RaisePropertyChanged(() => IsReturnOperatorSelected);
                    break;
                case "RepairServiceLocationIds":
                    Filter.RepairServiceLocationIds = null;
                    RaisePropertyChanged(() => IsLocationSelected);
                    break;
                case "ActionTypeEnums":
                    Filter.ActionTypeEnums = null;
                    RaisePropertyChanged(() => IsActionTypeSelected);
                    break;
                case "TypeEnums":
                    Filter.TypeEnums = null;
                    RaisePropertyChanged(() => IsTypeSelected);
                    break;
            }
        }

        //---Transfer Point----------------------------

        /// <summary>
        /// Displays the TransferPoint popup
        /// </summary>
        private void ShowTransferPoint()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_transferPointList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.TransferPoint;
            var content = new List<SelectedItemViewModel>();

            // show inactive records?
            if (IsShowInactive)
            {
                foreach (var dto in _transferPointList)
                {
                    content.Add(new SelectedItemViewModel(dto));
                }
            }
            else // Don't show inactive records, but need to know if any are selected
            {   
                // When inactive entries are hidden, one is still listed if the filter already
                // selects it. Without this, an inactive id could stay in the filter with no way to
                // see or untick it.
                foreach (var dto in _transferPointList)
                {
                    if (dto.IsActive || ((Filter != null) && (Filter.TransferPointIds != null) && Filter.TransferPointIds.Contains(dto.Id)))
                    {
                        content.Add(new SelectedItemViewModel(dto));
                    }
                }
            }

            // check if any are selected
            if ((Filter != null) && (Filter.TransferPointIds != null))
            {
                // Ticks are restored only for entries in the popup list. Ids in the filter with no
                // matching entry are not shown.
                foreach (var dto in content.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    dto.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Transfer Point");
        }

        /// <summary>
        /// Updates the TransferPoint filter with the selection from the popup
        /// </summary>
        /// <param name="response"></param>
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // The filter is replaced by the ticked ids from this popup. With nothing ticked,
                // an empty list is left here.
                Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        /// <summary>
        /// Indicates whether any TransferPoints are selected for filtering
        /// </summary>
        public bool IsTransferPointSelected
        {
            // A null list and an empty list both count as no selection.
            get { return (Filter.TransferPointIds != null) && (Filter.TransferPointIds.Count > 0); }
        }

        //--Speciality-------------------------

        /// <summary>
        /// Displays the Speciality popup
        /// </summary>
        private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Speciality;
            var content = new List<SelectedItemViewModel>();

            // show inactive records?
            if (IsShowInactive)
            {
                foreach (var dto in _specialityList)
                {
                    content.Add(new SelectedItemViewModel(dto));
                }
            }
            else // Don't show inactive records, but need to know if any are selected
            {   
                foreach (var dto in _specialityList)
                {
                    // As with transfer points, inactive specialities already in the filter stay
                    // listed so they can be unticked.
                    if (dto.IsActive || ((Filter != null) && (Filter.SpecialityIds != null) && Filter.SpecialityIds.Contains(dto.Id)))
                    {
                        content.Add(new SelectedItemViewModel(dto));
                    }
                }
            }

            // check if any are selected
            if ((Filter != null) && (Filter.SpecialityIds != null))
            {
                foreach (var dto in content.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    dto.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Speciality");
        }

        /// <summary>
        /// Updates Speciality filter with the selection from the popup
        /// </summary>
        /// <param name="response"></param>
        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        /// <summary>
        /// Indicates whether any Specialities are selected for filtering
        /// </summary>
        public bool IsSpecialitySelected
        {
            get { return (Filter.SpecialityIds != null) && (Filter.SpecialityIds.Count > 0); }
        }

        //-Owner Site------------------------------------

        /// <summary>
        /// Displays the OwnerSite popup
        /// </summary>
        private void ShowOwnerSite()
        {
            if (_ownerSiteList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.OwnerSite;
            var content = new List<SelectedItemViewModel>();

            // show inactive records?
            if (IsShowInactive)
            {
                foreach (var dto in _ownerSiteList)
                {
                    content.Add(new SelectedItemViewModel(dto));
                }
            }
            else // Don't show inactive records, but need to know if any are selected
            {   
                foreach (var dto in _ownerSiteList)
                {
                    // As with transfer points, inactive sites already in the filter stay listed so
                    // they can be unticked.
                    if (dto.IsActive || ((Filter != null) && (Filter.OwnerSiteIds != null) && Filter.OwnerSiteIds.Contains(dto.Id)))
                    {
                        content.Add(new SelectedItemViewModel(dto));
                    }
                }
            }

            // check if any are selected
            if ((Filter != null) && (Filter.OwnerSiteIds != null))
            {
                foreach (var dto in content.Where(x => Filter.OwnerSiteIds.Contains(x.Id)))
                {
                    dto.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Owner Site");
        }

        /// <summary>
        /// Updates OwnerSite filter with the selection from the popup
        /// </summary>
        /// <param name="response"></param>
        private void UpdateOwnerSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Clearing every tick here also drops the default-site limit, because the empty
                // list becomes null at Search.
                Filter.OwnerSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOwnerSiteSelected);
            }
        }

        /// <summary>
        /// Indicates whether any OwnerSites are selected for filtering
        /// </summary>
        public bool IsOwnerSiteSelected
        {
            get { return (Filter.OwnerSiteIds != null) && (Filter.OwnerSiteIds.Count > 0); }
        }

        //-Sent Operator-------------------------------------

        /// <summary>
        /// Enables the Send Operator button
        /// </summary>
        /// <returns></returns>
        private bool ShowSentOperatorEnabled()
        {
            // The button stays disabled until the sender list has loaded. InitViewData calls
            // RaiseCanExecuteChanged when the list arrives, so the popup never loops over a null
            // list.
            return _sentOperatorList != null;
        }

        /// <summary>
        /// Displays the SentOperator popup
        /// </summary>
        private void ShowSentOperator()
        {
            _selectedItemEnum = MultiSelectEnum.SentOperator;
            var content = new List<SelectedItemViewModel>();

            // show inactive records?
            if (IsShowInactive)
            {
                foreach (var dto in _sentOperatorList)
                {
                    content.Add(new SelectedItemViewModel(dto));
                }
            }
            else // Don't show inactive records, but need to know if any are selected
            {   
                foreach (var dto in _sentOperatorList)
                {
                    // As with transfer points, inactive operators already in the filter stay
                    // listed so they can be unticked.
                    if (dto.IsActive || ((Filter != null) && (Filter.SentOperatorIds != null) && Filter.SentOperatorIds.Contains(dto.Id)))
                    {
                        content.Add(new SelectedItemViewModel(dto));
                    }
                }
            }

            // check if any are selected
            if ((Filter != null) && (Filter.SentOperatorIds != null))
            {
                foreach (var dto in content.Where(x => Filter.SentOperatorIds.Contains(x.Id)))
                {
                    dto.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Sending Operator");
        }

        /// <summary>
        /// Updates SentOperator filter with the selection from the popup
        /// </summary>
        /// <param name="response"></param>
        private void UpdateSentOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SentOperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSentOperatorSelected);
            }
        }

        /// <summary>
        /// Indicates whether any SentOperators are selected for filtering
        /// </summary>
        public bool IsSentOperatorSelected
        {
            get { return (Filter.SentOperatorIds != null) && (Filter.SentOperatorIds.Count > 0); }
        }

        //-Return Operator-------------------------------------

        /// <summary>
        /// Enables the Return Operator button
        /// </summary>
        /// <returns></returns>
        private bool ShowReturnOperatorEnabled()
        {
            // The same rule applies as for the sender button, this time using the returner list.
            return _returnOperatorList != null;
        }

        /// <summary>
        /// Displays the ReturnOperator popup
        /// </summary>
        private void ShowReturnOperator()
        {
            _selectedItemEnum = MultiSelectEnum.ReturnOperator;
            var content = new List<SelectedItemViewModel>();

            // show inactive records?
            if (IsShowInactive)
            {
                foreach (var dto in _returnOperatorList)
                {
                    content.Add(new SelectedItemViewModel(dto));
                }
            }
            else // Don't show inactive records, but need to know if any are selected
            {   
                foreach (var dto in _returnOperatorList)
                {
                    // As with transfer points, inactive operators already in the filter stay
                    // listed so they can be unticked.
                    if (dto.IsActive || ((Filter != null) && (Filter.ReturnOperatorIds != null) && Filter.ReturnOperatorIds.Contains(dto.Id)))
                    {
                        content.Add(new SelectedItemViewModel(dto));
                    }
                }
            }

            // check if any are selected
            if ((Filter != null) && (Filter.ReturnOperatorIds != null))
            {
                foreach (var dto in content.Where(x => Filter.ReturnOperatorIds.Contains(x.Id)))
                {
                    dto.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Returning Operator");
        }

        /// <summary>
        /// Updates ReturnOperator filter with the selection from the popup
        /// </summary>
        /// <param name="response"></param>
        private void UpdateReturnOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ReturnOperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsReturnOperatorSelected);
            }
        }

        /// <summary>
        /// Indicates whether any ReturnOperators are selected for filtering
        /// </summary>
        public bool IsReturnOperatorSelected
        {
            get { return (Filter.ReturnOperatorIds != null) && (Filter.ReturnOperatorIds.Count > 0); }
        }

        //-Location---------------------

        /// <summary>
        /// Displays the Location popup
        /// </summary>
        private void ShowLocation()
        {
            if (_locationList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Location;
            var content = new List<SelectedItemViewModel>();

            // show inactive records?
            if (IsShowInactive)
            {
                foreach (var dto in _locationList)
                {
                    content.Add(new SelectedItemViewModel(dto));
                }
            }
            else // Don't show inactive records, but need to know if any are selected
            {   
                foreach (var dto in _locationList)
                {
                    // As with transfer points, inactive locations already in the filter stay
                    // listed. This popup's ids are stored in RepairServiceLocationIds.
                    if (dto.IsActive || ((Filter != null) && (Filter.RepairServiceLocationIds != null) && Filter.RepairServiceLocationIds.Contains(dto.Id)))
                    {
                        content.Add(new SelectedItemViewModel(dto));
                    }
                }
            }

            // check if any are selected
            if ((Filter != null) && (Filter.RepairServiceLocationIds != null))
            {
                foreach (var dto in content.Where(x => Filter.RepairServiceLocationIds.Contains(x.Id)))
                {
                    dto.IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Location");
        }

        /// <summary>
        /// Updates Location filter with the selection from the popup
        /// </summary>
        /// <param name="response"></param>
        private void UpdateLocationFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // The Location popup writes to RepairServiceLocationIds, and ClearMultiSelection
                // uses that same name.
                Filter.RepairServiceLocationIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsLocationSelected);
            }
        }

        /// <summary>
        /// Indicates whether any Locations are selected for filtering
        /// </summary>
        public bool IsLocationSelected
        {
            get { return (Filter.RepairServiceLocationIds != null) && (Filter.RepairServiceLocationIds.Count > 0); }
        }

        //-ActionType----------------------- 
        //Missing, Repair, Service
        private void ShowActionType()
        {
            _selectedItemEnum = MultiSelectEnum.ActionType;
            var content = new List<SelectedItemViewModel>();
            
            // The first argument is the display text and the second is the Name that
            // UpdateActionTypeFilter parses back to the enum.
            content.Add(new SelectedItemViewModel("Missing", RepairServiceTypeEnum.Missing.ToString(), true));
            content.Add(new SelectedItemViewModel("Repair", RepairServiceTypeEnum.Repair.ToString(), true));
            content.Add(new SelectedItemViewModel("Service", RepairServiceTypeEnum.Service.ToString(), true));

            // check if any are selected
            if ((Filter != null) && (Filter.ActionTypeEnums != null))
            {
                foreach (var item in Filter.ActionTypeEnums)
                {
                    // The popup entries are matched to stored enum values by their Name string.
                    // Because of this, every name placed in the list above must equal an enum
                    // ToString() value.
                    content.FirstOrDefault(x => x.Name == item.ToString()).IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Action Type");
        }

        /// <summary>
        /// Updates ActionType filter with the selection from the popup
        /// </summary>
        /// <param name="response"></param>
        private void UpdateActionTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ActionTypeEnums = new List<RepairServiceTypeEnum>();
                // if there even are any selected...?
                if (response.Any(x => x.IsSelected))
                {
                    foreach (var item in response.Where(x => x.IsSelected))
                    {
                        // Each item's Name was built from RepairServiceTypeEnum.ToString() in
                        // ShowActionType, so Enum.Parse turns it back into the same value.
                        // Changing those names would make Parse throw.
                        Filter.ActionTypeEnums.Add((RepairServiceTypeEnum)Enum.Parse(typeof(RepairServiceTypeEnum), item.Name));
                    }

                    // if currently pending, restore back to default (include)
                    if (ShowPendingRecords == "OnlyPending")
                    {
                        ShowPendingRecords = "Include";
                    }
                }
                RaisePropertyChanged(() => IsActionTypeSelected);
            }
        }

        /// <summary>
        /// Indicates whether any ActionType are selected for filtering
        /// </summary>
        public bool IsActionTypeSelected
        {
            get { return (Filter.ActionTypeEnums != null) && (Filter.ActionTypeEnums.Count > 0); }
        }

        //-Type------------------------- 
        //Item, Item Contents, Despatch Trolley
        private void ShowType()
        {
            _selectedItemEnum = MultiSelectEnum.Type;
            var content = new List<SelectedItemViewModel>();

            // "ItemContents" and "Trolley" are the names that get parsed, while "Item Contents"
            // and "Despatch Trolley" are only what the user sees.
            content.Add(new SelectedItemViewModel("Item", ItemActionTypeEnum.Item.ToString(), true));
            content.Add(new SelectedItemViewModel("Item Contents", ItemActionTypeEnum.ItemContents.ToString(), true));
            content.Add(new SelectedItemViewModel("Despatch Trolley", ItemActionTypeEnum.Trolley.ToString(), true));

            // check if any are selected
            if ((Filter != null) && (Filter.TypeEnums != null))
            {
                foreach (var item in Filter.TypeEnums)
                {
                    content.FirstOrDefault(x => x.Name == item.ToString()).IsSelected = true;
                }
            }

            ShowMultiSelect(content, "Select Type");
        }

        /// <summary>
        /// Updates Type filter with the selection from the popup
        /// </summary>
        /// <param name="response"></param>
        private void UpdateTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Unlike ActionType, an empty selection here still leaves an empty list. Search
                // later turns it into null.
                Filter.TypeEnums = new List<ItemActionTypeEnum>();

                foreach (var item in response.Where(x => x.IsSelected))
                {
                    // Names come from ItemActionTypeEnum.ToString() in ShowType, so Parse gets
                    // them back. The label "Despatch Trolley" is only display text and is not
                    // parsed.
                    Filter.TypeEnums.Add((ItemActionTypeEnum)Enum.Parse(typeof(ItemActionTypeEnum), item.Name));
                }
                RaisePropertyChanged(() => IsTypeSelected);
            }
        }

        /// <summary>
        /// Indicates whether any Type are selected for filtering
        /// </summary>
        public bool IsTypeSelected
        {
            get 
            {
                return (Filter.TypeEnums != null) && Filter.TypeEnums.Any();
            }
        }

        //--MultiSelect--end---------------

        /// <summary>
        /// Updates the action type list when pending filter is used
        /// </summary>
        private void UpdateActionTypeForPending()
        {
            switch (ShowPendingRecords)
            {
                case "Include": // Default - no action required
                    break;
                case "Exclude":
                    break;
                case "OnlyPending":
                    break;
            }
        }
        #endregion

        /// <summary>
        /// First call on recieving a model
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();

            // The filter stores times as TimeSpan. They are turned back into DateTime so the time
            // pickers show the current filter values.
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, value => TimeFrom = value);
            ConvertFilterTimeSpanToDate(Filter.TimeTo, value => TimeTo = value);

            // build the popup combo lists, if necessary
            if (_descriptionFilterList == null)
            {
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>
                {
                    ReportFilterTypeEnum.BeginsWith,
                    ReportFilterTypeEnum.Contains,
                    ReportFilterTypeEnum.EndsWith,
                };
            }
            if (_stockDescriptionFilterList == null)
            {
                _stockDescriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>
                {
                    ReportFilterTypeEnum.BeginsWith,
                    ReportFilterTypeEnum.Contains,
                    ReportFilterTypeEnum.EndsWith,
                };
            }
            if (_reasonFilterList == null)
            {
                _reasonFilterList = new ObservableCollection<ReportFilterTypeEnum>
                {
                    ReportFilterTypeEnum.BeginsWith,
                    ReportFilterTypeEnum.Contains,
                    ReportFilterTypeEnum.EndsWith,
                };
            }
            if (_concessionStatusList == null)
            {
                _concessionStatusList = new ObservableCollection<ConcessionStatusEnum>
                {
                    ConcessionStatusEnum.ConcessionAuthorised,
                    ConcessionStatusEnum.ConcessionUsed,
                    ConcessionStatusEnum.Normal,
                };
            }
            // The lookups load through callbacks. Until each one arrives its list is null, and
            // only the two operator buttons are disabled during that time.
            _dataService.GetAllRepairServiceLocations(list =>
            {
                _locationList = new List<ForeignKeyItem>(list);
            }, true);
            _dataService.GetAllTransferPoints(list =>
            {
                // Transfer points, operators and sites are sorted by Description for the popups.
                // Locations and specialities keep the order the service returns.
                _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
            }, true);
            _dataService.GetAllPackSpecialities(list =>
            {
                _specialityList = new List<LookupHeaderDTO>(list);
            }, true);

            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.Sender, list =>
            {
                _sentOperatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                // This re-runs ShowSentOperatorEnabled, so the button becomes enabled now that the
                // list exists.
                _selectSentOperatorCommand.RaiseCanExecuteChanged();
            }, true);

            _dataService.GetAllOperatorsFromTable(OperatorLookupTypeEnum.Returner, list =>
            {
                _returnOperatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                _selectReturnOperatorCommand.RaiseCanExecuteChanged();
            }, true);

            _dataService.GetAllSiteLocations(list =>
            {
                // A fresh copy replaces the list, and IsDisplayOwnerSite is raised so the picker's
                // visibility follows the new count.
                _ownerSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                RaisePropertyChanged(() => IsDisplayOwnerSite);
            }, true);

        }

        /// <summary>
        /// Preps data for the search query
        /// </summary>
        protected override void Search()
        {
            // if any multiselect lists are null or empty, leave the entire field NULL to avoid filtering by empty list
            ResetMultiSiteLists(false);

            UpdateActionTypeForPending();

            // The base search runs last, after the lists have been tidied.
            base.Search();
        }

        /// <summary>
        /// Sets the initial default filter properties for Item Action History filter
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportItemActionHistoryFilterDTO> callback)
        {
            // do base filter first to prep new filter and timefrom/to
            base.CreateDefaultFilter(filter =>
            {
                // Clear the Time From/To, not the date Time From/To
                TimeFrom = null;
                TimeTo = null;
                // This one is Dates, not time...
                filter.DateFrom = DateTime.Today;
                callback(filter);
            });

            // initialise all multi lists here for filter
            Filter.OwnerSiteIds = new List<Guid>();
            Filter.OwnerSiteIds.Add(AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsOwnerSiteSelected);

            // default to excluding all Pending records from this report
            ShowPendingRecords = "Exclude";

            // New filter defaults - set saved filter to nothing selected for now
            ResetSavedFilter();
        }

        /// <summary>
        /// Defines the report's filter name type which corresponds to its
        /// last saved filter settings from the server
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            // This key chooses which saved filter settings from the server belong to this report.
            return ReportFilterNameEnum.ReportItemActionsByDate;
        }

        #region Preparing filters for save/load per report type

        /// <summary>
        /// Ensures the dates involved in any date and time filters are aligned correctly
        /// and that nullable types are handled correctly
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            // don't need DateFrom/To for this one, just timefrom/to
            Filter.DateFrom = null;
            Filter.DateTo = null;

            // The TimeSpan values are written as ticks for the saved settings.
            // UpdateFilterSettingsAfterLoad reverses this with ConvertTicksToTimeSpan.
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

            // The base save runs after the dates are cleared and the ticks are filled, so it sees
            // the amended values.
            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// Keeps the filter's dates before the saved filter settings are loaded
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            // The time backing fields briefly hold the filter's dates here, because loading saved
            // settings replaces the filter's DateFrom and DateTo. UpdateFilterSettingsAfterLoad
            // reads them back before it recomputes the time fields.
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;
            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Empty property change triggers to forcibly fire them in correct order with correct item values
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            // The dates kept before the load are restored first. The time fields are overwritten
            // next, so this order must stay: moving the time assignments above these lines would
            // lose the kept dates.
            DateFrom = _timeFrom;
            DateTo = _timeTo;
            // Saved filters carry times as ticks. The TimeSpan fields are rebuilt from those ticks
            // before being turned into the DateTime values the time pickers bind to.
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);
            // Assigning through the properties raises the change events and writes Filter.TimeFrom
            // and Filter.TimeTo again from the converted values. The setter skips both steps when
            // the value is unchanged.
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            base.UpdateFilterSettingsAfterLoad();
        }
        #endregion
    }
}
