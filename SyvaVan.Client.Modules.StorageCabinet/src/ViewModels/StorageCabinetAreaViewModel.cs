/*
 * Drives the storage cabinet area screen by exposing commands that open views in the popup region,
 * plus visibility flags, most of them read from SettingService, that decide which function groups
 * the view shows. When it is navigated to, it reports the module as loaded to
 * AuthorizationService, fills the top and scan regions, and picks which grid fills the priority
 * region. The grid choice is stored in AuthorizationService.PriorityGridDisplayType rather than
 * only in this instance. The IsAlternativePriorityGrid setter writes that value and
 * ShowPriorityGridType reads it to swap the view. On deactivation the views in all three child
 * regions are deactivated.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;
using Microsoft.Practices.Prism;

namespace SyvaVan.Client.Modules.StorageCabinet.ViewModels
{
    /// <summary>
    /// This viewmodel takes in the scope of the area process, it opens views to request the user information and functionality.
    /// Select the activity between reating a priority, make changes to the location to the pack, miss an item, among others.
    /// <para>- ViewModel => StorageCabinetAreaViewModel
    /// <para>- View => StorageCabinetAreaView
    /// </summary>
    [Export(typeof(IStorageCabinetAreaViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    [RegionMemberLifetime(KeepAlive = false)]
    public class StorageCabinetAreaViewModel : NavigationAwareViewModel, IStorageCabinetAreaViewModel
    {
        private DelegateCommand _locateCommand;
        private DelegateCommand _activeStorageCabinetCommand;
        private DelegateCommand _extraProcessCommand;
        private DelegateCommand _packExtraProcessCommand;
        private DelegateCommand _outOfServiceCommand;
        private DelegateCommand _returnToServiceCommand;
        /// <summary>
        /// Set from the AllowChangePriorityGrid setting on each navigation to this view; it stays
        /// false until then.
        /// </summary>
        private bool _showPriorityGridOptions = false;
        /// <summary>
        /// True when the packs-in-area grid is the chosen grid; OnNavigatedToView writes it
        /// directly and the public setter changes it on user request.
        /// </summary>
        private bool _isAlternativePriorityGrid;

        [ImportingConstructor]
        public StorageCabinetAreaViewModel()
        {
            // Only the extra-process, out-of-service and return-to-service commands get CanExecute
            // predicates, and each of those returns true, so no command here is ever disabled by
            // this class.
            _locateCommand = new DelegateCommand(Locate);
            _extraProcessCommand = new DelegateCommand(ExtraProcess, CanExtraProcess);
            _packExtraProcessCommand = new DelegateCommand(PackExtraProcess);
            _outOfServiceCommand = new DelegateCommand(SetOutOfService, CanSetOutOfService);
            _returnToServiceCommand = new DelegateCommand(SetReturnToService, CanReturnToService);
            _activeStorageCabinetCommand = new DelegateCommand(ActiveStorageCabinets);
        }

        public ICommand LocateCommand
        {
            get { return _locateCommand; }
        }

        public ICommand ExtraProcessCommand
        {
            get { return _extraProcessCommand; }
        }

        public ICommand PackExtraProcessCommand
        {
            get { return _packExtraProcessCommand; }
        }

        public ICommand OutOfServiceCommand
        {
            get { return _outOfServiceCommand; }
        }

        public ICommand ReturnToServiceCommand
        {
            get { return _returnToServiceCommand; }
        }

        public ICommand ActiveStorageCabinetCommand
        {
            get { return _activeStorageCabinetCommand; }
        }

        [Import]
        public ICommonViewModel CommonViewModel { get; set; }        

        /// <summary>
        /// Each setting-based flag re-reads SettingService on every get; nothing in this class
        /// raises a change notification for these flags.
        /// </summary>
        public bool IsLocateAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.StorageCabinetAllowLocate);
            }
        }

        public bool IsTemporaryPriorityAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.StorageCabinetAllowTemporaryPriorities);
            }
        }

        public bool IsPermanentPriorityAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.StorageCabinetAllowPermanentPriorities);
            }
        }

        public bool IsRemovePriorityAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.StorageCabinetAllowRemovePriorities);
            }
        }

        public bool IsMissingAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.StorageCabinetAllowMissing);
            }
        }

        public bool IsNonConformAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.StorageCabinetAllowNonConform);
            }
        }

        public bool IsMessageAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.StorageCabinetAllowMessage);
            }
        }

        public bool IsAssistAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.StorageCabinetAllowAssist);
            }
        }

        /// <summary>
        /// True when either lock or unlock is allowed; for example, lock off and unlock on still
        /// shows the lock group.
        /// </summary>
        public bool IsLockGroupAllowed
        {
            get
            {
                return IsLockAllowed || IsUnlockAllowed;
            }
        }

        public bool IsLockAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.StorageCabinetAllowLock);
            }
        }

        public bool IsUnlockAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.StorageCabinetAllowUnlock);
            }
        }

        /// <summary>
        /// True if any of the three priority settings is on.
        /// </summary>
        public bool IsPriorityGroupAllowed
        {
            get
            {
                return IsPermanentPriorityAllowed || IsTemporaryPriorityAllowed || IsRemovePriorityAllowed;
            }
        }

        /// <summary>
        /// True when any single function is allowed; with every setting off except
        /// StorageCabinetAllowMissing, IsMissingAllowed alone makes this true. Message and extra
        /// process are not included because they have their own groups.
        /// </summary>
        public bool IsFunctionsGroupAllowed
        {
            get
            {
                return IsLocateAllowed || IsMissingAllowed || IsLockGroupAllowed || IsPriorityGroupAllowed || IsNonConformAllowed || IsAssistAllowed || IsPackExtraProcessAllowed;
            }
        }

        /// <summary>
        /// Always true, because IsExtraProcessAllowed returns a constant.
        /// </summary>
        public bool IsMachineFunctionsGroupAllowed
        {
            get
            {
                return IsExtraProcessAllowed;
            }
        }

        public bool IsMessageGroupAllowed
        {
            get
            {
                return IsMessageAllowed;
            }
        }

        public bool IsDetailsGroupAllowed
        {
            get
            {
                return true; // This is always allowed, there is no permission to restrict it.
            }
        }

        public bool IsExtraProcessAllowed
        {
            get
            {
                return true; // There is no permission to restrict it.
            }
        }

        public bool IsPackExtraProcessAllowed
        {
            get
            {
                return SettingService.GetBooleanSetting(SettingEnum.StorageCabinetAllowPackExtraProcess);
            }
        }

        /// <summary>
        /// Passes no permission list, unlike the other popup commands, and opens the quick-find
        /// view in the popup region.
        /// </summary>
        private void Locate()
        {
            NavigateToView("PopupRegion", "QuickFindView");
        }

        /// <summary>
        /// Opens the active cabinets list, passing the ActiveStorageCabinets permission with the
        /// navigation request.
        /// </summary>
        private void ActiveStorageCabinets()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "ActiveStorageCabinetsView", new[] { PermissionEnum.ActiveStorageCabinets });
        }

        private bool CanExtraProcess()
        {
            return true;
        }

        private void ExtraProcess()
        {
            // Sends Process=ExtraProcess as a navigation parameter together with the extra-process
            // permission.
            var userInput = new UriQuery();
            userInput.Add("Process", "ExtraProcess");
            NavigateToViewWithOperatorScan("PopupRegion", "SelectStorageCabinetView", new[] { PermissionEnum.StorageCabinetExtraProcess }, userInput);
        }

        private void PackExtraProcess()
        {
            var userInput = new UriQuery();
            userInput.Add("FromFunction", "StorageCabinet");
            // ToString yields the enum member's name, so the parameter value is the text
            // PackExtraProcess.
            userInput.Add("SearchFunction", PackSearchFunctionTypeEnum.PackExtraProcess.ToString());
            NavigateToViewWithOperatorScan("PopupRegion", "PackSearchResultView", new[] { PermissionEnum.StorageCabinetPackExtraProcess }, userInput);
        }

        private bool CanSetOutOfService()
        {
            return true;
        }

        /// <summary>
        /// Shares StorageCabinetOutOfServiceView with SetReturnToService; only the Process
        /// parameter and the permission passed differ between the two.
        /// </summary>
        private void SetOutOfService()
        {
            var userInput = new UriQuery();
            userInput.Add("Process", "OutOfService");
            NavigateToViewWithOperatorScan("PopupRegion", "StorageCabinetOutOfServiceView", new[] { PermissionEnum.StorageCabinetOutOfService }, userInput);
        }

        private bool CanReturnToService()
        {
            return true;
        }

        private void SetReturnToService()
        {
            // The value ReturnToService is what sets this request apart from SetOutOfService,
            // which opens the same view.
            var userInput = new UriQuery();
            userInput.Add("Process", "ReturnToService");
            NavigateToViewWithOperatorScan("PopupRegion", "StorageCabinetOutOfServiceView", new[] { PermissionEnum.StorageCabinetReturnToService }, userInput);
        }

        /// <summary>
        /// Runs the base handling first, then deactivates the views placed in the three child
        /// regions during OnNavigatedToView.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
            DeactivateViewsInRegion("StorageCabinetTopDisplayRegion");
            DeactivateViewsInRegion("StorageCabinetScanDisplayRegion");
            DeactivateViewsInRegion("StorageCabinetPriorityDisplayRegion");
        }

        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            // The module is reported as loaded on every navigation to this view, before any child
            // region is filled.
            AuthorizationService.OnModuleLoaded(ModuleEnum.StorageCabinet);
            
            NavigateToView("StorageCabinetTopDisplayRegion", "StorageCabinetView");
            // The view name must match the export contract name on the scan view exactly, spelling
            // included, or the region cannot resolve it.
            NavigateToView("StorageCabinetScanDisplayRegion", "StorageCabineteAreaScanView");
            
            // The setting is re-read on each navigation, so a change takes effect the next time
            // the area is opened.
            _showPriorityGridOptions = SettingService.GetBooleanSetting(SettingEnum.AllowChangePriorityGrid);

            // The alternative grid is restored only when changing the grid is allowed and a
            // non-None type was stored earlier. The field is assigned directly instead of through
            // the property so SetPriorityGrid does not navigate here as well; a single
            // ShowPriorityGridType call at the end does that.
            if(_showPriorityGridOptions && AuthorizationService.PriorityGridDisplayType != PriorityGridDisplayTypeEnum.None)
            {
                _isAlternativePriorityGrid = true;
                RaisePropertyChanged(() => IsAlternativePriorityGrid);
            }
            else 
            {
                _isAlternativePriorityGrid = false;
                RaisePropertyChanged(() => IsAlternativePriorityGrid);
                // With the option off, the shared type is reset to None, so a PacksInArea choice
                // left from an earlier visit no longer selects the packs-in-area grid.
                AuthorizationService.PriorityGridDisplayType = PriorityGridDisplayTypeEnum.None;
            }

            ShowPriorityGridType();
            
        }

        private void ShowPriorityGrid()
        {
            NavigateToView("StorageCabinetPriorityDisplayRegion", "ModulePackPriorityView");
        }

        private void ShowPacksInAreaGrid()
        {
            NavigateToView("StorageCabinetPriorityDisplayRegion", "ModulePacksInAreaView");
        }

        /// <summary>
        /// Read-only; its value comes from the setting loaded in OnNavigatedToView.
        /// </summary>
        public bool ShowPriorityGridOptions
        {
            get { return _showPriorityGridOptions; }
        }

        /// <summary>
        /// The setter stores the user's choice on AuthorizationService through SetPriorityGrid, and
        /// OnNavigatedToView reads it back on later navigations. The equality check means setting
        /// the same value causes no navigation and no notification.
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

        /// <summary>
        /// Maps false to None and true to PacksInArea, then swaps the grid view immediately.
        /// </summary>
        private void SetPriorityGrid(bool isAlternativePriorityGrid)
        {
            if (!isAlternativePriorityGrid)
            {
                AuthorizationService.PriorityGridDisplayType = PriorityGridDisplayTypeEnum.None;
            }
            else 
            {
                AuthorizationService.PriorityGridDisplayType = PriorityGridDisplayTypeEnum.PacksInArea;
            }

            ShowPriorityGridType();
        }

        /// <summary>
        /// Deactivates the priority region first so only one grid view is active in it. PacksInArea
        /// shows the packs-in-area grid, and any other value, None included, shows the priority
        /// grid.
        /// </summary>
        private void ShowPriorityGridType()
        {
            DeactivateViewsInRegion("StorageCabinetPriorityDisplayRegion");

            if (AuthorizationService.PriorityGridDisplayType == PriorityGridDisplayTypeEnum.PacksInArea)
            {
                ShowPacksInAreaGrid();
            }
            else
            {
                ShowPriorityGrid();
            }
        }
    }
}
