using System;

namespace SyvaVan.Common.Enums
{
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

	public enum PrintEntityTypeEnum
	{
		Autoclave,
		Trolley,
		Cart,
		NonConformance,
		Washer,
		TransferPoint,
		StorageCabinet,
	}

	public enum PriorityGridDisplayTypeEnum
	{
		Priority,
		Bookings,
		PacksInArea,
	}


	public enum ProcessTypeEnum
	{
		None,
		Add,
		Remove
	}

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
	public enum RefreshTimerControlEnum
	{
		Stop,
		Start
	}

	public enum RepairServiceTypeEnum
	{
		/// <summary>
		/// NotSet is 0, so it is what a new or uninitialised value of this type holds.
		/// </summary>
		NotSet,
		Repair,
		Service,
		Missing,
		Pending,
	}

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
		Combined
	}

	/// <summary>
	/// None is 0. All other report names take implicit values in order, so inserting a name
	/// renumbers every name after it.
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
	}

	public enum ReportFilterTypeEnum
	{
		Begins,
		Contains,
		Equals
	}

	public enum ReportNumericFilterTypeEnum
	{
		Greater,
		Less,
		Equal,
		NotEqual,
		GreaterOrEqual,
		LessOrEqual,
		Between,
		/// <summary>
		/// NotSet is last, with the value 7, so an uninitialised field of this type reads as
		/// Greater (0), not NotSet.
		/// </summary>
		NotSet
	}

	public enum ReportPrinterTypeEnum
	{
		Laser,
		Label
	}

	public enum ReportProcessingAreaEnum
	{
		Returns,
		WashInspection,
		ManualWash,
		WashUnLoad,
		IAP,
		AutoclaveUnload,
		Despatch
	}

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
	}

	public enum ResultLevelEnum
	{
		/// <summary>
		/// The only named value is 1, so default(ResultLevelEnum) is 0, which has no name. Casting
		/// other integers to this type still succeeds.
		/// </summary>
		Level = 1
	}
	public enum RouteStatusEnum
	{
		PendingStart,
		InProgress,
		InProgressSwapping,
		Completed,
		Abandoned,
		PendingDespatch
	}

	public enum SLACalculationTypeEnum
	{
		StandardCreate,
		PriorityCreate,
		PriorityAdjusted,
		StandardNoAdjustNoPriority,
		StandardNoAdjustBelowPriority,
	}

	public enum SLAPauseReasonEnum
	{
		PackLocked,
	}

	public enum SLAProcessEnum
	{
		StopAutomatic,
		StopManual,
		StartAutomatic,
		StartManual,
		/// <summary>
		/// This member and the next stand for a mix of the automatic and manual members above. They
		/// are separate values, not bit flags, because the enum has no [Flags] attribute.
		/// </summary>
		Stop_PendingStart, // Combination of AUTOMATIC STOP + MANUAL START
		Start_PendingStop, // Combination of MANUAL STOP + AUTOMATIC START
		CancelRequest
	}

	public enum SLAStatusEnum
	{
		InSLA,
		InJeopardy,
		InBreach
	}

	/// <summary>
	/// Start members come first, then End members, then Cancelled. All values are implicit, so
	/// adding a member between groups renumbers every member after it.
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
	}

	/// <summary>
	/// Members take implicit values in declaration order, starting at Adhoc = 0. Inserting a member
	/// into a group shifts the number of every member after it.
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
	}

	public enum ScanProcessBulkScanTypeEnum
	{
		Pack,
		Invoice,
		Trolley,
	}

	public enum ScanProcessSourceEnum
	{
		NotDefined,
		Mobile,
		Invoice,
		Trolley,
		ScopePack,
	}

	/// <summary>
	/// Failed is 0, so a ScanStatusEnum left at its default reads as a failure, not a success.
	/// </summary>
	public enum ScanStatusEnum
	{
		Failed,
		Warning,
		Success
	}

	/// <summary>
	/// Values follow declaration order, with Operator = 0, so a default value reads as Operator.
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
	}

	/// <summary>
	/// InDirtyArea is 0, so a default value reads as the dirty area.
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
	}

	public enum ScannedEntityTypeEnum
	{
		Pack,
		DespatchTrolley,
		DespatchInvoice
	}

	/// <summary>
	/// The numbers are explicit, and None = 0 is the value that default(ScheduledTaskEnum) gives.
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
		Notification
	}

	/// <summary>
	/// Each member has an explicit number, so members can be reordered or added without changing
	/// the value of any existing member. A new member needs a number that no other member uses.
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
		
		Vehicle = 17,
		LoanKit = 18,
		Booking = 19,
	}

	public enum SessionUserControlEnum
	{
		NotSet,
		Refresh,
		Pause,
		UnPause,
		End
	}

	/// <summary>
	/// Checked is 0, so a default item status reads as checked.
	/// </summary>
	public enum SetCheckingItemStatusEnum
	{
		Checked,
		Missing,
		NotChecked,
		NotRequired
	}

	/// <summary>
	/// IAPSetChecked is 0, so a default value reads as checked, not NotChecked.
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
	}

	/// <summary>
	/// Text is 0 and is the default data type.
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
