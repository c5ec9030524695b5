/*
 * Backs an item history report filter. Its bindable properties read and write through to the
 * ReportPackHistoryFilterDTO held in Filter, and its commands open pick lists whose confirmed
 * choices become id lists in that DTO. InitViewData requests each pick list from the lookups
 * service, and a picker that needs a list does nothing, or stays disabled, until that list
 * arrives. All flat pickers share one interaction request, so each Show method records its
 * category in _selectedItemEnum and the answer is routed on that value. Before a search, empty
 * selections become null and machine ids are narrowed to the chosen machine type.
 */
namespace SyvaVan.Client.Modules.Reporting.ReportViewModels {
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
    using SyvaVan.Common.TransferObjects.Autoclave;
    using SyvaVan.Common.TransferObjects.Report;
    using SyvaVan.Common.TransferObjects.Washer;

    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using Microsoft.Practices.Prism.ViewModel;

    /// <summary>
    /// View model which maps to the pack history report filter
    /// </summary>
    [Export(typeof(IPackHistoryReportFilterViewModel))]
    public sealed class PackHistoryReportFilterViewModel :
                                           ReportFilterSearchViewModel<ReportPackHistoryFilterDTO>,
                                           IPackHistoryReportFilterViewModel
    {
        #region Fields

        /// <summary>
        /// Backing field for the lookups data service.
        /// </summary>
        private readonly ILookupsDataService _dataService;

        // commands
        private DelegateCommand _selectMachineCommand;
        /// <summary>
        /// Each command is built once in the constructor and handed out read-only by its property.
        /// Only the operator command also has a can-execute check; the rest are always enabled and
        /// guard inside their Show method instead.
        /// </summary>
        private DelegateCommand _selectMachineTrolleyCommand;
        private DelegateCommand _selectDespatchTrolleyCommand;
        private DelegateCommand _selectTransferPointCommand;
        private DelegateCommand _selectSpecialityCommand;
        private DelegateCommand _selectItemTypeCommand;
        private DelegateCommand _selectOwnerSiteCommand;
        private DelegateCommand _selectProcessingSiteCommand;
        private DelegateCommand _selectOperatorCommand;
        private DelegateCommand _selectProcessTreeCommand;
        private DelegateCommand _selectItemSizeCommand;
        private DelegateCommand _selectLoanPackTypeCommand;
        private DelegateCommand _selectDefaultTransferPointCommand;

        // multi select view request
        private MultiSelectEnum _selectedItemEnum;
        /// <summary>
        /// One request serves every flat pick-list dialog. Its answer carries no category, so
        /// HandleMultiSelectResponse picks the filter field to write from _selectedItemEnum as it
        /// stands when the dialog returns.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _selectedItemRequest;
        /// <summary>
        /// Used only by the process picker, whose content is a two-level tree of areas and statuses
        /// rather than a flat list.
        /// </summary>
        private readonly InteractionRequest<Confirmation> _treeViewRequest;

        // lookup lists
        private IList<ForeignKeyItem> _transferPointList;
        private IList<LookupHeaderDTO> _specialityList;
        private IList<LookupHeaderDTO> _itemTypeList;
        private IList<ForeignKeyItem> _operatorList;
        private IList<ForeignKeyItem> _ownerSiteList;
        private IList<ForeignKeyItem> _processingSiteList;
        /// <summary>
        /// Each area carries its own status descriptions; ShowProcessTree turns them into the tree
        /// shown to the user.
        /// </summary>
        private IEnumerable<TrackingStatusAreaDTO> _packStatusArea;
        private IList<LookupHeaderDTO> _itemSizeList;
        /// <summary>
        /// Option lists for the description match-type and machine-type drop-downs, filled once in
        /// InitViewData.
        /// </summary>
        private ObservableCollection<ReportFilterTypeEnum> _descriptionFilterList;
        private ObservableCollection<TrackedEntityTypeEnum> _machineTypeList;

        /// <summary>
        /// The full lists combine both machine kinds and are rebuilt from the four raw DTO lists
        /// below. The non-full lists are copies narrowed by SetMachineList to the selected
        /// MachineType, and they are what the pickers show.
        /// </summary>
        private IList<TypeIdentifierViewModel> _machineNameList;
        private List<TypeIdentifierViewModel> _fullMachineNameList;
        private IList<TypeIdentifierViewModel> _machineTrolleyList;
        private List<TypeIdentifierViewModel> _fullMachineTrolleyList;
        /// <summary>
        /// Raw results are kept until their partner arrives. Machines need both washers and
        /// autoclaves, and trolleys need both washer carts and autoclave trolleys, before a
        /// combined list is built.
        /// </summary>
        private List<WasherHeaderDTO> _washerList;
        private List<AutoclaveHeaderDTO> _autoclaveList;
        private List<WasherCartHeaderDTO> _washerCartList;
        private List<AutoclaveTrolleyHeaderDTO> _autoclaveTrolleyList;

        private IList<ForeignKeyItem> _despatchTrolleyList;

        /// <summary>
        /// Time-of-day values in DateTime form for the view's pickers; the setters mirror them into
        /// Filter.TimeFrom and Filter.TimeTo as TimeSpan. During a filter load they briefly hold
        /// the dates instead, between CheckFilterSettingsBeforeLoad and
        /// UpdateFilterSettingsAfterLoad.
        /// </summary>
        private DateTime? _timeFrom;
        private DateTime? _timeTo;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// MEF supplies the lookups service through this constructor. Nothing is loaded here; the
        /// lists arrive only after InitViewData runs.
        /// </summary>
        [ImportingConstructor]
        public PackHistoryReportFilterViewModel(ILookupsDataService dataService)
        {
            _dataService = dataService;

            _selectMachineCommand = new DelegateCommand(ShowMachine);
            _selectMachineTrolleyCommand = new DelegateCommand(ShowMachineTrolley);
            _selectDespatchTrolleyCommand = new DelegateCommand(ShowDespatchTrolley);
            _selectTransferPointCommand = new DelegateCommand(ShowTransferPoint);
            _selectSpecialityCommand = new DelegateCommand(ShowSpeciality);
            _selectItemTypeCommand = new DelegateCommand(ShowItemType);
            _selectOwnerSiteCommand = new DelegateCommand(ShowOwnerSite);
            _selectProcessingSiteCommand = new DelegateCommand(ShowProcessingSite);
            // Only this command gets a can-execute delegate, which is why ShowOperator has no null
            // check on _operatorList. The button stays disabled until the operator callback calls
            // RaiseCanExecuteChanged.
            _selectOperatorCommand = new DelegateCommand(ShowOperator, ShowOperatorEnabled);
            _selectProcessTreeCommand = new DelegateCommand(ShowProcessTree);
            _selectItemSizeCommand = new DelegateCommand(ShowItemSize);
            _selectLoanPackTypeCommand = new DelegateCommand(ShowLoanPackType);
            _selectDefaultTransferPointCommand = new DelegateCommand(ShowDefaultTransferPoint);

            // The view subscribes to these requests and shows the matching dialog when Raise is
            // called.
            _selectedItemRequest = new InteractionRequest<Confirmation>();
            _treeViewRequest = new InteractionRequest<Confirmation>();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// The command properties below are read-only views of the fields created in the
        /// constructor, for the view's buttons to bind to.
        /// </summary>
        public ICommand SelectMachineCommand
        {
            get
            {
                return _selectMachineCommand;
            }
        }

        public ICommand SelectMachineTrolleyCommand
        {
            get
            {
                return _selectMachineTrolleyCommand;
            }
        }

        public ICommand SelectDespatchTrolleyCommand
        {
            get
            {
                return _selectDespatchTrolleyCommand;
            }
        }

        public ICommand SelectTransferPointCommand
        {
            get
            {
                return _selectTransferPointCommand;
            }
        }

        public ICommand SelectSpecialityCommand
        {
            get
            {
                return _selectSpecialityCommand;
            }
        }

        public ICommand SelectItemTypeCommand
        {
            get
            {
                return _selectItemTypeCommand;
            }
        }

        public ICommand SelectOwnerSiteCommand
        {
            get
            {
                return _selectOwnerSiteCommand;
            }
        }

        public ICommand SelectProcessingSiteCommand
        {
            get
            {
                return _selectProcessingSiteCommand;
            }
        }

        public ICommand SelectOperatorCommand
        {
            get
            {
                return _selectOperatorCommand;
            }
        }

        public ICommand SelectProcessTreeCommand
        {
            get
            {
                return _selectProcessTreeCommand;
            }
        }

        public ICommand SelectItemSizeCommand
        {
            get
            {
                return _selectItemSizeCommand;
            }
        }

        public ICommand SelectLoanPackTypeCommand
        {
            get
            {
                return _selectLoanPackTypeCommand;
            }
        }

        public ICommand SelectDefaultTransferPointCommand
        {
            get
            {
                return _selectDefaultTransferPointCommand;
            }
        }

        /// <summary>
        /// Fixed dialog title that does not depend on any filter state.
        /// </summary>
        public string Title
        {
            get
            {
                return "Item History Report Filter";
            }
        }

        // Has Loan Kit
        public bool HasLoanKitModule
        {
            get
            {
                // Reads the licence flag on each access. ShowLoanPackType checks the same flag to
                // decide whether the third-party option is offered.
                return this.AuthorizationService.IsLoanKitModuleLicenced;
            }
        }

        public bool ShowOriginalRequestOption
        {
            get
            {
                // Read from the authorisation service on each access; nothing in this class raises
                // a change notification for it.
                return this.AuthorizationService.HasCaldaLiaAdminRights;
            }
        }
        
        /// <summary>
        /// Indicator to state whether original request fields are used.
        /// </summary>
        public bool UseOriginalRequest
        {
            get
            {
                // Like the other pass-through properties, the value lives in Filter rather than in
                // a field, so it always reflects whichever DTO Filter currently holds. The setter
                // raises a change only when the value really differs.
                return Filter.UseOriginalRequest;
            }
            set
            {
                if (Filter.UseOriginalRequest != value)
                {
                    Filter.UseOriginalRequest = value;
                    RaisePropertyChanged(() => UseOriginalRequest);
                }
            }
        }

        // Has more than one site
        public bool IsDisplayOwnerSite
        {
            get
            {
                // False while the owner site list has not arrived, and false with exactly one
                // site. For example, a list of one site hides the field and a list of two shows
                // it. The owner site callback raises the change when the list lands.
                return _ownerSiteList != null && _ownerSiteList.Count > 1;
            }
        }

        // Date From
        public DateTime? DateFrom
        {
            get
            {
                return Filter.DateFrom;
            }
            set
            {
                if (Filter.DateFrom != value)
                {
                    Filter.DateFrom = value;
                    // CreateDefaultFilter sets DateFrom on the DTO inside its callback rather than
                    // through this property.
                    RaisePropertyChanged(() => DateFrom);
                }
            }
        }

        // Date To
        public DateTime? DateTo
        {
            get
            {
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

        // Time From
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
                    // The DateTime is kept locally for binding, while Filter receives only its
                    // converted TimeSpan. The two forms stay in step as long as the time is set
                    // through this property.
                    _timeFrom = value;

                    // update standard filter property
                    Filter.TimeFrom = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeFrom);
                }
            }
        }

