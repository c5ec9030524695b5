/*
 * Runs the autoclave area screen. When the screen is navigated to, it fills the top, scan, centre
 * and priority regions with child views, and it deactivates them again when it is left. Each
 * toolbar command opens a view in PopupRegion; most go through the base class's operator-scan
 * navigation with a permission, and some pass a query of parameters. Visibility flags read boolean
 * settings or licence flags each time they are read, and the group flags OR them together. The
 * priority-grid choice is stored in AuthorizationService.PriorityGridDisplayType, and
 * ShowPriorityGridType swaps the priority region views to match it.
 */
namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq.Expressions;
    using System.Windows.Input;

    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Client.Modules.CrossModule.ViewModels;
    using SyvaVan.Client.Modules.CrossModule.Views;
    using SyvaVan.Common;
    using SyvaVan.Common.Enums;
    using SyvaVan.Common.Requests.Admin;
    using SyvaVan.Common.Responses.Admin;

    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;

    /// <summary>
    /// Exported to MEF under the interface. NonShared gives each import a fresh instance, and
    /// KeepAlive=false lets Prism remove the view from its region once it is deactivated, so no
    /// state in these fields survives leaving the area.
    /// </summary>
    [Export(typeof(IAutoclaveAreaViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [RegionMemberLifetime(KeepAlive = false)]
    public class AutoclaveAreaViewModel : NavigationAwareViewModel, IAutoclaveAreaViewModel
    {
        #region Fields

        /// <summary>
        /// Every command is built once in the constructor and is exposed only through a read-only
        /// ICommand property for binding.
        /// </summary>
        readonly DelegateCommand _locateCommand;
        readonly DelegateCommand _activeAutoclavesCommand;
        readonly DelegateCommand _editCycleNumbersCommand;
        readonly DelegateCommand _extraProcessCommand;
        readonly DelegateCommand _todayReportCommand;
        readonly DelegateCommand _resetCycleCommand;
        readonly DelegateCommand _activeAutoclaveTrolleyCommand;
        readonly DelegateCommand _packExtraProcessCommand;
        readonly DelegateCommand _packExternalDeconSendCommand;
        readonly DelegateCommand _packExternalDeconReturnCommand;
        readonly DelegateCommand _outOfServiceCommand;
        readonly DelegateCommand _returnToServiceCommand;
        readonly DelegateCommand _cycleHistoryCommand;

        /// <summary>
        /// Computed in OnNavigatedToView from the booking licence and the
        /// ShowInConformancesByDefault setting, and read through ShowPriorityGridOptions.
        /// </summary>
        bool _showPriorityGridOptions;
        /// <summary>
        /// Computed in OnNavigatedToView as the exclusive OR of the same two inputs, and read
        /// through ShowPriorityToggle.
        /// </summary>
        bool _showPriorityToggle;
        /// <summary>
        /// Backing field for the alternative-grid toggle; OnNavigatedToView writes it directly,
        /// while bound changes go through the IsAlternativePriorityGrid setter.
        /// </summary>
        bool _isAlternativePriorityGrid;
        /// <summary>
        /// Filled only from the response callback in CheckForResetCycleMachines, so it stays false
        /// until that response arrives.
        /// </summary>
        private bool _isResetCycleNumberVisible;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The constructor takes no parameters, so the imported CommonViewModel property is set
        /// only after construction and cannot be used here.
        /// </summary>
        [ImportingConstructor]
        public AutoclaveAreaViewModel()
            : base()
        {
            _locateCommand = new DelegateCommand(Locate);
            _activeAutoclavesCommand = new DelegateCommand(ActiveAutoclaves);
            _editCycleNumbersCommand = new DelegateCommand(EditCycleNumbers);
            // Prism calls the can-execute delegates when CanExecute is queried; CanExtraProcess,
            // CanSetOutOfService and CanReturnToService always return true, while CanTodayReport
            // follows the calendar setting.
            _extraProcessCommand = new DelegateCommand(ExtraProcess, CanExtraProcess);
            _todayReportCommand = new DelegateCommand(TodayReport, CanTodayReport);
            _resetCycleCommand = new DelegateCommand(ResetCycleNumber);
            _activeAutoclaveTrolleyCommand = new DelegateCommand(ActiveAutoclaveTrolley);
            _packExtraProcessCommand = new DelegateCommand(PackExtraProcess);
            _packExternalDeconSendCommand = new DelegateCommand(PackExternalDeconSend);
            _packExternalDeconReturnCommand = new DelegateCommand(PackExternalDeconReturn);
            _outOfServiceCommand = new DelegateCommand(SetOutOfService, CanSetOutOfService);
            _returnToServiceCommand = new DelegateCommand(SetReturnToService, CanReturnToService);
            _cycleHistoryCommand = new DelegateCommand(CycleHistory);
        }

        #endregion Constructors

        #region Properties

        #region Commands
        public ICommand ResetCycleCommand { get { return _resetCycleCommand; } }
        public ICommand LocateCommand { get { return _locateCommand; } }

        public ICommand ActiveAutoclavesCommand { get { return _activeAutoclavesCommand; } }

        public ICommand EditCycleNumbersCommand { get { return _editCycleNumbersCommand; } }

        public ICommand ExtraProcessCommand { get { return _extraProcessCommand; } }

        public ICommand TodayReportCommand { get { return _todayReportCommand; } }

        public ICommand ActiveAutoclaveTrolleyCommand { get { return _activeAutoclaveTrolleyCommand; } }

        public ICommand PackExtraProcessCommand { get { return _packExtraProcessCommand; } }

        public ICommand PackExternalDeconSendCommand { get { return _packExternalDeconSendCommand; } }

        public ICommand PackExternalDeconReturnCommand { get { return _packExternalDeconReturnCommand; } }

        public ICommand OutOfServiceCommand { get { return _outOfServiceCommand; } }

        public ICommand ReturnToServiceCommand { get { return _returnToServiceCommand; } }
        public ICommand CycleHistoryCommand { get { return _cycleHistoryCommand; } }
        #endregion Commands

        #region Import
        [Import]
        public ICommonViewModel CommonViewModel { get; set; }
        #endregion Import

        #region Visibility properties
        /// <summary>
        /// The setter has no equality check, so every assignment raises both notifications.
        /// </summary>
        public bool IsResetCycleNumberVisible
        {
            get
            {
                return _isResetCycleNumberVisible;
            }
            set
            {
                _isResetCycleNumberVisible = value;
                // IsDetailsGroupAllowed depends on this flag, so it is notified too; otherwise the
                // details group would not appear when the server response turns the flag on.
                RaisePropertyChanged(() => IsResetCycleNumberVisible);
                RaisePropertyChanged(() => IsDetailsGroupAllowed);
            }
        }

        /// <summary>
        /// This flag and the other setting-backed flags below query SettingService on every get and
        /// raise no change notification, so a bound control picks up a new value only when it reads
        /// the property again.
        /// </summary>
        public bool IsLocateAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.AutoclaveArea_ShowLocateButton);
            }
        }
        public bool IsTemporaryPriorityAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.AutoclaveArea_ShowTemporaryPriorityButton);
            }
        }
        public bool IsPermanentPriorityAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.AutoclaveArea_ShowPermanentPriorityButton);
            }
        }
        public bool IsRemovePriorityAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.AutoclaveArea_ShowRemovePriorityButton);
            }
        }
        public bool IsMissingAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.AutoclaveArea_ShowMissingButton);
            }
        }
        public bool IsNonConformAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.AutoclaveArea_ShowNonConformingButton);
            }
        }
        public bool IsMessageAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.AutoclaveArea_ShowMessageSendButton);
            }
        }
        public bool IsEditCommentsAllowed
        {

            get
            {
                // Edit-comments visibility is controlled by the message-view button setting, not
                // by a separate comments setting.
                return SettingService.GetBooleanSetting(SettingEnum.AutoclaveArea_ShowMessageViewButton);
            }
        }
        public bool IsAssistAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.AutoclaveArea_ShowAssistButton);
            }
        }
        public bool IsTodayReportAllowed
        {
            get
            {
                // Reads the same setting that CanTodayReport and the TodayReport guard check.
                return SettingService.GetBooleanSetting(SettingEnum.AutoclaveArea_ShowCalendarButton);
            }
        }
        public bool IsTheatreGroupSummaryAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.OTGroupSummaryEnabled);
            }
        }
        public bool IsMachineCycleContentReportAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.EnableMachineCycleContentReport);
            }
        }

        /// <summary>
        /// Lock Group
        /// </summary>
        public bool IsLockGroupAllowed
        {
            get
            {
                // The lock group shows when at least one of its two buttons is enabled.
                return IsLockAllowed || IsUnlockAllowed;
            }
        }

        public bool IsLockAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.AutoclaveArea_ShowLockButton);
            }
        }

        public bool IsUnlockAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.AutoclaveArea_ShowUnlockButton);
            }
        }

        /// <summary>
        /// Priority Group
        /// </summary>
        public bool IsPriorityGroupAllowed
        {
            get
            {
                // The priority group shows when any of the permanent, temporary or remove buttons
                // is enabled.
                return IsPermanentPriorityAllowed || IsTemporaryPriorityAllowed || IsRemovePriorityAllowed;
            }
        }

        /// <summary>
        /// Functions Group
        /// </summary>
        public bool IsFunctionsGroupAllowed
        {
            get
            {
                // True if any member is true. HasStockModule is a licence flag, so a stock licence
                // alone shows the functions group even when every button setting here is off.
                return IsLocateAllowed
                    || IsMissingAllowed
                    || IsLockGroupAllowed
                    || IsPriorityGroupAllowed
                    || HasStockModule
                    ||IsPackExtraProcessAllowed
                    ||IsPackExternalDeconAllowed;
            }
        }

        /// <summary>
        /// Autoclave Group
        /// </summary>
        public bool IsMachineFunctionsGroupAllowed
        {
            get
            {
                // IsExtraProcessAllowed always returns true, so this group is always shown
                // whatever the cycle-history setting is.
                return IsExtraProcessAllowed || IsCycleHistoryAllowed;
            }
        }

        /// <summary>
        /// Message Group
        /// </summary>
        public bool IsMessageGroupAllowed
        {
            get
            {
                return IsMessageAllowed;
            }
        }

        /// <summary>
        /// Details Group
        /// </summary>
        public bool IsDetailsGroupAllowed
        {
            get
            {
                // Combines two settings with the server-derived reset flag. For example, with both
                // settings off the group is hidden at first and appears once the reset-machine
                // response reports true.
                return IsEditCommentsAllowed || IsEditCycleNumbersAllowed || IsResetCycleNumberVisible;
            }
        }
        public bool IsExtraProcessAllowed //This should always be enabled in the area
        {
            get
            {
                return true;
            }
        }
        public bool IsCycleHistoryAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.AutoclaveArea_ShowCycleHistoryButton);
            }
        }
        public bool IsPackExtraProcessAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.AutoclaveArea_ShowPackExtraProcessButton);
            }
        }
        public bool IsPackExternalDeconAllowed
        {
            get
            {
                // Both conditions are required: the implant function must be present and the
                // setting must be on, otherwise both external decon buttons are hidden.
                return AuthorizationService.HasImplantFunction && SettingService.GetBooleanSetting(SettingEnum.AutoclaveArea_ShowPackExternalDeconButton);
            }
        }
        public bool HasStockModule
        {
            get
            {
                // Comes from licensing, not from a setting, and feeds IsFunctionsGroupAllowed.
                return AuthorizationService.IsStockModuleLicenced;
            }
        }

        public bool IsBookingAvailable
        {
            get
            {
                return AuthorizationService.IsBookingModuleLicenced;
            }
        }
        public bool IsTrolleyButtonsVisible
        {
            get
            {
                // Also decides in OnNavigatedToView whether the centre region gets the trolley
                // view.
                return SettingService.GetBooleanSetting(SettingEnum.ShowAutoclaveTrolleyButtons);
            }
        }

        public bool IsEditCycleNumbersAllowed
        {
            get
            {
                // Cycle-number editing is controlled by the ModuleBackloadEnabled setting.
                return SettingService.GetBooleanSetting(SettingEnum.ModuleBackloadEnabled);
            }
        }
        #endregion

        #endregion Properties

        #region Methods

        private void Locate()
        {
            // Opens quick find through plain navigation, with no operator scan or permission.
            NavigateToView("PopupRegion", "QuickFindView");
        }

        private void ActiveAutoclaves()
        {
            // Passes the permission that guards this popup to the base operator-scan navigation
            // helper; the cycle and trolley popups below follow the same pattern.
            NavigateToViewWithOperatorScan("PopupRegion", "ActiveAutoclavesView", PermissionEnum.AutoclaveArea_ActiveAutoclaves_UserConfirm);
        }

        private void ActiveAutoclaveTrolley()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "ActiveAutoclaveTrolleyView", PermissionEnum.AutoclaveArea_ActiveAutoclaveTrolley_UserConfirm);
        }

        private void EditCycleNumbers()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "AutoclaveCycleManagementView", PermissionEnum.EditCycleNumber_UserConfirm);
        }

        private void ResetCycleNumber()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "AutoclaveCycleResetManagementView", PermissionEnum.ResetCycleNumberManagement_UserConfirm);
        }

        private void CycleHistory()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "AutoclaveCycleHistoryManagementView", PermissionEnum.AutoclaveCycleHistory_UserConfirm);
        }

        private bool CanExtraProcess()
        {
            return true;
        }
        private void ExtraProcess()
        {
            // The query carries Process=ExtraProcess to SelectAutoclaveView as a navigation
            // parameter.
            UriQuery context = new UriQuery();
            context.Add("Process", "ExtraProcess");
            NavigateToViewWithOperatorScan("PopupRegion", "SelectAutoclaveView", PermissionEnum.SelectAutoclave_UserConfirm, context);
        }

        private void PackExtraProcess()
        {
            UriQuery context = new UriQuery();
            context.Add("FromFunction", "Autoclave");
            // SearchFunction is the enum member's name as a string. PackSearchResultView is opened
            // by three commands in this class, and each sets a different SearchFunction value.
            context.Add("SearchFunction", PackSearchFunctionTypeEnum.PackExtraProcess.ToString());

            NavigateToViewWithOperatorScan("PopupRegion", "PackSearchResultView", PermissionEnum.PackSearchResults_UserConfirm, context);
        }

        private bool CanSetOutOfService()
        {
            return true;
        }
        private void SetOutOfService()
        {
            UriQuery context = new UriQuery();
            context.Add("Process", "OutOfService");
            // Out-of-service and return-to-service open the same view; only the Process value and
            // the permission differ.
            NavigateToViewWithOperatorScan("PopupRegion", "AutoclaveOutOfServiceView", PermissionEnum.AutoclaveOutOfService_UserConfirm, context);
        }

        private bool CanReturnToService()
        {
            return true;
        }
        private void SetReturnToService()
        {
            UriQuery context = new UriQuery();
            context.Add("Process", "ReturnToService");
            NavigateToViewWithOperatorScan("PopupRegion", "AutoclaveOutOfServiceView", PermissionEnum.AutoclaveReturnToService_UserConfirm, context);
        }

        private void PackExternalDeconSend()
        {
            UriQuery context = new UriQuery();
            context.Add("FromFunction", "Autoclave");
            context.Add("SearchFunction", PackSearchFunctionTypeEnum.PackExternalDeconSend.ToString());

            // The send and return commands share this view, FromFunction value and permission;
            // only SearchFunction tells them apart.
            NavigateToViewWithOperatorScan("PopupRegion",
                                            "PackSearchResultView",
                                            PermissionEnum.SendPackByImplant_UserConfirm,
                                            context);
        }

        /// <summary>
        /// modal pack search read Received or Disposed Implants packs from CSSD for packs that were not returned back into implant area.
        /// </summary>
        private void PackExternalDeconReturn()
        {
            UriQuery context = new UriQuery();
            context.Add("FromFunction", "Autoclave");
            context.Add("SearchFunction", PackSearchFunctionTypeEnum.PackExternalDeconReturn.ToString());

            NavigateToViewWithOperatorScan("PopupRegion",
                                            "PackSearchResultView",
                                            PermissionEnum.SendPackByImplant_UserConfirm,
                                            context);
        }

        private bool CanTodayReport()
        {
            return SettingService.GetBooleanSetting(SettingEnum.AutoclaveArea_ShowCalendarButton);
        }
        private void TodayReport()
        {
            // Repeats the can-execute check, so a direct call while the calendar setting is off
            // throws InvalidOperationException instead of opening the report.
            if (!CanTodayReport())
            {
                throw new InvalidOperationException();
            }

            UriQuery context = new UriQuery();
            // Passes the machine type as a string so the shared daily report view knows to show
            // autoclaves.
            context.Add("MachineType", TrackedEntityTypeEnum.Autoclave.ToString());
            NavigateToView("PopupRegion", "DailyMachineReportView", context);
        }

        protected override void OnViewDeactivated()
        {
            // Calls the base first, then deactivates all five regions this view model fills, so
            // none of the child views stay active after the area is left.
            base.OnViewDeactivated();

            DeactivateViewsInRegion("AutoclaveTopDisplayRegion");
            DeactivateViewsInRegion("AutoclaveCentreDisplayRegion");
            DeactivateViewsInRegion("AutoclaveScanDisplayRegion");
            DeactivateViewsInRegion("AutoclavePriorityDisplayRegion");
            DeactivateViewsInRegion("AutoclavePrioritySummaryDisplayRegion");
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            // Order matters here. The base call and module notification come first, then the fixed
            // regions are filled, then the priority flags and stored grid type are settled before
            // ShowPriorityGridType reads them.
            base.OnNavigatedToView(navigationContext, callback);

            AuthorizationService.OnModuleLoaded(ModuleEnum.Autoclave);

            NavigateToView("AutoclaveTopDisplayRegion", "AutoclaveView");

            NavigateToView("AutoclaveScanDisplayRegion", "AutoclaveAreaScanView");

            // When the trolley setting is off, the centre region is left empty.
            if (IsTrolleyButtonsVisible)
            {
                NavigateToView("AutoclaveCentreDisplayRegion", "AutoclaveTrolleysView");
            }

            // Grid options are shown if either input is true.
            _showPriorityGridOptions = AuthorizationService.IsBookingModuleLicenced || SettingService.GetBooleanSetting(SettingEnum.ShowInConformancesByDefault);
            // With XOR, the toggle shows only when exactly one input is true. For example, a
            // booking licence with the setting also on gives options true and toggle false.
            _showPriorityToggle = AuthorizationService.IsBookingModuleLicenced ^ SettingService.GetBooleanSetting(SettingEnum.ShowInConformancesByDefault);
            
            // The alternative grid stays on only if options are allowed and a non-None type is
            // already stored. Otherwise the stored type is reset to None, which selects the
            // default grid.
            if (_showPriorityGridOptions && AuthorizationService.PriorityGridDisplayType != PriorityGridDisplayTypeEnum.None)
            {
                // Assigning the field directly skips the setter's SetPriorityGrid call, which
                // would overwrite the stored display type; the views are rebuilt once below
                // instead.
                _isAlternativePriorityGrid = true;
                RaisePropertyChanged(() => IsAlternativePriorityGrid);
            }
            else
            {
                _isAlternativePriorityGrid = false;
                RaisePropertyChanged(() => IsAlternativePriorityGrid);
                AuthorizationService.PriorityGridDisplayType = PriorityGridDisplayTypeEnum.None;
            }

            // Rebuilds the priority regions from whatever display type is now stored.
            ShowPriorityGridType();

            // Runs last; the reset and details visibility change only when the response callback
            // fires.
            CheckForResetCycleMachines();
        }

        private void ShowBookingGrid()
        {
            // The booking grid is the only case that fills the summary region as well as the main
            // priority region.
            NavigateToView("AutoclavePriorityDisplayRegion", "BookedPackPriorityView");
            NavigateToView("AutoclavePrioritySummaryDisplayRegion", "BookedPackPrioritySummaryView");
        }

        private void ShowPriorityGrid()
        {
            NavigateToView("AutoclavePriorityDisplayRegion", "ModulePackPriorityView");
        }

        private void ShowPacksInAreaGrid()
        {
            NavigateToView("AutoclavePriorityDisplayRegion", "ModulePacksInAreaView");
        }

        private void CheckForResetCycleMachines()
        {
            // Asks the data service about machine-type entities. The callback assigns through the
            // property so that the reset and details group notifications are raised.
            DataService.DispatchRequest<GetCycleResetMachineRequest, CycleResetMachineResponse>(
            new GetCycleResetMachineRequest()
            {
                FunctionType = TrackedEntityTypeEnum.Machine
            },
            (response) =>
            {
                IsResetCycleNumberVisible = response.AnyCycleResetMachine;
            });
        }

        #region UI Properties

        public bool ShowPriorityGridOptions { get { return _showPriorityGridOptions; } }

        public bool ShowPriorityToggle { get { return _showPriorityToggle; } }

        /// <summary>
        /// The selection is held on AuthorizationService rather than in this non-shared instance,
        /// so it is read back on the next navigation. Setting the value it already has does
        /// nothing.
        /// </summary>
        public PriorityGridDisplayTypeEnum SelectedPriorityGridType
        {
            get
            {
                return AuthorizationService.PriorityGridDisplayType;
            }
            set
            {
                if (AuthorizationService.PriorityGridDisplayType != value)
                {
                    AuthorizationService.PriorityGridDisplayType = value;

                    RaisePropertyChanged(() => SelectedPriorityGridType);

                    ShowPriorityGridType();
                }
            }
        }

        public bool IsAlternativePriorityGrid
        {
            get
            {
                return _isAlternativePriorityGrid;
            }
            set
            {
                // Acts only on a real change: it stores the value, remaps the stored grid type and
                // swaps the views, then notifies.
                if (_isAlternativePriorityGrid != value)
                {
                    _isAlternativePriorityGrid = value;
                    SetPriorityGrid(value);
                    RaisePropertyChanged(() => IsAlternativePriorityGrid);
                }
            }
        }

        private void SetPriorityGrid(bool isAlternativePriorityGrid)
        {
            // Turning the toggle off stores None. Turning it on stores BookingOrderGrid with a
            // booking licence, and PacksInAreaGrid without one.
            if (!isAlternativePriorityGrid)
            {
                AuthorizationService.PriorityGridDisplayType = PriorityGridDisplayTypeEnum.None;
            }
            else
            {
                if (AuthorizationService.IsBookingModuleLicenced)
                {
                    AuthorizationService.PriorityGridDisplayType = PriorityGridDisplayTypeEnum.BookingOrderGrid;
                }
                else
                {
                    AuthorizationService.PriorityGridDisplayType = PriorityGridDisplayTypeEnum.PacksInAreaGrid;
                }
            }

            // Rebuilds the regions right away so the displayed grid matches the newly stored type.
            ShowPriorityGridType();
        }


        private void ShowPriorityGridType()
        {
            // The main region is cleared first so the new grid replaces the old one.
            DeactivateViewsInRegion("AutoclavePriorityDisplayRegion");

            // The summary region is cleared in every case except booking, where ShowBookingGrid
            // refills it. None and any unmatched value fall to the default pack priority grid.
            switch (AuthorizationService.PriorityGridDisplayType)
            {
                case PriorityGridDisplayTypeEnum.BookingOrderGrid:
                    ShowBookingGrid();
                    break;

                case PriorityGridDisplayTypeEnum.PacksInAreaGrid:
                    DeactivateViewsInRegion("AutoclavePrioritySummaryDisplayRegion");
                    ShowPacksInAreaGrid();
                    break;

                default:
                    DeactivateViewsInRegion("AutoclavePrioritySummaryDisplayRegion");
                    ShowPriorityGrid();
                    break;
            }
        }

        #endregion

        #endregion Methods
    }
}
