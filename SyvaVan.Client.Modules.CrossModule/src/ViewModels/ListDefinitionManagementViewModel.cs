/*
 * Drives a screen for browsing and maintaining lookup lists: the user picks a functional area,
 * then a list type within it, and the matching entries are fetched from ICrossModuleDataService
 * and shown in Results. The areas and list types on offer depend on the active module and on
 * licence and function flags read from AuthorizationService. OnNavigatedToView clears both lists
 * so that DispatchSearchRequest rebuilds them and selects a default title. Each list type maps,
 * through GetLookupTypeRequestFunctions, to a fetch delegate and to the remove and recover request
 * types, which deactivation and reactivation send through IDispatcherService by reflection. Add
 * and edit open a popup and subscribe ReturnToView, which refetches when a LookupFullDTO event is
 * published, and the _returnToView flag then stops the next search pass from rebuilding the lists
 * and resetting the selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System.Reflection;
using SyvaVan.Client.Modules.CrossModule.Services;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Requests;
using SyvaVan.Common.Requests.Admin;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Exported to MEF under its interface. KeepAlive = false makes Prism remove the view from its
    /// region when it is deactivated, so this view model is not kept around between visits.
    /// </summary>
    [Export(typeof(IListDefinitionManagementViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    public class ListDefinitionManagementViewModel : SearchResultsViewModel<LookupFilterDTO, LookupHeaderDTO>, IListDefinitionManagementViewModel
    {
        /// <summary>
        /// Supplies the per-type fetch methods that GetLookupTypeRequestFunctions binds into
        /// delegates.
        /// </summary>
        private readonly ICrossModuleDataService _crossModuleDataService;

        /// <summary>
        /// Functional areas offered for the active module. CreateFunctionList fills it only while
        /// it is empty, and OnNavigatedToView empties it.
        /// </summary>
        private ObservableCollection<FunctionViewModel> _functionList;
        /// <summary>
        /// Titles of the selected area, taken from _fullTitleList. PopulateSelectedTitleList clears
        /// and refills this same instance rather than replacing it, so bindings to it see the
        /// change without a property notification.
        /// </summary>
        private ObservableCollection<TitleViewModel> _selectedTitleList;
        /// <summary>
        /// Every title the active module allows, each tagged with the area it belongs to. Built
        /// once while empty and cleared on each navigation.
        /// </summary>
        private List<TitleViewModel> _fullTitleList;
        /// <summary>
        /// Both selection fields are also written directly by CreateFunctionList and
        /// SetDefaultTitle, which skips the setters' fetch and notification steps on purpose.
        /// </summary>
        private LookupFunctionalAreaEnum _selectedFunction;
        private LookupTypeEnum _selectedTitle;

        /// <summary>
        /// Set true just before a refetch caused by add, edit, filter, remove or recover. The next
        /// DispatchSearchRequest sees it, skips rebuilding the lists and the default title, and
        /// clears it; OnViewDeactivated clears it too.
        /// </summary>
        private bool _returnToView;
        /// <summary>
        /// Cached result of SetShowBaseType, read by ShowBaseType.
        /// </summary>
        private bool _showBaseType;
        /// <summary>
        /// An empty or null message means no message is shown; ShowFilterMessage is derived from
        /// it.
        /// </summary>
        private string _filterMessage;

        /// <summary>
        /// Add and edit carry CanExecute checks; the filter command has none and can run at any
        /// time.
        /// </summary>
        private DelegateCommand _addCommand;
        private DelegateCommand _editCommand;
        private DelegateCommand _filterCommand;

        /// <summary>
        /// Last unfiltered list fetched for the selected title, inactive entries included. It is
        /// null until the first fetch returns, and AddItem, EditItem and DeactivateConfirmMessage
        /// all read it.
        /// </summary>
        private IList<LookupHeaderDTO> _fullList;
        /// <summary>
        /// Count shown as the "of N" figure in the filter message: all entries when inactive ones
        /// are included, otherwise the active ones only, counted before the description filter.
        /// </summary>
        private int _displayListCount;

        #region LookupRequestFunctions

        /// <summary>
        /// Bundles, for one lookup type, the delegate that fetches its list and the request types
        /// used to deactivate and reactivate its entries. GetLookupTypeRequestFunctions builds a
        /// new one on every call.
        /// </summary>
        public class LookupRequestFunctions
        {
            /// <summary>
            /// Takes the callback that receives the fetched list, plus a flag; GetLookupList passes
            /// true for the flag.
            /// </summary>
            public Action<Action<IList<LookupHeaderDTO>>, bool> GetListFunction { get; set; }

            /// <summary>
            /// Both types are created with Activator.CreateInstance and then cast to
            /// RemoveEntityRequest or RecoverEntityRequest, so each must have a parameterless
            /// constructor and derive from the matching base.
            /// </summary>
            public Type RemoveLookupType { get; set; }
            public Type RecoverLookupType { get; set; }

            public LookupRequestFunctions()
            {
                GetListFunction = null;
            }
        }
        #endregion

        /// <summary>
        /// MEF supplies the data service through this constructor. The commands are created once
        /// here; only the edit command's CanExecute is re-queried later, in
        /// OnSelectedResultChanged.
        /// </summary>
        [ImportingConstructor]
        public ListDefinitionManagementViewModel(ICrossModuleDataService crossModuleDataService)
        {
            _crossModuleDataService = crossModuleDataService;
            _addCommand = new DelegateCommand(AddItem, CanAddItem);
            _editCommand = new DelegateCommand(EditItem, CanEditItem);
            _filterCommand = new DelegateCommand(FilterListDefinition);

            _functionList = new ObservableCollection<FunctionViewModel>();
            _selectedTitleList = new ObservableCollection<TitleViewModel>();
            _fullTitleList = new List<TitleViewModel>();
            // Starting false means the first search pass builds the area and title lists and picks
            // the defaults.
            _returnToView = false;
        }

        #region Properties

        public override string Title
        {
            get { return "List Definitions"; }
        }

        public ICommand AddCommand
        {
            get { return _addCommand; }
        }

        public ICommand EditCommand
        {
            get { return _editCommand; }
        }

        public ICommand FilterListDefinitionCommand
        {
            get { return _filterCommand; }
        }

        /// <summary>
        /// Returns the cached field, so whoever changes the title must call SetShowBaseType before
        /// raising this property.
        /// </summary>
        public bool ShowBaseType
        {
            get { return _showBaseType; }
        }

        /// <summary>
        /// The active column is only worth showing when inactive entries can appear;
        /// OnFilterChanged raises this after the filter changes.
        /// </summary>
        public bool ShowActiveColumn
        {
            get { return Filter.IncludeInactive; }
        }

        public ObservableCollection<FunctionViewModel> FunctionList
        {
            get { return _functionList; }
            set
            {
                if (_functionList != value)
                {
                    _functionList = value;
                    RaisePropertyChanged(() => FunctionList);
                }
            }
        }

        /// <summary>
        /// The setter's order matters. The title list must be refilled for the new area before
        /// SetDefaultTitle reads its first entry, and SetShowBaseType must run after the default
        /// title is set. For example, choosing Autoclave Management makes "Extra Process Action"
        /// the title, fetches its list, and sets ShowBaseType false.
        /// </summary>
        public LookupFunctionalAreaEnum SelectedFunction
        {
            get { return _selectedFunction; }
            set
            {
                if (_selectedFunction != value)
                {
                    _selectedFunction = value;
                    PopulateSelectedTitleList();
                    SetDefaultTitle();
                    SetShowBaseType();
                    RaisePropertyChanged(() => SelectedFunction);
                    RaisePropertyChanged(() => ShowBaseType);
                }
            }
        }

        public ObservableCollection<TitleViewModel> SelectedTitleList
        {
            get { return _selectedTitleList; }
            set
            {
                if (_selectedTitleList != value)
                {
                    _selectedTitleList = value;
                    RaisePropertyChanged(() => SelectedTitleList);
                }
            }
        }

        /// <summary>
        /// A new title fetches its list at once. BaseHeader is raised here because its text depends
        /// on the title; for example, selecting Sterile Method sets ShowBaseType true and the
        /// header to "Icon Type".
        /// </summary>
        public LookupTypeEnum SelectedTitle
        {
            get { return _selectedTitle; }
            set
            {
                if (_selectedTitle != value)
                {
                    _selectedTitle = value;
                    GetLookupList();
                    SetShowBaseType();
                    RaisePropertyChanged(() => SelectedTitle);
                    RaisePropertyChanged(() => ShowBaseType);
                    RaisePropertyChanged(() => BaseHeader);
                }
            }
        }

        /// <summary>
        /// The setter also raises ShowFilterMessage, because that property is computed from this
        /// value.
        /// </summary>
        public string FilterMessage
        {
            get { return _filterMessage; }
            set
            {
                if (_filterMessage != value)
                {
                    _filterMessage = value;
                    RaisePropertyChanged(() => FilterMessage);
                    RaisePropertyChanged(() => ShowFilterMessage);
                }
            }
        }

        public bool ShowFilterMessage
        {
            get { return !string.IsNullOrEmpty(_filterMessage); }
        }

        /// <summary>
        /// Column header for the base type: "Icon Type" for sterile methods and "Base Type" for any
        /// other type. AddItem passes it to the popup only when HasBaseType holds.
        /// </summary>
        public string BaseHeader
        {
            get
            {
                if (_selectedTitle == LookupTypeEnum.PackSterileMethod)
                {
                    return "Icon Type";
                }
                return "Base Type";
            }
        }

        #endregion

        #region List Population

        /// <summary>
        /// Fills the areas for the active module, but only while the list is empty. With
        /// Administration active it adds ten areas, or eleven when the storage cabinet module is
        /// licensed; with Stock active it adds one. With any other module, or with no module set,
        /// the list stays empty and the selection is left unchanged.
        /// </summary>
        private void CreateFunctionList()
        {
            if (_functionList.Count == 0)
            {
                if (AuthorizationService.ActiveModule.HasValue)
                {
                    if (AuthorizationService.ActiveModule.Value == ModuleEnum.Administration)
                    {
                        _functionList.Add(new FunctionViewModel("Tray Set Management", LookupFunctionalAreaEnum.TraySetManagement));
                        _functionList.Add(new FunctionViewModel("Transfer Points", LookupFunctionalAreaEnum.TransferPoints));
                        _functionList.Add(new FunctionViewModel("Stock Management", LookupFunctionalAreaEnum.StockManagement));
                        _functionList.Add(new FunctionViewModel("Washer Management", LookupFunctionalAreaEnum.WasherManagement));
                        if (AuthorizationService.IsStorageCabinetModuleLicenced)
                        {
                            _functionList.Add(new FunctionViewModel("Storage Cabinet Management", LookupFunctionalAreaEnum.StorageCabinetManagement));
                        }
                        _functionList.Add(new FunctionViewModel("Autoclave Management", LookupFunctionalAreaEnum.AutoclaveManagement));
                        _functionList.Add(new FunctionViewModel("Non-Conformance", LookupFunctionalAreaEnum.NonConformance));
                        _functionList.Add(new FunctionViewModel("General List Management", LookupFunctionalAreaEnum.GeneralListManagement));
                        _functionList.Add(new FunctionViewModel("Booking Management", LookupFunctionalAreaEnum.BookingManagement));
                        _functionList.Add(new FunctionViewModel("Transport Management", LookupFunctionalAreaEnum.TransportManagement));
                        _functionList.Add(new FunctionViewModel("Loan Kit Order", LookupFunctionalAreaEnum.LoanKitOrder));
                    }
                    else if (AuthorizationService.ActiveModule.Value == ModuleEnum.Stock)
                    {
                        _functionList.Add(new FunctionViewModel("Stock Module Management", LookupFunctionalAreaEnum.StockModuleManagement));
                    }

                    // A previous selection is kept if it is still offered; otherwise the first
                    // area is chosen. The field is written directly so that no setter side effects
                    // run here, and DispatchSearchRequest calls PopulateSelectedTitleList and
                    // SetDefaultTitle straight afterwards.
                    if (_functionList.Any() && !_functionList.Any(f => f.FunctionEnum == _selectedFunction))
                    {
                        _selectedFunction = _functionList.First().FunctionEnum;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the master title list, but only while it is empty. The order in which titles are
        /// added is the order shown within an area, and the first title added for an area becomes
        /// its default. For example, Tray Set Management defaults to "Speciality", and the implant
        /// titles, which are added last, appear after "Limited Use Item Size".
        /// </summary>
        private void CreateTitleList()
        {
            if (_fullTitleList.Count == 0)
            {
                if (AuthorizationService.ActiveModule.HasValue)
                {
                    if (AuthorizationService.ActiveModule.Value == ModuleEnum.Administration)
                    {
                        _fullTitleList.Add(new TitleViewModel("Speciality", LookupTypeEnum.PackSpeciality, LookupFunctionalAreaEnum.TraySetManagement));
                        _fullTitleList.Add(new TitleViewModel("Group ID", LookupTypeEnum.PackGroup, LookupFunctionalAreaEnum.TraySetManagement));
                        _fullTitleList.Add(new TitleViewModel("Pack Item Type", LookupTypeEnum.PackItemType, LookupFunctionalAreaEnum.TraySetManagement));
                        _fullTitleList.Add(new TitleViewModel("Pack Item Size", LookupTypeEnum.PackItemSize, LookupFunctionalAreaEnum.TraySetManagement));
                        _fullTitleList.Add(new TitleViewModel("Model", LookupTypeEnum.PackModel, LookupFunctionalAreaEnum.TraySetManagement));
                        _fullTitleList.Add(new TitleViewModel("Limited Use Item Type", LookupTypeEnum.LimitedUsePackItemType, LookupFunctionalAreaEnum.TraySetManagement));
                        _fullTitleList.Add(new TitleViewModel("Limited Use Item Size", LookupTypeEnum.LimitedUsePackItemSize, LookupFunctionalAreaEnum.TraySetManagement));
                        _fullTitleList.Add(new TitleViewModel("Cost Centre", LookupTypeEnum.TransferPointCostCentre, LookupFunctionalAreaEnum.TransferPoints));
                        _fullTitleList.Add(new TitleViewModel("Budget Holder", LookupTypeEnum.TransferPointBudgetHolder, LookupFunctionalAreaEnum.TransferPoints));
                        _fullTitleList.Add(new TitleViewModel("Level 1", LookupTypeEnum.TransferPointLevel1, LookupFunctionalAreaEnum.TransferPoints));
                        _fullTitleList.Add(new TitleViewModel("Level 2", LookupTypeEnum.TransferPointLevel2, LookupFunctionalAreaEnum.TransferPoints));
                        _fullTitleList.Add(new TitleViewModel("Category", LookupTypeEnum.StockItemCategory, LookupFunctionalAreaEnum.StockManagement));
                        _fullTitleList.Add(new TitleViewModel("Product Code", LookupTypeEnum.StockItemProductCode, LookupFunctionalAreaEnum.StockManagement));
                        _fullTitleList.Add(new TitleViewModel("Item Size", LookupTypeEnum.StockItemSize, LookupFunctionalAreaEnum.StockManagement));
                        _fullTitleList.Add(new TitleViewModel("Expense Code", LookupTypeEnum.StockItemExpenseCode, LookupFunctionalAreaEnum.StockManagement));
                        _fullTitleList.Add(new TitleViewModel("Case Name", LookupTypeEnum.StockItemCaseName, LookupFunctionalAreaEnum.StockManagement));
                        _fullTitleList.Add(new TitleViewModel("Extra Process Action", LookupTypeEnum.WasherExtraProcessAction, LookupFunctionalAreaEnum.WasherManagement));
                        // The washer and autoclave "Program" titles are added only when the
                        // machine program function is available.
                        if (AuthorizationService.HasMachineProgramFunction)
                        {
                            _fullTitleList.Add(new TitleViewModel("Program", LookupTypeEnum.WasherProgram, LookupFunctionalAreaEnum.WasherManagement));
                        }

                        _fullTitleList.Add(new TitleViewModel("Extra Process Action", LookupTypeEnum.StorageCabinetExtraProcessAction, LookupFunctionalAreaEnum.StorageCabinetManagement));
                        _fullTitleList.Add(new TitleViewModel("Extra Process Action", LookupTypeEnum.AutoclaveExtraProcessAction, LookupFunctionalAreaEnum.AutoclaveManagement));
                        _fullTitleList.Add(new TitleViewModel("Sterile Method", LookupTypeEnum.PackSterileMethod, LookupFunctionalAreaEnum.AutoclaveManagement));
                        if (AuthorizationService.HasMachineProgramFunction)
                        {
                            _fullTitleList.Add(new TitleViewModel("Program", LookupTypeEnum.AutoclaveProgram, LookupFunctionalAreaEnum.AutoclaveManagement));
                        }

                        _fullTitleList.Add(new TitleViewModel("Report Issue To", LookupTypeEnum.NCReportIssueTo, LookupFunctionalAreaEnum.NonConformance));
                        _fullTitleList.Add(new TitleViewModel("Root Cause", LookupTypeEnum.NCRootCause, LookupFunctionalAreaEnum.NonConformance));
                        _fullTitleList.Add(new TitleViewModel("Action Status", LookupTypeEnum.NCActionStatus, LookupFunctionalAreaEnum.NonConformance));

                        _fullTitleList.Add(new TitleViewModel("Manufacturer (Tray and Stock)", LookupTypeEnum.PackManufacturer, LookupFunctionalAreaEnum.GeneralListManagement));
                        _fullTitleList.Add(new TitleViewModel("Contamination Type", LookupTypeEnum.ContaminationType, LookupFunctionalAreaEnum.GeneralListManagement));
                        _fullTitleList.Add(new TitleViewModel("Item Extra Process", LookupTypeEnum.PackExtraProcessAction, LookupFunctionalAreaEnum.GeneralListManagement));
                        _fullTitleList.Add(new TitleViewModel("Email Domain Whitelist", LookupTypeEnum.EmailDomainWhitelist, LookupFunctionalAreaEnum.GeneralListManagement));
                        _fullTitleList.Add(new TitleViewModel("Lock Reason", LookupTypeEnum.PackLockReason, LookupFunctionalAreaEnum.GeneralListManagement));

                        _fullTitleList.Add(new TitleViewModel("Procedure Chapter", LookupTypeEnum.BookingProcedureChapter, LookupFunctionalAreaEnum.BookingManagement));
                        _fullTitleList.Add(new TitleViewModel("Procedure Speciality", LookupTypeEnum.BookingProcedureSpeciality, LookupFunctionalAreaEnum.BookingManagement));
                        _fullTitleList.Add(new TitleViewModel("Consultant Preference Variant", LookupTypeEnum.ConsultantPreferenceVariant, LookupFunctionalAreaEnum.BookingManagement));
                        _fullTitleList.Add(new TitleViewModel("Booking Supplier", LookupTypeEnum.BookingSupplier, LookupFunctionalAreaEnum.BookingManagement));

                        _fullTitleList.Add(new TitleViewModel("Vehicle Check Type", LookupTypeEnum.VehicleCheckType, LookupFunctionalAreaEnum.TransportManagement));
                        _fullTitleList.Add(new TitleViewModel("Job Skip Reason", LookupTypeEnum.LogisticsJobSkipReason, LookupFunctionalAreaEnum.TransportManagement));
                        _fullTitleList.Add(new TitleViewModel("Reason", LookupTypeEnum.LoanKitReason, LookupFunctionalAreaEnum.LoanKitOrder));
                        if (AuthorizationService.HasImplantFunction)
                        {
                            _fullTitleList.Add(new TitleViewModel("Implant Item Type", LookupTypeEnum.ImplantPackItemType, LookupFunctionalAreaEnum.TraySetManagement));
                            _fullTitleList.Add(new TitleViewModel("Implant Item Size", LookupTypeEnum.ImplantPackItemSize, LookupFunctionalAreaEnum.TraySetManagement));
                        }
                    }
                    else if (AuthorizationService.ActiveModule.Value == ModuleEnum.Stock)
                    {
                        _fullTitleList.Add(new TitleViewModel("Stock Type", LookupTypeEnum.StockModuleItemType, LookupFunctionalAreaEnum.StockModuleManagement));
                        _fullTitleList.Add(new TitleViewModel("Rejection Reason", LookupTypeEnum.StockModuleRejectionReason, LookupFunctionalAreaEnum.StockModuleManagement));
                    }
                }
            }
        }

        /// <summary>
        /// Copies the titles of the selected area in master-list order. For example, Transfer
        /// Points gives Cost Centre, Budget Holder, Level 1 and Level 2. If no title matches, the
        /// list is left empty.
        /// </summary>
        private void PopulateSelectedTitleList()
        {
            _selectedTitleList.Clear();
            foreach (TitleViewModel title in _fullTitleList)
            {
                if (title.TitleFunction == _selectedFunction)
                {
                    _selectedTitleList.Add(title);
                }
            }
        }

        /// <summary>
        /// Uses the same pair of types as HasBaseType, so the two must be kept in step when a type
        /// gains or loses a base type.
        /// </summary>
        private void SetShowBaseType()
        {
            if (_selectedTitle == LookupTypeEnum.PackItemType || _selectedTitle == LookupTypeEnum.PackSterileMethod)
            {
                _showBaseType = true;
            }
            else
            {
                _showBaseType = false;
            }
        }

        /// <summary>
        /// Selects the first title of the current area. The field is written directly so the
        /// SelectedTitle setter does not fetch a second time, then one fetch is made and the change
        /// is raised by hand. With no titles for the area, nothing is selected or fetched.
        /// </summary>
        private void SetDefaultTitle()
        {
            TitleViewModel defaultTitle = _selectedTitleList.FirstOrDefault();
            if (defaultTitle == null)
            {
                return;
            }
            _selectedTitle = defaultTitle.TitleEnum;
            GetLookupList();
            RaisePropertyChanged(() => SelectedTitle);
        }

        /// <summary>
        /// Reports how many entries survived the description filter out of the count in scope. For
        /// example, 3 matches among 7 active entries with the filter "ste" gives: Showing 3 of 7.
        /// Filtering descriptions by "ste". With no description filter the message is cleared.
        /// </summary>
        private void SetFilterMessage()
        {
            if (!string.IsNullOrEmpty(Filter.Description))
            {
                FilterMessage = String.Format("Showing {0} of {1}. Filtering descriptions by \"{2}\"", Results.Count, _displayListCount, Filter.Description);
            }
            else
            {
                FilterMessage = String.Empty;
            }
        }

        /// <summary>
        /// Maps a lookup type to its fetch delegate and its remove and recover request types. A
        /// type with no case here leaves all three members null. GetLookupList invokes
        /// GetListFunction without a check, so every title that can be selected needs a case in
        /// this switch.
        /// </summary>
        private LookupRequestFunctions GetLookupTypeRequestFunctions(LookupTypeEnum lookupType)
        {
            LookupRequestFunctions functions = new LookupRequestFunctions();
            switch (lookupType)
            {
                case LookupTypeEnum.PackItemSize:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetPackSizes);
                    functions.RemoveLookupType = typeof(RemoveLookupInstrumentPackItemSizeRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupInstrumentPackItemSizeRequest);
                    break;
                case LookupTypeEnum.PackItemType:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetPackItemTypes);
                    functions.RemoveLookupType = typeof(RemoveLookupInstrumentPackItemTypeRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupInstrumentPackItemTypeRequest);
                    break;
                case LookupTypeEnum.PackSpeciality:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetPackSpecialites);
                    functions.RemoveLookupType = typeof(RemoveLookupPackSpecialityRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupPackSpecialityRequest);
                    break;
                case LookupTypeEnum.PackGroup:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetPackGroupIDs);
                    functions.RemoveLookupType = typeof(RemoveLookupPackGroupRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupPackGroupRequest);
                    break;
                case LookupTypeEnum.PackSterileMethod:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetPackSterileMethods);
                    functions.RemoveLookupType = typeof(RemoveLookupPackSterileMethodRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupPackSterileMethodRequest);
                    break;
                case LookupTypeEnum.PackManufacturer:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetPackManufacturers);
                    functions.RemoveLookupType = typeof(RemoveLookupPackManufacturerRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupPackManufacturerRequest);
                    break;
                case LookupTypeEnum.PackModel:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetPackModels);
                    functions.RemoveLookupType = typeof(RemoveLookupPackModelRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupPackModelRequest);
                    break;
                case LookupTypeEnum.PackExtraProcessAction:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetPackExtraProcessAction);
                    functions.RemoveLookupType = typeof(RemoveLookupPackExtraProcessActionRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupPackExtraProcessActionRequest);
                    break;
                case LookupTypeEnum.PackLockReason:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetPackLockReasons);
                    functions.RemoveLookupType = typeof(RemoveLookupPackLockReasonRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupPackLockReasonRequest);
                    break;
                case LookupTypeEnum.LimitedUsePackItemType:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetLimitedUsePackItemTypes);
                    functions.RemoveLookupType = typeof(RemoveLookupLimitedUsePackItemTypeRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupLimitedUsePackItemTypeRequest);
                    break;
                case LookupTypeEnum.LimitedUsePackItemSize:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetLimitedUsePackItemSizes);
                    functions.RemoveLookupType = typeof(RemoveLookupLimitedUsePackItemSizeRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupLimitedUsePackItemSizeRequest);
                    break;
                case LookupTypeEnum.ImplantPackItemType:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetImplantPackItemTypes);
                    functions.RemoveLookupType = typeof(RemoveLookupImplantPackItemTypeRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupImplantPackItemTypeRequest);
                    break;
                case LookupTypeEnum.ImplantPackItemSize:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetImplantPackItemSizes);
                    functions.RemoveLookupType = typeof(RemoveLookupImplantPackItemSizeRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupImplantPackItemSizeRequest);
                    break;
                case LookupTypeEnum.TransferPointBudgetHolder:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetBudgetHolders);
                    functions.RemoveLookupType = typeof(RemoveLookupTransferPointBudgetHolderRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupTransferPointBudgetHolderRequest);
                    break;
                case LookupTypeEnum.TransferPointCostCentre:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetCostCentres);
                    functions.RemoveLookupType = typeof(RemoveLookupTransferPointCostCentreRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupTransferPointCostCentreRequest);
                    break;
                case LookupTypeEnum.TransferPointLevel1:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetLevelOnes);
                    functions.RemoveLookupType = typeof(RemoveLookupTransferPointLevel1Request);
                    functions.RecoverLookupType = typeof(RecoverLookupTransferPointLevel1Request);
                    break;
                case LookupTypeEnum.TransferPointLevel2:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetLevelTwos);
                    functions.RemoveLookupType = typeof(RemoveLookupTransferPointLevel2Request);
                    functions.RecoverLookupType = typeof(RecoverLookupTransferPointLevel2Request);
                    break;
                case LookupTypeEnum.StockItemCategory:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetStockCategories);
                    functions.RemoveLookupType = typeof(RemoveLookupStockItemCategoryRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupStockItemCategoryRequest);
                    break;
                case LookupTypeEnum.StockItemProductCode:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetStockProductCodes);
                    functions.RemoveLookupType = typeof(RemoveLookupStockItemProductCodeRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupStockItemProductCodeRequest);
                    break;
                case LookupTypeEnum.StockItemSize:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetStockItemSizes);
                    functions.RemoveLookupType = typeof(RemoveLookupStockItemSizeRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupStockItemSizeRequest);
                    break;
                case LookupTypeEnum.StockItemExpenseCode:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetStockExpenseCodes);
                    functions.RemoveLookupType = typeof(RemoveLookupStockItemExpenseCodeRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupStockItemExpenseCodeRequest);
                    break;
                case LookupTypeEnum.StockItemShelfLocation:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetStockShelfLocations);
                    functions.RemoveLookupType = typeof(RemoveLookupStockItemShelfLocationRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupStockItemShelfLocationRequest);
                    break;
                case LookupTypeEnum.StockItemCaseName:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetStockCaseNames);
                    functions.RemoveLookupType = typeof(RemoveLookupStockItemCaseNameRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupStockItemCaseNameRequest);
                    break;
                case LookupTypeEnum.WasherExtraProcessAction:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetWasherExtraProcessAction);
                    functions.RemoveLookupType = typeof(RemoveLookupWasherExtraProcessActionRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupWasherExtraProcessActionRequest);
                    break;
                case LookupTypeEnum.WasherProgram:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetWasherProgramType);
                    functions.RemoveLookupType = typeof(RemoveWasherProgramTypeRequest);
                    functions.RecoverLookupType = typeof(RecoverWasherProgramTypeRequest);
                    break;
                case LookupTypeEnum.StorageCabinetExtraProcessAction:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetStorageCabinetExtraProcessAction);
                    functions.RemoveLookupType = typeof(RemoveLookupStorageCabinetExtraProcessActionRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupStorageCabinetExtraProcessActionRequest);
                    break;
                case LookupTypeEnum.AutoclaveExtraProcessAction:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetAutoclaveExtraProcessAction);
                    functions.RemoveLookupType = typeof(RemoveLookupAutoclaveExtraProcessActionRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupAutoclaveExtraProcessActionRequest);
                    break;
                case LookupTypeEnum.AutoclaveProgram:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetAutoclaveProgramType);
                    functions.RemoveLookupType = typeof(RemoveAutoclaveProgramTypeRequest);
                    functions.RecoverLookupType = typeof(RecoverAutoclaveProgramTypeRequest);
                    break;
                case LookupTypeEnum.StockModuleItemType:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetStockModuleItemType);
                    functions.RemoveLookupType = typeof(RemoveLookupStockModuleItemTypeRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupStockModuleItemTypeRequest);
                    break;
                case LookupTypeEnum.StockModuleRejectionReason:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetStockModuleRejectionReason);
                    functions.RemoveLookupType = typeof(RemoveLookupStockModuleRejectionReasonRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupStockModuleRejectionReasonRequest);
                    break;
                case LookupTypeEnum.NCReportIssueTo:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetNCReportIssueTo);
                    functions.RemoveLookupType = typeof(RemoveNCReportIssueToRequest);
                    functions.RecoverLookupType = typeof(RecoverNCReportIssueToRequest);
                    break;
                case LookupTypeEnum.NCRootCause:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetNCRootCause);
                    functions.RemoveLookupType = typeof(RemoveLookupNCRootCauseRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupNCRootCauseRequest);
                    break;
                case LookupTypeEnum.NCActionStatus:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetNCActionStatus);
                    functions.RemoveLookupType = typeof(RemoveLookupNCActionStatusRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupNCActionStatusRequest);
                    break;
                case LookupTypeEnum.ContaminationType:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetContaminationType);
                    functions.RemoveLookupType = typeof(RemoveLookupContaminationTypeRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupContaminationTypeRequest);
                    break;
                case LookupTypeEnum.LoanKitReason:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetLoanKitReason);
                    functions.RemoveLookupType = typeof(RemoveLookupLoanKitReasonRequest);
                    functions.RecoverLookupType = typeof(RecoverLookupLoanKitReasonRequest);
                    break;
                case LookupTypeEnum.EmailDomainWhitelist:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetEmailDomainWhitelist);
                    functions.RemoveLookupType = typeof(RemoveEmailDomainWhitelistRequest);
                    functions.RecoverLookupType = typeof(RecoverEmailDomainWhitelistRequest);
                    break;
                case LookupTypeEnum.BookingProcedureChapter:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetBookingProcedureChapter);
                    functions.RemoveLookupType = typeof(RemoveBookingProcedureChapterRequest);
                    functions.RecoverLookupType = typeof(RecoverBookingProcedureChapterRequest);
                    break;
                case LookupTypeEnum.BookingProcedureSpeciality:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetBookingProcedureSpeciality);
                    functions.RemoveLookupType = typeof(RemoveBookingProcedureSpecialityRequest);
                    functions.RecoverLookupType = typeof(RecoverBookingProcedureSpecialityRequest);
                    break;
                case LookupTypeEnum.ConsultantPreferenceVariant:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetConsultantPreferenceVariant);
                    functions.RemoveLookupType = typeof(RemoveConsultantPreferenceVariantRequest);
                    functions.RecoverLookupType = typeof(RecoverConsultantPreferenceVariantRequest);
                    break;
                case LookupTypeEnum.BookingSupplier:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetBookingSupplier);
                    functions.RemoveLookupType = typeof(RemoveBookingSupplierRequest);
                    functions.RecoverLookupType = typeof(RecoverBookingSupplierRequest);
                    break;
                case LookupTypeEnum.LogisticsJobSkipReason:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetLogisticsJobSkipReason);
                    functions.RemoveLookupType = typeof(RemoveLogisticsJobSkipReasonRequest);
                    functions.RecoverLookupType = typeof(RecoverLogisticsJobSkipReasonRequest);
                    break;
                case LookupTypeEnum.VehicleCheckType:
                    functions.GetListFunction = new Action<Action<IList<LookupHeaderDTO>>, bool>(_crossModuleDataService.GetVehicleCheckType);
                    functions.RemoveLookupType = typeof(RemoveVehicleCheckTypeRequest);
                    functions.RecoverLookupType = typeof(RecoverVehicleCheckTypeRequest);
                    break;
            }
            return functions;
        }

        /// <summary>
        /// True for the two types whose entries carry a base type. AddItem uses it to decide
        /// whether to send BaseHeader to the popup.
        /// </summary>
        private bool HasBaseType(LookupTypeEnum lookupType)
        {
            if (lookupType == LookupTypeEnum.PackItemType
                || lookupType == LookupTypeEnum.PackSterileMethod)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Blocks both edit and deactivation for the sterile method entry named ITTesting. It reads
        /// SelectedResult without a null check, so callers test for null first, as CanEditItem and
        /// CanDeactivate do through short-circuit evaluation.
        /// </summary>
        private bool CanEditLookup()
        {
            if (SelectedResult.LookupType == LookupTypeEnum.PackSterileMethod && SelectedResult.Name == LookupNameEnum.ITTesting)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Handlers

        /// <summary>
        /// Starts a fetch for the current title. The list arrives through the callback and goes
        /// into CreateResultsList.
        /// </summary>
        private void GetLookupList()
        {
            LookupRequestFunctions functions = GetLookupTypeRequestFunctions(_selectedTitle);
            functions.GetListFunction(list => CreateResultsList(list), true);
        }

        /// <summary>
        /// Rebuilds Results from a freshly fetched list. When the list is null, Results and
        /// _fullList are left as they were and only the filter message is refreshed.
        /// </summary>
        private void CreateResultsList(IList<LookupHeaderDTO> list)
        {
            if (list != null)
            {
                if (Results != null)
                {
                    Results.Clear();
                }
                // Keeps the unfiltered list so that add, edit and the deactivate message can see
                // every entry, including inactive ones and ones hidden by the description filter.
                _fullList = list;
                // The four branches combine two choices: whether inactive entries are shown, and
                // whether a description filter is set. Every branch sorts the results by
                // description.
                if (Filter.IncludeInactive)
                {
                    if (string.IsNullOrEmpty(Filter.Description))
                    {
                        Results = new ObservableCollection<LookupHeaderDTO>(list.OrderBy(x => x.Description));
                    }
                    else
                    {
                        // The match is a case-insensitive substring test, so the filter "ste"
                        // matches both "Steam" and "Plasma Sterile".
                        Results = new ObservableCollection<LookupHeaderDTO>(
                            list
                            .Where(x => x.Description.IndexOf(Filter.Description, StringComparison.OrdinalIgnoreCase) >= 0)
                            .OrderBy(x => x.Description)
                        );
                    }
                    // All entries count as in scope when inactive ones are included; for example,
                    // 10 entries give "of 10".
                    _displayListCount = list.Count;
                }
                else
                {
                    if (string.IsNullOrEmpty(Filter.Description))
                    {
                        Results = new ObservableCollection<LookupHeaderDTO>(
                            list
                            .Where(x => x.IsActive)
                            .OrderBy(x => x.Description)
                        );
                    }
                    else
                    {
                        Results = new ObservableCollection<LookupHeaderDTO>(
                            list
                            .Where(x => x.IsActive && (x.Description.IndexOf(Filter.Description, StringComparison.OrdinalIgnoreCase) >= 0))
                            .OrderBy(x => x.Description)
                        );
                    }
                    // Only active entries count as in scope here; for example, 10 entries with 7
                    // active give "of 7".
                    _displayListCount = list.Count(x => x.IsActive);
                }
                // The old selection may no longer be in the new Results, so the selection logic
                // and the edit command's CanExecute are re-run.
                OnSelectedResultChanged();
            }
            // This runs even for a null list, so the message always reflects the current filter
            // text.
            SetFilterMessage();
        }

        private bool CanAddItem()
        {
            return AuthorizationService.HasPermission(PermissionEnum.CanAddEditOrRemoveListDefitions);
        }

        /// <summary>
        /// Opens the add popup for the selected title. The guard repeats CanAddItem so that calling
        /// the method directly without permission throws instead of navigating.
        /// </summary>
        private void AddItem()
        {
            if (!CanAddItem())
            {
                throw new InvalidOperationException();
            }
            // ReturnToView unsubscribes itself when it runs, so a LookupFullDTO published after
            // the popup triggers a single refetch.
            EventAggregator.GetEvent<CompositePresentationEvent<LookupFullDTO>>().Subscribe(ReturnToView);
            IList<ForeignKeyItem> fullListForeignKeys = new List<ForeignKeyItem>();
            // Passes every entry of the fetched list, inactive ones included, to the popup as
            // foreign key items. _fullList must already be loaded, since a null list would throw
            // here.
            foreach (LookupHeaderDTO lookup in _fullList)
            {
                ForeignKeyItem foreignKeyItem = lookup.ToForeignKeyItem();
                fullListForeignKeys.Add(foreignKeyItem);
            }

            UriQuery navQuery = new UriQuery();
            // Looks up the display name of the selected title in the current area's titles; the
            // selected title must be in that list, or the dereference fails.
            navQuery.Add("LookupName", _selectedTitleList.FirstOrDefault(l => l.TitleEnum == _selectedTitle).TitleDescription);
            navQuery.Add("LookupType", _selectedTitle.ToString());
            // A new entry may always set its base type; BaseHeader is added only for types that
            // have one.
            navQuery.Add("CanEditBaseType", true.ToString());
            if (HasBaseType(_selectedTitle))
            { 
                navQuery.Add("BaseHeader", BaseHeader);
            }
            NavigateToView("PopupRegion", "ListDefinitionAddEditView", navQuery, fullListForeignKeys);
        }

        /// <summary>
        /// Editing needs a selected, active entry that CanEditLookup allows and the edit
        /// permission. SelectedResult is tested first so the later checks never see null.
        /// </summary>
        private bool CanEditItem()
        {
            return SelectedResult != null
                && SelectedResult.IsActive
                && CanEditLookup()
                && AuthorizationService.HasPermission(PermissionEnum.CanEditListDefinitions);
        }

        /// <summary>
        /// Opens the edit popup for the selected entry, passing its id along with the title's name
        /// and type.
        /// </summary>
        private void EditItem()
        {
            if (!CanEditItem())
            {
                throw new InvalidOperationException();
            }

            EventAggregator.GetEvent<CompositePresentationEvent<LookupFullDTO>>().Subscribe(ReturnToView);

            UriQuery navQuery = new UriQuery();
            navQuery.Add("LookupName", _selectedTitleList.FirstOrDefault(l => l.TitleEnum == _selectedTitle).TitleDescription);
            navQuery.Add("LookupType", _selectedTitle.ToString());
            navQuery.Add("id", SelectedResult.Id.ToString());

            // Whether the base type can be edited depends on the entry's own LookupType: true for
            // pack item types and sterile methods, and false for every other type.
            switch (SelectedResult.LookupType)
            {
                case LookupTypeEnum.PackItemType:
                    navQuery.Add("CanEditBaseType", true.ToString());
                    break;
                case LookupTypeEnum.PackSterileMethod:
                    navQuery.Add("CanEditBaseType", true.ToString());
                    break;
                default:
                    navQuery.Add("CanEditBaseType", false.ToString());
                    break;
            }

            // The full fetched list goes to the popup, as in AddItem, so it can check the edited
            // entry against all the others.
            IList<ForeignKeyItem> fullListForeignKeys = new List<ForeignKeyItem>();
            foreach (LookupHeaderDTO lookup in _fullList)
            {
                ForeignKeyItem foreignKeyItem = lookup.ToForeignKeyItem();
                fullListForeignKeys.Add(foreignKeyItem);
            }

            NavigateToView("PopupRegion", "ListDefinitionAddEditView", navQuery, fullListForeignKeys);
        }

        /// <summary>
        /// Opens the filter popup on the current Filter object. OnFilterChanged handles the new
        /// filter afterwards.
        /// </summary>
        private void FilterListDefinition()
        {
            NavigateToView("PopupRegion", "ListDefinitionFilterView", null, Filter);
        }

        /// <summary>
        /// Refreshes the list after the add or edit popup publishes its result; the payload is not
        /// read, so OnFilterChanged can call this with null. It invalidates the "LookupsClient"
        /// entry in the data service, drops the subscription made by AddItem or EditItem, and marks
        /// the next search pass to leave the selection alone.
        /// </summary>
        private void ReturnToView(LookupFullDTO lookup)
        {
            DataService.Invalidate("LookupsClient");

            EventAggregator.GetEvent<CompositePresentationEvent<LookupFullDTO>>().Unsubscribe(ReturnToView);
            _returnToView = true;
            GetLookupList();
        }

        /// <summary>
        /// Runs when a remove request completes. The response is not inspected, and the list is
        /// refetched with the current selection kept.
        /// </summary>
        private void OnLookupDispatchedDeactivateRequest(EmptyResponse response)
        {
            DataService.Invalidate("LookupsClient");
            _returnToView = true;
            GetLookupList();
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Deactivation needs a selected entry that is active, not protected, not a default, and
        /// allowed by CanEditLookup, plus the remove permission. The null test comes first so the
        /// other checks can read SelectedResult safely.
        /// </summary>
        protected override bool CanDeactivate()
        {
            if (SelectedResult == null // Nothing Selected
                || !SelectedResult.IsActive // Item is currently In-Active
                || SelectedResult.IsProtected // Item is Protected from User
                || SelectedResult.IsDefault // Item is Defult (Used by System)
                || !AuthorizationService.HasPermission(PermissionEnum.CanRemoveListDefinitions)) // Has not Permission
            {
                return false;
            }
            return CanEditLookup();
        }

        /// <summary>
        /// For a pack item type, counts the active entries in the full list that share the selected
        /// entry's base type name. A count of 1 means the selected entry is the last active one
        /// with that base type, so a warning naming the base type is returned; with 2 or more, the
        /// base message is used.
        /// </summary>
        protected override string DeactivateConfirmMessage
        {
            get
            {
                if (SelectedResult.LookupType == LookupTypeEnum.PackItemType)
                {
                    var activeOfThisBaseType = _fullList.Where(x => x.IsActive && (x.BaseTypeName == SelectedResult.BaseTypeName));
                    if (activeOfThisBaseType.Count() == 1)
                    {
                        return String.Format("This is remove the only active type with a base type of {0}." + Environment.NewLine + Environment.NewLine
                             + "Are you sure you wish to remove the selected record?", SelectedResult.BaseTypeDescription);
                    }
                    return base.DeactivateConfirmMessage;
                }
                return base.DeactivateConfirmMessage;
            }
        }

        /// <summary>
        /// Sends the remove request for the selected entry. The request type is known only at run
        /// time, so the method finds the first two-parameter DispatchRequest on IDispatcherService,
        /// closes it over the remove type and EmptyResponse, and invokes it on DataService.
        /// </summary>
        protected override void DispatchDeactivateRequest()
        {
            Type removeType = GetLookupTypeRequestFunctions(((LookupDTO)SelectedResult).LookupType).RemoveLookupType;
            MethodInfo overloadRequest = typeof(IDispatcherService).GetMethods().Where(x => x.Name == "DispatchRequest")
                .Where(x => x.GetParameters().Count() == 2).First().MakeGenericMethod(removeType, typeof(EmptyResponse));
            Action<EmptyResponse> callback = response =>
            {
                OnLookupDispatchedDeactivateRequest(response);
            };
            // Activator needs a parameterless constructor. The cast to RemoveEntityRequest is how
            // the entry id is set without knowing the concrete type.
            var request = Activator.CreateInstance(removeType);
            ((RemoveEntityRequest)request).EntityId = SelectedResult.Id;
            var parms = new Object[2] { request, callback };
            overloadRequest.Invoke(DataService, parms);
        }

        /// <summary>
        /// Reactivation needs a selected inactive entry and the add/edit/remove permission. This is
        /// a different permission from the one CanDeactivate checks.
        /// </summary>
        protected override bool CanActivate()
        {
            return SelectedResult != null
                && !SelectedResult.IsActive
                && AuthorizationService.HasPermission(PermissionEnum.CanAddEditOrRemoveListDefitions);
        }

        /// <summary>
        /// Sends the recover request for the selected entry, dispatched by reflection in the same
        /// way as DispatchDeactivateRequest but with the recover type and RecoverEntityRequest.
        /// </summary>
        protected override void DispatchActivateRequest(Action<EmptyResponse> callback)
        {
            // The completion handler is defined here. On a non-null response it runs Search,
            // invalidates "LookupsClient", and refetches with the selection kept; on a null
            // response nothing is refreshed.
            callback = result =>
            {
                if (result != null)
                {
                    Search();
                    DataService.Invalidate("LookupsClient");

                    _returnToView = true;
                    GetLookupList();
                }
            };
            Type recoverType = GetLookupTypeRequestFunctions(((LookupDTO)SelectedResult).LookupType).RecoverLookupType;
            MethodInfo overloadRequest = typeof(IDispatcherService).GetMethods().Where(x => x.Name == "DispatchRequest")
                .Where(x => x.GetParameters().Count() == 2).First().MakeGenericMethod(recoverType, typeof(EmptyResponse));
            Action<EmptyResponse> dispatchCallback = response =>
            {
                callback(response);
            };
            var request = Activator.CreateInstance(recoverType);
            ((RecoverEntityRequest)request).EntityId = SelectedResult.Id;
            var parms = new Object[2] { request, dispatchCallback };
            overloadRequest.Invoke(DataService, parms);
        }

        /// <summary>
        /// The edit command depends on SelectedResult, so its CanExecute is re-queried on every
        /// selection change.
        /// </summary>
        protected override void OnSelectedResultChanged()
        {
            base.OnSelectedResultChanged();
            _editCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Builds the area and title lists and selects the default area and title, which in turn
        /// fetches the list. After an add, edit, filter, remove or recover, the flag skips this so
        /// the user's selection survives. Results are filled through GetLookupList and
        /// CreateResultsList rather than through the callback parameter.
        /// </summary>
        protected override void DispatchSearchRequest(Action<SearchEntityResponse<LookupHeaderDTO>> callback)
        {
            if (!_returnToView)
            {
                CreateFunctionList();
                CreateTitleList();
                PopulateSelectedTitleList();
                SetDefaultTitle();
            }
            _returnToView = false;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Empties both lists before the base navigation runs, because CreateFunctionList and
        /// CreateTitleList rebuild only empty lists. This lets module and permission changes take
        /// effect on each visit.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            FunctionList.Clear();
            _fullTitleList.Clear();
            base.OnNavigatedToView(navigationContext, callback);
            SetFilterMessage();
        }

        /// <summary>
        /// Raises ShowActiveColumn because the include-inactive setting may have changed.
        /// ReturnToView(null) then refetches, so the new filter is applied while the current
        /// selection is kept.
        /// </summary>
        public override void OnFilterChanged(LookupFilterDTO filter)
        {
            base.OnFilterChanged(filter);
            RaisePropertyChanged(() => ShowActiveColumn);
            ReturnToView(null);
        }

        /// <summary>
        /// Clears the flag so the next activation rebuilds the lists and defaults instead of
        /// keeping the old selection.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            _returnToView = false;
            base.OnViewDeactivated();
        }

        #endregion

        #region Small View Models

        /// <summary>
        /// One selectable list type: the text shown, the lookup type it fetches, and the area it
        /// belongs to. PopulateSelectedTitleList filters on TitleFunction.
        /// </summary>
        public class TitleViewModel : ViewModel
        {
            private string _titleDescripton;
            private LookupFunctionalAreaEnum _function;
            private LookupTypeEnum _title;

            public TitleViewModel(string description, LookupTypeEnum title, LookupFunctionalAreaEnum function)
            {
                _titleDescripton = description;
                _function = function;
                _title = title;
            }

            public string TitleDescription
            {
                get { return _titleDescripton; }
                set
                {
                    if (_titleDescripton != value)
                    {
                        _titleDescripton = value;
                        RaisePropertyChanged(() => TitleDescription);
                    }
                }
            }

            public LookupTypeEnum TitleEnum
            {
                get { return _title; }
                set
                {
                    if (_title != value)
                    {
                        _title = value;
                        RaisePropertyChanged(() => TitleEnum);
                    }
                }
            }

            public LookupFunctionalAreaEnum TitleFunction
            {
                get { return _function; }
                set
                {
                    if (_function != value)
                    {
                        _function = value;
                        RaisePropertyChanged(() => TitleFunction);
                    }
                }
            }
        }

        /// <summary>
        /// One selectable functional area: the text shown and the area value that SelectedFunction
        /// takes when it is chosen.
        /// </summary>
        public class FunctionViewModel : ViewModel
        {
            private string _functionDescripton;
            private LookupFunctionalAreaEnum _function;

            public FunctionViewModel(string description, LookupFunctionalAreaEnum function)
            {
                _functionDescripton = description;
                _function = function;
            }

            public string FunctionDescription
            {
                get { return _functionDescripton; }
                set
                {
                    if (_functionDescripton != value)
                    {
                        _functionDescripton = value;
                        RaisePropertyChanged(() => FunctionDescription);
                    }
                }
            }

            public LookupFunctionalAreaEnum FunctionEnum
            {
                get { return _function; }
                set
                {
                    if (_function != value)
                    {
                        _function = value;
                        RaisePropertyChanged(() => FunctionEnum);
                    }
                }
            }
        }

        #endregion
    }
}
