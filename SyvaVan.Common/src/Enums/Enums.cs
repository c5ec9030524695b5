/*
 * Named constants that the rest of the program uses to pick permission groups, report filters,
 * scan areas and statuses, SLA states, sequences and settings types; no enum here has any
 * behaviour of its own. Most members have no explicit value, so C# numbers them from zero in the
 * order they are written. Inserting or reordering members changes the integer behind every later
 * name, and any code that stores, casts or compares those integers would then see a different
 * member. Where a group of extra names follows the first members, those names take the next
 * numbers, so the first members keep their values. An unset field of an enum type holds 0, which
 * is whatever member is written first.
 */
using System;

namespace SyvaVan.Common.Enums
{
	/// <summary>
	/// Values run 0 to 9, and an unset value is General. MobileAdmin is 7 here but 10 in
	/// ProtectedTypeEnum. Casting one of these enums to the other by number would turn MobileAdmin
	/// into StockManager, so map between them by name.
	/// </summary>
	public enum PermissionGroupEnum
	{
		General,
		Theatre,
		Stock,
		Booking,
		Common,
		AllRoles,
		LoanKit,
		MobileAdmin,
		MobileDriver,
		MobilePorter,
	}

	/// <summary>
	/// Autoclave through StorageCabinet are 0 to 6, and an unset value is Autoclave.
	/// </summary>
	public enum PrintEntityTypeEnum
	{
		Autoclave,
		Trolley,
		Cart,
		NonConformance,
		Washer,
		TransferPoint,
		StorageCabinet,

		// Members the client's screens of other versions name.
		AutoclaveTrolley,
		/// <summary>
		/// The added names continue the numbering, so AutoclaveTrolley is 7, this member is 8 and
		/// WasherCart is 9.
		/// </summary>
		NonConformanceReason,
		WasherCart,
	}

	/// <summary>
	/// Priority is 0 and is what an unset value reads as. None is only 8, so a check against None
	/// does not catch a field that was never assigned.
	/// </summary>
	public enum PriorityGridDisplayTypeEnum
	{
		Priority,
		Bookings,
		PacksInArea,

		// Members the client's screens of other versions name.
		BookedPacks,
		BookingOrderGrid,
		BookingView,
		Compliance,
		Module,
		None,
		PackView,
		PacksInAreaGrid,
	}


	/// <summary>
	/// None is 0, so a field that is never set reads as None rather than Add or Remove.
	/// </summary>
	public enum ProcessTypeEnum
	{
		None,
		Add,
		Remove
	}

	/// <summary>
	/// Values run from TheatreStaff 0 to MobilePorter 12. The three Mobile names share spelling
	/// with PermissionGroupEnum but not numbers.
	/// </summary>
	public enum ProtectedTypeEnum
	{
		TheatreStaff,
		TheatreManager,
		System,
		ITAdmin,
		Administrator,
		SysAdmin,
		SiteAdmin,
		StockManager,
		StockStaff,
		Manager,
		MobileAdmin,
		MobileDriver,
		MobilePorter,
	}
	/// <summary>
	/// Stop is 0, so an unset control value means Stop. Start is 1, and the added names start at
	/// Disable 2.
	/// </summary>
	public enum RefreshTimerControlEnum
	{
		Stop,
		Start,

		// Members the client's screens of other versions name.
		Disable,
		DisableRefresh,
		EnableRefresh,
		Pause,
		PauseTimer,
		RefreshTimerStart,
		RefreshTimerStop,
		Reset,
		ResetToDefault,
		Restart,
		Resume,
		ResumeTimer,
		StartTimer
	}

	/// <summary>
	/// NotSet is 0 and is the unset value. The added names start at Decontaminate 5, after Pending
	/// 4.
	/// </summary>
	public enum RepairServiceTypeEnum
	{
		NotSet,
		Repair,
		Service,
		Missing,
		Pending,

		// Members the client's screens of other versions name.
		Decontaminate,
		MissingItem,
		OSU,
		OutsideRepair,
		Passout,
		RepairAndSendBack,
		Returned,
		Send,
		WashAreasetCheck,
	}

