/*
 * Backs the wash area screen by exposing commands that each open a popup view, and boolean flags
 * that read settings and authorization rights so the view can show or hide single functions and
 * whole button groups. Most commands go through NavigateToViewWithOperatorScan with a permission
 * array, while Locate and TodayReport navigate directly. When the view is navigated to, it fills
 * the top, scan and optionally centre regions, works out the priority grid options from the
 * booking licence and a setting, and shows the matching priority grid. It then sends two
 * asynchronous requests whose callbacks set the reset-cycle and tunnel-washer flags. The selected
 * priority grid type is read from and written to AuthorizationService.PriorityGridDisplayType
 * rather than held in a field here.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    /// <summary>
    /// Washer Arrivals and Returns
    /// </summary>    
    [Export(typeof(IWashAreaViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class WashAreaViewModel: NavigationAwareViewModel, IWashAreaViewModel
    {
        /// <summary>
        /// Each command is built once in the constructor and handed out through a read-only
        /// ICommand property. Only _activeChambersCommand has RaiseCanExecuteChanged called in this
        /// class, when HasTunnelWashers changes; the other can-execute delegates are re-evaluated
        /// only when a caller asks for them.
        /// </summary>
        private readonly DelegateCommand _arrivalsCommand;
        private readonly DelegateCommand _returnsCommand;
        private readonly DelegateCommand _returnsWithLocationCommand;
        private readonly DelegateCommand _createWorkOrderCommand;
        private readonly DelegateCommand _locateCommand;
        private readonly DelegateCommand _activeWashersCommand;
        private readonly DelegateCommand _activeChambersCommand;
        private readonly DelegateCommand _editCycleNumbersCommand;
        private readonly DelegateCommand _setCheckingCommand;
        private readonly DelegateCommand _extraProcessCommand;
        private readonly DelegateCommand _outOfServiceCommand;
        private readonly DelegateCommand _returnToServiceCommand;
        private readonly DelegateCommand _cycleHistoryCommand;
        private readonly DelegateCommand _todayReportCommand;
        private readonly DelegateCommand _manualWashCommand;
        private readonly DelegateCommand _inspectionCommand;
        private readonly DelegateCommand _resetCycleCommand;
        private readonly DelegateCommand _activeWasherCartCommand;
        private readonly DelegateCommand _scopeCheckCommand;
        private readonly DelegateCommand _resetTrolleyCommand;
        private readonly DelegateCommand _packExtraProcessCommand;
        private readonly DelegateCommand _packExternalDeconSendCommand;
        private readonly DelegateCommand _packExternalDeconReturnCommand;
        private readonly DelegateCommand _buildPackCommand;

        /// <summary>
        /// Set from the AreTunnelWashersInSiteRequest callback, so it stays false until that
        /// response arrives.
        /// </summary>
        private bool _hasTunnelWashers;
        /// <summary>
        /// Computed in OnNavigatedToView as booking licence OR the priority grid options setting.
        /// </summary>
        private bool _showPriorityGridOptions;
        /// <summary>
        /// Computed in OnNavigatedToView as booking licence XOR the same setting, so it is true
        /// only when exactly one of them is true.
        /// </summary>
        private bool _showPriorityToggle;
        /// <summary>
        /// Tracks whether a priority grid other than the default is shown. OnNavigatedToView writes
        /// it directly, bypassing the setter, so that SetPriorityGrid does not run again.
        /// </summary>
        private bool _isAlternativePriorityGrid;
        /// <summary>
        /// Set from the GetCycleResetMachineRequest callback through the IsResetCycleNumberVisible
        /// setter.
        /// </summary>
        private bool _isResetCycleNumberVisible;

        /// <summary>
        /// Initializes a new instance of the <see cref="WashAreaViewModel"/> class.
        /// </summary>
        [ImportingConstructor]
        public WashAreaViewModel()
        {
            // Commands given a can-execute delegate are guarded twice: the bound control asks the
            // delegate, and several handlers call it again and throw if it returns false.
            _arrivalsCommand = new DelegateCommand(WasherArrivals, CanWasherArrivals);
            _returnsCommand = new DelegateCommand(WasherReturns, CanWasherReturns);
            _returnsWithLocationCommand = new DelegateCommand(WasherReturnsWithLocation, CanWasherReturnsWithLocation);
            _createWorkOrderCommand = new DelegateCommand(CreateWorkOrder, CanCreateWorkOrder);
            _locateCommand = new DelegateCommand(Locate);
            _activeWashersCommand = new DelegateCommand(ActiveWashers);
            _activeChambersCommand = new DelegateCommand(ActiveChambers, CanActiveChambers);
            _editCycleNumbersCommand = new DelegateCommand(EditCycleNumbers);
            _setCheckingCommand = new DelegateCommand(SetChecking, CanSetCheck);
            _extraProcessCommand = new DelegateCommand(ExtraProcess, CanExtraProcess);
            _todayReportCommand = new DelegateCommand(TodayReport, CanTodayReport);
            _inspectionCommand = new DelegateCommand(Inspection, CanInspect);
            _manualWashCommand = new DelegateCommand(ManualWash, CanManualWash);
            _resetCycleCommand = new DelegateCommand(ResetCycleNumbers);
            _activeWasherCartCommand = new DelegateCommand(ActiveWasherCart);
            _scopeCheckCommand = new DelegateCommand(ScopeCheck, CanScopeCheck);
            _resetTrolleyCommand = new DelegateCommand(ResetTrolley);            
            _packExtraProcessCommand = new DelegateCommand(PackExtraProcess);
            _packExternalDeconSendCommand = new DelegateCommand(PackExternalDeconSend);
            _packExternalDeconReturnCommand = new DelegateCommand(PackExternalDeconReturn);            
            _buildPackCommand = new DelegateCommand(BuildPack);
            _outOfServiceCommand = new DelegateCommand(SetOutOfService, CanSetOutOfService);
            _returnToServiceCommand = new DelegateCommand(SetReturnToService, CanReturnToService);
            _cycleHistoryCommand = new DelegateCommand(CycleHistory);            
        }

        /// <summary>
        /// Every command property returns the same instance on each get, so bindings never need a
        /// change notification for them.
        /// </summary>
        public ICommand ArrivalsCommand { get { return _arrivalsCommand; } }

        public ICommand ReturnsCommand { get { return _returnsCommand; } }

        public ICommand ReturnsWithLocationCommand { get { return _returnsWithLocationCommand; } }

        public ICommand CreateWorkOrderCommand { get { return _createWorkOrderCommand; } }
        
        public ICommand TodayReportCommand { get { return _todayReportCommand; } }

        public ICommand ManualWashCommand { get { return _manualWashCommand; } }

        /// <summary>
        /// Gets the inspection command.
        /// </summary>
        /// <value>
        /// The inspection command.
        /// </value>
        public ICommand InspectionCommand { get { return _inspectionCommand; } }

        public ICommand LocateCommand { get { return _locateCommand; } }
        
        public ICommand ActiveWashersCommand { get { return _activeWashersCommand; } }

        public ICommand ActiveChambersCommand { get { return _activeChambersCommand; } }
        
        public ICommand EditCycleNumbersCommand { get { return _editCycleNumbersCommand; } }

        public ICommand ResetCycleCommand { get { return _resetCycleCommand; } }

        public ICommand ActiveWasherCartCommand { get { return _activeWasherCartCommand; } }

        public ICommand ScopeCheckCommand { get { return _scopeCheckCommand; } }

        /// <summary>
        /// Gets the reset trolley command.
        /// </summary>
        /// <value>
        /// The reset trolley command.
        /// </value>
        public ICommand ResetTrolleyCommand { get { return _resetTrolleyCommand; } }

        /// <summary>
        /// Gets the extra process command.
        /// </summary>
        /// <value>
        /// The extra process command.
        /// </value>
        public ICommand ExtraProcessCommand { get { return _extraProcessCommand; } }

        /// <summary>
        /// Gets the pack extra process command.
        /// </summary>
        /// <value>
        /// The pack extra process command.
        /// </value>
        public ICommand PackExtraProcessCommand { get { return _packExtraProcessCommand; } }

        /// <summary>
        /// Gets the pack external decon send command.
        /// </summary>
        /// <value>
        /// The pack external decon send command.
        /// </value>
        public ICommand PackExternalDeconSendCommand { get { return _packExternalDeconSendCommand; } }

        /// <summary>
        /// Gets the pack external decon return command.
        /// </summary>
        /// <value>
        /// The pack external decon return command.
        /// </value>
        public ICommand PackExternalDeconReturnCommand { get { return _packExternalDeconReturnCommand; } }

        /// <summary>
        /// Gets the pack build command.
        /// </summary>
        /// <value>
        /// The pack build command.
        /// </value>
        public ICommand BuildPackCommand { get { return _buildPackCommand; } }
        
        /// <summary>
        /// Gets the out of service command.
        /// </summary>
        /// <value>
        /// The out of service command.
        /// </value>
        public ICommand OutOfServiceCommand { get { return _outOfServiceCommand; } }
        
        /// <summary>
        /// Gets the cycle history command.
        /// </summary>
        /// <value>
        /// The cycle history command.
        /// </value>
        public ICommand CycleHistoryCommand { get { return _cycleHistoryCommand; } }

        /// <summary>
        /// Gets the return to service command.
        /// </summary>
        /// <value>
        /// The return to service command.
        /// </value>
        public ICommand ReturnToServiceCommand { get { return _returnToServiceCommand; } }
        

        /// <summary>
        /// Filled by MEF property injection after the importing constructor has run, so it cannot
        /// be used inside the constructor.
        /// </summary>
        [Import]
        public ICommonViewModel CommonViewModel { get; set; }

        /// <summary>
        /// Group flags OR together the flags of their members, so a group shows if any one member
        /// is allowed. For example, with arrivals and returns off but ward returns on, this is
        /// still true.
        /// </summary>
        public bool IsReturnsGroupAllowed { get { return IsArrivalsAllowed || IsReturnsAllowed || IsWardProcedureAllowed; } }
        /// <summary>
        /// Combines single flags with the nested lock and priorities group flags. Turning off one
        /// setting hides the group only if every other member is also false.
        /// </summary>
        public bool IsFunctionsGroupAllowed { get { return IsLocateAllowed || IsMissingAllowed || IsLockGroupAllowed || IsPrioritiesGroupAllowed || IsNonConformAllowed || IsAssistAllowed || IsWorkOrderAllowed || IsSetCheckingAllowed || IsPackExtraProcessAllowed || IsPackExternalDeconAllowed || IsBuildPackAllowed || IsTagLabelPrintingAllowed; } }
        /// <summary>
        /// IsExtraProcessAllowed is constant true, so this group flag is always true.
        /// </summary>
        public bool IsMachineFunctionsGroupAllowed { get { return IsExtraProcessAllowed || IsCycleHistoryAllowed; } }        
        /// <summary>
        /// These getters read the setting on every get and raise no change notification, so a
        /// binding sees a changed setting only when it reads the property again.
        /// </summary>
        public bool IsArrivalsAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaArrivalsAllowed); } }
        public bool IsReturnsAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaReturnsAllowed); } }
        public bool IsWardProcedureAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaWardReturnsAllowed); } }
        public bool IsLocateAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaLocateAllowed); } }
        /// <summary>
        /// True if either the lock setting or the unlock setting is on.
        /// </summary>
        public bool IsLockGroupAllowed { get { return IsLockAllowed || IsUnlockAllowed; } }
        public bool IsLockAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaLockAllowed); } } 
        public bool IsUnlockAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaUnLockAllowed); } }
        /// <summary>
        /// True if any of the temporary, permanent or remove priority settings is on.
        /// </summary>
        public bool IsPrioritiesGroupAllowed { get { return IsTemporaryPriorityAllowed || IsPermanentPriorityAllowed || IsRemovePriorityAllowed; } }
        public bool IsTemporaryPriorityAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaTemporaryPriorityAllowed); } }
        public bool IsPermanentPriorityAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaPermanentPriorityAllowed); } }
        public bool IsRemovePriorityAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaRemovePriorityAllowed); } }
        public bool IsMissingAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaMissingAllowed); } }         
        public bool IsNonConformAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaNonConformAllowed); } }
        public bool IsMessageAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaMessageAllowed); } }
        public bool IsWorkOrderAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaWorkOrderAllowed); } }
        public bool IsPackExtraProcessAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaPackExtraProcessAllowed); } }
        /// <summary>
        /// Needs both the implant function right and the setting; either one being false hides the
        /// function.
        /// </summary>
        public bool IsPackExternalDeconAllowed { get { return AuthorizationService.HasImplantFunction && SettingService.GetBooleanSetting(SettingEnum.WashAreaPackExternalDeconAllowed); } }
        /// <summary>
        /// Depends only on the implant function right, with no setting involved.
        /// </summary>
        public bool IsBuildPackAllowed { get { return AuthorizationService.HasImplantFunction; } }
        /// <summary>
        /// Includes IsResetCycleNumberVisible, which changes when the asynchronous response
        /// arrives. That is why its setter also raises a change for this group.
        /// </summary>
        public bool IsDetailsGroupAllowed  { get { return IsEditCommentAllowed || IsEditCycleNumbersAllowed|| IsResetCycleNumberVisible; } }
        public bool IsEditCommentAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaEditCommentAllowed); } }
        public bool IsAssistAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaAssistAllowed); } }
        /// <summary>
        /// Uses the same test as CanSetCheck, so the flag and the command's can-execute agree.
        /// </summary>
        public bool IsSetCheckingAllowed { get { return AuthorizationService.HasSetCheckingFunction && SettingService.GetBooleanSetting(SettingEnum.WashAreaSetCheckingAllowed); } }
        public bool IsTodayReportAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaMachinesTodayAllowed); } }
        public bool IsTheatreGroupSummaryAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaTheatreGroupSummaryAllowed); } }
        /// <summary>
        /// Constant true, with no setting behind it.
        /// </summary>
        public bool IsExtraProcessAllowed { get { return true; } }
        public bool IsCycleHistoryAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaCycleHistoryAllowed); } }
        public bool IsManualWashAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaManualWashAllowed); } }
        public bool IsInspectionAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaInspectionAllowed); } }
        public bool IsCartAreaVisible { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaCartAreaVisible); } }
        public bool IsScopeCheckAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.ScopeCheckEnabled); } }
        public bool IsTagLabelPrintingAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaTagLabelPrintingAllowed); } }        
        /// <summary>
        /// The setter has no equality check, so every assignment raises both notifications.
        /// IsDetailsGroupAllowed is raised as well because it is derived from this value.
        /// </summary>
        public bool IsResetCycleNumberVisible 
        { 
            get { return _isResetCycleNumberVisible; }
            set
            {
                _isResetCycleNumberVisible = value;
                RaisePropertyChanged(() => IsResetCycleNumberVisible);
                RaisePropertyChanged(() => IsDetailsGroupAllowed);
            }
        }
        public bool IsMachineCycleContentReportAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.MachineCycleContentReportEnabled); } }


        /// <summary>
        /// True for admin rights, or when the system-level setting is on. This setting is read
        /// through GetSystemSetting&lt;bool&gt;, not GetBooleanSetting.
        /// </summary>
        public bool IsTrolleyResetVisible { get { return AuthorizationService.HasCaldaLiaAdminRights || SettingService.GetSystemSetting<bool>(SystemSettingEnum.TrolleyResetEnabled); } }
        
        /// <summary>
        /// The setter only acts when the value really changes. It raises can-execute on the active
        /// chambers command because CanActiveChambers returns this flag.
        /// </summary>
        public bool HasTunnelWashers
        {
            get { return _hasTunnelWashers; }
            set
            {
                if (_hasTunnelWashers != value)
                {
                    _hasTunnelWashers = value;
                    RaisePropertyChanged(() => HasTunnelWashers);
                    _activeChambersCommand.RaiseCanExecuteChanged();                    
                }
            }
        }
                
        /// <summary>
        /// Reads the same setting as IsArrivalsAllowed.
        /// </summary>
        private bool CanWasherArrivals()
        { return SettingService.GetBooleanSetting(SettingEnum.WashAreaArrivalsAllowed); }

        private void WasherArrivals()
        {
            // Rechecks the setting so that a direct Execute call made while arrivals are
            // disallowed fails with InvalidOperationException instead of opening the view.
            if (CanWasherArrivals() == false)
                throw new InvalidOperationException();
            // Opens ArrivalView in the popup region after an operator scan checked against
            // WasherOperator.
            NavigateToViewWithOperatorScan("PopupRegion", "ArrivalView", new[] { PermissionEnum.WasherOperator });
        }

        /// <summary>
        /// Returns true if can execute
        /// </summary>
        /// <returns></returns>
        private bool CanWasherReturns()
        { return SettingService.GetBooleanSetting(SettingEnum.WashAreaReturnsAllowed); }
        /// <summary>
        /// Under return menu
        /// </summary>
        private void WasherReturns()
        {
            if (CanWasherReturns() == false)
                throw new InvalidOperationException();
            // A SelectionType of None opens the pack return view without a prior location
            // selection.
            var parameters = new UriQuery() {{"SelectionType", "None"}};
            NavigateToViewWithOperatorScan("PopupRegion", "ReturnPackView", new[] { PermissionEnum.WasherOperator },parameters);                                  
        }

        /// <summary>
        /// Returns true if can execute
        /// </summary>
        /// <returns></returns>
        private bool CanWasherReturnsWithLocation()
        { return SettingService.GetBooleanSetting(SettingEnum.WashAreaWardReturnsAllowed); }
        /// <summary>
        /// Under return menu
        /// </summary>
        private void WasherReturnsWithLocation()
        {
            // Guarded by the ward returns setting, not the returns setting that guards
            // WasherReturns.
            if (CanWasherReturnsWithLocation() == false)
                throw new InvalidOperationException();
            // Goes to transfer point selection first, with a FunctionType that marks these as wash
            // room returns. It is checked against WardReturnOperator rather than WasherOperator.
            var parameters = new UriQuery() { { "SelectionType", "TransferPoint" }, { "FunctionType", "WashRoomReturns" } };
            NavigateToViewWithOperatorScan("PopupRegion", "SelectTransferPointView", new[] { PermissionEnum.WardReturnOperator }, parameters);            
        }

        private void Locate()
        {
            // Opens the quick find view with no operator scan and no parameters.
            NavigateToView("PopupRegion", "QuickFindView", null, null);
        }

        private bool CanCreateWorkOrder()
        { return SettingService.GetBooleanSetting(SettingEnum.WashAreaWorkOrderAllowed); }

        private void CreateWorkOrder()
        {
             // Same recheck-and-throw pattern as the other guarded handlers.
             if (CanCreateWorkOrder() == false)
                throw new InvalidOperationException();
            NavigateToViewWithOperatorScan("PopupRegion", "CreateWorkOrderView", new[] { PermissionEnum.CreateWorkOrder }); 
        }

        /// <summary>
        /// The EditCycleNumbers command has no can-execute delegate, so this setting is not checked
        /// when that command executes.
        /// </summary>
        public bool  IsEditCycleNumbersAllowed { get { return SettingService.GetBooleanSetting(SettingEnum.WashAreaEditCycleNumberAllowed); } }
        private void EditCycleNumbers()
        {
              // Requires an operator holding FunctionAdmin.
              NavigateToViewWithOperatorScan("PopupRegion", "WasherCycleManagementView", new[] { PermissionEnum.FunctionAdmin });
        }

        private void ResetCycleNumbers()
        {
              // Uses WasherCycleFunctionAdmin, a different permission from the one
              // EditCycleNumbers uses.
              NavigateToViewWithOperatorScan("PopupRegion", "WasherCycleResetManagementView", new[] { PermissionEnum.WasherCycleFunctionAdmin });
        }

        private void ResetTrolley()
        {
              NavigateToViewWithOperatorScan("PopupRegion", "TrolleyResetSearchView", new[] { PermissionEnum.TrolleyResetFunctionAdmin });
        }

        private void CycleHistory()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "WasherCycleHistoryManagementView", new[] { PermissionEnum.WasherCycleHistoryViewer });
        }

        private void ActiveWashers()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "ActiveWashersView", new[] { PermissionEnum.WasherFunctionAdmin });
        }

        /// <summary>
        /// Returns false until the tunnel washer response sets HasTunnelWashers to true.
        /// </summary>
        private bool CanActiveChambers()
        { return HasTunnelWashers; }

        private void ActiveChambers()
        {
            // Throws if invoked before tunnel washers are known to exist.
            if (CanActiveChambers() == false)
                throw new InvalidOperationException();
            NavigateToViewWithOperatorScan("PopupRegion", "ActiveChambersView", new[] { PermissionEnum.TunnelWasherFunctionAdmin });
        }

        private void ActiveWasherCart()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "ActiveWasherCartView", new[] { PermissionEnum.WasherCartFunctionAdmin });
        }

        private bool CanTodayReport()
        { return SettingService.GetBooleanSetting(SettingEnum.WashAreaMachinesTodayAllowed) ; }
        private void TodayReport()
        {
            // Rechecks the same setting that IsTodayReportAllowed reads.
            if (CanTodayReport() == false)
                throw new InvalidOperationException();
                        
            // The enum member name is passed as text, so MachineType becomes "Washer". The report
            // view is opened without an operator scan.
            var parameters = new UriQuery() {{"MachineType", TrackedEntityTypeEnum.Washer.ToString()}};
            NavigateToView("PopupRegion", "DailyMachineReportView", parameters, null);
        }

        public ICommand SetCheckingCommand { get { return _setCheckingCommand; } }

        /// <summary>
        /// Needs the set checking function right and the setting, the same test as
        /// IsSetCheckingAllowed.
        /// </summary>
        private bool CanSetCheck()
        { return AuthorizationService.HasSetCheckingFunction && SettingService.GetBooleanSetting(SettingEnum.WashAreaSetCheckingAllowed); }

        private void SetChecking()
        {
            // SetChecking does not recheck CanSetCheck before navigating.
            NavigateToViewWithOperatorScan("PopupRegion", "SetCheckingSearchResultView", new[] { PermissionEnum.WasherSetCheckFunctionAdmin });
        }

        private bool CanExtraProcess()
        {
            // Constant true, so the extra process command is always enabled.
            return true;
        }
        private void ExtraProcess()
        {
            // The Process value tells SelectWasherView which washer process the selection is for.
            var parameters = new UriQuery() {{"Process", "ExtraProcess"}};
            NavigateToViewWithOperatorScan("PopupRegion", "SelectWasherView",
                                           new[] { PermissionEnum.WasherExtraProcessFunctionAdmin }, parameters);
        }
        private void PackExtraProcess()
        {

            // The pack commands all open PackSearchResultView and differ only in the
            // SearchFunction value, which is the enum member name, and in the permission checked.
            var parameters = new UriQuery
                                 {
                                     {"FromFunction", "WashArea"},
                                     {"SearchFunction", PackSearchFunctionTypeEnum.PackExtraProcess.ToString()}
                                 };

            NavigateToViewWithOperatorScan("PopupRegion", "PackSearchResultView",
                                           new[] { PermissionEnum.PackExtraProcessFunctionAdmin }, parameters);

        }

        private bool CanSetOutOfService()
        {
            // Constant true, like CanReturnToService.
            return true;
        }
        private void SetOutOfService()
        {
            // Out of service and return to service share WasherOutOfServiceView. The Process value
            // and the required permission are what separate them.
            var parameters = new UriQuery {{"Process", "OutOfService"}};

            NavigateToViewWithOperatorScan("PopupRegion", "WasherOutOfServiceView",
                                           new[] { PermissionEnum.WasherOutOfServiceProcessAdmin }, parameters);

        }

        private bool CanReturnToService()
        {
            return true;
        }
        private void SetReturnToService()
        {
             // Uses the ReturnToService process together with the return-to-service permission.
             var parameters = new UriQuery {{"Process", "ReturnToService"}};

            NavigateToViewWithOperatorScan("PopupRegion", "WasherOutOfServiceView",
                                           new[] { PermissionEnum.WasherReturnToServiceProcessAdmin }, parameters);
 
        }
        private void PackExternalDeconSend()
        {
            // Sends the PackExternalDeconSend search function from the wash area.
            var parameters = new UriQuery
                                 {
                                     {"FromFunction", "WashArea"},
                                     {"SearchFunction", PackSearchFunctionTypeEnum.PackExternalDeconSend.ToString()}
                                 };
            NavigateToViewWithOperatorScan("PopupRegion", "PackSearchResultView",
                                           new[] { PermissionEnum.SterileSendToExternalDeconRecord }, parameters);

        }

        /// <summary>
        /// Uses the same permission as PackExternalDeconSend and BuildPack.
        /// </summary>
        private void PackExternalDeconReturn()
        {
            var parameters = new UriQuery
                                 {
                                     {"FromFunction", "WashArea"},
                                     {"SearchFunction", PackSearchFunctionTypeEnum.PackExternalDeconReturn.ToString()}
                                 };
            NavigateToViewWithOperatorScan("PopupRegion", "PackSearchResultView",
                                           new[] { PermissionEnum.SterileSendToExternalDeconRecord }, parameters);

        }

        private void BuildPack()
        {
            // BuildPack maps to the PackItemBatchAdd search function. The command is always
            // enabled, and only IsBuildPackAllowed reflects the implant right.
            var parameters = new UriQuery
                                 {
                                     {"FromFunction", "WashArea"},
                                     {"SearchFunction", PackSearchFunctionTypeEnum.PackItemBatchAdd.ToString()}
                                 };
            NavigateToViewWithOperatorScan("PopupRegion", "PackSearchResultView",
                                           new[] { PermissionEnum.SterileSendToExternalDeconRecord }, parameters);

        }

        private bool CanManualWash()
        { return SettingService.GetBooleanSetting(SettingEnum.WashAreaManualWashAllowed); }

        /// <summary>
        /// No recheck of CanManualWash here, unlike the arrivals or work order handlers.
        /// </summary>
        private void ManualWash()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "ManualWashView", new[] { PermissionEnum.ManualWasherFunctionAdmin });
        }

        private bool CanInspect()
        { return SettingService.GetBooleanSetting(SettingEnum.WashAreaInspectionAllowed); }

        private void Inspection()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "InspectionView", new[] { PermissionEnum.WasherInspectionFunctionAdmin });
        }

        private bool CanScopeCheck()
        { return SettingService.GetBooleanSetting(SettingEnum.ScopeCheckEnabled); }

        private void ScopeCheck()
        {
            // Checked against ManualWasherFunctionAdmin, the same permission as ManualWash.
            NavigateToViewWithOperatorScan("PopupRegion", "ScopeCheckSearchView", new[] { PermissionEnum.ManualWasherFunctionAdmin });
        }        

        #region Override Methods

        protected override void OnViewDeactivated()
        {
            // The base deactivation runs before the child regions are cleared.
            base.OnViewDeactivated();
            // Make sure all the views are deactivated, so as to reset any search parameters in use
            DeactivateViewsInRegion("WashRoomTopDisplayRegion");
            DeactivateViewsInRegion("WashRoomCentreDisplayRegion");
            DeactivateViewsInRegion("WashRoomScanDisplayRegion");
            DeactivateViewsInRegion("WashAreaPriorityDisplayRegion");
            // The summary region is cleared here too, because ShowPriorityGridType clears it only
            // for the non-booking grids.
            DeactivateViewsInRegion("WashAreaPrioritySummaryDisplayRegion");
        }        

        /// <summary>
        /// Order matters here: the fixed regions are filled first, then the grid flags are settled
        /// and ShowPriorityGridType draws the grid from the stored type. Last come the asynchronous
        /// checks, whose callbacks update flags after this method returns.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            // Module loaded
            AuthorizationService.OnModuleLoaded(ModuleEnum.WashRoom);

            // The top and scan regions are filled on every navigation. The centre region is filled
            // only when the cart area setting is on.
            NavigateToView("WashRoomTopDisplayRegion", "WashersView", null, null);
            NavigateToView("WashRoomScanDisplayRegion", "WashAreaScanView", null, null);
            if (IsCartAreaVisible)
            {
                NavigateToView("WashRoomCentreDisplayRegion", "WasherCartsView", null, null);
            }
            
            // The grid options are offered if the booking module is licensed or the setting is on.
            _showPriorityGridOptions = AuthorizationService.IsBookingModuleLicenced || SettingService.GetBooleanSetting(SettingEnum.WashAreaShowPriorityGridOptions);
            // XOR makes the toggle appear only when exactly one source is true. For example,
            // licence true and setting false gives options true and toggle true, while licence
            // true and setting true gives options true and toggle false.
            _showPriorityToggle = AuthorizationService.IsBookingModuleLicenced ^ SettingService.GetBooleanSetting(SettingEnum.WashAreaShowPriorityGridOptions);

            // A stored non-None type is kept only when options are offered. Otherwise the else
            // branch resets it to None, so the default priority grid is shown.
            if (_showPriorityGridOptions && AuthorizationService.PriorityGridDisplayType != PriorityGridDisplayTypeEnum.None)
            {
                _isAlternativePriorityGrid = true;
                RaisePropertyChanged(() => IsAlternativePriorityGrid);
                
            }
            else
            {
                _isAlternativePriorityGrid = false;
                RaisePropertyChanged(() => IsAlternativePriorityGrid);
                // The reset is written straight to AuthorizationService, so
                // SelectedPriorityGridType raises no change here.
                AuthorizationService.PriorityGridDisplayType = PriorityGridDisplayTypeEnum.None;
            }

            // Draws the grid for whatever type is now stored on AuthorizationService.
            ShowPriorityGridType();

            // The result arrives through the callback, and it can change IsDetailsGroupAllowed.
            CheckForResetCycleMachines();            

            // The result arrives through the callback and enables or disables the active chambers
            // command.
            CheckForTunnelWashers();
        }

        private void ShowBookingGrid()
        {
            // Only the booking grid fills the summary region as well as the main priority region.
            NavigateToView("WashAreaPriorityDisplayRegion", "BookedPackPriorityView", null, null);
            NavigateToView("WashAreaPrioritySummaryDisplayRegion", "BookedPackPrioritySummaryView", null, null);
        }


        private void ShowPriorityGrid()
        {
            NavigateToView("WashAreaPriorityDisplayRegion", "ModulePackPriorityView", null, null);            
        }

        private void ShowPacksInAreaGrid()
        {
           NavigateToView("WashAreaPriorityDisplayRegion", "ModulePacksInAreaView", null, null);
        }

        private void CheckForResetCycleMachines()
        {
            // The response's AnyCycleResetMachine goes through the property setter, which raises
            // the visibility and details group notifications.
            DataService.DispatchRequest<Common.Requests.Admin.GetCycleResetMachineRequest, Common.Responses.Admin.CycleResetMachineResponse>(
                new Common.Requests.Admin.GetCycleResetMachineRequest { FunctionType = TrackedEntityTypeEnum.Washer },
                response => IsResetCycleNumberVisible = response.AnyCycleResetMachine);
        }

        private void CheckForTunnelWashers()
        {
            // The BooleanResponse value goes through HasTunnelWashers, which only raises
            // notifications when the value differs.
            DataService.DispatchRequest<Common.Requests.Washer.AreTunnelWashersInSiteRequest, Common.Responses.BooleanResponse>(
                    new Common.Requests.Washer.AreTunnelWashersInSiteRequest(),
                    response => HasTunnelWashers = response.Response);
        }
        #endregion

        #region properties

        public bool ShowPriorityGridOptions
        {
            get { return _showPriorityGridOptions; }
        }

        public bool ShowPriorityToggle
        {
            get { return _showPriorityToggle;  }
        }

        /// <summary>
        /// Stored on AuthorizationService rather than in this instance. The setter only acts on a
        /// real change: it raises its notification, then redraws the grid.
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

        /// <summary>
        /// The setter calls SetPriorityGrid before raising its own change, so the grid is already
        /// redrawn when listeners hear of it.
        /// </summary>
        public bool IsAlternativePriorityGrid
        {
            get
            {
                return _isAlternativePriorityGrid;
            }
            set
            {
                if (_isAlternativePriorityGrid != value)
                {
                    _isAlternativePriorityGrid = value;
                    SetPriorityGrid(value);

                    RaisePropertyChanged(() => IsAlternativePriorityGrid);
                }
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Maps the toggle to a type. Off gives None, on with a booking licence gives Bookings, and
        /// on without one gives PacksInArea.
        /// </summary>
        private void SetPriorityGrid(bool isAlternativePriorityGrid)
        {
            if (!isAlternativePriorityGrid)
            {
                // The type is written directly to AuthorizationService, so
                // SelectedPriorityGridType raises no change in any of these branches.
                AuthorizationService.PriorityGridDisplayType = PriorityGridDisplayTypeEnum.None;
            }
            else if (AuthorizationService.IsBookingModuleLicenced)
            {
                AuthorizationService.PriorityGridDisplayType = PriorityGridDisplayTypeEnum.Bookings;
            }
            else
            {
                AuthorizationService.PriorityGridDisplayType = PriorityGridDisplayTypeEnum.PacksInArea;
            }

            ShowPriorityGridType();
           
        }

        /// <summary>
        /// The main priority region is cleared first so that only one grid stays active after the
        /// switch.
        /// </summary>
        private void ShowPriorityGridType()
        {
            DeactivateViewsInRegion("WashAreaPriorityDisplayRegion");

            switch (AuthorizationService.PriorityGridDisplayType)
            {
                // Bookings fills both the priority and summary regions through ShowBookingGrid.
                case PriorityGridDisplayTypeEnum.Bookings:
                    ShowBookingGrid();
                    break;
                case PriorityGridDisplayTypeEnum.PacksInArea:
                    // only hide the priority summary view where it is visible
                    DeactivateViewsInRegion("WashAreaPrioritySummaryDisplayRegion");
                    ShowPacksInAreaGrid();
                    break;
                // The default branch covers None and any other value, clearing the summary region
                // and showing the module pack priority grid.
                default:                   
                    DeactivateViewsInRegion("WashAreaPrioritySummaryDisplayRegion");
                    ShowPriorityGrid();    
                    break;
            }
        }
        #endregion
    }
}
