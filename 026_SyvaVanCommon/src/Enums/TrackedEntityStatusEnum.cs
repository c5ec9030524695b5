namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// One flat list of statuses for every tracked entity type; the blank lines split it by area,
    /// but the integer values run on without gaps across those blocks.
    /// </summary>
    public enum TrackedEntityStatusEnum
    {
        /// <summary>
        /// PackOutOfCirculationNewItem is 0 and therefore the default value of any unset status
        /// field.
        /// </summary>
        PackOutOfCirculationNewItem = 0,
        PackOutOfCirculationNonConformance = 1,
        PackOutOfCirculationSentOut = 2,
        PackOutOfCirculationInOffice = 3,
        PackOutOfCirculationReturnedFromSorR = 4,
        PackOutOfCirculationRestored = 5,
        PackOutOfCirculationMigration = 6,
        PackOutOfCirculationTransferIn = 7,
        PackNonConformanceArea = 8,
        PackDeactivated = 9,
        PackLoanedIn = 10,
        PackLoanedInTransfer = 11,
        PackOutOfCirculationLoanReset = 12,
        PackMigratedUnknownStatusMapping = 13,
        PackOutOfCirculationNewItemLoanPack = 14,
        PackOutOfCirculationRestoredLoanPack = 15,

        /// <summary>
        /// Wash-area pack statuses run from 16 to 59; the IWA and Checked numbers inside names are
        /// part of the names, not the values.
        /// </summary>
        PackWashAreaReturnDelivered = 16,
        PackWashAreaArrived = 17,
        PackWashAreaReturnPending = 18,
        PackWashAreaIWA1AreaInWashArea = 19,
        PackWashAreaIWA2AreaAutoclaveFail = 20,
        PackWashAreaAutoclaveFailPackFail = 21,
        PackWashAreaAutoclavePassPackFail = 22,
        PackWashAreaIWA3ReturnedFromRepair = 23,
        PackWashAreaIWA4ReturnedFromService = 24,
        PackWashAreaIWA5CancelCartLoad = 25,
        PackWashAreaIWA6WasherCancel = 26,
        PackWashAreaIWA7Returned = 27,
        PackWashAreaReturnedToCirculation = 28,
        PackWashAreaIWA8NonConformance = 29,
        PackWashAreaIWA9ReturnedFromOffice = 30,
        PackWashAreaIWA10SetCheckCancel = 31,
        PackWashAreaIWA11WasherFailed = 32,
        PackWashAreaWasherUnloadPackFail = 33,
        PackWashAreaWasherFailedPackFail = 34,

        PackWashAreaWasherUnload = 35,
        PackWashAreaUltrasonicWasherUnload = 36,
        PackWashAreaChecking = 37,
        PackWashAreaChecked01WasherCancel = 38,
        PackWashAreaChecked02CancelCartLoad = 39,
        PackWashAreaChecked03WasherFail = 40,
        PackWashAreaChecked04SetCheckingComplete = 41,
        PackWashAreaManualWashPending = 42,
        PackWashAreaManualWash = 43,
        PackWashAreaManualWashPass = 44,
        PackWashAreaManualWashFail = 45,
        PackWashAreaInspected = 46,
        PackWashAreaOnCart = 47,
        PackWashAreaOnCartWasherCancel = 48,
        PackWashAreaOnCartWasherFail = 49,
        PackWashAreaOnCartWasherFailPackFail = 50,
        PackWashAreaOnCartQueueCancelled = 51,
        PackInWasherPending = 52,
        PackInWasherWashing = 53,
        PackInUltrasonicWasherWashing = 54,
        PackInWasherFailed = 55,
        PackWashAreaUltrasonicWashOverride = 56,
        PackWashAreaIAPRejected = 57,
        PackWashAreaQueueCancelled = 58,
        PackInWasherWashingAdded = 59,

        /// <summary>
        /// Storage cabinet pack statuses take 60 and 61, sitting between the wash-area and IAP
        /// blocks.
        /// </summary>
        PackStorageCabinetLoaded = 60,
        PackStorageCabinetUnloaded = 61,

        /// <summary>
        /// IAP pack statuses before packing complete, 62 to 75.
        /// </summary>
        PackIAPWasherCompleted01WasherUnload = 62,
        PackIAPWasherCompletedUltrasonicWasherUnload = 63,
        PackIAPWasherCompleted02AutoclaveFail = 64,
        PackIAPWasherCompletedAutoclaveFailPackFail = 65,
        PackIAPWasherCompletedAutoclavePassPackFail = 66,
        PackIAPWasherCompleted03SetCheckingCancel = 67,
        PackIAPWasherCompleted04NonConformance = 68,
        PackIAPPrePackingInspected = 69,
        PackIAPInspected = 70,
        PackIAPSetChecking = 71,
        PackIAPPackingSetChecking = 72,
        PackIAPPackedSetChecking = 73,
        PackIAPPacking = 74,
        PackIAPPackingPending = 75,

        /// <summary>
        /// Packed and post-packing IAP statuses, 76 to 93.
        /// </summary>
        PackIAPPacked = 76,
        PackIAPPackedTimerEnd = 77,
        PackIAPPackedAutoclaveFail = 78,
        PackIAPPackedAutoclavePassPackFail = 79,
        PackIAPPackedAutoclaveFailPackFail = 80,
        PackIAPPackedAutoclaveCancel = 81,
        PackIAPPackedNonConformance = 82,
        PackIAPPackedTrolleyUnload = 83,
        PackIAPProcessSupplementary = 84,
        PackIAPMultiLabelPrint = 85,
        PackIAPVacPacking = 86,
        PackIAPVacPackedPass = 87,
        PackIAPVacPackedFail = 88,
        PackIAPTyphoonPacking = 89,
        PackIAPTyphoonPackedPass = 90,
        PackIAPTyphoonPackedFail = 91,
        PackIAPDocumentPrint = 92,
        PackIAPReprint = 93,

        /// <summary>
        /// Trolley and autoclave stage pack statuses, 94 to 107; PrePacking at 107 was placed after
        /// the autoclave values, so numeric order does not follow process order.
        /// </summary>
        PackIAPOnTrolleyTrolleyLoad = 94,
        PackIAPOnTrolleyAutoclaveFail = 95,
        PackIAPOnTrolleyAutoclaveFailPackFail = 96,
        PackIAPOnTrolleyAutoclaveCancel = 97,
        PackIAPAutoclavePending = 98,
        PackIAPAutoclaveAutoclaving = 99,
        PackIAPAutoclaveAutoclavingTimerPacked = 100,
        PackIAPAutoclaveAutoclavingFailed = 101,
        PackIAPAutoclaveAutoclavingFailedRepack = 102,
        PackIAPAutoclaveAutoclavingFailedRewash = 103,
        PackIAPAutoclaveCompleted = 104,
        PackIAPLoanPackNoPacking = 105,
        PackAutoclaveReturnedFromExternalDecon = 106,
        PackIAPPrePacking = 107,

        /// <summary>
        /// Despatch area pack statuses, 108 to 115.
        /// </summary>
        PackDespatchAreaIDA = 108,
        PackDespatchAreaIDANonConformance = 109,
        PackDespatchAreaIDAReceived = 110,
        PackDespatchAreaIssuePending = 111,
        PackDespatchAreaIssueRetracted = 112,
        PackDespatchAreaOnTrolley = 113,
        PackDespatchAreaOffTrolley = 114,
        PackDespatchAreaIDAReturnedFromOffsite = 115,

        /// <summary>
        /// Off-site pack statuses, 116 to 144.
        /// </summary>
        PackOffSiteAwayForExternalDecon = 116,
        PackOffSiteOffSiteDespatch = 117,
        PackOffSiteOffSiteInTransit = 118,
        PackOffSiteOffSiteDespatchTransferred = 119,
        PackOffSiteOffSiteInTransitTransferred = 120,
        PackOffSiteTransferredFrom = 121,
        PackOffSiteOffSiteAutoclaveUnload = 122,
        PackOffSiteAwayForRepair = 123,
        PackOffSiteAwayForService = 124,
        PackOffSiteOffSiteNonConformance = 125,
        PackOffSiteAwayForRepairNonConformance = 126,
        PackOffSiteAwayForServiceNonConformance = 127,
        PackOffSiteOffSiteReceived = 128,
        PackOffSiteOffSiteOnDespatchTrolley = 129,
        PackOffSiteOffSiteOffDespatchTrolley = 130,
        PackOffSiteOffSiteReturnPending = 131,
        PackOffSiteOffSiteReturn = 132,
        PackOffSiteInUseOnPatient = 133,
        PackOffSiteOffSiteTheatre = 134,
        PackOffSiteUsedInTheatre = 135,
        PackOffSiteTheatreBedsideClean = 136,
        PackOffSiteExpiredPack = 137,
        PackOffSiteWashAreaReturnCancelled = 138,
        PackOffSiteOffSiteReturnNonConformance = 139,
        PackOffSitePickedUp = 140,
        PackOffSiteDelivered = 141,
        PackOffSiteLoanedOut = 142,
        PackOffSiteLoanedOutTransfer = 143,
        PackOffSiteLoanedIn = 144,

        /// <summary>
        /// Pack events that are not tied to one area, 145 to 156.
        /// </summary>
        PackAlertTriggered = 145,
        PackNonConform = 146,
        PackNonConformWasherUnload = 147,
        PackNonConformAutoclaveUnload = 148,
        PackWarningAcknowledged = 149,
        PackTheatreWarningAcknowledged = 150,
        PackSetCheckingFail = 151,
        PackSetCheckingPass = 152,
        PackDecontaminationRecorded = 153,
        PackLoanPackAdminUpdate = 154,
        PackAdHocPrint = 155,
        PackExtraProcess = 156,

        /// <summary>
        /// Lock and unlock statuses, 157 and 158.
        /// </summary>
        PackLocked = 157,
        PackUnlocked = 158,

        /// <summary>
        /// From here the statuses belong to equipment rather than packs: trolleys and carts, 159 to
        /// 193.
        /// </summary>
        AutoclaveTrolleyEmpty = 159,
        AutoclaveTrolleyLoaded = 160,
        AutoclaveTrolleyInAutoClave = 161,
        AutoclaveTrolleyAutoClaving = 162,
        WasherCartEmpty = 163,
        WasherCartLoaded = 164,
        WasherCartInWasher = 165,
        WasherCartWashing = 166,
        DespatchTrolleyEmpty = 167,
        DespatchTrolleyOutOfService = 168,
        DespatchTrolleyOffSiteAwayForRepair = 169,
        DespatchTrolleyOffSiteAwayForService = 170,
        DespatchTrolleyEmptyReturnedToService = 171,
        DespatchTrolleyEmptyReturnedFromRepair = 172,
        DespatchTrolleyEmptyReturnedFromService = 173,
        DespatchTrolleyManualWashPending = 174,
        DespatchTrolleyEmptyManualWash = 175,
        DespatchTrolleyEmptyInspected = 176,
        DespatchTrolleyInWasherPending = 177,
        DespatchTrolleyInWasherFailed = 178,
        DespatchTrolleyInWasherWashing = 179,
        DespatchTrolleyEmptyWasherFailed = 180,
        DespatchTrolleyEmptyWasherUnload = 181,
        DespatchTrolleyBeingLoaded = 182,
        DespatchTrolleyLoaded = 183,
        DespatchTrolleyIssuePending = 184,
        DespatchTrolleyOffSiteInTransit = 185,
        DespatchTrolleyEmptyOffSiteInTransit = 186,
        DespatchTrolleyOffSiteDelivered = 187,
        DespatchTrolleyOffSiteReceived = 188,
        DespatchTrolleyLoadedReturnPending = 189,
        DespatchTrolleyOffSiteReturn = 190,
        DespatchTrolleyReturnDelivered = 191,
        DespatchTrolleyEmptyReturned = 192,
        DespatchTrolleyWarningAcknowledged = 193,

        /// <summary>
        /// Washer machine statuses, 194 to 211.
        /// </summary>
        WasherEmpty = 194,
        WasherWashingAvailable = 195,
        WasherWashingFull = 196,
        WasherPendingWashing = 197,
        WasherPendingEmpty = 198,
        WasherUnloaded = 199,
        WasherFailed = 200,
        WasherCancelled = 201,
        WasherOutOfService = 202,
        WasherEmptyReturnedToService = 203,
        WasherExtraProcessProcessing = 204,
        WasherExtraProcessPass = 205,
        WasherExtraProcessFail = 206,
        WasherExtraProcessCancel = 207,
        WasherCycleNumberReset = 208,
        WasherQueueCancelled = 209,
        WasherChamberCancelled = 210,
        WasherChamberFailed = 211,

        /// <summary>
        /// Autoclave machine statuses, 212 to 224.
        /// </summary>
        AutoclaveClaving = 212,
        AutoclavePending = 213,
        AutoclaveUnloaded = 214,
        AutoclaveFailed = 215,
        AutoclaveEmpty = 216,
        AutoclaveCancel = 217,
        AutoclaveOutOfService = 218,
        AutoclaveEmptyReturnedToService = 219,
        AutoclaveExtraProcessProcessing = 220,
        AutoclaveExtraProcessPass = 221,
        AutoclaveExtraProcessFail = 222,
        AutoclaveExtraProcessCancel = 223,
        AutoclaveCycleNumberReset = 224,

        /// <summary>
        /// Storage cabinet machine statuses, 225 to 232.
        /// </summary>
        StorageCabinetEmpty = 225,
        StorageCabinetLoaded = 226,
        StorageCabinetOutOfService = 227,
        StorageCabinetEmptyReturnedToService = 228,
        StorageCabinetExtraProcessProcessing = 229,
        StorageCabinetExtraProcessPass = 230,
        StorageCabinetExtraProcessFail = 231,
        StorageCabinetExtraProcessCancel = 232,

        /// <summary>
        /// Failed-load statuses for washers and autoclaves, 233 to 236.
        /// </summary>
        FailedLoadWasherEmpty = 233,
        FailedLoadWasherLoaded = 234,
        FailedLoadAutoClaveEmpty = 235,
        FailedLoadAutoClaveLoaded = 236,


        /// <summary>
        /// Vehicle statuses, 237 to 247.
        /// </summary>
        VehicleOutOfService = 237,
        VehicleAvailableNew = 238,
        VehicleDeactivated = 239,
        VehicleAvailableRestored = 240,
        VehicleAvailableReturnedToService = 241,
        VehicleAvailableRouteEnd = 242,
        VehicleAvailableRouteSwap = 243,
        VehicleAvailable = 244,
        VehicleAvailableLoaded = 245,
        VehicleInUse= 246,
        VehicleInUseRouteSwap = 247,

        // Special Statuses
        TemplatePack = 248,
        /// <summary>
        /// These values mark entity kinds rather than a step in a process.
        /// </summary>
        NvalneNixablePack = 249,
        TransferPoint = 250,
        Theatre = 251,

        /// <summary>
        /// Last value is 252; new statuses go after it so existing numbers stay unchanged.
        /// </summary>
        MachineNote = 252,

        /// <summary>
        /// Sterilisation task statuses of external cycles, read by ExternalCycleEndConverter.
        /// </summary>
        sterilrefitask = 253,
        sterilwashandinspecttask = 254,
        sterilwashtask = 255,
        steriltask = 256,
        sterilpacktask = 257,
    }
}