	/// <summary>
	/// None is 0, but NotSet comes later at 31, after the added names. Code that treats only None
	/// as "no lookup" will not treat NotSet the same way.
	/// </summary>
	public enum ReportFilterLookupsEnum
	{
		None,
		TransferPoint,
		Level1,
		Level2,
		BudgetHolder,
		CostCentre,
		Hospital,
		Instrument,
		Component,
		Combined,

		// Members the client's screens of other versions name.
		All,
		BudgetHolderTransferPoint,
		CombinedPackContainers,
		CompCount,
		ComponentQty,
		ComponentQuantity,
		Components_by_type_CSSD_Site,
		Consumables,
		CostCentreTransferPoint,
		CostLocation,
		Holder,
		InstCount,
		InstrumentQty,
		InstrumentQuantity,
		Instruments_by_type_CSSD_Site,
		IssueLineItems,
		ItemCount,
		Items,
		Level1TransferPoint,
		Level2TransferPoint,
		NoFilters,
		NotSet,
		Pack,
		PackItemWithQuantity,
		Packs_by_type,
		Packtype_BudgetHolder,
		Packtype_CSSD_Site,
		Packtype_CostCentre,
		Packtype_Level1,
		Packtype_Level2,
		TotalComponents,
		TotalInstruments
	}

	/// <summary>
	/// None is 0 and is the unset value. The added names come after ScanResultHistory. Their
	/// numbers therefore depend on every member above them, so a member inserted before them shifts
	/// them all.
	/// </summary>
	public enum ReportFilterNameEnum
	{
		None,
		PackHistory,
		PackPriorityHistory,
		PackNonConformHistory,
		PackNonConformCommentHistory,
		PackItemActionHistory,
		PackCurrentMissing,
		PackSMVCost,
		PackAlert,
		PackAlertHistory,
		PackComment,
		PackDuration,
		ReturnOffsiteDuration,
		PackLockHistory,
		PackDeconCert,
		PackTransferActivity,
		PackConcession,
		PackVersion,
		PackProcessTime,
		PackProcessingDetail,
		PackWeeklyProduction,
		PackExpiry,
		WashAreaReturnsPack,
		WashAreaReturnsTotal,
		WashAreaReturnsPatientID,
		WashAreaReturnsPickList,
		WashAreaPack,
		WashAreaStatus,
		WashAreaManualWash,
		WashAreaScopeCheck,
		IAPPacking,
		IAPPackingSummary,
		IAPProcess,
		IAPBatchIssue,
		IAPWorkOrder,
		IAPVacuumPacking,
		AutoclavePack,
		AutoclaveStatus,
		DespatchIssue,
		DespatchProductionSummary,
		DespatchStockSummary,
		DespatchPrioritySummary,
		DespatchTransfer,
		DespatchInstrumentBanding,
		DespatchPackTypeSummary,
		DespatchSummaryTotals,
		TheatrePatient,
		TheatrePatientSummary,
		TheatreProductSummary,
		TheatreUse,
		TheatreImplant,
		TransferDuration,
		LoanPackImport,
		LoanPackExport,
		SLACompliance,
		SLAProcess,
		OperatorProduction,
		OperatorProductionHours,
		OperatorRolePermissions,
		PermissionOperatorRoles,
		OperatorRoles,
		PermissionRoles,
		LegacyAudit,
		LegacyTheatre,
		StockModuleMinimumLevel,
		StockModuleExpiringStock,
		StockModuleLocationStock,
		StockModuleIssueSummary,
		StockModuleStockCost,
		StockModuleStockRejection,
		StockModuleHistory,
		DailyProductionThroughput,
		OutOfService,
		MultiSiteReview,
		MachineCycleContentReport,
		AppointmentStartTime,
		AppointmentEndTime,
		ScanResultHistory,

