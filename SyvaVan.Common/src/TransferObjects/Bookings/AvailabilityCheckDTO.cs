/*
 * Versioned availability check with a rank and a description.
 */
namespace SyvaVan.Common.TransferObjects.Bookings
{
    public class AvailabilityCheckDTO : VersionedObject
    {
        public int Rank { get; set; }

        public string Description { get; set; }
    }
}
