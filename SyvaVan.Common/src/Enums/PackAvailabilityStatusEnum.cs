namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// The default value is Available because it sits at zero. A pack whose status was never
    /// assigned therefore reads as available.
    /// </summary>
    public enum PackAvailabilityStatusEnum
    {
        Available,
        AvailableConcession,
        Unavailable,
        Pending,

        // Members the client's screens of other versions name.
        Concession,
        NotAvailable,
        Unknown

    }
}