		// Members the client's screens of other versions name.
		AutoclaveContent,
		BatchIssuePreview,
		CurrentMissingReport,
		DespatchPackTypeSummaryRptFilter,
		DespatchProductionSummaryReport,
		DespatchSummaryReport,
		DespatchTransferFilter,
		HistoryReportFilter,
		IAPPack,
		IAPPackingSummaryReport,
		IAPTyphoonPacking,
		ItemExpiryReport,
		ItemNCDetailReport,
		MachineCycleContentReportFilter,
		OperatorProductionHoursFilter,
		OperatorProductionReportFilter,
		OperatorRolesReportFilter,
		OutOfServiceReport,
		PackCommentReport,
		PackDurationReportFilter,
		PackLockHistoryReportFilter,
		PackNonConformanceCommentReport,
		PackPriorityHistoryFilter,
		PackProcessTimeReport,
		PackProcessingDetailReport,
		PackTransferActivityReport,
		PackVersionHistory,
		PatientSummaryReport,
		PermissionRolesReport,
		REPORT_FILTER_PACK_TRANSFER_DURATION,
		REPORT_PACK_DECON_CERT,
		ReportDespatchPrioritySummaryFilter,
		ReportItemActionsByDate,
		ReportLegacyTheatre,
		ReportPackConcessionFilter,
		ReportPackProductionThroughputDetailsFilter,
		ReportTheatre,
		ReportWashAreaReturnsPatientFilterDTO,
		ReportWorkOrderHistoryFilter,
		SLAComplianceReport,
		SLAProcessReport,
		ScanResultHistoryReport,
		StockIssueSummary,
		StockModuleExpiringReport,
		StockModuleLocationReport,
		StockModuleMinimumLevelReportFilter,
		StockModuleReceiveSummaryReport,
		StockModuleStockRejectionReportFilterViewModel,
		TheatreImplantFilter,
		TheatreProductType,
		WashAreaContentHistory,
		WashAreaManualWashReportFilter,
		WashAreaReturnsByLocationTotalFilter,
		WashAreaReturnsPackFilter,
		WashAreaScopeCheckReportFilter,
		WashAreaStatusReport,
	}

	/// <summary>
	/// Begins is 0, so an unset filter type reads as Begins. None is one of the added names and
	/// does not hold 0.
	/// </summary>
	public enum ReportFilterTypeEnum
	{
		Begins,
		Contains,
		Equals,

		// Members the client's screens of other versions name.
		All,
		Alpha,
		And,
		Anywhere,
		BeginsWith,
		DoesNotContain,
		ENDS_WITH,
		EndWith,
		Ends,
		EndsWith,
		EqualTo,
		Exact,
		ExactPhrase,
		GreaterThanOrEquals,
		Is,
		Like,
		LessThanOrEquals,
		MatchCase,
		None,
		NotLike,
		Null,
		Or,
		StartsWith,
		STARTS_WITH,
		ShowAllWashSummary,
		ShowFullWashSummary,
		ShowPartialWashSummary,
		StartWith,
		Starts,
		StartsWidth,
		TheWordContains,
		Where,
		Wildcard
	}

	/// <summary>
	/// Greater is 0 and so is the unset value, while NotSet is 7. A filter left unassigned
	/// therefore reads as Greater, not NotSet. PolicyNone follows as 8.
	/// </summary>
	public enum ReportNumericFilterTypeEnum
	{
		Greater,
		Less,
		Equal,
		NotEqual,
		GreaterOrEqual,
		LessOrEqual,
		Between,
		NotSet,

		// Members the client's screens of other versions name.
		PolicyNone
	}

	/// <summary>
	/// Laser is 0 and is the unset value.
	/// </summary>
	public enum ReportPrinterTypeEnum
	{
		Laser,
		Label
	}

	/// <summary>
	/// Returns is 0 through Despatch 6, and Packing is appended as 7.
	/// </summary>
	public enum ReportProcessingAreaEnum
	{
		Returns,
		WashInspection,
		ManualWash,
		WashUnLoad,
		IAP,
		AutoclaveUnload,
		Despatch,

		// Members the client's screens of other versions name.
		Packing
	}

	/// <summary>
	/// Report is 0 and is the unset value. The added label names start at AdHocChecklist 16, after
	/// DRChecklist 15.
	/// </summary>
	public enum ReportTypeEnum
	{
		Report,
		NameBadge,
		CheckList,
		MainLabel,
		SecondaryLabel,
		TrayTag,
		Print,
		Barcode,
		HeavyLabel,
		PriorityLabel,
		FreeFormatLabel,
		MissingLabel,
		TrayFlyerSheet,
		StockTrayTag,
		ItemActionLabel,
		DRChecklist,

