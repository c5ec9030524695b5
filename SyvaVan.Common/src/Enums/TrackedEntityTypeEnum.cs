/*
 * Lists tracked entity kinds with fixed integer values, and the default value, zero, is Pack.
 * Integers map back to members by number, so editing a number changes what any stored value means.
 */
namespace SyvaVan.Common.Enums
{
    public enum TrackedEntityTypeEnum
    {
        Pack = 0,
        NvalneNixablePack = 1,
        Washer = 2,
        WasherCart = 3,
        WasherFailedLoad = 4,
        Autoclave = 5,
        AutoclaveTrolley = 6,
        AutoclaveFailedLoad = 7,
        StorageCabinet = 8,
        TransferPoint = 9,
        DespatchTrolley = 10,
        Theatre = 11,
        StockModuleHistory = 12,
        Vehicle=13,

        // Members the client's screens of other versions name.
        AutoclaveLoadRecord = 15,
        /// <summary>
        /// Values 14 and 16 have no member, so casting either gives an unnamed value that
        /// Enum.IsDefined reports as undefined.
        /// </summary>
        Available = 17,
        BookedOut = 18,
        Box = 19,
        BoxLid = 20,
        Container = 21,
        DespatchLoadDevice = 22,
        Dirty = 23,
        External = 24,
        ExternalReservation = 25,
        FixedAsset = 26,
        InUse = 27,
        Item = 28,
        LoadCarrier = 29,
        Location = 30,
        Machine = 31,
        MissingAndFound = 32,
        /// <summary>
        /// None is 33, not zero, so a default value is Pack rather than None.
        /// </summary>
        None = 33,
        Pnp = 34,
        Postie = 35,
        Quarantine = 36,
        Reservation = 37,
        SterilantBatch = 38,
        SterilantCarrier = 39,
        Sterile = 40,
        SterilisationLoadDevice = 41,
        Tote = 42,
        Transfer = 43,
        TransferTrolley = 44,
        Trolley = 45,
        Van = 46,
        WashLoadDevice = 47,
        /// <summary>
        /// No member has the value 48.
        /// </summary>
        WasherLoad = 49,
        WasherLoadRecord = 50
    }
}
