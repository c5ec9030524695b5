/*
 * Holds the string names of reporting screens, and each constant's value is spelled exactly like
 * its identifier. A view registers with [Export(name)] and is resolved by that same string, so
 * both sides must match character for character. Several values here, such as
 * StockModuleHistoryReportView and TheatreUseReportView, equal the Export names on the views
 * shown. None of the filter view names appears in this list.
 */
namespace SyvaVan.Client.Modules.Reporting.ViewModels
{
    /// <summary>
    /// Names under which the reporting screens are exported and navigated to.
    /// </summary>
    public static class Views
    {
        /// <summary>
        /// Because these are const fields, each value is copied into the assemblies that use it
        /// when they compile. Changing a value therefore means rebuilding every caller, not only
        /// this module.
        /// </summary>
        public const string AutoclaveContentReportView = "AutoclaveContentReportView";
        public const string AutoclaveStatusReportView = "AutoclaveStatusReportView";
        public const string BatchIssueReportView = "BatchIssueReportView";
        public const string CurrentMissingItemsReportView = "CurrentMissingItemsReportView";
        public const string DailyMachineReportView = "DailyMachineReportView";
        public const string DailyProductionThroughputReportView = "DailyProductionThroughputReportView";
        public const string DespatchAdditionalChargeReportView = "DespatchAdditionalChargeReportView";
        public const string DespatchCostByLocationReportView = "DespatchCostByLocationReportView";
        public const string DespatchInstrumentBandingReportView = "DespatchInstrumentBandingReportView";
        public const string DespatchIssueGroupedByLocationReportView = "DespatchIssueGroupedByLocationReportView";
        public const string DespatchIssueLocationSummaryReportView = "DespatchIssueLocationSummaryReportView";
        public const string DespatchIssueReportView = "DespatchIssueReportView";
        public const string DespatchIssueSummaryReportView = "DespatchIssueSummaryReportView";
        public const string DespatchPackTypeSummaryReportView = "DespatchPackTypeSummaryReportView";
        public const string DespatchPrioritySummaryReportView = "DespatchPrioritySummaryReportView";
        public const string DespatchProductionSummaryReportView = "DespatchProductionSummaryReportView";
        public const string DespatchStockSummaryReportView = "DespatchStockSummaryReportView";
        public const string DespatchSummaryTotalsReportView = "DespatchSummaryTotalsReportView";
        public const string DespatchTotalByLocationReportView = "DespatchTotalByLocationReportView";
        public const string DespatchTransferReportView = "DespatchTransferReportView";
        public const string IAPPackingReportView = "IAPPackingReportView";
        public const string IAPPackingSummaryReportView = "IAPPackingSummaryReportView";
        public const string IAPProcessReportView = "IAPProcessReportView";
        public const string IAPTyphoonPackingReportView = "IAPTyphoonPackingReportView";
        public const string IAPVacuumPackingReportView = "IAPVacuumPackingReportView";
        public const string ItemActionHistoryReportView = "ItemActionHistoryReportView";
        public const string LegacyAuditReportView = "LegacyAuditReportView";
        public const string LegacyTheatreReportView = "LegacyTheatreReportView";
        public const string MultiSiteReviewReportView = "MultiSiteReviewReportView";
        public const string OperatorProductionDateReportView = "OperatorProductionDateReportView";
        public const string OperatorProductionHoursReportView = "OperatorProductionHoursReportView";
        public const string OperatorProductionReportView = "OperatorProductionReportView";
        public const string OperatorRolesReportView = "OperatorRolesReportView";
        public const string OutOfServiceReportView = "OutOfServiceReportView";
        public const string PackAlertHistoryReportView = "PackAlertHistoryReportView";
        /// <summary>
        /// PackAlertHistoryReportView and PackAlertReportView share a prefix. Matching compares the
        /// whole string, so neither name can resolve to the other's screen.
        /// </summary>
        public const string PackAlertReportView = "PackAlertReportView";
        public const string PackCommentReportView = "PackCommentReportView";
        public const string PackConcessionReportView = "PackConcessionReportView";
        public const string PackDeconCertReportView = "PackDeconCertReportView";
        public const string PackDurationReportView = "PackDurationReportView";
        public const string PackExpiryReportView = "PackExpiryReportView";
        public const string PackHistoryReportView = "PackHistoryReportView";
        public const string PackLockHistoryReportView = "PackLockHistoryReportView";
        public const string PackNonConformanceCommentReportView = "PackNonConformanceCommentReportView";
        public const string PackNonConformanceDetailsReportView = "PackNonConformanceDetailsReportView";
        public const string PackNonConformanceHistoryReportView = "PackNonConformanceHistoryReportView";
        public const string PackNonConformanceSummaryReportView = "PackNonConformanceSummaryReportView";
        public const string PackPriorityHistoryReportView = "PackPriorityHistoryReportView";
        /// <summary>
        /// This name begins with the whole of the previous one. Lookups compare complete strings,
        /// so the shorter name never reaches this screen.
        /// </summary>
        public const string PackPriorityHistorySummaryReportView = "PackPriorityHistorySummaryReportView";
        public const string PackProcessTimeReportView = "PackProcessTimeReportView";
        /// <summary>
        /// This entry follows PackProcessTimeReportView because the list is in ordinal order, where
        /// uppercase T sorts before lowercase i.
        /// </summary>
        public const string PackProcessingDetailReportView = "PackProcessingDetailReportView";
        public const string PackSMVCostReportView = "PackSMVCostReportView";
        public const string PackVersionHistoryReportView = "PackVersionHistoryReportView";
        public const string PackWeeklyProductionReportView = "PackWeeklyProductionReportView";
        public const string PermissionRolesReportView = "PermissionRolesReportView";
        /// <summary>
        /// This name and the next end in ManagementView rather than ReportView. The suffix is part
        /// of the string, so lookups must use it exactly as written.
        /// </summary>
        public const string ReportingInstrumentBandingManagementView = "ReportingInstrumentBandingManagementView";
        public const string ReportingProductionHoursManagementView = "ReportingProductionHoursManagementView";
        public const string ReturnOffsiteDurationReportView = "ReturnOffsiteDurationReportView";
        /// <summary>
        /// Ordinal ordering places both SLA entries before ScanResultHistoryReportView, since
        /// uppercase L sorts ahead of lowercase c.
        /// </summary>
        public const string SLAComplianceReportView = "SLAComplianceReportView";
        public const string SLAProcessReportView = "SLAProcessReportView";
        public const string ScanResultHistoryReportView = "ScanResultHistoryReportView";
        /// <summary>
        /// This equals the Export name on StockModuleHistoryReportView, the control whose imported
        /// IStockModuleHistoryReportViewModel becomes its DataContext.
        /// </summary>
        public const string StockModuleHistoryReportView = "StockModuleHistoryReportView";
        public const string TheatreImplantReportView = "TheatreImplantReportView";
        public const string TheatreItemUseReportView = "TheatreItemUseReportView";
        /// <summary>
        /// This is the same string as the Export on TheatrePatientReportView.
        /// TheatrePatientReportFilterView is exported under a separate name that has no constant
        /// here.
        /// </summary>
        public const string TheatrePatientReportView = "TheatrePatientReportView";
        public const string TheatrePatientSummaryReportView = "TheatrePatientSummaryReportView";
        /// <summary>
        /// This matches the Export attribute on TheatrePatientUseReportView.
        /// </summary>
        public const string TheatrePatientUseReportView = "TheatrePatientUseReportView";
        /// <summary>
        /// This matches the Export attribute on TheatreProductTypeReportView.
        /// </summary>
        public const string TheatreProductTypeReportView = "TheatreProductTypeReportView";
        /// <summary>
        /// This matches the Export attribute on TheatreUseReportView, whose filter control uses its
        /// own literal name.
        /// </summary>
        public const string TheatreUseReportView = "TheatreUseReportView";
        public const string WashAreaContentReportView = "WashAreaContentReportView";
        public const string WashAreaManualWashReportView = "WashAreaManualWashReportView";
        public const string WashAreaReturnsByLocationReportView = "WashAreaReturnsByLocationReportView";
        /// <summary>
        /// This matches the Export on WashAreaReturnsByLocationTotalReportView. The entry above
        /// lacks "Total" and so is a different string, which exact matching keeps separate.
        /// </summary>
        public const string WashAreaReturnsByLocationTotalReportView = "WashAreaReturnsByLocationTotalReportView";
        public const string WashAreaReturnsPackReportView = "WashAreaReturnsPackReportView";
        public const string WashAreaReturnsPatientReportView = "WashAreaReturnsPatientReportView";
        public const string WashAreaReturnsPickListReportView = "WashAreaReturnsPickListReportView";
        /// <summary>
        /// This matches the Export attribute on WashAreaScopeCheckReportView.
        /// </summary>
        public const string WashAreaScopeCheckReportView = "WashAreaScopeCheckReportView";
        public const string WashAreaStatusReportView = "WashAreaStatusReportView";
        /// <summary>
        /// Each value equals its identifier, and identifiers within a class are unique, so no two
        /// constants name the same screen.
        /// </summary>
        public const string WorkOrderHistoryReportView = "WorkOrderHistoryReportView";
    }
}