		// Members the client's screens of other versions name.
		AdHocChecklist,
		AdHocPackLabel,
		AdHocStoreTagLabel,
		MissingItemsLabel,
		TagLabel,
		TrayTagLabel,
	}

	/// <summary>
	/// The only member is set to 1, so no member holds 0. An unset ResultLevelEnum field holds 0,
	/// which matches no name, and its ToString gives "0".
	/// </summary>
	public enum ResultLevelEnum
	{
		Level = 1
	}
	/// <summary>
	/// Values run 0 to 5, and PendingStart is the unset value. PendingDespatch is numerically last,
	/// so sorting by value puts it after Completed and Abandoned.
	/// </summary>
	public enum RouteStatusEnum
	{
		PendingStart,
		InProgress,
		InProgressSwapping,
		Completed,
		Abandoned,
		PendingDespatch
	}

	/// <summary>
	/// StandardCreate is 0 and is the unset value. Values run to StandardNoAdjustBelowPriority 4.
	/// </summary>
	public enum SLACalculationTypeEnum
	{
		StandardCreate,
		PriorityCreate,
		PriorityAdjusted,
		StandardNoAdjustNoPriority,
		StandardNoAdjustBelowPriority,
	}

	/// <summary>
	/// PackLocked is the single member and is 0, so an unset reason reads as PackLocked.
	/// </summary>
	public enum SLAPauseReasonEnum
	{
		PackLocked,
	}

	/// <summary>
	/// StopAutomatic is 0, so an unset process value reads as StopAutomatic. Default is an added
	/// name at 7, after CancelRequest 6.
	/// </summary>
	public enum SLAProcessEnum
	{
		StopAutomatic,
		StopManual,
		StartAutomatic,
		StartManual,
		Stop_PendingStart, // Combination of AUTOMATIC STOP + MANUAL START
		Start_PendingStop, // Combination of MANUAL STOP + AUTOMATIC START
		CancelRequest,

		// Members the client's screens of other versions name.
		Default,
		RestartRequired,
		Running,
		StartRequired,
		StopRequired,
		Stopped
	}

	/// <summary>
	/// InSLA 0, InJeopardy 1, InBreach 2, then Breached 3 and Warning 4. A numeric test such as
	/// value &gt;= InBreach would also match Breached and Warning.
	/// </summary>
	public enum SLAStatusEnum
	{
		InSLA,
		InJeopardy,
		InBreach,

		// Members the client's screens of other versions name.
		Breached,
		Warning
	}

	/// <summary>
	/// The start points are 0 to 5, the end points are 6 (EndDespatchReceive) to 12
	/// (EndNonConformOffsite), and Cancelled is 13. The added names begin at 14. Blank lines do not
	/// affect numbering.
	/// </summary>
	public enum SLATriggerPointEnum
	{
		StartTransferSend,
		StartSSDReturn,
		StartLogisticsSSDReturn,
		StartNonConformWArea,
		StartSSDWasher,
		StartSSDManWash,

		EndDespatchReceive,
		EndTrolleyLoad,
		EndSSDDespatch,
		EndLogisticsTransferDelivered,
		EndTransferReceive,
		EndTheatre,
		EndNonConformOffsite,

		Cancelled,

		// Members the client's screens of other versions name.
		CollectedMobileRoute,
		DeliveredMobileRoute,
		DespatchLoaded,
		DespatchReceived,
		DespatchTrolleyLoad,
		Despatched,
		DespatchedFromSSD,
		MobileRouteDeliveredToSSD,
		MobileRouteDeliveredToTransferPoint,
		MobileRoutePickUpFromTransferPoint,
		MobileRoutePickedUp,
		Received,
		ReceivedByTransferPoint,
		ReceivedIntoDespatch,
		Returned,
		ReturnedFromTransferPoint,
		ReturnedSSD,
		ReturnedToSSD,
		SSDReturn,
		TransferReceive,
		TransferReceived,
		TransferReturn,
		Transit,
		TransitDeliveredToTransfer,
		TransitPickUpAtTransfer,
	}