        // Time To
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
                    // Same pattern as TimeFrom: the local DateTime feeds the view and
                    // Filter.TimeTo gets the converted TimeSpan.
                    _timeTo = value;

                    // update standard filter property
                    Filter.TimeTo = ConvertDateToTimeSpan(value);
                    RaisePropertyChanged(() => TimeTo);
                }
            }
        }

        // Time linking
        public bool IsTimeLinkedToDate
        {
            get
            {
                return Filter.IsTimeLinkedToDate;
            }
            set
            {
                if (Filter.IsTimeLinkedToDate != value)
                {
                    Filter.IsTimeLinkedToDate = value;

                    // This flag and IsTimeIndependentFromDate are refreshed together because they
                    // are shown as a pair. This setter writes only one flag, so keeping them
                    // opposite is left to the callers. UpdateFilterSettingsAfterLoad repairs a
                    // loaded filter where both are equal.
                    RaisePropertyChanged(() => IsTimeLinkedToDate);
                    RaisePropertyChanged(() => IsTimeIndependentFromDate);
                }
            }
        }

        // Time independent from date
        public bool IsTimeIndependentFromDate
        {
            get
            {
                return Filter.IsTimeIndependentFromDate;
            }
            set
            {
                if (Filter.IsTimeIndependentFromDate != value)
                {
                    Filter.IsTimeIndependentFromDate = value;

                    // Mirror of IsTimeLinkedToDate: writes only this flag and refreshes both.
                    RaisePropertyChanged(() => IsTimeIndependentFromDate);
                    RaisePropertyChanged(() => IsTimeLinkedToDate);
                }
            }            
        }

        // Description
        public string Description
        {
            get
            {
                return Filter.Description;
            }
            set
            {
                // Null and an empty string compare unequal, so replacing either with the other
                // counts as a change and raises a notification.
                if (Filter.Description != value)
                {
                    Filter.Description = value;
                    RaisePropertyChanged(() => Description);
                }
            }
        }

        // Description filter
        public ReportFilterTypeEnum DescriptionFilterType
        {
            get
            {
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

        // Unique Code
        public string UniqueCode
        {
            get
            {
                return Filter.UniqueCode;
            }
            set
            {
                if (Filter.UniqueCode != value)
                {
                    Filter.UniqueCode = value;
                    RaisePropertyChanged(() => UniqueCode);
                }
            }
        }

        // User Code
        public string UserCode
        {
            get
            {
                return Filter.UserCode;
            }
            set
            {
                if (Filter.UserCode != value)
                {
                    Filter.UserCode = value;
                    RaisePropertyChanged(() => UserCode);
                }
            }
        }

        // GIAI
        public string GIAI
        {
            get
            {
                return Filter.GIAI;
            }
            set
            {
                if (Filter.GIAI != value)
                {
                    Filter.GIAI = value;
                    RaisePropertyChanged(() => GIAI);
                }
            }
        }

        // User Code filter
        public ReportFilterTypeEnum CodeFilterType
        {
            get
            {
                return Filter.CodeFilterType;
            }
            set
            {
                if (Filter.CodeFilterType != value)
                {
                    Filter.CodeFilterType = value;
                    RaisePropertyChanged(() => CodeFilterType);
                }
            }
        }

        // Lot Number
        public int? LotNumber
        {
            get
            {
                return Filter.LotNumber;
            }
            set
            {
                if (Filter.LotNumber != value)
                {
                    Filter.LotNumber = value;
                    RaisePropertyChanged(() => LotNumber);
                }
            }
        }

        // Is Trackable
        public bool? IsTrackable
        {
            get
            {
                return Filter.IsTrackable;
            }
            set
            {
                if (Filter.IsTrackable != value)
                {
                    Filter.IsTrackable = value;
                    RaisePropertyChanged(() => IsTrackable);
                }
            }
        }

        public TrackedEntityTypeEnum? MachineType
        {
            get
            {
                return Filter.MachineType;
            }
            set
            {
                if (Filter.MachineType != value)
                {
                    Filter.MachineType = value;
                    // The machine and trolley pick lists are narrowed to the new type before
                    // notifying, so the next picker shows only matching entries. Ids already
                    // chosen are not removed here; SetMachineTypeFilters drops mismatched ones
                    // when the search runs.
                    SetMachineList();
                    RaisePropertyChanged(() => MachineType);
                }
            }
        }

        // Machine
        public string MachineCode
        {
            get
            {
                return Filter.MachineCode;
            }
            set
            {
                if (Filter.MachineCode != value)
                {
                    Filter.MachineCode = value;
                    RaisePropertyChanged(() => MachineCode);
                }
            }
        }

        // Cycle Number
        public int? CycleNumber
        {
            get
            {
                return Filter.CycleNumber;
            }
            set
            {
                if (Filter.CycleNumber != value)
                {
                    Filter.CycleNumber = value;
                    RaisePropertyChanged(() => CycleNumber);
                }
            }
        }

        public ObservableCollection<ReportFilterTypeEnum> DescriptionFilterList
        {
            get
            {
                return _descriptionFilterList;
            }
            set
            {
                // The setter replaces the whole collection. InitViewData fills the field directly,
                // so no notification is raised for that first list.
                if (_descriptionFilterList != value)
                {
                    _descriptionFilterList = value;
                    RaisePropertyChanged(() => DescriptionFilterList);
                }
            }
        }

        public ObservableCollection<TrackedEntityTypeEnum> MachineTypeList
        {
            get
            {
                return _machineTypeList;
            }
            set
            {
                if (_machineTypeList != value)
                {
                    _machineTypeList = value;
                    RaisePropertyChanged(() => MachineTypeList);
                }
            }
        }

        #endregion Properties

        #region Methods

        #region Multi-select interaction request

        /// <summary>
        /// The view's interaction trigger binds to this to show the flat multi-select dialog.
        /// </summary>
        public IInteractionRequest SelectedItemRequest
        {
            get
            {
                return _selectedItemRequest;
            }
        }

        private void ShowMultiSelect(List<SelectedItemViewModel> content, string title)
        {
            // The Confirmation carries the item list as Content, and the callback runs when the
            // dialog closes. Only a confirmed dialog changes the filter; a cancelled one leaves
            // the current selection untouched. The cast expects the dialog to hand back a
            // List<SelectedItemViewModel>.
            _selectedItemRequest.Raise(
                new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        HandleMultiSelectResponse((List<SelectedItemViewModel>)confirmation.Content);
                    }
                });
        }

        /// <summary>
        /// Routes the confirmed list to the update method for the category last recorded by a Show
        /// method. Process is absent because it returns through the tree request, and any unmatched
        /// value is ignored.
        /// </summary>
        private void HandleMultiSelectResponse(List<SelectedItemViewModel> response)
        {
            // What ever it is! Based on the enum state
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Machine:
                    UpdateMachineFilter(response);
                    break;

                case MultiSelectEnum.MachineTrolley:
                    UpdateMachineTrolleyFilter(response);
                    break;

                case MultiSelectEnum.DespatchTrolley:
                    UpdateDespatchTrolleyFilter(response);
                    break;

                case MultiSelectEnum.TransferPoint:
                    UpdateTransferPointFilter(response);
                    break;

                case MultiSelectEnum.Speciality:
                    UpdateSpecialityFilter(response);
                    break;

                case MultiSelectEnum.ItemType:
                    UpdateItemTypeFilter(response);
                    break;

                case MultiSelectEnum.OwnerSite:
                    UpdateOwnerSiteFilter(response);
                    break;

                case MultiSelectEnum.ProcessingSite:
                    UpdateProcessingSiteFilter(response);
                    break;

                case MultiSelectEnum.Operator:
                    UpdateOperatorFilter(response);
                    break;

                case MultiSelectEnum.ItemSize:
                    UpdateItemSizeFilter(response);
                    break;

                case MultiSelectEnum.LoanPackType:
                    UpdateLoanPackTypeFilter(response);
                    break;

                case MultiSelectEnum.DefaultTransferPoint:
                    UpdateDefaultTransferPointFilter(response);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// With fullReset, every selection goes back to its starting state: lists become null
        /// except owner and processing site, which become a one-entry list holding the user's
        /// default site. Otherwise only empty lists change, to null, so an emptied selection leaves
        /// in the same form as one never made.
        /// </summary>
        private void ResetMultiSiteLists(bool fullReset)
        {
            // Without a filter there is nothing to normalise.
            if (Filter == null)
            {
                return;
            }

            if (fullReset)
            {
                // Reset to full lists
                Filter.MachineIds = null;
                Filter.MachineTrolleyIds = null;
                Filter.DespatchTrolleyIds = null;
                Filter.TransferPointIds = null;
                Filter.SpecialityIds = null;
                Filter.ItemTypeIds = null;
                // Owner and processing site restart from the default site instead of null, the
                // same values CreateDefaultFilter gives a new filter.
                Filter.OwnerSiteIds = new List<Guid>();
                Filter.OwnerSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
                Filter.ProcessingSiteIds = new List<Guid>();
                Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
                Filter.OperatorIds = null;
                Filter.StatusList = null;
                Filter.ProcessDescriptions = null;
                Filter.ItemSizeIds = null;
                Filter.LoanPackTypes = null;
                Filter.DefaultTransferPointIds = null;
            }
            else
            {
                // Machine List
                if (Filter.MachineIds != null && Filter.MachineIds.Count == 0)
                {
                    // Example: a user unticks every machine and confirms, so UpdateMachineFilter
                    // stores an empty list and this step turns it into null. A list with one id is
                    // left as it is.
                    Filter.MachineIds = null;
                }

                // Machine Trolley List
                if (Filter.MachineTrolleyIds != null && Filter.MachineTrolleyIds.Count == 0)
                {
                    Filter.MachineTrolleyIds = null;
                }

                // Despatch Trolley List
                if (Filter.DespatchTrolleyIds != null && Filter.DespatchTrolleyIds.Count == 0)
                {
                    Filter.DespatchTrolleyIds = null;
                }

                // Transfer Point List
                if (Filter.TransferPointIds != null && Filter.TransferPointIds.Count == 0)
                {
                    Filter.TransferPointIds = null;
                }

                // Speciality List
                if (Filter.SpecialityIds != null && Filter.SpecialityIds.Count == 0)
                {
                    Filter.SpecialityIds = null;
                }

                // Item Type List
                if (Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count == 0)
                {
                    Filter.ItemTypeIds = null;
                }

                // Owner Site List
                if (Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count == 0)
                {
                    Filter.OwnerSiteIds = null;
                }

                // Processing Site List
                if (Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count == 0)
                {
                    Filter.ProcessingSiteIds = null;
                }

                // Operator List
                if (Filter.OperatorIds != null && Filter.OperatorIds.Count == 0)
                {
                    Filter.OperatorIds = null;
                }

                // Status List
                if (Filter.StatusList != null && Filter.StatusList.Count == 0)
                {
                    Filter.StatusList = null;
                }

                // Process Definitions
                if (Filter.ProcessDescriptions != null && Filter.ProcessDescriptions.Count == 0)
                {
                    Filter.ProcessDescriptions = null;
                }

                // Item Size List
                if (Filter.ItemSizeIds != null && Filter.ItemSizeIds.Count == 0)
                {
                    Filter.ItemSizeIds = null;
                }

                // Loan Pack Type List
                if (Filter.LoanPackTypes != null && Filter.LoanPackTypes.Count == 0)
                {
                    Filter.LoanPackTypes = null;
                }

                // Default Transfer Point List
                if (Filter.DefaultTransferPointIds != null && Filter.DefaultTransferPointIds.Count == 0)
                {
                    Filter.DefaultTransferPointIds = null;
                }
            }
        }

        /// <summary>
        /// Receives the name of a Filter list property. Each case nulls that list and refreshes its
        /// IsXSelected flag so the selected indicator clears. The strings must match those names
        /// exactly; an unknown name, including StatusList, which has no case, falls through and
        /// changes nothing.
        /// </summary>
        protected override void ClearMultiSelection(string fieldId)
        {
            // Handle the clear of a multi-select field
            switch (fieldId)
            {
                case "MachineIds":
                    Filter.MachineIds = null;
                    RaisePropertyChanged(() => IsMachineSelected);
                    break;

                case "MachineTrolleyIds":
                    Filter.MachineTrolleyIds = null;
                    RaisePropertyChanged(() => IsMachineTrolleySelected);
                    break;

                case "DespatchTrolleyIds":
                    Filter.DespatchTrolleyIds = null;
                    RaisePropertyChanged(() => IsDespatchTrolleySelected);
                    break;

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

                case "OwnerSiteIds":
                    Filter.OwnerSiteIds = null;
                    RaisePropertyChanged(() => IsOwnerSiteSelected);
                    break;

                case "ProcessingSiteIds":
                    Filter.ProcessingSiteIds = null;
                    RaisePropertyChanged(() => IsProcessingSiteSelected);
                    break;

                case "OperatorIds":
                    Filter.OperatorIds = null;
                    RaisePropertyChanged(() => IsOperatorSelected);
                    break;

                case "ProcessDescriptions":
                    Filter.ProcessDescriptions = null;
                    RaisePropertyChanged(() => IsProcessSelected);
                    break;

                case "ItemSizeIds":
                    Filter.ItemSizeIds = null;
                    RaisePropertyChanged(() => IsItemSizeSelected);
                    break;

                case "LoanPackTypes":
                    Filter.LoanPackTypes = null;
                    RaisePropertyChanged(() => IsLoanPackTypeSelected);
                    break;

                case "DefaultTransferPointIds":
                    Filter.DefaultTransferPointIds = null;
                    RaisePropertyChanged(() => IsDefaultTransferPointSelected);
                    break;

                default:
                    break;
            }
        }
        #endregion

        #region Tree view interaction request

        /// <summary>
        /// The view binds to this to show the tree dialog used for process selection.
        /// </summary>
        public IInteractionRequest TreeViewRequest
        {
            get
            {
                return _treeViewRequest;
            }
        }

        private void ShowTreeView(List<SelectedItemTreeViewModel> content, string title)
        {
            // Same flow as ShowMultiSelect but for tree content: only a confirmed dialog reaches
            // HandleTreeViewResponse, with Content cast back to the tree list.
            _treeViewRequest.Raise(
                new Confirmation { Title = title, Content = content },
                confirmation =>
                {
                    if (confirmation.Confirmed)
                    {
                        HandleTreeViewResponse((List<SelectedItemTreeViewModel>)confirmation.Content);
                    }
                });
        }

        /// <summary>
        /// Only the Process category is handled here; any other recorded category is ignored.
        /// </summary>
        private void HandleTreeViewResponse(List<SelectedItemTreeViewModel> response)
        {
            // What ever it is! Based on the enum state
            switch (_selectedItemEnum)
            {
                case MultiSelectEnum.Process:
                    UpdateProcessTreeFilter(response);
                    break;

                default:
                    break;
            }
        }
        #endregion

        #region Machine

        // Show machine selection
        private void ShowMachine()
        {
            // The lists arrive asynchronously from InitViewData; until then no dialog is opened.
            if (_machineNameList == null)
            {
                return;
            }
            // Set before building and raising, because the response callback reads it to route the
            // answer.
            _selectedItemEnum = MultiSelectEnum.Machine;

            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();

            // Add list item for each machine found
            if (IsShowInactive)
            {
                // With inactive items shown, every machine in the current type-narrowed list is
                // offered.
                foreach (TypeIdentifierViewModel mname in _machineNameList)
                {
                    itemList.Add(new SelectedItemViewModel(mname.ToForeignKeyItem()));
                }
            }
            else
            {
                foreach (TypeIdentifierViewModel mname in _machineNameList)
                {
                    // Otherwise an inactive machine is still offered when it is already in the
                    // filter, so a saved choice stays visible and can be unticked. Example:
                    // inactive M2 with MachineIds {M2} is listed and ticked, while inactive M3
                    // that is not in the filter is left out.
                    if (mname.IsActive ||
                        (Filter != null &&
                         Filter.MachineIds != null &&
                         Filter.MachineIds.Contains(mname.Id)))
                    {
                        itemList.Add(new SelectedItemViewModel(mname.ToForeignKeyItem()));
                    }
                }
            }

            // Apply selected items to the current filter
            if (Filter != null && Filter.MachineIds != null)
            {
                // Entries already in the filter are pre-ticked so the dialog opens on the current
                // choice. Selected ids with no row, such as machines of another type after
                // MachineType changed, are simply not shown.
                foreach (SelectedItemViewModel mnameSelectedItem in itemList.Where(x => Filter.MachineIds.Contains(x.Id)))
                {
                    mnameSelectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Machine");
        }

        // Update list after machine selection
        private void UpdateMachineFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // The whole list is replaced by the ticked ids in dialog order. Unticking every
                // row yields an empty list, which the pre-search reset turns into null.
                Filter.MachineIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsMachineSelected);
            }
        }

        // Whether user selection have been set
        public bool IsMachineSelected
        {
            get
            {
                // Needs Filter to be set. True only for a non-empty list, so null and empty both
                // read as nothing selected.
                return Filter.MachineIds != null && Filter.MachineIds.Count > 0;
            }
        }

        #endregion Machine

        #region Machine Trolley

        // Show machine trolley selection
        private void ShowMachineTrolley()
        {
            // When a machine type is chosen, SetMachineList narrows this list to washer carts or
            // to autoclave trolleys.
            if (_machineTrolleyList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.MachineTrolley;

            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();

            // Add list item for each machine trolley found
            if (IsShowInactive)
            {
                foreach (TypeIdentifierViewModel mtName in _machineTrolleyList)
                {
                    // Trolleys are converted with ToForeignKeyItem because the combined list holds
                    // TypeIdentifierViewModel entries rather than ForeignKeyItem.
                    itemList.Add(new SelectedItemViewModel(mtName.ToForeignKeyItem()));
                }
            }
            else
            {
                foreach (TypeIdentifierViewModel mtName in _machineTrolleyList)
                {
                    if (mtName.IsActive ||
                        (Filter != null &&
                         Filter.MachineTrolleyIds != null &&
                         Filter.MachineTrolleyIds.Contains(mtName.Id)))
                    {
                        itemList.Add(new SelectedItemViewModel(mtName.ToForeignKeyItem()));
                    }
                }
            }

            // Apply selected items to the current filter
            if (Filter != null && Filter.MachineTrolleyIds != null)
            {
                foreach (SelectedItemViewModel mtNameSelectedItem in itemList.Where(x => Filter.MachineTrolleyIds.Contains(x.Id)))
                {
                    mtNameSelectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Machine Trolley");
        }

        // Update list after machine trolley selection
        private void UpdateMachineTrolleyFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // As with machines, the ticked ids replace the list; SetMachineTypeFilters later
                // keeps only trolleys of the kind that matches MachineType.
                Filter.MachineTrolleyIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsMachineTrolleySelected);
            }
        }

        // Whether user selection have been set
        public bool IsMachineTrolleySelected
        {
            get
            {
                return Filter.MachineTrolleyIds != null && Filter.MachineTrolleyIds.Count > 0;
            }
        }

        #endregion Machine Trolley

        #region Despatch Trolley

        // Show Despatch Trolley selection
        private void ShowDespatchTrolley()
        {
            // Despatch trolleys are already ForeignKeyItem entries sorted by description, so they
            // go into the dialog without conversion and are not narrowed by machine type.
            if (_despatchTrolleyList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.DespatchTrolley;

            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();

            // Add list item for each despatch trolley found
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem despatchTrolley in _despatchTrolleyList)
                {
                    itemList.Add(new SelectedItemViewModel(despatchTrolley));
                }
            }
            else
            {
                foreach (ForeignKeyItem despatchTrolley in _despatchTrolleyList)
                {
                    if (despatchTrolley.IsActive ||
                        (Filter != null &&
                         Filter.DespatchTrolleyIds != null &&
                         Filter.DespatchTrolleyIds.Contains(despatchTrolley.Id)))
                    {
                        itemList.Add(new SelectedItemViewModel(despatchTrolley));
                    }
                }
            }

            // Apply selected items to the current filter
            if (Filter != null && Filter.DespatchTrolleyIds != null)
            {
                foreach (SelectedItemViewModel despatchTrolleySelectedItem in itemList.Where(x => Filter.DespatchTrolleyIds.Contains(x.Id)))
                {
                    despatchTrolleySelectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Despatch Trolley");
        }

        // Update list after despatch trolley selection
        private void UpdateDespatchTrolleyFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.DespatchTrolleyIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsDespatchTrolleySelected);
            }
        }

        // Whether user selection have been set
        public bool IsDespatchTrolleySelected
        {
            get
            {
                return Filter.DespatchTrolleyIds != null && Filter.DespatchTrolleyIds.Count > 0;
            }
        }

        #endregion Despatch Trolley

        #region Transfer Point

        // Show transfer point selection
        private void ShowTransferPoint()
        {
            // Transfer points share _transferPointList with the default transfer point picker, but
            // the two write different filter fields.
            if (_transferPointList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.TransferPoint;

            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();

            // Add list item for each transfer point found
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem tpoint in _transferPointList)
                {
                    itemList.Add(new SelectedItemViewModel(tpoint));
                }
            }
            else
            {
                foreach (ForeignKeyItem tpoint in _transferPointList)
                {
                    if (tpoint.IsActive ||
                        (Filter != null &&
                         Filter.TransferPointIds != null &&
                         Filter.TransferPointIds.Contains(tpoint.Id)))
                    {
                        itemList.Add(new SelectedItemViewModel(tpoint));
                    }
                }
            }

            // Apply selected items to the current filter
            if (Filter != null && Filter.TransferPointIds != null)
            {
                foreach (SelectedItemViewModel tpointSelectedItem in itemList.Where(x => Filter.TransferPointIds.Contains(x.Id)))
                {
                    tpointSelectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Transfer Point");
        }

        // Update list after transfer point selection
        private void UpdateTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.TransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsTransferPointSelected);
            }
        }

        // Whether user selection have been set
        public bool IsTransferPointSelected
        {
            get
            {
                return Filter.TransferPointIds != null && Filter.TransferPointIds.Count > 0;
            }
        }

        #endregion Transfer Point

        #region Speciality

        // Show Theatre/Specialty selection
        private void ShowSpeciality()
        {
            if (_specialityList == null)
            {
                return;
            }
            // Specialities are LookupHeaderDTO entries kept in service order, since their callback
            // does not sort them.
            _selectedItemEnum = MultiSelectEnum.Speciality;

            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();

            // Add list item for each spciality found
            if (IsShowInactive)
            {
                foreach (LookupHeaderDTO spciality in _specialityList)
                {
                    itemList.Add(new SelectedItemViewModel(spciality));
                }
            }
            else
            {
                foreach (LookupHeaderDTO spciality in _specialityList)
                {
                    if (spciality.IsActive ||
                        (Filter != null &&
                         Filter.SpecialityIds != null &&
                         Filter.SpecialityIds.Contains(spciality.Id)))
                    {
                        itemList.Add(new SelectedItemViewModel(spciality));
                    }
                }
            }

            // Apply selected items to the current filter
            if (Filter != null && Filter.SpecialityIds != null)
            {
                foreach (SelectedItemViewModel spcialitySelectedItem in itemList.Where(x => Filter.SpecialityIds.Contains(x.Id)))
                {
                    spcialitySelectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Speciality");
        }

        // Update list after speciality selection
        private void UpdateSpecialityFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.SpecialityIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsSpecialitySelected);
            }
        }

        // Whether user selection have been set
        public bool IsSpecialitySelected
        {
            get
            {
                return Filter.SpecialityIds != null && Filter.SpecialityIds.Count > 0;
            }
        }

        #endregion Speciality

        #region Item Type

        // Show Item Type selection
        private void ShowItemType()
        {
            if (_itemTypeList == null)
            {
                return;
            }
            // Item types, like specialities, are shown in the order the service returned them.
            _selectedItemEnum = MultiSelectEnum.ItemType;

            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();

            // Add list item for each device type found
            if (IsShowInactive)
            {
                foreach (LookupHeaderDTO deviceType in _itemTypeList)
                {
                    itemList.Add(new SelectedItemViewModel(deviceType));
                }
            }
            else
            {
                foreach (LookupHeaderDTO deviceType in _itemTypeList)
                {
                    if (deviceType.IsActive ||
                        (Filter != null &&
                         Filter.ItemTypeIds != null &&
                         Filter.ItemTypeIds.Contains(deviceType.Id)))
                    {
                        itemList.Add(new SelectedItemViewModel(deviceType));
                    }
                }
            }

            // Apply selected items to the current filter
            if (Filter != null && Filter.ItemTypeIds != null)
            {
                foreach (SelectedItemViewModel deviceTypeSelectedItem in itemList.Where(x => Filter.ItemTypeIds.Contains(x.Id)))
                {
                    deviceTypeSelectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Item Type");
        }

        // Update list after device type selection
        private void UpdateItemTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ItemTypeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemTypeSelected);
            }
        }

        // Whether user selection have been set
        public bool IsItemTypeSelected
        {
            get
            {
                return Filter.ItemTypeIds != null && Filter.ItemTypeIds.Count > 0;
            }
        }

        #endregion Item Type

        #region Owner Site

        // Show owner site selection
        private void ShowOwnerSite()
        {
            if (_ownerSiteList == null)
            {
                return;
            }
            // With a default filter, OwnerSiteIds holds the user's default site, so this dialog
            // first opens with that site ticked.
            _selectedItemEnum = MultiSelectEnum.OwnerSite;

            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();

            // Add list item for each owner site found
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem ownerSite in _ownerSiteList)
                {
                    itemList.Add(new SelectedItemViewModel(ownerSite));
                }
            }
            else
            {
                foreach (ForeignKeyItem ownerSite in _ownerSiteList)
                {
                    if (ownerSite.IsActive ||
                        (Filter != null &&
                         Filter.OwnerSiteIds != null &&
                         Filter.OwnerSiteIds.Contains(ownerSite.Id)))
                    {
                        itemList.Add(new SelectedItemViewModel(ownerSite));
                    }
                }
            }

            // Apply selected items to the current filter
            if (Filter != null && Filter.OwnerSiteIds != null)
            {
                foreach (SelectedItemViewModel ownerSiteSelectedItem in itemList.Where(x => Filter.OwnerSiteIds.Contains(x.Id)))
                {
                    ownerSiteSelectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Owner Site");
        }

        // Update list after owner site selection
        private void UpdateOwnerSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // Unticking every site stores an empty list, which becomes null before a search.
                // The default site is put back only by a full reset or a new default filter.
                Filter.OwnerSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOwnerSiteSelected);
            }
        }

        // Whether user selection have been set
        public bool IsOwnerSiteSelected
        {
            get
            {
                return Filter.OwnerSiteIds != null && Filter.OwnerSiteIds.Count > 0;
            }
        }

        #endregion Owner Site

        #region Processing Site

        // Show processing site selection
        private void ShowProcessingSite()
        {
            if (_processingSiteList == null)
            {
                return;
            }
            // Processing sites also start with the user's default site selected, set by
            // CreateDefaultFilter.
            _selectedItemEnum = MultiSelectEnum.ProcessingSite;

            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();

            // Add list item for each processing site found
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem processingSite in _processingSiteList)
                {
                    itemList.Add(new SelectedItemViewModel(processingSite));
                }
            }
            else
            {
                foreach (ForeignKeyItem processingSite in _processingSiteList)
                {
                    if (processingSite.IsActive ||
                        (Filter != null &&
                         Filter.ProcessingSiteIds != null &&
                         Filter.ProcessingSiteIds.Contains(processingSite.Id)))
                    {
                        itemList.Add(new SelectedItemViewModel(processingSite));
                    }
                }
            }

            // Apply selected items to the current filter
            if (Filter != null && Filter.ProcessingSiteIds != null)
            {
                foreach (SelectedItemViewModel processingSiteSelectedItem in itemList.Where(x => Filter.ProcessingSiteIds.Contains(x.Id)))
                {
                    processingSiteSelectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Processing Site");
        }

        // Update list after processing site selection
        private void UpdateProcessingSiteFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ProcessingSiteIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsProcessingSiteSelected);
            }
        }

        // Whether user selection have been set
        public bool IsProcessingSiteSelected
        {
            get
            {
                return Filter.ProcessingSiteIds != null && Filter.ProcessingSiteIds.Count > 0;
            }
        }

        #endregion Processing Site

        #region Operator

        // Whether operator selection is available
        private bool ShowOperatorEnabled()
        {
            // Gates SelectOperatorCommand and is re-evaluated when the operator callback calls
            // RaiseCanExecuteChanged.
            return _operatorList != null;
        }

        // Show operator selection
        private void ShowOperator()
        {
            // There is no null check on _operatorList here, because the command cannot run until
            // ShowOperatorEnabled returns true.
            _selectedItemEnum = MultiSelectEnum.Operator;

            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();

            // Add list item for each operator found
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem op in _operatorList)
                {
                    itemList.Add(new SelectedItemViewModel(op));
                }
            }
            else
            {
                foreach (ForeignKeyItem op in _operatorList)
                {
                    if (op.IsActive ||
                        (Filter != null &&
                         Filter.OperatorIds != null &&
                         Filter.OperatorIds.Contains(op.Id)))
                    {
                        itemList.Add(new SelectedItemViewModel(op));
                    }
                }
            }

            // Apply selected items to the current filter
            if (Filter != null && Filter.OperatorIds != null)
            {
                foreach (SelectedItemViewModel opSelectedItem in itemList.Where(x => Filter.OperatorIds.Contains(x.Id)))
                {
                    opSelectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Operator");
        }

        // Update list after operator selection
        private void UpdateOperatorFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.OperatorIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsOperatorSelected);
            }
        }

        // Whether user selection have been set
        public bool IsOperatorSelected
        {
            get
            {
                return Filter.OperatorIds != null && Filter.OperatorIds.Count > 0;
            }
        }

        #endregion Operator

        #region Process

        // Show process selection
        private void ShowProcessTree()
        {
            // Process statuses come from the tracking history area list, and no tree is shown
            // until it arrives.
            if (_packStatusArea == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.Process;

            List<SelectedItemTreeViewModel> mainItemList = new List<SelectedItemTreeViewModel>();

            // Add process areas and its child statues
            foreach (TrackingStatusAreaDTO packStatus in _packStatusArea)
            {
                // Each area becomes a parent node whose children are its status descriptions
                // sorted alphabetically; all nodes start unticked.
                SelectedItemTreeViewModel mainItem = new SelectedItemTreeViewModel();

                List<SelectedItemTreeViewModel> childItem = new List<SelectedItemTreeViewModel>();

                // Add child items
                foreach (string status in packStatus.StatusDescList.OrderBy(x => x))
                {
                    SelectedItemTreeViewModel statusItem = new SelectedItemTreeViewModel
                    {
                        Description = status,
                        IsSelected = false
                    };

                    childItem.Add(statusItem);
                }

                // Create main item
                mainItem.Description = packStatus.AreaDescription;
                mainItem.IsSelected = false;
                mainItem.Children = childItem;

                mainItemList.Add(mainItem);
            }

            // Apply selected items to the current filter
            if (Filter != null && Filter.ProcessDescriptions != null)
            {
                foreach (SelectedItemTreeViewModel mainItem in mainItemList)
                {
                    // Matching is by description text, not id, so a status description that
                    // appears under two areas is ticked under both.
                    foreach (SelectedItemTreeViewModel childItem in mainItem.Children.Where(x => Filter.ProcessDescriptions.Contains(x.Description)))
                    {
                        childItem.IsSelected = true;
                    }

                    // Check if all children selected to tick parent
                    if (mainItem.Children.Count() == mainItem.Children.Where(x => x.IsSelected).Count())
                    {
                        // A parent is ticked only when every child is ticked. Example: with
                        // statuses A and B, ProcessDescriptions {A} leaves the parent unticked and
                        // {A, B} ticks it. An area with no statuses counts 0 of 0 and is ticked
                        // whenever ProcessDescriptions is non-null.
                        mainItem.IsSelected = true;
                    }
                }
            }

            ShowTreeView(mainItemList, "Select Process");
        }

        // Update list after process selection
        private void UpdateProcessTreeFilter(List<SelectedItemTreeViewModel> response)
        {
            if (response != null)
            {
                // Rebuilt from scratch on each confirmed answer. Only child nodes are read, so a
                // parent's own tick is ignored and only the statuses under it count.
                Filter.ProcessDescriptions = new List<string>();

                foreach (SelectedItemTreeViewModel parent in response)
                {
                    foreach (SelectedItemTreeViewModel child in parent.Children)
                    {
                        if (child.IsSelected)
                        {
                            // A description ticked under two areas is added once per area.
                            Filter.ProcessDescriptions.Add(child.Description);
                        }
                    }
                }

                RaisePropertyChanged(() => IsProcessSelected);
            }
        }

        // Whether user selection have been set
        public bool IsProcessSelected
        {
            get
            {
                return Filter.ProcessDescriptions != null && Filter.ProcessDescriptions.Count > 0;
            }
        }

        #endregion Process

        #region Item Size

        // Show Size selection
        private void ShowItemSize()
        {
            // Item sizes are shown in service order and follow the same inactive rule as the other
            // pickers.
            if (_itemSizeList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.ItemSize;

            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();

            // Add list item for each ItemSize found
            if (IsShowInactive)
            {
                foreach (LookupHeaderDTO sizeType in _itemSizeList)
                {
                    itemList.Add(new SelectedItemViewModel(sizeType));
                }
            }
            else
            {
                foreach (LookupHeaderDTO sizeType in _itemSizeList)
                {
                    if (sizeType.IsActive ||
                        (Filter != null &&
                         Filter.ItemSizeIds != null &&
                         Filter.ItemSizeIds.Contains(sizeType.Id)))
                    {
                        itemList.Add(new SelectedItemViewModel(sizeType));
                    }
                }
            }

            // Apply selected items to the current filter
            if (Filter != null && Filter.ItemSizeIds != null)
            {
                foreach (SelectedItemViewModel sizeTypeSelectedItem in itemList.Where(x => Filter.ItemSizeIds.Contains(x.Id)))
                {
                    sizeTypeSelectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Item Size");
        }

        // Update list after size type selection
        private void UpdateItemSizeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.ItemSizeIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsItemSizeSelected);
            }
        }

         // Whether user selection have been set
        public bool IsItemSizeSelected
        {
            get
            {
                return Filter.ItemSizeIds != null && Filter.ItemSizeIds.Count > 0;
            }
        }

        #endregion Item Size

        #region Loan Pack Type

        // Show Loan Pack Types selection
        private void ShowLoanPackType()
        {
            // The options are fixed, so no lookup list is needed. Each item's name is a
            // LoanTypeEnum member name, which is how selections are matched here and parsed back
            // later.
            _selectedItemEnum = MultiSelectEnum.LoanPackType;

            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();

            // Handle loan pack constants
            if (this.AuthorizationService.IsLoanKitModuleLicenced)
            {
                // Third-party loan packs are offered only when the loan kit module is licensed;
                // non-loan packs are always offered.
                itemList.Add(new SelectedItemViewModel("Third party loan packs", LoanTypeEnum.ThirdParty.ToString(), true));
            }
            itemList.Add(new SelectedItemViewModel("Non-loan packs", LoanTypeEnum.NonLoan.ToString(), true));
            
            // handle filtering
            if (Filter != null &&
                Filter.LoanPackTypes != null)
            {
                foreach (var item in Filter.LoanPackTypes)
                {
                    // Matched by name string, so a saved ThirdParty selection without a licence
                    // finds no row and is simply not shown.
                    SelectedItemViewModel matchingItem = itemList.FirstOrDefault(x => x.Name == item.ToString());
                    if (matchingItem != null)
                    {
                        matchingItem.IsSelected = true;
                    }
                }
            }

            ShowMultiSelect(itemList, "Select Loan Pack Types");
        }

        // Update list after loan type selection
        private void UpdateLoanPackTypeFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                // A new list is built on each confirm, and each ticked item's name is parsed back
                // into a LoanTypeEnum, so the names must stay exact member names.
                Filter.LoanPackTypes = new List<LoanTypeEnum>();

                foreach (var item in response.Where(x => x.IsSelected))
                {
                    Filter.LoanPackTypes.Add((LoanTypeEnum)Enum.Parse(typeof(LoanTypeEnum), item.Name));
                }

                RaisePropertyChanged(() => IsLoanPackTypeSelected);
            }
        }

         // Whether user selection have been set
        public bool IsLoanPackTypeSelected
        {
            get
            {
                return Filter.LoanPackTypes != null && Filter.LoanPackTypes.Count > 0;
            }
        }

        #endregion Loan Pack Type

        #region Default Transfer Point

        // Show default transfer point selection
        private void ShowDefaultTransferPoint()
        {
            // Uses the same source list as ShowTransferPoint but reads and writes
            // DefaultTransferPointIds, so the two selections are independent.
            if (_transferPointList == null)
            {
                return;
            }
            _selectedItemEnum = MultiSelectEnum.DefaultTransferPoint;

            List<SelectedItemViewModel> itemList = new List<SelectedItemViewModel>();

            // Add list item for each transfer point found
            if (IsShowInactive)
            {
                foreach (ForeignKeyItem tpoint in _transferPointList)
                {
                    itemList.Add(new SelectedItemViewModel(tpoint));
                }
            }
            else
            {
                foreach (ForeignKeyItem tpoint in _transferPointList)
                {
                    if (tpoint.IsActive ||
                        (Filter != null &&
                         Filter.DefaultTransferPointIds != null &&
                         Filter.DefaultTransferPointIds.Contains(tpoint.Id)))
                    {
                        itemList.Add(new SelectedItemViewModel(tpoint));
                    }
                }
            }

            // Apply selected items to the current filter
            if (Filter != null && Filter.DefaultTransferPointIds != null)
            {
                foreach (SelectedItemViewModel tpointSelectedItem in itemList.Where(x => Filter.DefaultTransferPointIds.Contains(x.Id)))
                {
                    tpointSelectedItem.IsSelected = true;
                }
            }

            ShowMultiSelect(itemList, "Select Default Transfer Point");
        }

        // Update list after default transfer point selection
        private void UpdateDefaultTransferPointFilter(List<SelectedItemViewModel> response)
        {
            if (response != null)
            {
                Filter.DefaultTransferPointIds = response.Where(x => x.IsSelected).Select(x => x.Id).ToList();
                RaisePropertyChanged(() => IsDefaultTransferPointSelected);
            }
        }

        // Whether user selection have been set
        public bool IsDefaultTransferPointSelected
        {
            get
            {
                return Filter.DefaultTransferPointIds != null && Filter.DefaultTransferPointIds.Count > 0;
            }
        }

        #endregion Default Transfer Point

        private void SetMachineTrolleyType(Guid trolleyId)
        {
            if (_fullMachineTrolleyList.Count > 0)
            {
                Filter.MachineTrolleyType = _fullMachineTrolleyList.FirstOrDefault(x => x.Id == trolleyId).Type;
            }

            RaisePropertyChanged(() => MachineType);
        }

        /// <summary>
        /// Rebuilds the pickers' machine and trolley lists from the full lists. It runs after
        /// either full list is rebuilt, when MachineType changes and when a default filter is
        /// created, and it does nothing until both full lists exist.
        /// </summary>
        private void SetMachineList()
        {
            if (_fullMachineNameList == null || _fullMachineTrolleyList == null)
            {
                return;
            }

            if (Filter == null || !Filter.MachineType.HasValue)
            {
                // With no type chosen, the pickers get copies of the full lists, so later
                // narrowing never alters the full ones.
                _machineNameList = new List<TypeIdentifierViewModel>(_fullMachineNameList);
                _machineTrolleyList = new List<TypeIdentifierViewModel>(_fullMachineTrolleyList);
            }
            else
            {
                // Only show items related to the machine type selected
                if (Filter.MachineType == TrackedEntityTypeEnum.Washer)
                {
                    // Washer pairs washers with washer carts. Any other type value takes the else
                    // branch and pairs autoclaves with autoclave trolleys.
                    _machineNameList = new List<TypeIdentifierViewModel>(
                         _fullMachineNameList.Where(x => x.Type == TrackedEntityTypeEnum.Washer));

                    _machineTrolleyList = new List<TypeIdentifierViewModel>(
                         _fullMachineTrolleyList.Where(x => x.Type == TrackedEntityTypeEnum.WasherCart));
                }
                else 
                {
                    _machineNameList = new List<TypeIdentifierViewModel>(
                        _fullMachineNameList.Where(x => x.Type == TrackedEntityTypeEnum.Autoclave));

                    _machineTrolleyList = new List<TypeIdentifierViewModel>(
                        _fullMachineTrolleyList.Where(x => x.Type == TrackedEntityTypeEnum.AutoclaveTrolley));
                }
            }
        }

        /// <summary>
        /// Drops chosen machine and trolley ids whose kind does not match MachineType, so a
        /// selection made before the type changed cannot reach the search. Search calls it after
        /// empty lists are nulled, so a list cut down to nothing here is sent as an empty list, not
        /// null. With no machine type, everything is kept.
        /// </summary>
        private void SetMachineTypeFilters()
        {
            if (!Filter.MachineType.HasValue)
            {
                return;
            }

            TrackedEntityTypeEnum machineType = Filter.MachineType.Value;
            // Matches are collected into a separate list and assigned afterwards, rather than
            // removed from the list being enumerated.
            List<Guid> updatedFilterList = new List<Guid>();

            if (Filter.MachineIds != null)
            {
                foreach (Guid mId in Filter.MachineIds)
                {
                    // Example: with type Washer and MachineIds {W1, A1}, W1 is a washer and stays,
                    // while A1 is an autoclave and is dropped. An id missing from the full list is
                    // dropped too.
                    TypeIdentifierViewModel searchItem = _fullMachineNameList.FirstOrDefault(x => x.Id == mId);

                    if (searchItem != null && searchItem.Type == machineType)
                    {
                        updatedFilterList.Add(mId);
                    }
                }

                Filter.MachineIds = updatedFilterList;
            }

            if (Filter.MachineTrolleyIds != null)
            {
                // A new list is started for the trolley pass, since the machine result is already
                // assigned to Filter.MachineIds.
                updatedFilterList = new List<Guid>();

                // The machine type is mapped to its trolley kind, Washer to WasherCart and
                // anything else to AutoclaveTrolley, mirroring SetMachineList.
                machineType = machineType == TrackedEntityTypeEnum.Washer ?
                    TrackedEntityTypeEnum.WasherCart : 
                    TrackedEntityTypeEnum.AutoclaveTrolley;

                foreach (Guid mtId in Filter.MachineTrolleyIds)
                {
                    TypeIdentifierViewModel searchItem = _fullMachineTrolleyList.FirstOrDefault(x => x.Id == mtId);

                    if (searchItem != null && searchItem.Type == machineType)
                    {
                        updatedFilterList.Add(mtId);
                    }
                }

                Filter.MachineTrolleyIds = updatedFilterList;
            }
        }

        /// <summary>
        /// Called from both the washer and the autoclave callbacks. Whichever arrives second finds
        /// both lists and builds, so arrival order does not matter.
        /// </summary>
        private void CreateMachineList()
        {
            if (_washerList == null || _autoclaveList == null)
            {
                return;
            }

            // Create full list
            _fullMachineNameList = new List<TypeIdentifierViewModel>();

            foreach (WasherHeaderDTO washer in _washerList)
            {
                var newItem = new TypeIdentifierViewModel
                {
                    Type = TrackedEntityTypeEnum.Washer,
                    Id = washer.Id,
                    Name = washer.Name,
                    IsActive = washer.IsActive
                };

                _fullMachineNameList.Add(newItem);
            }

            // Autoclaves are appended after washers, so with no type chosen the picker lists
            // washers first.
            foreach (AutoclaveHeaderDTO autoclave in _autoclaveList)
            {
                var newItem = new TypeIdentifierViewModel
                {
                    Type = TrackedEntityTypeEnum.Autoclave,
                    Id = autoclave.Id,
                    Name = autoclave.Name,
                    IsActive = autoclave.IsActive
                };

                _fullMachineNameList.Add(newItem);
            }

            // Refreshes the narrowed list now that the full one exists.
            SetMachineList();
        }

        /// <summary>
        /// Same two-callback join as CreateMachineList, for washer carts and autoclave trolleys.
        /// </summary>
        private void CreateMachineTrolleyList()
        {
            if (_washerCartList == null || _autoclaveTrolleyList == null)
            {
                return;
            }

            // Create full list
            _fullMachineTrolleyList = new List<TypeIdentifierViewModel>();

            foreach (WasherCartHeaderDTO wTrolley in _washerCartList)
            {
                var newItem = new TypeIdentifierViewModel
                {
                    Type = TrackedEntityTypeEnum.WasherCart,
                    Id = wTrolley.Id,
                    Name = wTrolley.Name,
                    IsActive = wTrolley.IsActive
                };

                _fullMachineTrolleyList.Add(newItem);
            }

            foreach (AutoclaveTrolleyHeaderDTO aTrolley in _autoclaveTrolleyList)
            {
                var newItem = new TypeIdentifierViewModel
                {
                    Type = TrackedEntityTypeEnum.AutoclaveTrolley,
                    Id = aTrolley.Id,
                    Name = aTrolley.Name,
                    IsActive = aTrolley.IsActive
                };

                _fullMachineTrolleyList.Add(newItem);
            }

            SetMachineList();
        }

        #endregion Methods

        #region List support classes

        /// <summary>
        /// Lets washers and autoclaves, or carts and trolleys, share one list while keeping each
        /// entry's kind, which SetMachineList and SetMachineTypeFilters filter on. Its setters
        /// raise change notifications only on a real change.
        /// </summary>
        public sealed class TypeIdentifierViewModel : NotificationObject
        {
            #region Fields

            private TrackedEntityTypeEnum _type;
            private string _name;
            private bool _isActive;
            private Guid _id;

            #endregion Fields

            #region Properties

            public TrackedEntityTypeEnum Type
            {
                get
                {
                    return _type;
                }
                set
                {
                    if (_type != value)
                    {
                        _type = value;
                        RaisePropertyChanged(() => Type);
                    }
                }
            }

            public string Name
            {
                get
                {
                    return _name;
                }
                set
                {
                    if (_name != value)
                    {
                        _name = value;
                        RaisePropertyChanged(() => Name);
                    }
                }
            }

            public bool IsActive
            {
                get
                {
                    return _isActive;
                }
                set
                {
                    if (_isActive != value)
                    {
                        _isActive = value;
                        RaisePropertyChanged(() => IsActive);
                    }
                }
            }

            public Guid Id
            {
                get
                {
                    return _id;
                }
                set
                {
                    if (_id != value)
                    {
                        _id = value;
                        RaisePropertyChanged(() => Id);
                    }
                }
            }

            #endregion Properties

            #region Constructor

            /// <summary>
            /// Parameterless so the object initialisers in CreateMachineList and
            /// CreateMachineTrolleyList can build entries.
            /// </summary>
            public TypeIdentifierViewModel ()
            {
            }

            #endregion Constructor

            #region Method

            /// <summary>
            /// Convert To Foreign Key Item
            /// </summary>
            public ForeignKeyItem ToForeignKeyItem()
            {
                // Builds a new ForeignKeyItem for the pick-list dialog: the id and active flag
                // carry over and the name becomes the description.
                ForeignKeyItem item = new ForeignKeyItem();

                item.Id = _id;
                item.Description = _name;
                item.IsActive = _isActive;

                return item;
            }

            #endregion Method
        }

        #endregion List support classes

        /// <summary>
        /// Initialise view data and lookup lists
        /// </summary>
        protected override void InitViewData()
        {
            // The base runs first, because the time conversion below reads Filter.TimeFrom and
            // Filter.TimeTo and needs Filter in place.
            base.InitViewData();

            // Convert filter time span to date for base view binding
            ConvertFilterTimeSpanToDate(Filter.TimeFrom, (value) => TimeFrom = value);
            // The setter callbacks route the converted values through TimeFrom and TimeTo, which
            // also write Filter's TimeSpans back and notify the view.
            ConvertFilterTimeSpanToDate(Filter.TimeTo, (value) => TimeTo = value);

            // create description filter option list
            if (_descriptionFilterList == null)
            {
                // Built only when null, so running InitViewData again keeps the same collections
                // bound in the view.
                _descriptionFilterList = new ObservableCollection<ReportFilterTypeEnum>();
                _descriptionFilterList.Add(ReportFilterTypeEnum.BeginsWith);
                _descriptionFilterList.Add(ReportFilterTypeEnum.Contains);
                _descriptionFilterList.Add(ReportFilterTypeEnum.EndsWith);
            }

            // create machine type filter option list
            if (_machineTypeList == null)
            {
                _machineTypeList = new ObservableCollection<TrackedEntityTypeEnum>();
                _machineTypeList.Add(TrackedEntityTypeEnum.Autoclave);
                _machineTypeList.Add(TrackedEntityTypeEnum.Washer);
            }

            // use data service interface
            _dataService.GetAllDespatchTrolleyList(
                (list) =>
                {
                    // Each callback replaces its field with a new list, and until it runs the
                    // matching picker opens nothing. Despatch trolleys, transfer points, sites and
                    // operators are sorted by description.
                    _despatchTrolleyList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                },
                true);

            _dataService.GetAllCombinedPackItemTypes(
                (list) =>
                {
                    // Item types, specialities and sizes keep the order the service returns.
                    _itemTypeList = new List<LookupHeaderDTO>(list);
                },
                true);

            _dataService.GetAllTransferPoints(
                (list) =>
                {
                    _transferPointList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                },
                true);

            _dataService.GetAllPackSpecialities(
                (list) =>
                {
                    _specialityList = new List<LookupHeaderDTO>(list);
                },
                true);

            _dataService.GetAllCombinedPackItemSizes(
                (list) =>
                {
                    _itemSizeList = new List<LookupHeaderDTO>(list);
                },
                true);

            _dataService.GetAllProcessingSiteLocations(
                (list) =>
                {
                    _processingSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                },
                true);

            _dataService.GetTrackingHistoryAreaList(
                (list) =>
                {
                    // Unlike the other calls, this one passes no trailing flag.
                    _packStatusArea = new List<TrackingStatusAreaDTO>(list);
                });

            _dataService.GetAllSiteLocations(
                (list) =>
                {
                    _ownerSiteList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                    // Owner site visibility depends on the list count, so the view is told once
                    // the list arrives.
                    RaisePropertyChanged(() => IsDisplayOwnerSite);
                },
                true);

            _dataService.GetAllWasherList(
                (list) =>
                {
                    _washerList = new List<WasherHeaderDTO>(list);
                    // Each machine callback tries to build the combined list; only the second of
                    // the pair succeeds.
                    CreateMachineList();
                },
                true);

            _dataService.GetAllAutoclaveList(
                (list) =>
                {
                    _autoclaveList = new List<AutoclaveHeaderDTO>(list);
                    CreateMachineList();
                },
                true);

            _dataService.GetAllWasherCartList(
                (list) =>
                {
                    _washerCartList = new List<WasherCartHeaderDTO>(list);
                    CreateMachineTrolleyList();
                },
                true);

            _dataService.GetAllAutoclaveTrolleyList(
                (list) =>
                {
                    _autoclaveTrolleyList = new List<AutoclaveTrolleyHeaderDTO>(list);
                    CreateMachineTrolleyList();
                },
                true);

            _dataService.GetAllTrackingHistoryOperators(
                (list) =>
                {
                    _operatorList = new List<ForeignKeyItem>(list.OrderBy(x => x.Description));
                    // Re-evaluates ShowOperatorEnabled so the operator button becomes usable now
                    // that its list exists.
                    _selectOperatorCommand.RaiseCanExecuteChanged();
                },
                true);
        }

        /// <summary>
        /// Override the reload of filter before calling search
        /// </summary>
        protected override void Search()
        {
            // Reset site lists as expected by back-end
            ResetMultiSiteLists(false);

            // Restrict selections to the chosen machine type
            SetMachineTypeFilters();
            
            // Call standard search
            base.Search();
        }

        /// <summary>
        /// Override the object creation event
        /// </summary>
        protected override void CreateDefaultFilter(Action<ReportPackHistoryFilterDTO> callback)
        {            
            // Handle specified defaults
            base.CreateDefaultFilter((filter) =>
            {
                // Set the default dates
                TimeFrom = null;
                // Runs inside the base callback on the new DTO. The times are cleared through the
                // properties, the date is set from today, and time is made independent of date
                // before the caller's callback sees the filter.
                TimeTo = null;
                filter.DateFrom = DateTime.Today;
                filter.IsTimeIndependentFromDate = true;
                filter.IsTimeLinkedToDate = false;
                callback(filter);
            });

            // Set current site location
            Filter.OwnerSiteIds = new List<Guid>();
            // Runs after the base call returns and works on Filter directly. Both site lists start
            // as a single entry holding the user's default site, and their selected flags are
            // refreshed.
            Filter.OwnerSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsOwnerSiteSelected);
            Filter.ProcessingSiteIds = new List<Guid>();
            Filter.ProcessingSiteIds.Add(this.AuthorizationService.DefaultSiteLocationId);
            RaisePropertyChanged(() => IsProcessingSiteSelected);

            // Set default time settings
            RaisePropertyChanged(() => IsTimeIndependentFromDate);
            // The time flags were set on the DTO, not through the properties, so the view is told
            // here.
            RaisePropertyChanged(() => IsTimeLinkedToDate);
                
            // Set machine selections
            SetMachineList();

            // keep filter unchanged
            ResetSavedFilter();
        }

        /// <summary>
        /// Provides report type for pack history filter save/load
        /// </summary>
        protected override ReportFilterNameEnum ReportFilterName()
        {
            // The key under which this report's filters are saved and loaded.
            return ReportFilterNameEnum.PackHistory;
        }

        /// <summary>
        /// Override post processing before saving
        /// </summary>
        protected override void AmendFilterSettingsBeforeSave()
        {
            // Remove external usage items
            Filter.DateFrom = null;
            // Dates are cleared from the DTO before saving, so a saved filter carries no fixed
            // dates. On load, the dates that were on screen are carried over instead.
            Filter.DateTo = null;

            // Update transform time fields
            Filter.TimeFromTicks = ConvertTimeSpanToTicks(Filter.TimeFrom);
            // The TimeSpans are also written as tick counts, which UpdateFilterSettingsAfterLoad
            // converts back.
            Filter.TimeToTicks = ConvertTimeSpanToTicks(Filter.TimeTo);

            // base call
            base.AmendFilterSettingsBeforeSave();
        }

        /// <summary>
        /// Override pre-processing for loaded filter
        /// </summary>
        protected override void CheckFilterSettingsBeforeLoad()
        {
            // Before the load, the current dates are parked in the time fields;
            // UpdateFilterSettingsAfterLoad puts them back through DateFrom and DateTo.
            _timeFrom = Filter.DateFrom;
            _timeTo = Filter.DateTo;

            base.CheckFilterSettingsBeforeLoad();
        }

        /// <summary>
        /// Override post-processing after load
        /// </summary>
        protected override void UpdateFilterSettingsAfterLoad()
        {
            // update date ranges
            DateFrom = _timeFrom;
            // Order matters: the dates must be read from _timeFrom and _timeTo before TimeFrom and
            // TimeTo are set below, because those setters overwrite the same fields.
            DateTo = _timeTo;

            // Update transform time fields
            Filter.TimeFrom = ConvertTicksToTimeSpan(Filter.TimeFromTicks);
            // Ticks saved by AmendFilterSettingsBeforeSave become TimeSpans again, then DateTime
            // values for the pickers.
            Filter.TimeTo = ConvertTicksToTimeSpan(Filter.TimeToTicks);

            // Handle dependent time settings
            TimeFrom = ConvertTimeSpanToDate(Filter.TimeFrom);
            TimeTo = ConvertTimeSpanToDate(Filter.TimeTo);

            // Remove incorrect states
            if (Filter.IsTimeIndependentFromDate ==  Filter.IsTimeLinkedToDate)
            {
                // Both flags equal, whether both true or both false, is not a valid pair, so the
                // filter falls back to independent time, as in a new default filter.
                IsTimeIndependentFromDate = true;
                IsTimeLinkedToDate = false;
            }

            base.UpdateFilterSettingsAfterLoad();
        }

        // types of multi select pop-up content
        private enum MultiSelectEnum
        {
            /// <summary>
            /// Categories recorded in _selectedItemEnum. Process is the one routed through the tree
            /// request; all others go through the flat multi-select request.
            /// </summary>
            Machine,
            MachineTrolley,
            DespatchTrolley,
            TransferPoint,
            Speciality,
            ItemType,
            OwnerSite,
            ProcessingSite,
            Operator,
            Process,
            ItemSize,
            LoanPackType,
            DefaultTransferPoint
        }
    }
}
