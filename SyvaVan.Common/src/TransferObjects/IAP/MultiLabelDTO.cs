/*
 * Holds lot ranges with quantities. MultiLabelDTO tracks a current lot and an end lot, and
 * ProcessSuppDTO tracks a start lot and an end lot.
 */
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.IAP
{
    public class MultiLabelDTO : TransferObject
    {
        public int CurrentLot { get; set; }
        public int EndLot { get; set; }
        public int Quantity { get; set; }
    }

    public class ProcessSuppDTO : TransferObject
    {
        public int StartLot { get; set; }
        public int EndLot { get; set; }
        public int Quantity { get; set; }
    }
}