	/// <summary>
	/// Adhoc is 0 and is the unset value. The group comments are only layout, so numbering runs
	/// straight through: NonConformance is 30 and the added names start with Autoclave at 31. None
	/// is an added name, not 0.
	/// </summary>
	public enum ScanProcessAreaEnum
	{
		Adhoc,
		// Platform
		Arrivals,
		Returns,
		WashInspection,
		ManualWash,
		WashCartLoad,
		// Washer
		WasherLoad,
		// Storage Cabinet
		StorageCabinet,
		// IAP
		IAPPacking,
		IAPInspection,
		IAPPackTimer,
		IAPSoftPack,
		IAPWorkOrder,
		IAPReject,
		IAPMultiLabel,
		// Autoclave
		AutoclaveTrolleyLoad,
		AutoclaveLoad,
		// Despatch
		DespatchIssue,
		DespatchCredit,
		DespatchReceive,
		DespatchTransfer,
		DespatchReprint,
		DespatchTrolleyLoad,
		// Transfer
		TransferTrolleyLoad,
		TransferReceive,
		TransferReturn,
		TransferTransfer,
		TransferReprint,
		// Theatre
		TheatrePatient,
		TheatreBedsideClean,
		// NonConformance
		NonConformance,

		// Members the client's screens of other versions name.
		Autoclave,
		DispatchTrolleyLoad,
		IAPAlarmTest,
		IAPAutoclaveLoad,
		IAPAutoclaveUnLoad,
		IAPAutomaticLoad,
		IAPBatchRelease,
		IAPContainerInspection,
		IAPCoverPrint,
		IAPMultiLabelPrint,
		IAPOperatorUnpack,
		IAPPrepRouting,
		IAPRejectToWashArea,
		IAPSupplierStock,
		ISPCleaningRouting,
		ISPDespatch,
		ISPPatientRecord,
		ISPReceiving,
		ISPReturning,
		LoadWashArea,
		None,
		ScanPackIntoTrolley,
		TransferReturnTrolley,
		TransferTransferTrolleyLoad,
		WashAreaArrival,
		WashAreaCartLoad,
		WashAreaContainerInspection,
		WashAreaInspection,
		WashAreaManualWash,
		WashAreaQarantineHandling,
		WashAreaReturn,
		WashAreaWasherLoad,
		WasherCart,
		WasherScan,
	}

	/// <summary>
	/// Pack is 0 and is the unset value.
	/// </summary>
	public enum ScanProcessBulkScanTypeEnum
	{
		Pack,
		Invoice,
		Trolley,
	}

	/// <summary>
	/// NotDefined is 0, so an unset source reads as NotDefined.
	/// </summary>
	public enum ScanProcessSourceEnum
	{
		NotDefined,
		Mobile,
		Invoice,
		Trolley,
		ScopePack,
	}

	/// <summary>
	/// Failed is 0, so a status that was never assigned reads as Failed. Warning is 1 and Success
	/// is 2. The added names, such as Fail and Failure, are separate values from 3 upward and do
	/// not compare equal to Failed.
	/// </summary>
	public enum ScanStatusEnum
	{
		Failed,
		Warning,
		Success,

		// Members the client's screens of other versions name.
		AcceptedDespatchCredit,
		Complete,
		ContinueWarning,
		Correct,
		Empty,
		Error,
		Fail,
		FailOnly,
		Failure,
		Finish,
		Fixed,
		Found,
		InUse,
		InfoUpdated,
		Invalid,
		None,
		NotFound,
		Ok,
		PASS_WITH_WARNING,
		PartialSterile,
		Pass,
		Pass2,
		PassOrFail,
		PassWarning,
		Passed,
		PopupWarning,
		Process,
		RejectedDespatchCredit,
		ScanFailed,
		ScanIn,
		ScanOK,
		ScanSucceeded,
		ScanWarning,
		Scanned,
		SuccessWithWarning,
		Successful,
		Sucessful,
		Valid,
		WarningDespatchCredit,
		WarningScanned,
		WarningWithAck
	}

