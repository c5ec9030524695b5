/*
 * A Prism view model for the transfer screen that exposes popup-opening commands and visibility
 * flags for the screen's button groups. When the screen is navigated to, it loads the main
 * transfer view into a nested region and starts an asynchronous fetch of the workstation. The
 * fetched workstation drives the trolley, store-location and activity-group flags, and several
 * handlers read it. While the view is active it listens for transfer and filter events so it can
 * refresh the workstation or the default-filter flag. On deactivation it clears the workstation,
 * removes those subscriptions and deactivates the nested region.
 */
namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows.Input;
    using Infrastructure.ViewModels;
    using Microsoft.Practices.Prism;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;

    using CrossModule.ViewModels;
    using Common.Enums;
    using Common.TransferObjects.Transfer;
    using Services;

    /// <summary>
    /// The export is non-shared and KeepAlive is false, so MEF builds a fresh instance for each
    /// import and Prism drops the view from its region once it is deactivated.
    /// </summary>
    [Export(typeof(ITransferViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class TransferViewModel : NavigationAwareViewModel, ITransferViewModel, INavigationAware
    {
        /// <summary>
        /// The constructor builds these commands once. Only assign-workstation, packs-in-SSD and
        /// active-vehicles have a can-execute predicate; the others are always enabled.
        /// </summary>
        private readonly DelegateCommand _assignWorkstationCommand;
        private readonly DelegateCommand _consultantPreferencesCommand;
        private readonly DelegateCommand _packDurationCommand;
        private readonly DelegateCommand _ntpMaintenanceCommand;
        private readonly DelegateCommand _packsInSSDCommand;
        private readonly DelegateCommand _packActivityCommand;
        private readonly DelegateCommand _activeDespatchTrolleyCommand;
        private readonly DelegateCommand _activeVehiclesCommand;
        private readonly DelegateCommand _reprintCommand;
        private readonly DelegateCommand _manageStoreLocationCommand;
        private readonly DelegateCommand _resetTrolleyCommand;
        private readonly DelegateCommand _inventoryViewCommand;

        private readonly ITransferDataService _transferDataService;
        private readonly ITransferMainViewModel _transferMainViewModel;

        /// <summary>
        /// Holds the workstation returned by the data service. It is null until the first
        /// asynchronous fetch completes and again after deactivation, so most readers check for
        /// null first. Reprint passes it on without that check.
        /// </summary>
        private TransferWorkstationDTO _workstation;

        [Import]
        public ICommonViewModel CommonViewModel { get; set; }

        [ImportingConstructor]
        public TransferViewModel(ITransferDataService transferDataService, ITransferMainViewModel transferMainViewModel)
        {
            _assignWorkstationCommand = new DelegateCommand(AssignWorkstation, CanAssignWorkstation);
            _packDurationCommand = new DelegateCommand(PackDuration);
            _ntpMaintenanceCommand = new DelegateCommand(NTPMaintenance);
            _packsInSSDCommand = new DelegateCommand(PacksInSSDView, CanViewPacksInSSD);
            _packActivityCommand = new DelegateCommand(PackActivityReport);
            _activeDespatchTrolleyCommand = new DelegateCommand(ActiveDespatchTrolley);
            _activeVehiclesCommand = new DelegateCommand(ActiveVehicles, CanViewActiveVehicles);
            _reprintCommand = new DelegateCommand(Reprint);
            _consultantPreferencesCommand = new DelegateCommand(ConsultantPreferences);
            _manageStoreLocationCommand = new DelegateCommand(ManageStoreLocation);
            _resetTrolleyCommand = new DelegateCommand(ResetTrolley);
            _inventoryViewCommand = new DelegateCommand(InventoryView);

            _transferDataService = transferDataService;
            _transferMainViewModel = transferMainViewModel;
        }

        public ICommand AssignWorkstationCommand
        {
            get
            {
                return _assignWorkstationCommand;
            }
        }

        /// <summary>
        /// Filter and add-item-to-store-location are not built here; both getters hand back the
        /// main view model's commands directly.
        /// </summary>
        public ICommand FilterCommand
        {
            get { return _transferMainViewModel.FilterCommand; }
        }

        public ICommand ConsultantPreferencesCommand
        {
            get
            {
                return _consultantPreferencesCommand;
            }
        }

        public ICommand PackDurationCommand
        {
            get
            {
                return _packDurationCommand;
            }
        }

        public ICommand NTPMaintenanceCommand
        {
            get
            {
                return _ntpMaintenanceCommand;
            }
        }

        public ICommand PacksInSSDCommand
        {
            get
            {
                return _packsInSSDCommand;
            }
        }

        public ICommand PackActivityCommand
        {
            get
            {
                return _packActivityCommand;
            }
        }

        public ICommand ActiveDespatchTrolleyCommand
        {
            get
            {
                return _activeDespatchTrolleyCommand;
            }
        }

        public ICommand ActiveVehiclesCommand
        {
            get
            {
                return _activeVehiclesCommand;
            }
        }

        public ICommand ReprintCommand
        {
            get
            {
                return _reprintCommand;
            }
        }

        public ICommand ManageStoreLocationCommand
        {
            get
            {
                return _manageStoreLocationCommand;
            }
        }

        public ICommand AddItemToStoreLocationCommand
        {
            get { return _transferMainViewModel.AddItemToStoreLocationCommand; }
        }

        public ICommand ResetTrolleyCommand
        {
            get { return _resetTrolleyCommand; }
        }

        public ICommand InventoryViewCommand
        {
            get { return _inventoryViewCommand; }
        }

        /// <summary>
        /// Each group flag ORs its member flags, so a group shows when at least one of its actions
        /// is available. The member flags read the setting service on every get rather than caching
        /// a value.
        /// </summary>
        public bool IsFunctionsGroupAllowed
        {
            get { return IsLocateAllowed || IsLockGroupAllowed || IsAssistAllowed || IsNonConformAllowed || IsInventoryViewAllowed || IsDecontaminationEnabled; }
        }

        public bool IsLocateAllowed
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.TransferLocate); }
        }

        public bool IsLockGroupAllowed
        {
            get { return IsLockAllowed || IsUnlockAllowed; }
        }

        public bool IsLockAllowed
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.TransferLock); }
        }

        public bool IsUnlockAllowed
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.TransferUnlock); }
        }

        public bool IsPrioritiesGroupAllowed
        {
            get { return IsTemporaryPriorityAllowed || IsPermanentPriorityAllowed || IsRemovePriorityAllowed; }
        }

        public bool IsTemporaryPriorityAllowed
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.TransferTemporaryPriority); }
        }

        public bool IsPermanentPriorityAllowed
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.TransferPermanentPriority); }
        }

        public bool IsRemovePriorityAllowed
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.TransferRemovePriority); }
        }

        public bool IsMissingAllowed
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.TransferMissing); }
        }

        public bool IsNonConformAllowed
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.TransferNonConform); }
        }

        public bool IsAssistAllowed
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.TransferAssist); }
        }

        /// <summary>
        /// The maintenance group also counts trolley reset visibility, which comes from admin
        /// rights or a system setting rather than a transfer setting.
        /// </summary>
        public bool IsMaintenanceGroupAllowed
        {
            get { return IsNTPMaintenanceAllowed || IsTrolleyResetVisible; }
        }

        public bool IsNTPMaintenanceAllowed
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.TransferNTPMaintenance); }
        }

        public bool IsBookingModuleLicenced
        {
            get { return AuthorizationService.IsBookingModuleLicenced; }
        }

        public bool IsInventoryViewAllowed
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.TransferOffsiteInventoryView); }
        }

        public bool IsDecontaminationEnabled
        {
            get { return SettingService.GetBooleanSetting(SettingEnum.DecontaminationEnabled); }
        }

        /// <summary>
        /// This flag depends on the workstation through IsTrolleyAllowed, which is why the fetch
        /// callback raises it alongside the workstation-based flags.
        /// </summary>
        public bool IsActivityGroupAllowed
        {
            get { return IsTrolleyAllowed || IsActiveVehiclesAllowed; }
        }

        public bool IsTrolleyAllowed
        {
            // This is false until a workstation with AllowTrolley arrives, and again after
            // deactivation clears the field.
            get { return _workstation != null && _workstation.AllowTrolley; }
        }

        public bool IsActiveVehiclesAllowed
        {
            get { return AuthorizationService.LogisticsWorkstationTransferPointOnRoute; }
        }

        public bool IsStoreLocationEnabled
        {
            get { return _workstation != null && _workstation.IsStoreLocationEnabled; }
        }

        /// <summary>
        /// Either admin rights or the system setting is enough to show trolley reset.
        /// </summary>
        public bool IsTrolleyResetVisible
        {
            get { return AuthorizationService.HasCaldaLiaAdminRights || SettingService.GetSystemSetting<bool>(SystemSettingEnum.IsTrolleyResetVisible); }
        }

        /// <summary>
        /// This reflects the main view model's filter state. CheckFilterChanged re-raises it when a
        /// filter event is published.
        /// </summary>
        public bool IsDefaultFilter
        {
            get { return _transferMainViewModel.IsDefaultFilterSet; }
        }

        /// <summary>
        /// The order is: run the base handling, tell the authorization service the Transfer module
        /// has loaded, fill the nested display region, and then request the workstation. The
        /// workstation arrives through a callback, so the workstation-based flags stay false until
        /// it does.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            AuthorizationService.OnModuleLoaded(ModuleEnum.Transfer);

            NavigateToView("TransferMainDisplayRegion", "TransferMainView");
            GetWorkstationDetails();
        }

        /// <summary>
        /// The subscriptions made here are undone in OnViewDeactivated. Keep the two sides paired
        /// so that repeated activations don't stack handlers on the same events.
        /// </summary>
        protected override void OnViewActivated()
        {
            base.OnViewActivated();
            EventAggregator.GetEvent<CompositePresentationEvent<TransferTransferDTO>>().Subscribe(OnTransferPointChanged);
            EventAggregator.GetEvent<CompositePresentationEvent<OffsiteReceivedFilterDTO>>().Subscribe(CheckFilterChanged);
        }

        /// <summary>
        /// The published pack itself is ignored. Any transfer event just triggers a fresh
        /// workstation fetch.
        /// </summary>
        private void OnTransferPointChanged(TransferTransferDTO pack)
        {
            GetWorkstationDetails();
        }

        /// <summary>
        /// The filter's contents are unused here. The event only prompts bindings to read
        /// IsDefaultFilter again.
        /// </summary>
        private void CheckFilterChanged(OffsiteReceivedFilterDTO filter)
        {
            RaisePropertyChanged(() => IsDefaultFilter);
        }

        /// <summary>
        /// Clearing the workstation makes the workstation-gated handlers do nothing until the next
        /// fetch. No property change is raised here, so bound flags keep their last values.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            _workstation = null;
            EventAggregator.GetEvent<CompositePresentationEvent<TransferTransferDTO>>().Unsubscribe(OnTransferPointChanged);
            EventAggregator.GetEvent<CompositePresentationEvent<OffsiteReceivedFilterDTO>>().Unsubscribe(CheckFilterChanged);
            DeactivateViewsInRegion("TransferMainDisplayRegion");
        }

        /// <summary>
        /// The response replaces the field outright, so a null response turns the workstation-based
        /// flags back to false.
        /// </summary>
        private void GetWorkstationDetails()
        {
            _transferDataService.GetTransferWorkstation((response) =>
            {
                _workstation = response;
                // These two are the only properties read from the workstation, and
                // IsActivityGroupAllowed depends on IsTrolleyAllowed, so all three are raised.
                RaisePropertyChanged(() => IsTrolleyAllowed);
                RaisePropertyChanged(() => IsStoreLocationEnabled);
                RaisePropertyChanged(() => IsActivityGroupAllowed);
            });
        }

        private void PackDuration()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "PackTransferDurationReportView", new[] { PermissionEnum.TransferPackDurationReport });
        }

        private void ConsultantPreferences()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "ConsultantPreferencesManagementView", new[] { PermissionEnum.ConsultantPreferencesManagement });
        }

        /// <summary>
        /// This always returns true, so the assign-workstation command is always enabled.
        /// </summary>
        private bool CanAssignWorkstation()
        {
            return true;
        }

        private void AssignWorkstation()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "TransferWorkstationAssignAddEditView", new[] { PermissionEnum.TransferAssignWorkstation });
        }

        private void NTPMaintenance()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "TransferMaintenanceView", new[] { PermissionEnum.TransferNTPMaintenance });
        }

        private void Reprint()
        {
            // This is the only handler that passes the workstation without a null check. The popup
            // receives null if the fetch has not completed yet.
            NavigateToViewWithOperatorScan("PopupRegion", "TransferReprintView", new[] { PermissionEnum.TransferReprint }, null, _workstation);
        }

        /// <summary>
        /// The check is inverted: the packs-in-SSD view is only available while tray slot
        /// management is turned off.
        /// </summary>
        private bool CanViewPacksInSSD()
        {
            return !SettingService.GetBooleanSetting(SettingEnum.IsTraySlotManagementEnabled);
        }

        private void PacksInSSDView()
        {
            // The handler repeats the predicate because the setting is read fresh on each call. A
            // command whose enabled state was evaluated earlier, or an Execute called directly,
            // still respects the current value.
            if (!CanViewPacksInSSD())
                return;

            NavigateToViewWithOperatorScan("PopupRegion", "TransferItemsInSSDView", new[] { PermissionEnum.TransferPacksInSSD });
        }

        private void InventoryView()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "OffsiteInventoryView", new[] { PermissionEnum.OffsiteInventoryView });
        }

        private void PackActivityReport()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "PackTransferActivityReportView", new[] { PermissionEnum.PackTransferActivityReport });
        }

        private void ActiveDespatchTrolley()
        {
            // The handler needs a loaded workstation with a non-empty id. Otherwise it returns
            // without opening anything or giving feedback.
            if (_workstation != null && _workstation.Id != Guid.Empty)
            {
                // The transport licence only chooses which view opens. Both branches require the
                // same permission and pass the same workstation.
                if (AuthorizationService.IsTransportModuleLicenced)
                {
                    NavigateToViewWithOperatorScan("PopupRegion", "ActiveDespatchTrolleyTransportView", new[] { PermissionEnum.ActiveDespatchTrolley }, null, _workstation);
                }
                else
                {
                    NavigateToViewWithOperatorScan("PopupRegion", "ActiveDespatchTrolleyView", new[] { PermissionEnum.ActiveDespatchTrolley }, null, _workstation);
                }
            }
        }

        /// <summary>
        /// This mirrors IsActiveVehiclesAllowed, so the command and the activity group agree on
        /// availability.
        /// </summary>
        private bool CanViewActiveVehicles()
        {
            return IsActiveVehiclesAllowed;
        }

        private void ActiveVehicles()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "ActiveVehiclesView", new[] { PermissionEnum.ActiveVehicles });
        }

        private void ManageStoreLocation()
        {
            // Store management needs the workstation's transfer point, so nothing opens before the
            // fetch completes.
            if (_workstation == null)
                return;

            // The target view receives the transfer point id as a string under "id" and its name
            // under "TPName". Any change to these keys must match what that view reads.
            var parameters = new UriQuery();
            parameters.Add("id", _workstation.TransferPointId.ToString());
            parameters.Add("TPName", _workstation.TransferPointName);

            NavigateToViewWithOperatorScan("PopupRegion", "TransferStoreManagementView", new[] { PermissionEnum.TransferStoreManagement }, parameters);
        }

        /// <summary>
        /// Only the command is wired here; whether the user can see it is decided by
        /// IsTrolleyResetVisible, not by a can-execute predicate.
        /// </summary>
        private void ResetTrolley()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "TrolleyResetSearchView", new[] { PermissionEnum.TrolleyReset });
        }
    }
}
