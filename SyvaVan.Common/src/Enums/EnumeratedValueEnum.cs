/*
 * Bit values for scan warnings, theatre warnings, import checks, multi-site warnings and booking
 * conditions, with long as the underlying type. The members fall into blocks that each restart at
 * 0x01, so one number stands for several names and a stored value can only be read together with
 * the block it came from. Within one block bits combine with OR, for example NoAutoclaveRecord |
 * PackExpired gives 0x2004. The enum has no Flags attribute, so ToString of a combined value
 * prints a number rather than names.
 */
namespace SyvaVan.Common.Enums
{
    public enum EnumeratedValueEnum : long 
    { 
        /// <summary>
        /// First warning block: fourteen single bits from 0x01 to 0x2000, so any mix of them fits
        /// in the low fourteen bits.
        /// </summary>
        NonConformanceInTheatre = 0x01, 
        PackAlreadyIssued = 0x02, 
        NoAutoclaveRecord = 0x04, 
        PackOutIfCirculationInOffice = 0x08, 
        NotDefaultLocation = 0x10, 
        TheatreStockBelowMinimumThreshold = 0x20, 
        NonConformanceConcessionExpiry = 0x40, 
        ItemActionConcessionExpiry = 0x80,
        TrackingStatusUpdate = 0x100,
        UltrasonicWashOutstanding = 0x200,
        PackDoesNotNeedPacking = 0x400,
        NvalneNixableCannotVerifyAutoclaveRecord = 0x800,
        TrolleyOverMaximumWeight = 0x1000,
        PackExpired = 0x2000,

        /// <summary>
        /// Theatre block restarts at 0x01, so TheatreNoAutoclaveRecord equals
        /// NonConformanceInTheatre; comparing values from different blocks is true on such clashes,
        /// and ToString may return any of the names that share a value.
        /// </summary>
        TheatreNoAutoclaveRecord = 0x01,
        TheatrePackExpired = 0x02,
        TheatrePackOutIfCirculationInOffice = 0x04,
        TheatrePackLocked = 0x08,
        TheatreNonConformanceConcessionExpiry = 0x10,
        TheatreItemActionConcessionExpiry = 0x20,
        TheatreAlertAsWarning = 0x40,
        TheatreNvalneNixableCannotVerifyAutoclaveRecord = 0x80,

        /// <summary>
        /// Import block: 26 single bits from 0x01 to 0x2000000, most of them marking a lookup that
        /// does not exist or is inactive.
        /// </summary>
        SchemaValidationFailed = 0x01,
        DestinationSiteMissing = 0x02,
        NoPackButGIAIExists = 0x04,
        PackAndGIAIExistButDoNotMatch = 0x08,
        PackExistButNoGIAI = 0x10,
        ImportPackLotNumberLower = 0x20,
        PackExistButNotSetToLonedOut = 0x40,
        PackItemGIAIDoesNotMatchToStockItem = 0x80,
        InstrumentPackItemTypeLookupNotExistOrNotActive = 0x100,
        PackSpecialityLookupNotExistOrNotActive = 0x200,
        PackGroupLookupNotExistOrNotActive = 0x400,
        PackSterileMethodLookupNotExistOrNotActive = 0x800,
        PackCategoryLookupNotExistOrNotActive = 0x1000,
        InstrumentPackItemSizeLookupNotExistOrNotActive = 0x2000,
        PackWashMethodLookupNotExistOrNotActive = 0x4000,
        PackSkillLevelLookupNotExistOrNotActive = 0x8000,
        PackManufacturerLookupNotExistOrNotActive = 0x10000,
        PackModelLookupNotExistOrNotActive = 0x20000,
        PackRatingLookupNotExistOrNotActive = 0x40000,
        StockItemTypeLookupNotExistOrNotActive = 0x80000,
        StockItemCategoryLookupNotExistOrNotActive = 0x100000,
        StockItemProductCodeLookupNotExistOrNotActive = 0x200000,
        StockItemSizeLookupNotExistOrNotActive = 0x400000,
        DefaultTransferPointMissing = 0x800000,
        SchemaVersionsNotMatched = 0x1000000,
        StockItemManufacturerLookupNotExistOrNotActive = 0x2000000,
        
        /// <summary>
        /// Single-member block; StockIssueExpiredStock is 0x01, like the first member of every
        /// other block.
        /// </summary>
        StockIssueExpiredStock = 0x01,

        /// <summary>
        /// Seven bits, so a value with every multi-site warning set is 0x7F, or 0xFF once Blocked
        /// is added.
        /// </summary>
        MultiSiteWarningPackProcessing = 0x01,
        MultiSiteWarningStockWarning = 0x02,
        MultiSiteWarningPackHeaderWarning = 0x04,
        MultiSiteWarningOperatorWarning = 0x08,
        MultiSiteWarningTrasferPointUpdateWarning = 0x10,
        MultiSiteWarningTrasferPointDeleteWarning = 0x20,
        MultiSiteWarningTrolleyWarning = 0x40,

        /// <summary>
        /// The booking concession and unavailable-reason blocks both restart at 0x01, so
        /// BookingPackPriority and PackOutsideExpiryDate share 1, and BookingPackCompressedLeadTime
        /// and NoRouteFound share 2.
        /// </summary>
        BookingPackPriority = 0x01,             // 1
        BookingPackCompressedLeadTime = 0x02,   // 2
        PackOutsideExpiryDate = 0x01,           // Used in conjunction with EnumeratedType.BookingPackUnavailableReason
        NoRouteFound = 0x02,                    // Used in conjunction with EnumeratedType.BookingPackUnavailableReason
        PackHasNonConformance = 0x04,           // Used in conjunction with EnumeratedType.BookingPackUnavailableReason
        PackAlreadyBooked = 0x08,               // Used in conjunction with EnumeratedType.BookingPackUnavailableReason
        NewProcedureExtraBooking = 0x10,        // Used in conjunction with EnumeratedType.BookingPackUnavailableReason

        /// <summary>
        /// Multi-site warning logged when an operator is shown a pack's multi-site notices and
        /// goes back (WarningViewModel); the next bit after the MultiSiteWarning block.
        /// </summary>
        Blocked = 0x80
    }
}
