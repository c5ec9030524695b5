/*
 * Drives the despatch module's outer screen. Navigation fills the main region and picks a priority
 * grid, and deactivation empties the three regions that navigation filled. PrintSettings,
 * ActiveDespatchTrolley, ResetTrolley, PackExtraProcess and PacksInArea each open a popup view
 * through an operator scan that is checked against one permission. The Is... properties read
 * feature switches from SettingService, or licence state from AuthorizationService, on every read.
 * The priority grid choice lives in AuthorizationService.PriorityGridDisplayType:
 * IsAlternativePriorityGrid writes it and ShowPriorityGridType reads it.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Extensions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.Validation;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    [Export(typeof(IDespatchViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed partial class DespatchViewModel : NavigationAwareViewModel, IDespatchViewModel, INavigationAware
    {
        #region Constructors

        /// <summary>
        /// Each command is built once, with no can-execute delegate, so it reports itself as always
        /// executable.
        /// </summary>
        [ImportingConstructor]
        public DespatchViewModel()
        {
            _printSettingsCommand = new DelegateCommand(PrintSettings);
            _reprintCommand = new DelegateCommand(Reprint);
            _activeDespatchTrolleyCommand = new DelegateCommand(ActiveDespatchTrolley);
            _resetTrolleyCommand = new DelegateCommand(ResetTrolley);
            _packExtraProcessCommand = new DelegateCommand(PackExtraProcess);
            _packsInAreaCommand = new DelegateCommand(PacksInArea);
        }

        #endregion Constructors

        #region Methods
        public ICommand PrintSettingsCommand => _printSettingsCommand;

        public ICommand ReprintCommand => _reprintCommand;

        public ICommand ActiveDespatchTrolleyCommand => _activeDespatchTrolleyCommand;

        public ICommand ResetTrolleyCommand => _resetTrolleyCommand;

        public ICommand PackExtraProcessCommand => _packExtraProcessCommand;

        public ICommand PacksInAreaCommand => _packsInAreaCommand;

        /// <summary>
        /// MEF sets this property import after construction, so it is still null inside the
        /// constructor.
        /// </summary>
        [Import]
        public ICommonViewModel CommonViewModel { get; set; }
        #endregion Methods

        #region Properties

        /// <summary>
        /// True when any of the eight listed features is on. Pack extra process, status messages
        /// and theatre group summary are not among them, so enabling only those leaves this false.
        /// </summary>
        public bool IsFunctionsGroupAllowed
        {
            get
            {
                return IsLocateAllowed || IsMissingAllowed || IsLockGroupAllowed || IsPrioritiesGroupAllowed ||
                       IsNonConformAllowed || IsAssistAllowed || HasStockModule || IsDecontaminationEnabled;
            }
        }

        public bool IsLocateAllowed => SettingService.GetBooleanSetting(SettingEnum.LocateEnabled);

        /// <summary>
        /// Grouped flags are ORs of their members. For example, lock off and unlock on gives true.
        /// </summary>
        public bool IsLockGroupAllowed => IsLockAllowed || IsUnlockAllowed;

        public bool IsLockAllowed => SettingService.GetBooleanSetting(SettingEnum.LockEnabled);

        public bool IsUnlockAllowed => SettingService.GetBooleanSetting(SettingEnum.UnlockEnabled);

        public bool IsPrioritiesGroupAllowed => IsTemporaryPriorityAllowed || IsPermanentPriorityAllowed || IsRemovePriorityAllowed;

        public bool IsTemporaryPriorityAllowed => SettingService.GetBooleanSetting(SettingEnum.TemporaryPriorityEnabled);

        public bool IsPermanentPriorityAllowed => SettingService.GetBooleanSetting(SettingEnum.PermanentPriorityEnabled);

        public bool IsRemovePriorityAllowed => SettingService.GetBooleanSetting(SettingEnum.RemovePriorityEnabled);

        public bool IsMissingAllowed => SettingService.GetBooleanSetting(SettingEnum.MarkAsMissingEnabled);

        public bool IsNonConformAllowed => SettingService.GetBooleanSetting(SettingEnum.NonConformEnabled);

        public bool IsPackExtraProcessAllowed => SettingService.GetBooleanSetting(SettingEnum.PackExtraProcessFromDespatchWorkingAreaEnabled);

        public bool IsMessageAllowed => SettingService.GetBooleanSetting(SettingEnum.PackStatusMessageEnabled);

        public bool IsAssistAllowed => SettingService.GetBooleanSetting(SettingEnum.CalloutAssistEnabled);

        public bool HasStockModule => AuthorizationService.IsStockModuleLicenced;

        public bool IsDecontaminationEnabled => SettingService.GetBooleanSetting(SettingEnum.DecontaminationModuleEnabled);

        public bool IsTheatreGroupSummaryAllowed => SettingService.GetBooleanSetting(SettingEnum.TheatreGroupSummaryEnabled);

        /// <summary>
        /// Admin rights alone are enough. Without them, the system setting read through
        /// GetSystemSetting decides.
        /// </summary>
        public bool IsTrolleyResetVisible => AuthorizationService.HasCaldaLiaAdminRights ||
            SettingService.GetSystemSetting<bool>(SystemSettingEnum.IsTrolleyResetEnabled);

        /// <summary>
        /// The main view is placed first. Then booking-module licensing decides whether the grid
        /// options are offered. The field is set rather than the property, so SetPriorityGrid is
        /// skipped and the stored display type is not rewritten; only the change event is raised.
        /// Any stored type other than PackView counts as alternative. ShowPriorityGridType runs in
        /// every case and follows the stored type alone.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);

            AuthorizationService.OnModuleLoaded(ModuleEnum.Despatch);
            NavigateToView("DespatchMainDisplayRegion", "DespatchMainView");
            _showPriorityGridOptions = AuthorizationService.IsBookingModuleLicenced;

            if (_showPriorityGridOptions &&
                AuthorizationService.PriorityGridDisplayType != PriorityGridDisplayTypeEnum.PackView)
            {
                _isAlternativePriorityGrid = true;
                RaisePropertyChanged(() => IsAlternativePriorityGrid);
            }

            ShowPriorityGridType();
        }

        private void ShowBookingGrid()
        {
            NavigateToView("DespatchPriorityDisplayRegion", "BookedPackPriorityView");
            NavigateToView("DespatchPrioritySummaryDisplayRegion", "BookedPackPrioritySummaryView");
        }

        private void ShowPriorityGrid()
        {
            NavigateToView("DespatchPriorityDisplayRegion", "ModulePackPriorityView");
        }

        /// <summary>
        /// After the base handling, empties each region that navigation filled.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();

            DeactivateViewsInRegion("DespatchMainDisplayRegion");
            DeactivateViewsInRegion("DespatchPriorityDisplayRegion");
            DeactivateViewsInRegion("DespatchPrioritySummaryDisplayRegion");
        }

        private void PrintSettings()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "DespatchPrintSettingsEditView", new[] { PermissionEnum.DespatchPrintingEdit });
        }

        /// <summary>
        /// Both branches ask for the same permission. The transport licence only picks which view
        /// opens.
        /// </summary>
        private void ActiveDespatchTrolley()
        {
            if (AuthorizationService.IsTransportModuleLicenced)
            {
                NavigateToViewWithOperatorScan("PopupRegion", "ActiveDespatchTrolleyTransportView", new[] { PermissionEnum.ActiveDespatchTrolleySearch });

            }
            else
            {
                NavigateToViewWithOperatorScan("PopupRegion", "ActiveDespatchTrolleyView", new[] { PermissionEnum.ActiveDespatchTrolleySearch });
            }
        }

        private void ResetTrolley()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "TrolleyResetSearchView", new[] { PermissionEnum.ResetTrolley });
        }

        private void PackExtraProcess()
        {
            // The popup receives FromFunction=Despatch, and SearchFunction set to the enum's name
            // as text, as navigation query parameters.
            var uriQuery = new UriQuery { { "FromFunction", "Despatch" } };
            uriQuery.Add("SearchFunction", PackSearchFunctionTypeEnum.PackExtraProcess.ToString());

            NavigateToViewWithOperatorScan("PopupRegion", "PackSearchResultView", new[] { PermissionEnum.PackExtraProcessFromDespatchWorkingArea }, uriQuery);
        }

        private void PacksInArea()
        {
            NavigateToViewWithOperatorScan("PopupRegion", "DespatchPacksInAreaView", new[] { PermissionEnum.PacksInArea });
        }

        private readonly DelegateCommand _packsInAreaCommand;
        private DelegateCommand _printSettingsCommand;
        private DelegateCommand _reprintCommand;
        private DelegateCommand _activeDespatchTrolleyCommand;
        private DelegateCommand _resetTrolleyCommand;
        private DelegateCommand _packExtraProcessCommand;

        #endregion Properties

        #region Private Methods

        public bool ShowPriorityGridOptions => _showPriorityGridOptions;

        private bool _showPriorityGridOptions;
        private bool _isAlternativePriorityGrid;

        /// <summary>
        /// The field is updated before SetPriorityGrid, so the change event is raised only after
        /// the new grid has been shown. True stores BookingView in the shared display type and
        /// false stores PackView.
        /// </summary>
        public bool IsAlternativePriorityGrid
        {
            get => _isAlternativePriorityGrid;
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
        /// Only these two values are written. Any other display type stored earlier is replaced by
        /// one of them on the first toggle.
        /// </summary>
        private void SetPriorityGrid(bool isAlternativePriorityGrid)
        {
            if (!isAlternativePriorityGrid)
            {
                AuthorizationService.PriorityGridDisplayType = PriorityGridDisplayTypeEnum.PackView;
            }
            else
            {
                AuthorizationService.PriorityGridDisplayType = PriorityGridDisplayTypeEnum.BookingView;
            }

            ShowPriorityGridType();
        }

        /// <summary>
        /// The priority region is always deactivated first, before a new grid is navigated into it.
        /// BookingView fills both the priority and the summary regions. Any other type also
        /// deactivates the summary region, so a booking summary from an earlier choice does not
        /// stay beside the pack grid.
        /// </summary>
        private void ShowPriorityGridType()
        {
            DeactivateViewsInRegion("DespatchPriorityDisplayRegion");

            if (AuthorizationService.PriorityGridDisplayType == PriorityGridDisplayTypeEnum.BookingView)
            {
                ShowBookingGrid();
            }
            else
            {
                DeactivateViewsInRegion("DespatchPrioritySummaryDisplayRegion");
                ShowPriorityGrid();
            }
        }

        #endregion
    }
}
