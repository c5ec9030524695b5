namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Possible statuses for a swab/implant booking
    /// </summary>
    public enum BookingProcedureExtraStatusEnum
    {
        /// <summary>
        /// Only NotSet has an explicit value. The others follow in order as 1 to 7, so inserting a
        /// member shifts every later number.
        /// </summary>
        NotSet = 0,
        NoneAssociatedWithPreferences,  // Procedure preferences don't have any related swabs/implants
        ExtrasOutstanding,              // At least one swab/implant associated with procedure preferences has not been selected or rejected
        ExtrasSelected,                 // At least one swab/implant associated with procedure preferences has been selected
        ExtraReselectionRequired,       // A preference change occured after the extras had been selected, either add, removed or replacement
        ExternalKitRequired,            // External Kit required but not yet set received
        ExternalKitReceived,            // External Kit not required or set received
        NoExtrasOrExternalKitRequired,   // Doesn't relate directly to a post/preference etc. Used as a placeholder.

        // Members the client's screens of other versions name.
        ClusterRequired,
        ClustersRequired2,
        ClustersSelected,
        Default,
        ElectronicInstruments,
        Engraveable,
        ExternalKitToBeSupplied,
        ExtraKitNotRequired,
        ExtraKitReceived,
        ExtraKitRequired,
        NonProcedureSpecificImplants,
        NonSterilised,
        None,
        NotRequired,
        Reduced,
        Selected,
        StackableSets,
        To_Be_Reselected,
        To_Be_Selected
    }
}
