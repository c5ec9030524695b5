namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Values are explicit and contiguous from 0; keep existing numbers unchanged because stored
    /// settings and callers may hold the integer, and append new settings at the end.
    /// </summary>
    public enum SystemSettingEnum
    {
        ScreenDefaultPageSize = 0,
        SLADefaultPageSize = 1,
        ReportMaximumRecords = 2,
        ImageDirectory = 3,
        DocumentDirectory = 4,
        EmailNotification = 5,
        EmailUseWebConfig = 6,
        EmailHost = 7,
        EmailUseDefaultCredentials = 8,
        EmailUserName = 9,
        EmailUserPassword = 10,
        EmailFromUserName = 11,
        EmailHostName = 12,
        EmailPortNumber = 13,
        EmailEnableSSL = 14,
        EmailAddressRegEx = 15,
        EmailEnableWhitelistValidation = 16,
        /// <summary>
        /// Numbering and order here follow the integer values only; names such as refresh rates
        /// carry no unit in the type, so the unit is decided by whoever reads the setting.
        /// </summary>
        SessionPeriod = 17,
        TransferGridRefreshRate = 18,
        BookingGridRefreshRate = 19,
        WashAreaPriorityGridRefreshRate = 20,
        IAPPriorityGridRefreshRate = 21,
        AutoclavePriorityGridRefreshRate = 22,
        DespatchPriorityGridRefreshRate = 23,
        MaximumVideoSize = 24,
        VideoLocation = 25,
        EventLogging = 26,
        EnableLongDescription = 27,
        TransportGridRefreshRateSeconds = 28,
        CycleDifferenceTime = 29,
        SLAGridRefreshRate = 30,
        SLAStatusRefreshRate = 31,
        LogScheduledTask = 32,
        EnableHeaderSearch = 33,
        PackScanHistoryRetentionPeriod = 34,
        AlternativeOperatorSearch = 35,
        EnableMultiSiteTrolley = 36,
        /// <summary>
        /// Read through ISettingsReader.GetSystemSettingBoolean, GetSystemSettingInteger or
        /// GetSystemSettingString, which take this enum as the key.
        /// </summary>
        LoginEncrypted = 37,
        TransferTrolleyIdleMinutes = 38,
        TrophonCertificateName = 39,
        FileTransferMaxImport = 40,
        FileTransferMaxExport = 41,
        EnableDespatchTrolleyReset = 42,
        GTINHasCheckDigit = 43,
        BackgroundProcessTrigger = 44,
        BackgroundProcessTriggerTime = 45,
        BackgroundProcessRefreshRate = 46,
        MissingLabelStyle = 47,
        DesignInfoMode = 48,
        LoginMaximumAttempts = 49,
        LoginLockedPeriod = 50,
        LoginPasswordReminderPeriod = 51,
        LoginPasswordMinimumLength = 52,
        LoginPasswordMaximumLength = 53,
        LoginPasswordHistory = 54,
        LoginPasswordMaximumAge = 55,
        LoginPasswordComplexityCategories = 56,
        LoginPasswordComplexityCategoryMix = 57,
        LoginPasswordComplexityMinimumChars = 58,
        BroadcastMessage = 59,
        MobileAppMinVersion = 60,
        MobileAppSessionDuration = 61,
        VersionCheckEnabled = 62,
        GS1BarcodeEnabled = 63,
        GS1Format = 64,
        UserCodeAllowSpace = 65,
        BookingOverdueRecalculationResendTime = 66,
        CultureInfoCode = 67,
        ImageApplyResizeInClient = 68,
        ImageApplyResizeInService = 69,
        ImageTargetMaximumSize = 70,
        /// <summary>
        /// The spelling "Tollerance" is part of the member name; renaming it changes the identifier
        /// every caller and any name-based lookup uses.
        /// </summary>
        ImageTargetTollerance = 71,
        DisableOldPackStock = 72,
        WashAreaViewRefreshRate = 73,
        AutoclaveAreaViewRefreshRate = 74,
        BookingMessageCompressionOption = 75,
        BookingsDailyRecalculationMaximumRecords = 76,
        BookingsDailyRecalculationTolerance = 77,
        StorageCabinetAreaViewRefreshRate = 78,
        StorageCabinetAreaPriorityGridRefreshRate = 79,
        TransferPointInstrumentChargingEnabled = 80,
        BookingsAppointmentMessageStyle = 81,
        MachineNoteBySite = 82,
        MachineFailureNoteBySite = 83,
        WorkstationStaleConnectionHours = 84,
        /// <summary>
        /// Last value is 85; a new setting would take 86.
        /// </summary>
        CollectNavigationInformation = 85
    }
}
