/*
 * Records the trolley and item codes received at a store, the receiving transfer point code, an
 * offline flag and the update time as text.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class StoreReceiveDTO : TransferObject
    {
        public IList<string> TrolleyCodes { get; set; }
        public IList<string> ItemCodes { get; set; }
        public string ReceiveTransferPointCode { get; set; }
        public bool IsOffline { get; set; }
        public string UpdatedDateTime { get; set; }
    }
}
