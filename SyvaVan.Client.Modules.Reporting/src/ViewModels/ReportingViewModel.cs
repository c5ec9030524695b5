/*
 * Backs the reporting menu as a Prism view model that exposes one ICommand per report or settings
 * screen, plus booleans saying whether each entry, group or tab should show. Each command is a
 * parameterless DelegateCommand built in the constructor. Its handler calls NavigateToView to open
 * a view in the popup region, in a few cases first adding a UriQuery value so that one view can
 * serve several reports. The booleans are recomputed on every read from AuthorizationService
 * permissions, module licence flags and SettingService settings; group and tab properties OR
 * together the entries beneath them. On navigation to the view, the base handling runs and the
 * Reporting module load is then reported to AuthorizationService.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.CrossModule.ViewModels;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Reporting.ViewModels
{
    /// <summary>
    /// MEF exports the class under IReportingViewModel, and with the NonShared policy it builds a
    /// new instance for every import. KeepAlive false tells Prism's region to drop the view once it
    /// is deactivated. Because of this, the commands and imported values here live only for one
    /// visit to the reporting view.
    /// </summary>
    [Export(typeof (IReportingViewModel))]
    [RegionMemberLifetime(KeepAlive = false)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public sealed class ReportingViewModel : NavigationAwareViewModel, IReportingViewModel
    {
        /// <summary>
        /// Holds one DelegateCommand per report or settings screen. Each field is assigned once in
        /// the constructor and afterwards only read through its public ICommand property, so a
        /// property hands back the same instance for the whole life of the view model.
        /// _packWeeklyProduction is the one field without a Command suffix; its property is
        /// PackWeeklyProductionCommand.
        /// </summary>
        private DelegateCommand _productionHoursSettingCommand, _instrumentBandingSettingCommand, _packHistoryCommand, _packPriorityHistoryCommand,
                                _packPriorityHistorySummaryCommand, _packNonConformanceHistoryCommand, _packSMVCostCommand, _packDurationCommand, _packAlertCommand,
                                _packAlertHistoryCommand, _packLockHistoryCommand, _packDeconCertCommand, _packConcessionCommand, _packVersionCommand,
                                _packExpiryCommand, _itemActionHistoryCommand, _currentMissingItemsCommand, _washAreaReturnsPackDetailCommand, _washAreaReturnsByLocationCommand,
                                _washAreaReturnsByLocationGroupedCommand, _washAreaReturnsByLocationTotalCommand, _washAreaReturnsPatientCommand, _washAreaReturnsPickListCommand,
                                _theatreUseCommand, _washAreaPackDetailCommand, _washAreaWasherStatusCommand, _washAreaDailyMachineCommand, _washAreaManualWashCommand,
                                _washAreaScopeCheckCommand, _iAPPackingPackDetailCommand, _iAPPackingPackDetailSummaryCommand, _iAPProcessPackDetailCommand, _batchIssueCommand,
                                _workOrderHistoryCommand, _vacuumPackingCommand, _typhoonPackingCommand, _autoclavePackDetailCommand, _autoclaveStatusCommand, _autoclaveDailyMachineCommand,
                                _despatchPackInvoiceCommand, _despatchIssueGroupedByLocationCommand, _despatchPackInvoiceSummaryCommand, _despatchPackInvoiceLocationSummaryCommand,
                                _despatchProductionSummaryCommand, _despatchAdditionalChargeCommand, _despatchStockSummaryCommand, _despatchPackTypeSummaryCommand, 
                                _despatchPrioritySummaryCommand, _despatchTransferCommand, _despatchInstrumentBandingCommand, _despatchTotalByLocationCommand, _despatchCostByLocationCommand,
                                _despatchSummaryTotalsCommand, _theatrePatientHistoryReportCommand, _theatrePatientUseReportCommand, _theatreItemUseReportCommand, _theatrePatientSummaryReportCommand,
                                _theatreProductTypeReportCommand, _theatreImplantReportCommand, _operatorProductionCommand, _operatorProductionDateCommand, _operatorProductionHoursCommand,
                                _operatorRolesCommand, _permissionRolesCommand, _legacyAuditReportCommand, _legacyTheatreReportCommand, _stockModuleHistoryCommand,
                                _dailyProductionThroughputCommand, _outOfServiceCommand, _multiSiteReviewCommand,_packCommentsCommand, _packProcessTimeCommand, _packProcessingDetailCommand,
                                _slaComplianceCommand, _slaProcessCommand, _packWeeklyProduction, _scanResultHistoryCommand, _returnOffSiteDurationCommand,
                                _packNonConformanceCommentCommand, _packNonConformanceSummaryCommand, _packNonConformanceDetailsCommand;
        // ReSharper disable InconsistentNaming

        [Import]
        public ICommonViewModel CommonViewModel { get; set; }
        // ReSharper restore InconsistentNaming
        [ImportingConstructor]
        public ReportingViewModel()
        {
            // Because of ImportingConstructor, MEF runs this parameterless constructor and fills
            // the CommonViewModel property import only afterwards, so nothing here can use it.
            // Each command wraps a private handler and has no canExecute delegate, so it always
            // reports itself executable. The commands carry no permission check of their own; in
            // this class the permission logic sits only in the Is...Visible properties.
            _productionHoursSettingCommand = new DelegateCommand(ProductionHoursSetting);
            _instrumentBandingSettingCommand = new DelegateCommand(InstrumentBandingSetting);
            _packHistoryCommand = new DelegateCommand(PackHistory);
            _packPriorityHistoryCommand = new DelegateCommand(PackPriorityHistory);
            _packPriorityHistorySummaryCommand = new DelegateCommand(PackPriorityHistorySummary);
            _packNonConformanceHistoryCommand = new DelegateCommand(PackNonConformanceHistory);
            _packSMVCostCommand = new DelegateCommand(PackSMVCost);
            _itemActionHistoryCommand = new DelegateCommand(ItemActionHistory);
            _currentMissingItemsCommand = new DelegateCommand(CurrentMissingItems);
            _packAlertCommand = new DelegateCommand(PackAlert);
            _packAlertHistoryCommand = new DelegateCommand(PackAlertHistory);
            _packLockHistoryCommand = new DelegateCommand(PackLockHistory);
            _packDeconCertCommand = new DelegateCommand(PackDeconCert);
            _packConcessionCommand = new DelegateCommand(PackConcession);
            _packVersionCommand = new DelegateCommand(PackVersion);
            _packExpiryCommand = new DelegateCommand(PackExpiry);
            _washAreaReturnsPackDetailCommand = new DelegateCommand(WashAreaReturnsPackDetail);
            _washAreaReturnsByLocationCommand = new DelegateCommand(WashAreaReturnsByLocation);
            _washAreaReturnsByLocationGroupedCommand = new DelegateCommand(WashAreaReturnsByLocationGrouped);
            _washAreaReturnsPatientCommand = new DelegateCommand(WashAreaReturnsPatient);
            _washAreaReturnsPickListCommand = new DelegateCommand(WashAreaReturnsPickList);
            _washAreaReturnsByLocationTotalCommand = new DelegateCommand(WashAreaReturnsByLocationTotal);
            _theatreUseCommand = new DelegateCommand(TheatreUse);
            _washAreaPackDetailCommand = new DelegateCommand(WashAreaPackDetail);
            _washAreaWasherStatusCommand = new DelegateCommand(WashAreaWasherStatus);
            _washAreaDailyMachineCommand = new DelegateCommand(WashAreaDailyMachine);
            _washAreaManualWashCommand = new DelegateCommand(WashAreaManualWash);
            _washAreaScopeCheckCommand = new DelegateCommand(WashAreaScopeCheck);
            _iAPPackingPackDetailCommand = new DelegateCommand(IAPPackingPackDetail);
            _iAPPackingPackDetailSummaryCommand = new DelegateCommand(IAPPackingPackDetailSummary);
            _iAPProcessPackDetailCommand = new DelegateCommand(IAPProcessPackDetail);
            _batchIssueCommand = new DelegateCommand(BatchIssue);
            _workOrderHistoryCommand = new DelegateCommand(WorkOrderHistory);
            // The vacuum and typhoon commands run handlers named VacuumPackingHistory and
            // TyphoonPackingHistory. Their field names do not carry the History part.
            _vacuumPackingCommand = new DelegateCommand(VacuumPackingHistory);
            _typhoonPackingCommand = new DelegateCommand(TyphoonPackingHistory);
            _autoclavePackDetailCommand = new DelegateCommand(AutoclavePackDetail);
            _autoclaveStatusCommand = new DelegateCommand(AutoclaveStatus);
            _autoclaveDailyMachineCommand = new DelegateCommand(AutoclaveDailyMachine);
            _despatchPackInvoiceCommand = new DelegateCommand(DespatchPackInvoice);
            _despatchIssueGroupedByLocationCommand = new DelegateCommand(DespatchIssueGroupedByLocation);
            _despatchPackInvoiceSummaryCommand = new DelegateCommand(DespatchPackInvoiceSummary);
            _despatchPackInvoiceLocationSummaryCommand = new DelegateCommand(DespatchPackInvoiceLocationSummary);
            _despatchProductionSummaryCommand = new DelegateCommand(DespatchProductionSummary);
            _despatchAdditionalChargeCommand = new DelegateCommand(DespatchAdditionalCharge);
            _despatchStockSummaryCommand = new DelegateCommand(DespatchStockSummary);
            _despatchPackTypeSummaryCommand = new DelegateCommand(DespatchPackTypeSummary);
            _despatchPrioritySummaryCommand = new DelegateCommand(DespatchPrioritySummary);
            _despatchTransferCommand = new DelegateCommand(DespatchTransfer);
            _despatchInstrumentBandingCommand = new DelegateCommand(DespatchInstrumentBanding);
            _despatchTotalByLocationCommand = new DelegateCommand(DespatchTotalByLocation);
            _despatchCostByLocationCommand = new DelegateCommand(DespatchCostByLocation);
            _despatchSummaryTotalsCommand = new DelegateCommand(DespatchSummaryTotals);
            _theatrePatientHistoryReportCommand = new DelegateCommand(TheatrePatientHistoryReport);
            _theatrePatientUseReportCommand = new DelegateCommand(TheatrePatientUseReport);
            _theatreItemUseReportCommand = new DelegateCommand(TheatreItemUseReport);
            _theatrePatientSummaryReportCommand = new DelegateCommand(TheatrePatientSummaryReport);
            _theatreProductTypeReportCommand = new DelegateCommand(TheatreProductTypeReport);
            _theatreImplantReportCommand = new DelegateCommand(TheatreImplantReport);
            _operatorProductionCommand = new DelegateCommand(OperatorProduction);
            _operatorProductionDateCommand = new DelegateCommand(OperatorProductionDate);
            _operatorProductionHoursCommand = new DelegateCommand(OperatorProductionHours);
            _operatorRolesCommand = new DelegateCommand(OperatorRoles);
            _permissionRolesCommand = new DelegateCommand(PermissionRoles);
            _legacyAuditReportCommand = new DelegateCommand(LegacyAuditReport);
            _legacyTheatreReportCommand = new DelegateCommand(LegacyTheatreReport);
            _stockModuleHistoryCommand = new DelegateCommand(StockModuleHistory);
            _dailyProductionThroughputCommand = new DelegateCommand(DailyProductionThroughput);
            _outOfServiceCommand = new DelegateCommand(OutOfService);
            _multiSiteReviewCommand = new DelegateCommand(MultiSiteReview);
            // _packCommentsCommand runs PackCommentsReport, whose name has a Report suffix that
            // the other pack handlers lack.
            _packCommentsCommand = new DelegateCommand(PackCommentsReport);
            _returnOffSiteDurationCommand = new DelegateCommand(ReturnOffSiteDuration);
            _packProcessTimeCommand = new DelegateCommand(PackProcessTime);
            _packProcessingDetailCommand = new DelegateCommand(PackProcessingDetail);
            _packDurationCommand = new DelegateCommand(PackDuration);
            _slaComplianceCommand = new DelegateCommand(SLACompliance);
            _slaProcessCommand = new DelegateCommand(SLAProcess);
            // This field name lacks the Command suffix, but it is wired the same way as the rest.
            _packWeeklyProduction = new DelegateCommand(PackWeeklyProduction);
            _scanResultHistoryCommand = new DelegateCommand(ScanResultHistory);
            _packNonConformanceCommentCommand = new DelegateCommand(PackNonConformanceComment);
            _packNonConformanceSummaryCommand = new DelegateCommand(PackNonConformanceSummary);
            _packNonConformanceDetailsCommand = new DelegateCommand(PackNonConformanceDetails);
        }

        /// <summary>
        /// Runs the base navigation handling first and passes the callback to it unchanged. Only
        /// after the base call returns is AuthorizationService told that ModuleEnum.Reporting has
        /// loaded.
        /// </summary>
        public override void OnNavigatedToView(NavigationContext navigationContext, System.Action callback)
        {
            base.OnNavigatedToView(navigationContext, callback);
            AuthorizationService.OnModuleLoaded(ModuleEnum.Reporting);
        }

        /// <summary>
        /// Adds nothing to the base deactivation. With KeepAlive false on the class, Prism removes
        /// the view from its region once it is deactivated.
        /// </summary>
        protected override void OnViewDeactivated()
        {
            base.OnViewDeactivated();
        }

        /// <summary>
        /// ORs eighteen entry properties, and none of them checks a module licence, so any single
        /// report permission among them is enough to show the item group. The || stops at the first
        /// true operand, so at most eighteen HasPermission calls run per read. For example, a user
        /// holding only ReportPackExpiry fails the first seventeen checks and passes the last.
        /// </summary>
        public bool IsItemReportGroupVisible => IsTrackingHistoryVisible || IsPriorityHistoryVisible || IsNonConformHistoryVisible || IsItemActionHistoryVisible ||
                                                IsCurrentMissingItemVisible || IsCostAndSMVVisible || IsAlertVisible || IsAlertHistoryVisible || IsPriorityHistorySummaryVisible ||
                                                IsPackLockHistoryVisible || IsPackDeconCertVisible || IsPackCommentVisible || IsNonConformCommentVisible ||
                                                IsNonConformSummaryVisible || IsNonConformDetailsVisible || IsPackConcessionVisible || IsPackVersionVisible || IsPackExpiryVisible;
        /// <summary>
        /// Each single-entry property here is re-evaluated on every read: it calls HasPermission
        /// with one PermissionEnum value and caches nothing. This class raises no PropertyChanged
        /// for any of these properties, so a permission change shows up only when a binding reads
        /// the value again.
        /// </summary>
        public bool IsTrackingHistoryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportTrackingHistory);

        /// <summary>
        /// Priority history and its summary check two separate permissions, so either can be shown
        /// without the other.
        /// </summary>
        public bool IsPriorityHistoryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportPriorityHistory);
        public bool IsPriorityHistorySummaryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportPriorityHistorySummary);
        /// <summary>
        /// IsNonConformSummaryVisible and IsNonConformDetailsVisible test this same
        /// ReportNonConformHistory permission, so the three entries appear or disappear together.
        /// </summary>
        public bool IsNonConformHistoryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportNonConformHistory);
        public bool IsItemActionHistoryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportItemActionHistory);
        public bool IsCurrentMissingItemVisible => AuthorizationService.HasPermission(PermissionEnum.ReportCurrentMissingItem);
        /// <summary>
        /// The cost and SMV entry checks ReportCostAndSMV. The command property whose name matches
        /// is PackSMVCostCommand.
        /// </summary>
        public bool IsCostAndSMVVisible => AuthorizationService.HasPermission(PermissionEnum.ReportCostAndSMV);
        public bool IsAlertVisible => AuthorizationService.HasPermission(PermissionEnum.ReportAlert);
        public bool IsAlertHistoryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportAlertHistory);
        /// <summary>
        /// The enum member for pack lock history is ReportPackLock, which has no History suffix.
        /// </summary>
        public bool IsPackLockHistoryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportPackLock);
        public bool IsPackDeconCertVisible => AuthorizationService.HasPermission(PermissionEnum.ReportPackDeconCert);
        public bool IsPackCommentVisible => AuthorizationService.HasPermission(PermissionEnum.ReportPackComment);
        public bool IsPackConcessionVisible => AuthorizationService.HasPermission(PermissionEnum.ReportPackConcession);
        public bool IsPackVersionVisible => AuthorizationService.HasPermission(PermissionEnum.ReportPackVersion);
        public bool IsPackExpiryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportPackExpiry);

        /// <summary>
        /// Among the non-conformance entries, only the comment entry has a permission of its own. A
        /// user holding ReportNonConformComment but not ReportNonConformHistory sees only this
        /// entry, and IsNonConformanceGroupVisible is still true.
        /// </summary>
        public bool IsNonConformCommentVisible => AuthorizationService.HasPermission(PermissionEnum.ReportNonConformComment);
        public bool IsNonConformSummaryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportNonConformHistory);
        public bool IsNonConformDetailsVisible => AuthorizationService.HasPermission(PermissionEnum.ReportNonConformHistory);
        /// <summary>
        /// ORs four groups, each of which already checks its own module licence. For example, if
        /// the washroom module is licensed and ReportWasherStatus is held while IAP and autoclave
        /// are unlicensed, IsWashAreaGroupVisible is true and so is this tab. With no module
        /// licensed, the tab is false whatever permissions the user holds.
        /// </summary>
        public bool IsModuleTabVisible => IsReturnsGroupVisible || IsWashAreaGroupVisible || IsIAPGroupVisible || IsAutoclaveGroupVisible;
        /// <summary>
        /// Mirrors IsDespatchGroupVisible exactly, so the despatch rule of licence or
        /// retrospective-use setting also decides the tab.
        /// </summary>
        public bool IsDespatchTabVisible => IsDespatchGroupVisible;
        /// <summary>
        /// This is not part of IsItemReportGroupVisible's expression, but all four properties it
        /// ORs are. So whenever this group is true, the item report group is true as well.
        /// </summary>
        public bool IsNonConformanceGroupVisible => IsNonConformHistoryVisible || IsNonConformSummaryVisible || IsNonConformDetailsVisible || IsNonConformCommentVisible;

        /// <summary>
        /// The licence is tested first, and &amp;&amp; stops there when it is false, so none of the
        /// six permission checks run. For example, licensed with only ReportReturnsPickList gives
        /// true; unlicensed with all six permissions gives false.
        /// </summary>
        public bool IsReturnsGroupVisible => AuthorizationService.IsWashRoomModuleLicenced && (IsReturnsHistoryVisible || IsReturnsByLocationTotalVisible
                                             || IsReturnsByLocationSummaryVisible || IsReturnsPatientVisible || IsReturnsPickListVisible || IsReturnsOffsiteDurationVisible);

        /// <summary>
        /// Each returns entry below has its own permission, and the group above combines six of
        /// them.
        /// </summary>
        public bool IsReturnsHistoryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportReturnsHistory);

        public bool IsReturnsByLocationVisible => AuthorizationService.HasPermission(PermissionEnum.ReportReturnsByLocation);
        public bool IsReturnsByLocationTotalVisible => AuthorizationService.HasPermission(PermissionEnum.ReportReturnsByLocationTotal);
        public bool IsReturnsByLocationSummaryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportReturnsByLocationSummary);
        public bool IsReturnsPatientVisible => AuthorizationService.HasPermission(PermissionEnum.ReportReturnsPatient);
        public bool IsReturnsPickListVisible => AuthorizationService.HasPermission(PermissionEnum.ReportReturnsPickList);
        /// <summary>
        /// The offsite duration command is ReturnOffSiteDurationCommand, and its view is named
        /// ReturnOffsiteDurationReportView; the two names use different casing.
        /// </summary>
        public bool IsReturnsOffsiteDurationVisible => AuthorizationService.HasPermission(PermissionEnum.ReportReturnsOffsiteDuration);

        /// <summary>
        /// Checks ReportTheatreHistory, the same permission as the theatre tab entries further
        /// down. Unlike IsTheatreGroupVisible, it includes no IsTheatreModuleLicenced test.
        /// </summary>
        public bool IsTheatreUseVisible => AuthorizationService.HasPermission(PermissionEnum.ReportTheatreHistory);

        /// <summary>
        /// Shares IsWashRoomModuleLicenced with the returns group, so switching that one licence
        /// off hides both groups at once. Once licensed, any of the four entries below is enough to
        /// show the group.
        /// </summary>
        public bool IsWashAreaGroupVisible => AuthorizationService.IsWashRoomModuleLicenced &&  (IsWasherItemHistoryVisible || IsWasherStatusVisible || IsManualWashAndInspectionVisible || IsScopeCheckVisible);

        public bool IsWasherItemHistoryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportWasherItemHistory);
        public bool IsWasherStatusVisible => AuthorizationService.HasPermission(PermissionEnum.ReportWasherStatus);
        public bool IsManualWashAndInspectionVisible => AuthorizationService.HasPermission(PermissionEnum.ReportManualWashAndInspection);
        /// <summary>
        /// Reuses ReportManualWashAndInspection and also requires the
        /// IsScopeCheckAvailablePackDetail boolean setting. With the permission held and the
        /// setting false, manual wash shows but scope check does not. With the setting true and no
        /// permission, neither shows, and SettingService is not read because &amp;&amp; stops
        /// first.
        /// </summary>
        public bool IsScopeCheckVisible => AuthorizationService.HasPermission(PermissionEnum.ReportManualWashAndInspection) && SettingService.GetBooleanSetting(SettingEnum.IsScopeCheckAvailablePackDetail);

        /// <summary>
        /// Requires the IAP licence plus any one of seven entries: packing history, process
        /// history, batch issue, work order, packing summary, vacuum packing or typhoon packing.
        /// Without the licence, the group is false.
        /// </summary>
        public bool IsIAPGroupVisible => AuthorizationService.IsIAPModuleLicenced && (IsPackingHistoryVisible || IsProcessHistoryVisible || IsBatchIssueVisible || IsWorkOrderVisible
                                                                          || IsPackingHistorySummaryVisible || IsVacuumPackingVisible || IsTyphoonPackingVisible);

        /// <summary>
        /// The packing history entry and its summary check separate permissions,
        /// ReportPackingHistory and ReportPackingHistorySummary.
        /// </summary>
        public bool IsPackingHistoryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportPackingHistory);
        public bool IsPackingHistorySummaryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportPackingHistorySummary);
        public bool IsProcessHistoryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportProcessHistory);
        public bool IsBatchIssueVisible => AuthorizationService.HasPermission(PermissionEnum.ReportBatchIssue);
        public bool IsWorkOrderVisible => AuthorizationService.HasPermission(PermissionEnum.ReportWorkOrder);
        /// <summary>
        /// Vacuum and typhoon packing have their own permissions. The group above counts both of
        /// them, but they are shown only when the IAP licence is present.
        /// </summary>
        public bool IsVacuumPackingVisible => AuthorizationService.HasPermission(PermissionEnum.ReportVacuumPackingHistory);
        public bool IsTyphoonPackingVisible => AuthorizationService.HasPermission(PermissionEnum.ReportTyphoonPackingHistory);

        /// <summary>
        /// Needs the autoclave licence and either the item history permission or the status
        /// permission. Each leaf below checks only a permission, not the licence.
        /// </summary>
        public bool IsAutoclaveGroupVisible => AuthorizationService.IsAutoclaveModuleLicenced && (IsAutoclaveItemHistoryVisible || IsAutoclaveStatusVisible);
        public bool IsAutoclaveItemHistoryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportAutoclaveItemHistory);
        public bool IsAutoclaveStatusVisible => AuthorizationService.HasPermission(PermissionEnum.ReportAutoclaveStatus);

        // Despatch Permissions
        public bool IsDespatchGroupVisible => (AuthorizationService.IsDespatchModuleLicenced || SettingService.GetBooleanSetting(SettingEnum.IsRetrospectiveUseEnabled)) &&
                                              (IsDespatchIssuesVisible || IsDespatchIssueGroupedByLocationCommand ||
                                              IsDespatchLocationSummaryVisible || IsDespatchItemSummaryVisible || IsDespatchProductionSummaryVisible || IsDespatchChargesBreakdownVisible ||
                                              IsDespatchStockSummaryVisible || IsDespatchPackTypeSummaryVisible || IsDespatchPrioritySummaryVisible
                                              || IsDespatchTransferVisible || IsDespatchCostByLocationVisible || IsDespatchSummaryTotalsVisible);
        /// <summary>
        /// IsDespatchGroupVisible above lets a retrospective-use setting stand in for the despatch
        /// licence: if the module is unlicensed but IsRetrospectiveUseEnabled is true and
        /// ReportDespatchTransfer is held, the group is true. Its permission side ORs twelve listed
        /// entry properties. If neither the licence nor the setting holds, the group is false
        /// whatever the permissions.
        /// </summary>
        public bool IsDespatchIssuesVisible => AuthorizationService.HasPermission(PermissionEnum.ReportDespatchPackInvoice);
        /// <summary>
        /// Despite its Command suffix, this is a bool visibility property; the real command is
        /// DespatchIssueGroupedByLocationCommand.
        /// </summary>
        public bool IsDespatchIssueGroupedByLocationCommand => AuthorizationService.HasPermission(PermissionEnum.ReportDespatchPackInvoiceByLocations);
        public bool IsDespatchLocationSummaryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportDespatchPackInvoiceLocationSummary);
        /// <summary>
        /// The item summary checks ReportDespatchPackInvoiceSummary, whose name matches
        /// DespatchPackInvoiceSummaryCommand rather than this property's own name.
        /// </summary>
        public bool IsDespatchItemSummaryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportDespatchPackInvoiceSummary);
        public bool IsDespatchProductionSummaryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportDespatchProductionSummary);
        /// <summary>
        /// The charges breakdown entry checks ReportDespatchAdditionalCharges. The command with the
        /// matching name is DespatchAdditionalChargeCommand.
        /// </summary>
        public bool IsDespatchChargesBreakdownVisible => AuthorizationService.HasPermission(PermissionEnum.ReportDespatchAdditionalCharges);
        public bool IsDespatchStockSummaryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportDespatchStockSummary);
        public bool IsDespatchPackTypeSummaryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportDespatchPackTypeSummary);
        public bool IsDespatchPrioritySummaryVisible => AuthorizationService.HasPermission(PermissionEnum.ReportDespatchPrioritySummary);
        public bool IsDespatchTransferVisible => AuthorizationService.HasPermission(PermissionEnum.ReportDespatchTransfer);
        public bool IsDespatchTotalByLocationVisible => AuthorizationService.HasPermission(PermissionEnum.ReportDespatchTotalByLocation);
        public bool IsDespatchCostByLocationVisible => AuthorizationService.HasPermission(PermissionEnum.ReportDespatchCostByLocation);
        public bool IsDespatchSummaryTotalsVisible => AuthorizationService.HasPermission(PermissionEnum.ReportDespatchSummaryTotals);

        /// <summary>
        /// Mirrors the theatre group, so both the licence test and the permission test apply to the
        /// tab as well.
        /// </summary>
        public bool IsTheatreTabVisible => IsTheatreGroupVisible;
        /// <summary>
        /// Five of the six entries run the identical ReportTheatreHistory check, so once licensed,
        /// holding that one permission makes the group true whether or not implant support is
        /// present. Unlicensed gives false.
        /// </summary>
        public bool IsTheatreGroupVisible => AuthorizationService.IsTheatreModuleLicenced && (IsTheatrePatientHistoryReportVisible || IsTheatrePatientUseReportVisible
                                             || IsTheatreItemUseReportVisible || IsTheatrePatientSummaryReportVisible || IsTheatreProductTypeReportVisible || IsTheatreImplantReportVisible);
        public bool IsTheatrePatientHistoryReportVisible => AuthorizationService.HasPermission(PermissionEnum.ReportTheatreHistory);
        public bool IsTheatrePatientUseReportVisible => AuthorizationService.HasPermission(PermissionEnum.ReportTheatreHistory);
        public bool IsTheatreItemUseReportVisible => AuthorizationService.HasPermission(PermissionEnum.ReportTheatreHistory);
        public bool IsTheatrePatientSummaryReportVisible => AuthorizationService.HasPermission(PermissionEnum.ReportTheatreHistory);
        public bool IsTheatreProductTypeReportVisible => AuthorizationService.HasPermission(PermissionEnum.ReportTheatreHistory);
        /// <summary>
        /// The implant entry is the only theatre entry that also needs HasImplantFunction. With
        /// ReportTheatreHistory held but no implant function, every theatre entry except this one
        /// shows.
        /// </summary>
        public bool IsTheatreImplantReportVisible => AuthorizationService.HasPermission(PermissionEnum.ReportTheatreHistory) && AuthorizationService.HasImplantFunction;

        /// <summary>
        /// The operator group is two levels of OR over five permissions and checks no module
        /// licence. For example, holding only ReportOperatorPermissionRoles makes the role group,
        /// and so this group, true.
        /// </summary>
        public bool IsOperatorGroupVisible => IsOperatorProductionGroupVisible || IsOperatorRoleGroupVisible;
        public bool IsOperatorProductionGroupVisible => IsOperatorProductionVisible || IsOperatorProductionDateVisible || IsOperatorProductionHoursVisible;
        public bool IsOperatorRoleGroupVisible => IsOperatorOperatorRolesVisible || IsOperatorPermissionRolesVisible;
        public bool IsOperatorProductionVisible => AuthorizationService.HasPermission(PermissionEnum.ReportOperatorProduction);
        public bool IsOperatorProductionDateVisible => AuthorizationService.HasPermission(PermissionEnum.ReportOperatorProductionDate);
        public bool IsOperatorProductionHoursVisible => AuthorizationService.HasPermission(PermissionEnum.ReportOperatorProductionHours);
        public bool IsOperatorOperatorRolesVisible => AuthorizationService.HasPermission(PermissionEnum.ReportOperatorOperatorRoles);
        public bool IsOperatorPermissionRolesVisible => AuthorizationService.HasPermission(PermissionEnum.ReportOperatorPermissionRoles);

        /// <summary>
        /// True when either legacy entry is, and each of those needs both checks below.
        /// </summary>
        public bool IsLegacyVisible => IsLegacyAuditVisible || IsLegacyTheatreVisible;
        /// <summary>
        /// HasLegacyReports is tested before the permission. When it is false, no legacy entry
        /// shows and HasPermission is not called.
        /// </summary>
        public bool IsLegacyAuditVisible => AuthorizationService.HasLegacyReports && AuthorizationService.HasPermission(PermissionEnum.ReportLegacyAudit);
        public bool IsLegacyTheatreVisible => AuthorizationService.HasLegacyReports && AuthorizationService.HasPermission(PermissionEnum.ReportLegacyTheatre);

        // Statistics Admin 
        public bool IsStatisticsGroupVisible => IsProductionSummaryVisible || IsStatisticsAllowed || IsTheatreGroupSummaryVisible;
        /// <summary>
        /// IsStatisticsGroupVisible above ORs the three Use... permissions. The two
        /// Modify...Setting properties below are evaluated separately and do not feed that group.
        /// </summary>
        public bool IsStatisticsAllowed => AuthorizationService.HasPermission(PermissionEnum.UseStatistics);
        public bool IsProductionSummaryVisible => AuthorizationService.HasPermission(PermissionEnum.UseProduction);
        public bool IsTheatreGroupSummaryVisible => AuthorizationService.HasPermission(PermissionEnum.UseTheatre);
        /// <summary>
        /// These two properties check Modify permissions rather than Report permissions; their
        /// commands open the production hours and instrument banding management screens.
        /// </summary>
        public bool IsProductionHoursSettingVisible => AuthorizationService.HasPermission(PermissionEnum.ModifyProductionHoursSetting);
        public bool IsInstrumentBandingSettingVisible => AuthorizationService.HasPermission(PermissionEnum.ModifyInstrumentBandingSetting);

        /// <summary>
        /// ORs ten entries with no licence check at group level. Only the two SLA entries test
        /// IsComplianceModuleLicenced. For example, if compliance is unlicensed and the user holds
        /// only ReportSLACompliance, both SLA entries are false, so the group is false.
        /// </summary>
        public bool IsProductionReportGroupVisible => IsDailyProductionThroughputAllowed || IsOutOfServiceAllowed || IsMultiSiteReviewAllowed || IsPackProcessTimeAllowed || IsPackProcessingDetailAllowed
                                                      || IsTurnAroundTimeVisible || IsSLAComplianceVisible || IsSLAProcessVisible || IsPackWeeklyProductionAllowed || IsScanResultHistoryAllowed;
        public bool IsDailyProductionThroughputAllowed => AuthorizationService.HasPermission(PermissionEnum.ReportDailyProductionThroughput);
        public bool IsOutOfServiceAllowed => AuthorizationService.HasPermission(PermissionEnum.ReportOutOfService);
        public bool IsMultiSiteReviewAllowed => AuthorizationService.HasPermission(PermissionEnum.ReportMultiSiteReview);
        public bool IsPackProcessTimeAllowed => AuthorizationService.HasPermission(PermissionEnum.ReportPackProcessTime);
        public bool IsPackProcessingDetailAllowed => AuthorizationService.HasPermission(PermissionEnum.ReportPackProcessingDetail);
        /// <summary>
        /// The turnaround time entry checks ReportPackDuration. The command whose name matches that
        /// permission is PackDurationCommand.
        /// </summary>
        public bool IsTurnAroundTimeVisible => AuthorizationService.HasPermission(PermissionEnum.ReportPackDuration);

        /// <summary>
        /// Both SLA entries require the compliance licence before the permission is tested.
        /// </summary>
        public bool IsSLAComplianceVisible => AuthorizationService.IsComplianceModuleLicenced && AuthorizationService.HasPermission(PermissionEnum.ReportSLACompliance);
        public bool IsSLAProcessVisible => AuthorizationService.IsComplianceModuleLicenced && AuthorizationService.HasPermission(PermissionEnum.ReportSLAProcess);
        public bool IsPackWeeklyProductionAllowed => AuthorizationService.HasPermission(PermissionEnum.ReportWeeklyProduction);
        /// <summary>
        /// Scan result history closes the ten production entries ORed above.
        /// </summary>
        public bool IsScanResultHistoryAllowed => AuthorizationService.HasPermission(PermissionEnum.ReportScanResultHistory);

        /// <summary>
        /// Each ...Command property from here on returns the matching field from the constructor as
        /// an ICommand. The private handler next to it is what Execute runs, and every handler
        /// ignores any command parameter.
        /// </summary>
        public ICommand ProductionHoursSettingCommand => _productionHoursSettingCommand;

        private void ProductionHoursSetting()
        {
            // Every handler in this class targets CommonRegionNames.PopupRegion, so all report and
            // setting screens open in that same region.
            NavigateToView(CommonRegionNames.PopupRegion, Views.ReportingProductionHoursManagementView);
        }

        public ICommand InstrumentBandingSettingCommand => _instrumentBandingSettingCommand;

        private void InstrumentBandingSetting()
        {
            // This is a settings screen like the production hours one, not a report, and it opens
            // the same way.
            NavigateToView(CommonRegionNames.PopupRegion, Views.ReportingInstrumentBandingManagementView);
        }

        public ICommand PackHistoryCommand => _packHistoryCommand;

        private void PackHistory()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.PackHistoryReportView);
        }

        public ICommand PackPriorityHistoryCommand => _packPriorityHistoryCommand;

        private void PackPriorityHistory()
        {
            // The visibility property with the matching name, IsPriorityHistoryVisible, tests
            // ReportPriorityHistory. The summary handler below opens a separate view.
            NavigateToView(CommonRegionNames.PopupRegion, Views.PackPriorityHistoryReportView);
        }

        public ICommand PackPriorityHistorySummaryCommand => _packPriorityHistorySummaryCommand;

        private void PackPriorityHistorySummary()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.PackPriorityHistorySummaryReportView);
        }

        public ICommand PackNonConformanceHistoryCommand => _packNonConformanceHistoryCommand;

        private void PackNonConformanceHistory()
        {
            // The non-conformance history, summary and details handlers open three different
            // views, although their visibility properties share the single ReportNonConformHistory
            // permission.
            NavigateToView(CommonRegionNames.PopupRegion, Views.PackNonConformanceHistoryReportView);
        }

        public ICommand ItemActionHistoryCommand => _itemActionHistoryCommand;

        private void ItemActionHistory()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.ItemActionHistoryReportView);
        }

        public ICommand CurrentMissingItemsCommand => _currentMissingItemsCommand;

        private void CurrentMissingItems()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.CurrentMissingItemsReportView);
        }

        public ICommand PackSMVCostCommand => _packSMVCostCommand;

        private void PackSMVCost()
        {
            // The view follows the PackSMVCost name; the visibility property with the matching
            // name is IsCostAndSMVVisible.
            NavigateToView(CommonRegionNames.PopupRegion, Views.PackSMVCostReportView);
        }

        public ICommand PackDurationCommand => _packDurationCommand;

        private void PackDuration()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.PackDurationReportView);
        }

        public ICommand PackAlertCommand => _packAlertCommand;

        private void PackAlert()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.PackAlertReportView);
        }

        public ICommand PackAlertHistoryCommand => _packAlertHistoryCommand;

        private void PackAlertHistory()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.PackAlertHistoryReportView);
        }

        public ICommand PackLockHistoryCommand => _packLockHistoryCommand;

        private void PackLockHistory()
        {
            // Pack lock history opens its own view; nothing here checks ReportPackLock before
            // navigating.
            NavigateToView(CommonRegionNames.PopupRegion, Views.PackLockHistoryReportView);
        }

        public ICommand PackDeconCertCommand => _packDeconCertCommand;

        private void PackDeconCert()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.PackDeconCertReportView);
        }

        public ICommand PackCommentsCommand => _packCommentsCommand;

        private void PackCommentsReport()
        {
            // The handler is named PackCommentsReport, but it opens PackCommentReportView, which
            // is singular.
            NavigateToView(CommonRegionNames.PopupRegion, Views.PackCommentReportView);
        }

        /// <summary>
        /// Both non-conformance command properties are declared together, before the two handlers
        /// that they run.
        /// </summary>
        public ICommand PackNonConformanceCommentCommand => _packNonConformanceCommentCommand;
        public ICommand PackNonConformanceSummaryCommand => _packNonConformanceSummaryCommand;

        private void PackNonConformanceComment()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.PackNonConformanceCommentReportView);
        }
        private void PackNonConformanceSummary()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.PackNonConformanceSummaryReportView);
        }

        public ICommand PackNonConformanceDetailsCommand => _packNonConformanceDetailsCommand;

        private void PackNonConformanceDetails()
        {
            // The details view is the third non-conformance view that depends on
            // ReportNonConformHistory visibility.
            NavigateToView(CommonRegionNames.PopupRegion, Views.PackNonConformanceDetailsReportView);
        }

        public ICommand PackConcessionCommand => _packConcessionCommand;

        private void PackConcession()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.PackConcessionReportView);
        }

        public ICommand PackVersionCommand => _packVersionCommand;

        private void PackVersion()
        {
            // The version command opens a view whose name includes History:
            // PackVersionHistoryReportView.
            NavigateToView(CommonRegionNames.PopupRegion, Views.PackVersionHistoryReportView);
        }

        public ICommand PackExpiryCommand => _packExpiryCommand;

        private void PackExpiry()
        {
            // The visibility property with the matching name, IsPackExpiryVisible, checks
            // ReportPackExpiry. The handler itself re-checks nothing before navigating.
            NavigateToView(CommonRegionNames.PopupRegion, Views.PackExpiryReportView);
        }

        public ICommand WashAreaReturnsPackDetailCommand => _washAreaReturnsPackDetailCommand;

        private void WashAreaReturnsPackDetail()
        {
            // Returns pack detail uses WashAreaReturnsPackReportView; the view name drops the
            // Detail part.
            NavigateToView(CommonRegionNames.PopupRegion, Views.WashAreaReturnsPackReportView);
        }

        public ICommand WashAreaReturnsByLocationCommand => _washAreaReturnsByLocationCommand;

        private void WashAreaReturnsByLocation()
        {
            // The ReportName value tells the shared WashAreaReturnsByLocationReportView which
            // report to run, and UriQuery carries it as a query string on the navigation target.
            // The value is a plain string literal, so nothing checks it at compile time.
            var query = new UriQuery();
            query.Add("ReportName", "WashAreaReturnsByLocationReport");
            NavigateToView(CommonRegionNames.PopupRegion, Views.WashAreaReturnsByLocationReportView, query);
        }

        public ICommand WashAreaReturnsByLocationGroupedCommand => _washAreaReturnsByLocationGroupedCommand;

        private void WashAreaReturnsByLocationGrouped()
        {
            var query = new UriQuery();
            // Only the ReportName value differs from the ungrouped handler above; the region and
            // view are the same. Ungrouped sends ReportName=WashAreaReturnsByLocationReport, and
            // grouped sends ReportName=WashAreaReturnsByLocationGroupedReport.
            query.Add("ReportName", "WashAreaReturnsByLocationGroupedReport");
            NavigateToView(CommonRegionNames.PopupRegion, Views.WashAreaReturnsByLocationReportView, query);
        }

        public ICommand WashAreaReturnsByLocationTotalCommand => _washAreaReturnsByLocationTotalCommand;

        private void WashAreaReturnsByLocationTotal()
        {
            // The total variant has a dedicated view and sends no ReportName, unlike the two
            // by-location handlers above.
            NavigateToView(CommonRegionNames.PopupRegion, Views.WashAreaReturnsByLocationTotalReportView);
        }

        public ICommand WashAreaReturnsPatientCommand => _washAreaReturnsPatientCommand;

        private void WashAreaReturnsPatient()
        {
            // Patient and pick list returns each have their own view and take no parameters.
            NavigateToView(CommonRegionNames.PopupRegion, Views.WashAreaReturnsPatientReportView);
        }

        public ICommand WashAreaReturnsPickListCommand => _washAreaReturnsPickListCommand;

        private void WashAreaReturnsPickList()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.WashAreaReturnsPickListReportView);
        }

        public ICommand ReturnOffSiteDurationCommand => _returnOffSiteDurationCommand;

        private void ReturnOffSiteDuration()
        {
            // The offsite duration view name is spelled Offsite, while the command and handler use
            // OffSite.
            NavigateToView(CommonRegionNames.PopupRegion, Views.ReturnOffsiteDurationReportView);
        }

        public ICommand TheatreUseCommand => _theatreUseCommand;

        private void TheatreUse()
        {
            // TheatreUse sends a ReportName even though no other handler in this class opens
            // TheatreUseReportView; TheatreUseReport is the only value sent to it.
            var query = new UriQuery();
            query.Add("ReportName", "TheatreUseReport");
            NavigateToView(CommonRegionNames.PopupRegion, Views.TheatreUseReportView, query);
        }

        public ICommand WashAreaPackDetailCommand => _washAreaPackDetailCommand;

        private void WashAreaPackDetail()
        {
            // The wash area pack detail command opens WashAreaContentReportView; the view name
            // uses Content, not PackDetail.
            NavigateToView(CommonRegionNames.PopupRegion, Views.WashAreaContentReportView);
        }

        public ICommand WashAreaWasherStatusCommand => _washAreaWasherStatusCommand;

        private void WashAreaWasherStatus()
        {
            // Washer status opens WashAreaStatusReportView.
            NavigateToView(CommonRegionNames.PopupRegion, Views.WashAreaStatusReportView);
        }

        public ICommand WashAreaDailyMachineCommand => _washAreaDailyMachineCommand;

        private void WashAreaDailyMachine()
        {
            // This is the washer counterpart of AutoclaveDailyMachine. Both open
            // DailyMachineReportView and differ only in the MachineType text, which enum ToString
            // gives as the member name Washer.
            var query = new UriQuery();
            query.Add("MachineType", TrackedEntityTypeEnum.Washer.ToString());
            NavigateToView(CommonRegionNames.PopupRegion, Views.DailyMachineReportView, query);
        }

        public ICommand WashAreaManualWashCommand => _washAreaManualWashCommand;

        private void WashAreaManualWash()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.WashAreaManualWashReportView);
        }

        public ICommand WashAreaScopeCheckCommand => _washAreaScopeCheckCommand;

        private void WashAreaScopeCheck()
        {
            // Scope check has its own view, but its visibility reuses the manual wash permission
            // and adds a setting.
            NavigateToView(CommonRegionNames.PopupRegion, Views.WashAreaScopeCheckReportView);
        }

        public ICommand IAPPackingPackDetailCommand => _iAPPackingPackDetailCommand;

        private void IAPPackingPackDetail()
        {
            // The IAP packing detail, packing summary and process handlers open three separate IAP
            // views with no parameters.
            NavigateToView(CommonRegionNames.PopupRegion, Views.IAPPackingReportView);
        }

        public ICommand IAPPackingPackDetailSummaryCommand => _iAPPackingPackDetailSummaryCommand;

        private void IAPPackingPackDetailSummary()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.IAPPackingSummaryReportView);
        }

        public ICommand IAPProcessPackDetailCommand => _iAPProcessPackDetailCommand;

        private void IAPProcessPackDetail()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.IAPProcessReportView);
        }

        public ICommand BatchIssueCommand => _batchIssueCommand;

        private void BatchIssue()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.BatchIssueReportView);
        }

        public ICommand WorkOrderHistoryCommand => _workOrderHistoryCommand;

        private void WorkOrderHistory()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.WorkOrderHistoryReportView);
        }

        public ICommand VacuumPackingCommand => _vacuumPackingCommand;

        private void VacuumPackingHistory()
        {
            // The vacuum packing command's handler VacuumPackingHistory opens
            // IAPVacuumPackingReportView, which sits under the IAP naming even though the command
            // name has no IAP prefix.
            NavigateToView(CommonRegionNames.PopupRegion, Views.IAPVacuumPackingReportView);
        }

        public ICommand TyphoonPackingCommand => _typhoonPackingCommand;

        private void TyphoonPackingHistory()
        {
            // The typhoon packing view is also IAP-prefixed.
            NavigateToView(CommonRegionNames.PopupRegion, Views.IAPTyphoonPackingReportView);
        }

        public ICommand AutoclavePackDetailCommand => _autoclavePackDetailCommand;

        private void AutoclavePackDetail()
        {
            // The autoclave pack detail command opens AutoclaveContentReportView, following the
            // same Content naming as the wash area detail.
            NavigateToView(CommonRegionNames.PopupRegion, Views.AutoclaveContentReportView);
        }

        public ICommand AutoclaveStatusCommand => _autoclaveStatusCommand;

        private void AutoclaveStatus()
        {
            // The autoclave status view is separate from the daily machine view.
            NavigateToView(CommonRegionNames.PopupRegion, Views.AutoclaveStatusReportView);
        }

        public ICommand AutoclaveDailyMachineCommand => _autoclaveDailyMachineCommand;

        private void AutoclaveDailyMachine()
        {
            var query = new UriQuery();
            // The autoclave entry passes the Autoclave enum name as text to the shared
            // daily machine view. The view has to accept this exact string, so renaming the enum
            // member changes what it receives.
            query.Add("MachineType", TrackedEntityTypeEnum.Autoclave.ToString());
            NavigateToView(CommonRegionNames.PopupRegion, Views.DailyMachineReportView, query);
        }

        public ICommand DespatchPackInvoiceCommand => _despatchPackInvoiceCommand;

        private void DespatchPackInvoice()
        {
            // The pack invoice command opens DespatchIssueReportView, and the invoice summaries
            // below open DespatchIssue...SummaryReportView views. Search by the Issue names to
            // find their views.
            NavigateToView(CommonRegionNames.PopupRegion, Views.DespatchIssueReportView);
        }

        public ICommand DespatchIssueGroupedByLocationCommand => _despatchIssueGroupedByLocationCommand;

        private void DespatchIssueGroupedByLocation()
        {
            // Grouped by location here is a dedicated view; this handler passes no ReportName
            // query.
            NavigateToView(CommonRegionNames.PopupRegion, Views.DespatchIssueGroupedByLocationReportView);
        }

        public ICommand DespatchPackInvoiceSummaryCommand => _despatchPackInvoiceSummaryCommand;

        private void DespatchPackInvoiceSummary()
        {
            // Pack invoice summary maps to DespatchIssueSummaryReportView.
            NavigateToView(CommonRegionNames.PopupRegion, Views.DespatchIssueSummaryReportView);
        }
        public ICommand DespatchPackInvoiceLocationSummaryCommand => _despatchPackInvoiceLocationSummaryCommand;

        private void DespatchPackInvoiceLocationSummary()
        {
            // Location summary maps to DespatchIssueLocationSummaryReportView.
            NavigateToView(CommonRegionNames.PopupRegion, Views.DespatchIssueLocationSummaryReportView);
        }

        public ICommand DespatchProductionSummaryCommand => _despatchProductionSummaryCommand;

        private void DespatchProductionSummary()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.DespatchProductionSummaryReportView);
        }

        public ICommand DespatchAdditionalChargeCommand => _despatchAdditionalChargeCommand;

        private void DespatchAdditionalCharge()
        {
            // The additional charge view matches the entry that IsDespatchChargesBreakdownVisible
            // controls by name through ReportDespatchAdditionalCharges.
            NavigateToView(CommonRegionNames.PopupRegion, Views.DespatchAdditionalChargeReportView);
        }

        public ICommand DespatchStockSummaryCommand => _despatchStockSummaryCommand;

        private void DespatchStockSummary()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.DespatchStockSummaryReportView);
        }

        public ICommand DespatchPackTypeSummaryCommand => _despatchPackTypeSummaryCommand;

        private void DespatchPackTypeSummary()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.DespatchPackTypeSummaryReportView);
        }

        public ICommand DespatchPrioritySummaryCommand => _despatchPrioritySummaryCommand;

        private void DespatchPrioritySummary()
        {
            // Priority summary opens its own view.
            NavigateToView(CommonRegionNames.PopupRegion, Views.DespatchPrioritySummaryReportView);
        }

        public ICommand DespatchTransferCommand => _despatchTransferCommand;

        private void DespatchTransfer()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.DespatchTransferReportView);
        }

        public ICommand DespatchInstrumentBandingCommand => _despatchInstrumentBandingCommand;

        private void DespatchInstrumentBanding()
        {
            // The instrument banding report lives under Despatch, while
            // InstrumentBandingSettingCommand opens the separate management screen.
            NavigateToView(CommonRegionNames.PopupRegion, Views.DespatchInstrumentBandingReportView);
        }

        public ICommand DespatchTotalByLocationCommand => _despatchTotalByLocationCommand;

        private void DespatchTotalByLocation()
        {
            // Total by location and cost by location open two distinct views.
            NavigateToView(CommonRegionNames.PopupRegion, Views.DespatchTotalByLocationReportView);
        }

        public ICommand DespatchCostByLocationCommand => _despatchCostByLocationCommand;

        private void DespatchCostByLocation()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.DespatchCostByLocationReportView);
        }
        public ICommand DespatchSummaryTotalsCommand => _despatchSummaryTotalsCommand;

        private void DespatchSummaryTotals()
        {
            // Summary totals is the last despatch handler and takes no parameters.
            NavigateToView(CommonRegionNames.PopupRegion, Views.DespatchSummaryTotalsReportView);
        }

        public ICommand TheatrePatientHistoryReportCommand => _theatrePatientHistoryReportCommand;

        private void TheatrePatientHistoryReport()
        {
            // The patient history command opens TheatrePatientReportView; the view name has no
            // History part.
            NavigateToView(CommonRegionNames.PopupRegion, Views.TheatrePatientReportView);
        }

        public ICommand TheatrePatientUseReportCommand => _theatrePatientUseReportCommand;

        private void TheatrePatientUseReport()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.TheatrePatientUseReportView);
        }

        public ICommand TheatreItemUseReportCommand => _theatreItemUseReportCommand;

        private void TheatreItemUseReport()
        {
            // Item use and patient use open separate views, and both depend on
            // ReportTheatreHistory for visibility.
            NavigateToView(CommonRegionNames.PopupRegion, Views.TheatreItemUseReportView);
        }

        public ICommand TheatrePatientSummaryReportCommand => _theatrePatientSummaryReportCommand;

        private void TheatrePatientSummaryReport()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.TheatrePatientSummaryReportView);
        }

        public ICommand TheatreProductTypeReportCommand => _theatreProductTypeReportCommand;

        private void TheatreProductTypeReport()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.TheatreProductTypeReportView);
        }


        public ICommand TheatreImplantReportCommand => _theatreImplantReportCommand;

        private void TheatreImplantReport()
        {
            // The implant view's visibility also needs HasImplantFunction, but this handler
            // navigates regardless.
            NavigateToView(CommonRegionNames.PopupRegion, Views.TheatreImplantReportView);
        }

        public ICommand OperatorProductionCommand => _operatorProductionCommand;

        private void OperatorProduction()
        {
            // The three operator production handlers open the production, production-by-date and
            // production-hours views.
            NavigateToView(CommonRegionNames.PopupRegion, Views.OperatorProductionReportView);
        }

        public ICommand OperatorProductionDateCommand => _operatorProductionDateCommand;

        private void OperatorProductionDate()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.OperatorProductionDateReportView);
        }

        public ICommand OperatorProductionHoursCommand => _operatorProductionHoursCommand;

        private void OperatorProductionHours()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.OperatorProductionHoursReportView);
        }

        public ICommand OperatorRolesCommand => _operatorRolesCommand;

        private void OperatorRoles()
        {
            // The operator roles and permission roles reports make up the operator role group.
            NavigateToView(CommonRegionNames.PopupRegion, Views.OperatorRolesReportView);
        }

        public ICommand PermissionRolesCommand => _permissionRolesCommand;

        private void PermissionRoles()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.PermissionRolesReportView);
        }

        public ICommand LegacyAuditReportCommand => _legacyAuditReportCommand;

        private void LegacyAuditReport()
        {
            // Both legacy handlers open their views directly; HasLegacyReports is tested only in
            // the visibility properties.
            NavigateToView(CommonRegionNames.PopupRegion, Views.LegacyAuditReportView);
        }

        public ICommand LegacyTheatreReportCommand => _legacyTheatreReportCommand;

        private void LegacyTheatreReport()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.LegacyTheatreReportView);
        }

        public ICommand StockModuleHistoryCommand => _stockModuleHistoryCommand;
        private void StockModuleHistory()
        {
            // Stock module history has a command here but no Is...Visible property in this class.
            NavigateToView(CommonRegionNames.PopupRegion, Views.StockModuleHistoryReportView);
        }

        public ICommand DailyProductionThroughputCommand => _dailyProductionThroughputCommand;
        private void DailyProductionThroughput()
        {
            // Daily production throughput is the first of the production report handlers.
            NavigateToView(CommonRegionNames.PopupRegion, Views.DailyProductionThroughputReportView);
        }

        public ICommand OutOfServiceCommand => _outOfServiceCommand;
        private void OutOfService()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.OutOfServiceReportView);
        }

        public ICommand MultiSiteReviewCommand => _multiSiteReviewCommand;
        private void MultiSiteReview()
        {
            // Multi-site review opens its own view.
            NavigateToView(CommonRegionNames.PopupRegion, Views.MultiSiteReviewReportView);
        }

        public ICommand PackProcessTimeCommand => _packProcessTimeCommand;
        private void PackProcessTime()
        {
            // Pack process time and pack processing detail have separate permissions and separate
            // views.
            NavigateToView(CommonRegionNames.PopupRegion, Views.PackProcessTimeReportView);
        }

        public ICommand PackProcessingDetailCommand => _packProcessingDetailCommand;
        private void PackProcessingDetail()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.PackProcessingDetailReportView);
        }

        public ICommand SLAComplianceCommand => _slaComplianceCommand;
        private void SLACompliance()
        {
            // The SLA compliance and SLA process views depend on the compliance licence only
            // through their visibility properties.
            NavigateToView(CommonRegionNames.PopupRegion, Views.SLAComplianceReportView);
        }
        public ICommand SLAProcessCommand => _slaProcessCommand;
        private void SLAProcess()
        {
            NavigateToView(CommonRegionNames.PopupRegion, Views.SLAProcessReportView);
        }

        public ICommand PackWeeklyProductionCommand => _packWeeklyProduction;
        private void PackWeeklyProduction()
        {
            // Backed by the _packWeeklyProduction field.
            NavigateToView(CommonRegionNames.PopupRegion, Views.PackWeeklyProductionReportView);
        }

        public ICommand ScanResultHistoryCommand => _scanResultHistoryCommand;
        private void ScanResultHistory()
        {
            // Scan result history opens the last view in this class and, like the others, passes
            // no parameters.
            NavigateToView(CommonRegionNames.PopupRegion, Views.ScanResultHistoryReportView);
        }
    }
}
