/*
 * Washer scan result with the pack details, a quantity of its own, and an ultrasonic warning flag.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class ScanPackWasherDTO : ScanPackResultBaseDTO
    {
        #region Properties

        public PackTrackingWasherDTO Pack { get; set; }

        public int Quantity { get; set; }

        public bool HasUltrasonicWarning { get; set; }

        #endregion
    }
}