	/// <summary>
	/// Operator is 0 and is the unset value. Values run to TrolleyCode 12, and Equipment is 13.
	/// </summary>
	public enum ScanValueTypeEnum
	{
		Operator,
		Pack,
		PackUniqueCode,
		PackGIAI,
		PackUserCode,
		PackAltCode,
		PackRFID,
		PackGS1,
		PackItemGIAI,
		StockUniqueCode,
		StockUserCode,
		NonConformance,
		TrolleyCode,

		// Members the client's screens of other versions name.
		Equipment,
		Instrument,
		Restocking,
		ServiceIn,
		ServiceOut,
		SterilisationPack,
		ToBeSterilised,
		Ward,
	}

	/// <summary>
	/// InDirtyArea is 0 and is the unset value. The added names include Despatch and WasherLoad,
	/// whose numbers differ from the same names in ScanProcessAreaEnum.
	/// </summary>
	public enum ScannedAreaEnum
	{
		InDirtyArea,
		InWasherLoad,
		InWasherUnload,
		InManualWash,
		InWashInspection,
		InStorageCabinetLoad,
		InStorageCabinetUnload,
		InPacking,
		InPackTimer,
		InIAPInspection,
		InAutoClaveLoad,
		InAutoClaveUnload,
		InDespatch,
		InIAPSetChecking,
		InWashAreaSetChecking,
		InTransfer,
		InTheatre,
		InDespatchTrolley,

		// Members the client's screens of other versions name.
		AdhocSetCheck,
		Autoclave,
		AutoclaveLoad,
		AutoclaveUnload,
		BayOverview,
		BinInput,
		CSSD,
		Cleaning,
		Despatch,
		DespatchIssue,
		DespatchTransport,
		DoorScan,
		IAP,
		IAPAutoclave,
		IAPInspection,
		IAPPackTimer,
		Incoming,
		InspectionAsCSSD,
		InstrumentUsage,
		LoadTrolley,
		ManualWash,
		Reset,
		SetChecking,
		Storage,
		Theatre,
		TheatrePatient,
		TraceabilityOverview,
		TransferReceive,
		Transport,
		WASH_UNLOAD,
		WashArea,
		WashInspection,
		Washer,
		WasherInspection,
		WasherLoad,
		WasherReceivingPoint,
		WasherReturns,
		WasherUnload,
	}

	/// <summary>
	/// Pack is 0. The added Invoice and Trolley are 3 and 5, so they are distinct from
	/// DespatchInvoice 2 and DespatchTrolley 1.
	/// </summary>
	public enum ScannedEntityTypeEnum
	{
		Pack,
		DespatchTrolley,
		DespatchInvoice,

		// Members the client's screens of other versions name.
		Invoice,
		SingleItem,
		Trolley
	}

	/// <summary>
	/// Every member has an explicit value, so reordering these lines changes no number. None is 0
	/// and is the unset value.
	/// </summary>
	public enum ScheduledTaskEnum
	{
		None			= 0,
		MinuteTask		= 1,
		DailyTask		= 2,
		ServiceBusTask  = 3,
		ExternalSystemTask = 4,
		BookingsTask	= 5,
		BookingsDailyTask	= 6,
		LoanKitsTask    = 7,
	}

	public enum ScreenTypeEnum
	{
		Failure,
		Warning,
		Notification,

		// Members the client's screens of other versions name.
		Green,
		Normal,
		Red
	}

	/// <summary>
	/// Values are explicit and continuous from 0 to 19, so a new member without a value placed
	/// after Booking would get 20.
	/// </summary>
	public enum SequenceTypeEnum
	{
		//Agatha equivilants
		TransferPoint = 0,
		DespatchTrolley = 1,
		Invoice = 2,
		Autoclave = 3,
		Washer = 4,
		WasherCart = 5,
		StorageCabinet = 6,
		NonConformanceReason = 7,
		NonConformancePack = 8,
		Pack = 9,
		Stock = 10,

		//UK Specific
		TheatrePatient = 11,
		AutoclaveTrolley = 12,
		StockCode = 13,
		PickList = 14,
		LoanSetUserCode = 15,
		DecontaminationCertificate = 16,
		
