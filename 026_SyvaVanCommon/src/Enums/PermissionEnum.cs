namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Permission identifiers. No member has an explicit value, so each is numbered by its position
    /// in the whole list, and the regions do not affect numbering. Inserting a member anywhere but
    /// the end renumbers every later permission and breaks any stored mapping by number.
    /// </summary>
    public enum PermissionEnum
    {
        /// <summary>
        /// NotSet is at zero, so an unassigned permission reads as NotSet, while NoneRequired is 1.
        /// </summary>
        NotSet,
        NoneRequired,
        AdminstrationModuleLaunch,
        ReportingModuleLaunch,
        
        #region  Common pack operations

        CommonPackCommentUpdate,
        LabelPrintingAllowed,
        TagLabelPrintAllowed,
        NonConformancePackCreate,
        MissingPackItems,
        LockPack,
        UnlockPack,
        CreateWorkOrder,
        WorkstationSettingsView,
        WorkstationSettingsUpdate,
        PrioritisePack,
        SetCheckingSupervisorOverride,
        ProductionSummaryView,
        AdHocSetChecking,
        LocatePack,
        AuthoriseWarning,
        AuthoriseTheatreWarning,

        #endregion

        /// <summary>
        /// These two members sit outside any region, yet they still take positions in the list like
        /// the rest.
        /// </summary>
        PackExtraProcess,
        ProductionStatistics,

        #region Login Manager

        /// <summary>
        /// This region is named Login Manager, but its first three members are stock pick-list
        /// permissions.
        /// </summary>
        StockPickListIssue,
        StockPickListProduce,
        StockPickListManage,
        LoginManagerView,
        LoginManagerCreate,
        LoginManagerUpdate,
        LoginManagerRemoveRecover,
        LoginManagerChangePassword,
        RoleManagerView,
        RoleManagerCreate,
        RoleManagerUpdate,
        RoleManagerRemove,
        RoleManagerRecover,
        LoginAdminView,
        LoginAdminUnlockLogin,
        OperatorManagerView,
        OperatorManagerCreate,
        OperatorManagerUpdate,
        OperatorManagerRemoveRecover,
        OperatorManagerActivate,
        WorkstationLicenseSwap,

        #endregion

        #region  Setting Manager
        SettingsManagerView,
        SettingsManagerUpdate,
        LabelTypeManagerView,
        LabelTypeManagerUpdate,
        RequiredFieldsEdit,
        RequiredFieldsView,

        IAPSettingsUpdate,
        IAPSettingsView,

        AutoclaveSettingsUpdate,

        WashAreaSettingsEdit,

        TransferPointManagerView,
        TransferPointManagerCreate,
        TransferPointManagerUpdate,
        TransferPointManagerBulkUpdate,
        TransferPointManagerRemove,
        TransferPointUpdateTransfers,

        HospitalManagerView,
        HospitalManagerCreate,
        HospitalManagerUpdate,
        HospitalManagerRemove,

        SupplierManagerView,
        SupplierManagerCreate,
        SupplierManagerUpdate,
        SupplierManagerRemove,

        RepairServiceLocationManagerView,
        RepairServiceLocationManagerCreate,
        RepairServiceLocationManagerUpdate,
        RepairServiceLocationManagerRemove,

        NonConformanceReasonManagerView,
        NonConformanceReasonManagerCreate,
        NonConformanceReasonManagerUpdate,
        NonConformanceReasonManagerRemove,

        ListDefinitionView,
        ListDefinitionCreate,
        ListDefinitionUpdate,
        ListDefinitionRemove,

        TriggeredEventManagementView,
        TriggeredEventContactCreate,
        TriggeredEventContactUpdate,
        TriggeredEventContactAssign,
        TriggeredEventContactRemove,

        CostAdjustmentManagerView,
        CostAdjustmentManagerCreate,

        GTINAssignManagerCreate,
        GTINAssignManagerRemove,
        GTINAssignManagerView,

        ExternalServiceManagementView,
        ExternalServiceManagementCreate,
        ExternalServiceManagementUpdate,
        ExternalServiceManagementRemove,
        VersionsManagerView,

        ActiveAutoclaveManagerView,
        ActiveWasherManagerView,
        ActiveWasherChamberManagerView,
        ActiveWasherCartManagerView,
        ActiveAutoclaveTrolleyManagerView,
        ActiveDespatchTrolleyManagerView,
        ActiveStorageCabinetManagerView,

        NonConformanceActionManagerView,
        NonConformanceActionManagerUpdate,

        PacksInDepartmentManagerView,
        ArchivedPackView,
        ArchivedPackUpdate,

        AutoclaveCyclesManagerView,
        WasherCyclesManagerView,
        
        AddMachineAdditionalNote,
        PackReplaceDescription,
        
        ImageDocumentAssign,
        ImageDocumentUpdate,
        ImageDocumentRemove,
        ImageDocumentBulkUpdate,

        InventoryDecontaminationView,
        InventoryDecontaminationAdd,
        InventoryDecontaminationReprint,

        InventoryManagerCreate,
        InventoryManagerUpdate,
        InventoryManagerBulkUpdate,
        InventoryManagerMultiOrder,
        InventoryManagerDelete,
        InventoryManagerDuplicate,
        InventoryManagerViewDetails,
        InventoryManagerAlertUpdate,

        InventoryDetailsAddItem,
        InventoryDetailsEditItemQuantity,
        InventoryDetailsDeleteItem,
        InventoryDetailsMoveUp,
        InventoryDetailsAddBlank,
        InventoryDetailsMoveDown,

        InventoryManagerStockQuickAdd,
        
        RepairServiceSend,
        RepairServiceReturn,
        CanImportPack,

        InventoryManagerCommentUpdate,

        PackSectionGroupView,
        PackSectionGroupUpdate,
        PackItemHeaderManagementUpdate,
        PackItemHeaderManagementCreate,
        PackItemHeaderManagementView,
        PackItemQuickReplace,
        PackItemQuickRemove,
        PackItemHeaderRemove,

        #endregion
        #region Stock Management

        StockManagementView,
        StockManagementCreate,
        StockManagementUpdate,
        StockManagementReplaceAssignedTo,
        StockManagementShowAssignedTo,
        StockManagementBulkUpdate,
        StockManagementRemove,
        StockManagementCreateSingle,
        StockManagementReporting,
        StockReplaceDescription,

        #endregion

        #region Despatch
        /// <summary>
        /// This member belongs to stock management but sits in the Despatch region. Its position
        /// fixes its number, so moving it for tidiness would renumber everything after it.
        /// </summary>
        StockManagementUpdateQuantity,

        DespatchSettingsView,
        DespatchSettingsUpdate,

        DespatchTrolleyView,
        DespatchTrolleyUpdate,
        DespatchTrolleyUpdateSite,
        DespatchTrolleyCreate,
        DespatchTrolleyRemove,
        DespatchTrolleyReInstate,

        DespatchPrintSettingsUpdate,
        DespatchIssueToDefaultTransferPoint,
        DespatchIssueToSelectedTransferPoint,
        DespatchIssueToSelectedCostCentre,
        DespatchReceivePack,
        DespatchCreditPack,
        DespatchTransferLocation,
        DespatchAddPackToTrolley,
        DespatchTrolleyAllowReset,
        DespatchTransportRoute,

        DespatchStoreManageView,
        DespatchStoreManageCreate,
        DespatchStoreManageUpdate,
        DespatchStoreManageRemove,
        DespatchStoreAssignPack,

        DespatchReceivedPackView,
        #endregion  
        #region Wash Area

        WashAreaCommentEdit,

        WasherManagementView,
        WasherManagementCreate,
        WasherManagementUpdate,
        WasherManagementRemove,
        WasherManagementService,
        WasherManagementReturn,
        WasherManagementActivate,
        WasherManagementAdjustCycles,

        WasherCartManagementView,
        WasherCartManagementCreate,
        WasherCartManagementUpdate,
        WasherCartManagementRemove,
        WasherCartManagementActivate,

        WasherReturnPack,
        WasherWardProcedure,
        WashAreaSettingsView,
        WasherExtraProcess,

        WasherAllowCycleReset,
        MachineDisplayOrderUpdate,

        #endregion

        #region Autoclave

        AutoclaveManagementView,
        AutoclaveManagementCreate,
        AutoclaveManagementUpdate,
        AutoclaveManagementRemove,
        AutoclaveManagementService,
        AutoclaveManagementReInstate,
        AutoclaveManagementReturntoService,
        AutoclaveManagementAdjustCycles,


        AutoclaveSettingsView,

        AutoclaveTrolleyManagementView,
        AutoclaveTrolleyManagementCreate,
        AutoclaveTrolleyManagementUpdate,
        AutoclaveTrolleyManagementRemove,
        AutoclaveTrolleyManagementReInstate,

        AutoclaveExtraProcess,
        AutoclaveAllowCycleReset,

        #endregion

        #region Storage Cabinets

        StorageCabinetSettingsView,
        StorageCabinetSettingsUpdate,

        StorageCabinetManagementView,
        StorageCabinetManagementCreate,
        StorageCabinetManagementUpdate,
        StorageCabinetManagementReinstate,
        StorageCabinetManagementRemove,
        StorageCabinetManagementOutOfService,
        StorageCabinetManagementReturnToService,

        StorageCabinetLoad,
        StorageCabinetUnload,

        StorageCabinetExtraProcess,

        #endregion

        #region Machines Notes and box settings

        StorageCabinetNoteManagementUpdate,
        StorageCabinetNoteManagementCreate,
        StorageCabinetNoteManagementRemove,
        StorageCabinetNoteManagementView,

        PackingMachineManagementCreate,
        PackingMachineManagementUpdate,
        PackingMachineManagementRemove,
        PackingMachineManagementView,

        WasherLoad,
        WasherCartLoad,
        WasherCancelLoad,
        WasherUnload,
        WasherUnloadToWashArea,

        WasherNoteManagementUpdate,
        WasherNoteManagementCreate,
        WasherNoteManagementRemove,
        WasherNoteManagementView,

        WasherFailureNoteManagementUpdate,
        WasherFailureNoteManagementCreate,
        WasherFailureNoteManagementRemove,
        WasherFailureNoteManagementView,

        EditWasherCycles,
        VerifyWasherCycle,
        WasherAllowExternalCycleUpdate,

        WashAreaSetChecking,
        WashAreaManualWash,
        WashAreaInspection,
        WashAreaOverideUltrasonicLoad,
        #endregion
        #region IAP

        IAPScanItem,
        IAPSetChecking,
        IAPProcessWorkOrder,
        IAPBatchIssue,
        IAPMultipleLabelPrinting,
        IAPProcessSupplementaries,
        IAPPackTimer,
        IAPProcessSoftPacks,
        IAPSessionUser,
        IAPReprintAllowed,
        IAPProcessVacuumPacking,
        IAPProcessTyphoonPacking,        
        IAPRejectToWash,
        IAPSetCheckingInstrumentCodeView,
        IAPCommentUpdate,

        #endregion
        #region Transfer Module Specific

        TransferModuleSettingsView,
        TransferModuleSettingsCreate,
        TransferModuleSettingsUpdate,

        TransferModuleDeliver,
        TransferModuleReceive,
        TransferModuleTransfer,
        TransferModuleReturn,

        TransferModuleAssignWorkstation,
        TransferModuleReportView,
        TransferModuleMaintenanceUpdate,

        TransferModuleItemsInSSD,
        TransferModuleActivityReport,
        TransferModuleAddPackToTrolley,

        TransferModuleStoreManageView,
        TransferModuleStoreAssignPack,
        TransferModuleStoreManageCreate,
        TransferModuleStoreManageUpdate,
        TransferModuleStoreManageRemove,
        TransferModuleInventoryView,
        #endregion

        #region Theatre Module
        TheatreModuleSettingsView,
        TheatreModuleSettingsCreate,
        TheatreModuleSettingsUpdate,

        TheatreSessionUser,

        TheatreManagementView,
        TheatreManagementCreate,
        TheatreManagementUpdate,
        TheatreManagementRemove,
        TheatreManagementRecover,

        TheatreProductsView,
        TheatreProductCreate,
        TheatreProductUpdate,
        TheatreProductRemove,
        TheatreProductRecover,

        TheatreProductTypeView,
        TheatreProductTypeCreate,
        TheatreProductTypeUpdate,
        TheatreProductTypeRemove,
        TheatreProductTypeRecover,

        TheatreSuppliersView,
        TheatreSupplierCreate,
        TheatreSupplierUpdate,
        TheatreSupplierRemove,
        TheatreSupplierRecover,

        TheatreUserManagerView,
        TheatreUserManagerCreate,
        TheatreUserManagerUpdate,
        TheatreUserManagerRemove,
        TheatreUserManagerRecover,

        TheatreGroupManagerView,
        TheatreGroupManagerCreate,
        TheatreGroupManagerUpdate,
        TheatreGroupManagerRemove,
        TheatreGroupManagerRecover,

        TheatreGroupPositionView,

        TheatrePatientTheatreUpdate,
        TheatreSignOffRecord,
        TheatrePatientRecordRemove,
        TheatrePatientRecordAdd,
        TheatrePatientRecordUpdate,
        TheatrePatientIdAdd,
        TheatrePatientIdUpdate,
        TheatreNotesAdd,
        TheatreNotesUpdate,
        TheatreBedsideCleanCreate,

        TheatreInventoryView,
        TheatreReportView,

        TheatreItemGroupManagerCreate,
        TheatreItemGroupManagerRemove,
        TheatreItemGroupManagerUpdate,
        TheatreItemGroupManagerView,

        TheatrePostSignOffView,
        TheatrePostSignOffPatientIdUpdate,
        TheatrePostSignOffPatientItemUpdate,
        TheatreStockGridView,
        TheatreStockGridShowAssignedTo,

        #endregion

        #region Autoclave
        AutoclaveLoad,
        AutoclaveUnload,
        AutoclaveCancelLoad,
        AutoclaveTrolleyLoad,

        AutoclaveNoteManagementView,
        AutoclaveNoteManagementUpdate,
        AutoclaveNoteManagementCreate,
        AutoclaveNoteManagementRemove,

        AutoclaveFailureNoteManagementUpdate,
        AutoclaveFailureNoteManagementCreate,
        AutoclaveFailureNoteManagementRemove,
        AutoclaveFailureNoteManagementView,

        EditAutoclaveCycles,
        VerifyAutoclaveCycle,
        AutoclaveAllowExternalCycleUpdate,
        #endregion

        #region Service Level Agreement
        SLAModuleSettingView,
        SLAModuleSettingUpdate,
        SLAModuleProcessUpdateView,
        SLASettingView,
        SLASettingUpdate,
        SLACanelSla,
        #endregion

        #region Reporting 

        ReportingProductionHoursManagerView,
        ReportingProductionHoursManagerUpdate,
        ReportingInstrumentBandingView,
        ReportingInstrumentBandingUpdate,

        ReportingTrackingHistory,
        ReportingPriorityHistory,
        ReportingPriorityHistorySummary,
        ReportingNonConformHistory,
        ReportingNonConformanceSummary,
        ReportingNonConformanceDetail,
        ReportingNonConformanceCommentHistory,
        ReportingItemActionHistory,
        ReportingCurrentMissingItem,
        ReportingCostAndSMV,
        ReportingCurrentAlert,
        ReportingAlertHistory,
        ReportingTurnAroundTime,
        ReportingSLACompliance,
        ReportingSLAProcess,
        ReportingPackLockHistory,
        ReportingDecontaminationReportView,
        ReportingDespatchTransfer,
        ReportingPackConcession,
        ReportingPackVersion,
        ReportingPackExpiry,
        ReportingPackWeeklyProduction,
        ReportingScanResultHistory,
        ReportingLoanImport,
        ReportingLoanExport,

        ReportingReturnsHistory,
        ReportingReturnsByLocation,
        ReportingReturnsByLocationSummary,
        ReportingReturnsByLocationTotal,
        ReportingReturnsPatientHistory,
        ReportingReturnsPickList,

        ReportingWasherItemHistory,
        ReportingWasherStatus,
        ReportingManualWashAndInspection,

        ReportingPackingHistory,
        ReportingPackingHistorySummary,
        ReportingProcessHistory,
        ReportingBatchIssue,
        ReportingWorkOrder,
        ReportingVacuumPacking,
        ReportingTyphoonPacking,

        ReportingAutoclaveItemHistory,
        ReportingAutoclaveStatus,

        ReportingDespatchIssues,
        ReportingDespatchIssueGroupedByLocation,
        ReportingDespatchLocationSummary,
        ReportingDespatchItemSummary,
        ReportingDespatchProductionSummary,
        ReportingDespatchChargesBreakdown,
        ReportingDespatchStockSummary,
        ReportingDespatchPackTypeSummary,
        ReportingDespatchPrioritySummary,
        ReportingDespatchTotalByLocation,
        ReportingDespatchCostByLocation,
        ReportingDespatchSummaryTotals,
        ReportingOperatorProductionArea,
        ReportingOperatorProductionDate,
        ReportingOperatorProductionHours,
        ReportingOperatorOperatorRole,
        ReportingOperatorPermissionRole,
        ReportingLegacyAuditHistory,
        ReportingLegacyTheatreHistory,
        ReportingDailyProductionThroughput,

        ReportingOutOfService,
        ReportingMultiSiteReview,
        ReportingPackComment,
        ReportingReturnOffSiteDuration,
        ReportingPackProcessTime,
        ReportingPackProcessingDetail,

        #endregion

        #region Stock module

        StockModuleSettingsView,
        StockModuleSettingsUpdate,

        StockModuleSiteLocationView,
        StockModuleSiteLocationCreate,
        StockModuleSiteLocationUpdate,
        StockModuleSiteLocationRemove,
        StockModuleSiteLocationCreateSSD,

        StockModuleStoreLocationView,
        StockModuleStoreLocationCreate,
        StockModuleStoreLocationUpdate,
        StockModuleStoreLocationRemove,
        StockModuleStoreLocationReInstate,

        StockModuleManufacturerView,
        StockModuleManufacturerCreate,
        StockModuleManufacturerUpdate,
        StockModuleManufacturerRemove,

        StockModuleSupplierView,
        StockModuleSupplierCreate,
        StockModuleSupplierUpdate,
        StockModuleSupplierRemove,

        StockModuleItemView,
        StockModuleItemCreate,
        StockModuleItemUpdate,
        StockModuleItemRemove,
        StockModuleItemRecover,
        StockModuleItemCreateSSD,
        StockModuleReceiveStock,
        StockModuleLocateAndMaintainStockView,
        StockModuleLocateAndMaintainStockEdit,
        StockModuleLocateAndMaintainStockRemove,
        StockModuleLocateAndMaintainStockTransfer,
        StockModuleQuickIssue,
        StockModuleLabelPrintingAllowed,

        StockModuleCostAdjustmentView,
        StockModuleCostAdjustmentCreate,

        StockModuleHistoryReportView,
        StockModuleMinimumLevelReportView,
        StockModuleExpiringReportView,
        StockModuleLocationReportView,
        StockModuleIssueSummaryReportView,
        StockModuleReceiveSummaryReportView,
        StockModuleCostReportView,

        StockModuleCanImportStock,
        StockModuleRejectReportView,

        #endregion


        #region "Non Conformance & Rejects"

        NonConformanceEdit,
        NonConformanceReinstate,
        NonConformanceUpdateInactive,
        NonConformanceRootCauseAdd,
        NonConformanceRootCauseEdit,
        NonConformanceRootCauseRemove,
        NonConformanceRootCauseView,
        NonConformanceCommentHistoryView,
        NonConformanceAddHocAdd,
        NonConformanceView,
        #endregion

        #region Consultant Preferences
        ConsultantPreferencesCreate,
        ConsultantPreferencesDeactivate,
        ConsultantPreferencesEditTraySetPreferences,
        ConsultantPreferencesView,
        ConsultantPreferencesViewTraySetPreferences,
        ConsultantPreferencesDuplicate,
        ConsultantPreferencesMultiEdit,
        ConsultantManagementView,
        ConsultantManagementCreate,
        ConsultantManagementUpdate,
        ConsultantManagementRemove,
        #endregion

        #region Booking

        BookingSettingsProcessingTimesView,
        BookingSettingsProcessingTimesUpdate,

        BookingSettingsLeadTimesView,
        BookingSettingsLeadTimesUpdate,

        BookingSettingsPriorityLimitView,
        BookingSettingsPriorityLimitUpdate,

        BookingSettingsRankAvailabilityChecksView,
        BookingSettingsRankAvailabilityChecksUpdate,

        BookingDetailsView,
        BookingDetailsUpdate,
        BookingDetailsUpdateProcedureExtra,
        BookingDetailsApproveDecline,
        BookingModuleAssignWorkstation,
        BookingCalculatorAllowDataResync,
        BookingSessionUser,

        BookingProcedureManageView,
        BookingProcedureManageAdd,
        BookingProcedureManageUpdate,
        BookingProcedureManageRemove,

        BookingManualAppointmentView,
        BookingManualAppointmentCreate,
        BookingManualAppointmentUpdate,
        BookingManualAppointmentCancel,
        BookingProcedureExtraManageView,
        BookingProcedureExtraManageAdd,
        BookingProcedureExtraManageUpdate,
        BookingProcedureExtraManageRemove,
        BookingHistoryView,
        AvailabilityCheck,

        #endregion
          /// <summary>
          /// This member sits between the Booking and Transport regions and is numbered by its
          /// position here.
          /// </summary>
          DisplayMultipleTransferPoints,
        #region Transport

        TransportDevicesActivate,
        TransportDevicesDeactivate,
        TransportDevicesView,
        TransportDevicesEdit,
        TransportDevicesAuthenticate,
        TransportRoutesAdd,
        TransportRoutesEdit,
        TransportRoutesRemove,
        TransportRoutesView,
        TransportVehicleChecksAdd,
        TransportVehicleChecksEdit,
        TransportVehicleChecksRemove,
        TransportVehicleChecksView,
        TransportVehiclesView,
        TransportVehiclesAdd,
        TransportVehiclesEdit,
        TransportVehiclesRemove,
        TransportReportingVehicleChecks,
        TransportReportingRouteAudit,
        TransportCancelPickup,
        TransportCancelJob,
        TransportRequestSets,
        TransportRequestTrolleys,
        TransportJobRequestsAssign,
        TransportJobRequestsDecline,
        TransportJobRequestsView,
        TransportMobileDriver,
        TransportScheduleAdd,
        TransportScheduleEdit,
        TransportSchedulePrint,
        TransportScheduleView,
        TransportActiveVehicles,
        #endregion

        #region Loan Kits

        LoanKitOrderAdd,
        LoanKitOrderView,
        LoanKitHistoryView,
        LoanKitArchiveView,
        LoanKitOrderProvisionalPack,
        LoanKitOrderEdit,
        LoanKitOrderApprovePack,
        LoanKitStatusUpdate,
        LoanKitOrderPrint,
        LoanKitSessionUser,

        #endregion

        #region Mobile Module

        MobileAdminView,
        MobileAdminNFCRead,
        MobileAdminNFCWrite,
        MobileDriverView,
        /// <summary>
        /// This is the last member. New permissions should be appended after it so that existing
        /// numbers are kept.
        /// </summary>
        MobilePorterView
        #endregion
    }
}
