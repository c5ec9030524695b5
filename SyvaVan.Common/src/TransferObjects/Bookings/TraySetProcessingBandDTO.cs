/*
 * Abstract versioned band with a From value and inspection, packing and wrapping times.
 */
namespace SyvaVan.Common.TransferObjects.Bookings
{
    public abstract class TraySetProcessingBandDTO : VersionedObject
    {
        public int From { get; set; }

        public int InspectionTime { get; set; }

        public int PackingTime { get; set; }

        public int WrappingTime { get; set; }
    }
}