		/// <summary>
		/// These continue the explicit numbering after DecontaminationCertificate 16.
		/// </summary>
		Vehicle = 17,
		LoanKit = 18,
		Booking = 19,
	}

	/// <summary>
	/// NotSet is 0 and is the unset value. None appears later among the added names and is not 0.
	/// </summary>
	public enum SessionUserControlEnum
	{
		NotSet,
		Refresh,
		Pause,
		UnPause,
		End,

		// Members the client's screens of other versions name.
		ActionEnded,
		ActionStarted,
		ActivateModule,
		ActivateTransaction,
		AllowNavigation,
		AllowTimeOut,
		AreaSelection,
		BackgroundView,
		BookingFilter,
		CLOSE,
		CanCheckSession,
		ClearIdlePeriodTimer,
		CloseSession,
		CommonBlank,
		CompleteAction,
		ContinueSession,
		ControlsOff,
		ControlsOn,
		DeactivateModule,
		Default,
		DefaultSchedule,
		Disable,
		DisableControl,
		DisallowNavigation,
		Enable,
		EnableControl,
		EndSession,
		EntityCollapsed,
		EntityExpanded,
		ForceCheckSession,
		FunctionsView,
		Hide,
		HideUserControl,
		IAP,
		IAPBatchIssueView,
		Image,
		InactiveSession,
		LabelledImage,
		Load,
		LoanKitFilter,
		LoanKitFilterDeactivated,
		LockSession,
		Locked,
		Main,
		ModuleDisabled,
		ModuleEnabled,
		NoTimeout,
		NoUserControlValue,
		None,
		Normal,
		OPEN,
		OnCancelSearch,
		OnSessionTimerEnded,
		OnSessionTimerPaused,
		OnSessionTimerRefreshed,
		OnSessionTimerResumed,
		OnStartSearch,
		Operator,
		Other,
		PackReassessmentAuditControl,
		PauseSession,
		PostSignoff,
		PreventLogOut,
		Report,
		Reporting,
		ReportsControl,
		ResetSession,
		Resume,
		SearchResults,
		SearchView,
		Secondary,
		SessionEnd,
		SessionIsActive,
		SessionNotActive,
		SessionPause,
		SessionReturn,
		SessionTimeout,
		Show,
		ShowUserControl,
		SpecialScan,
		StartIdlePeriodTimer,
		StartSession,
		Stop,
		StopSession,
		Suspend,
		TimedOutSession,
		Unload,
		UnlockSession,
		ViewUserControl
	}

	/// <summary>
	/// Checked is 0, so an item status that was never assigned reads as Checked, not NotChecked
	/// (2).
	/// </summary>
	public enum SetCheckingItemStatusEnum
	{
		Checked,
		Missing,
		NotChecked,
		NotRequired,

		// Members the client's screens of other versions name.
		Absent,
		CheckedItem,
		Error,
		Extra,
		Incomplete,
		IsChecked,
		IsMissing,
		MissingItem,
		None,
		NotApplicable,
		NotOkay,
		Ok,
		Okay,
		Passed,
		Pending,
		UncheckedItem,
		UnmarkedItem,
		Warning
	}

	/// <summary>
	/// IAPSetChecked is 0, so an unset pack status reads as IAPSetChecked, while NotChecked is 2.
	/// </summary>
	public enum SetCheckingPackStatusEnum
	{
		IAPSetChecked,
		IAPSetPending,
		NotChecked,
		WashAreaSetChecked,
		WashAreaSetPending,
		AdHocSetCheckingFail,
		AdHocSetCheckingPass,

		// Members the client's screens of other versions name.
		Completed,
		Failed,
		Finished,
		Missing,
		MissingItems,
		Pending,
		Unchecked,
	}

	/// <summary>
	/// Text is 0, so a setting whose type is never assigned is treated as Text. Boolean is 5.
	/// </summary>
	public enum SettingDefinitionDataType
	{
		Text,
		Integer,
		Decimal,
		Date,
		DateAndTime,
		Boolean
	}
}
