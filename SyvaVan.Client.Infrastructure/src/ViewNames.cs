/*
 * Holds the names that views are registered under and that callers pass to NavigateToView to open
 * a view in a region. Each value is the same text as its constant's name. Because these are const,
 * the compiler copies each value into every assembly that uses it, so a changed value reaches a
 * caller only after that caller is rebuilt.
 */
namespace SyvaVan.Client.Infrastructure
{
    /// <summary>
    /// Names under which views are exported and navigated to.
    /// </summary>
    public static class ViewNames
    {
        public const string AddEditAlertView = "AddEditAlertView";
        public const string AutoclaveAdditionalNoteHistoryAddEditView = "AutoclaveAdditionalNoteHistoryAddEditView";
        public const string AutoclaveNoteManagementView = "AutoclaveNoteManagementView";
        public const string BulkUpdatePackDocumentView = "BulkUpdatePackDocumentView";
        public const string DisplayOrderView = "DisplayOrderView";
        public const string IAPAlternativePackingView = "IAPAlternativePackingView";
        public const string IAPReprintClassicView = "IAPReprintClassicView";
        public const string IAPReprintExtendedOptionView = "IAPReprintExtendedOptionView";
        public const string IAPReprintOptionView = "IAPReprintOptionView";
        public const string ImageResizeView = "ImageResizeView";
        public const string ImageViewerView = "ImageViewerView";
        public const string MachineAdjustCyclesView = "MachineAdjustCyclesView";
        public const string MachineContentsByCycleView = "MachineContentsByCycleView";
        public const string MediaAddFileView = "MediaAddFileView";
        public const string PackDocumentManagementFilterView = "PackDocumentManagementFilterView";
        public const string PackNonConformanceReportFilterView = "PackNonConformanceReportFilterView";
        public const string ProduceSoftPackView = "ProduceSoftPackView";
        /// <summary>
        /// BookingDetailsViewModel opens this view in the popup region through this constant. The
        /// autoclave locate methods pass the same text as a literal string, so changing the value
        /// means changing those literals as well.
        /// </summary>
        public const string ScanPackLookUpView = "ScanPackLookUpView";
        /// <summary>
        /// This and the next two names are separate views. The value picks the view, so one must
        /// not be swapped for another.
        /// </summary>
        public const string SetCheckingTouchScreenOriginalView = "SetCheckingTouchScreenOriginalView";
        public const string SetCheckingTouchScreenView = "SetCheckingTouchScreenView";
        public const string SetCheckingView = "SetCheckingView";
        public const string WarningView = "WarningView";
        public const string WasherAddEditView = "WasherAddEditView";
        public const string WasherCycleResetManagementView = "WasherCycleResetManagementView";
        public const string WasherFailureNoteManagementView = "WasherFailureNoteManagementView";
        public const string WasherFilterView = "WasherFilterView";
        public const string WasherNoteManagementView = "WasherNoteManagementView";
        /// <summary>
        /// The transfer point names come after the others rather than in alphabetical order. Their
        /// position has no effect on lookup.
        /// </summary>
        public const string TransferPointFilterView = "TransferPointFilterView";
        public const string TransferPointAddEditView = "TransferPointAddEditView";
        public const string UpdateTransferPointsView = "UpdateTransferPointsView";
    }
}
