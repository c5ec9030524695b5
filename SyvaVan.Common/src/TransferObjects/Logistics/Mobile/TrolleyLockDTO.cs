/*
 * Identifies a trolley by code, with an offline flag and the update time as text.
 */
namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class TrolleyLockDTO : TransferObject
    {
        public string Code { get; set; }
        public bool IsOffline { get; set; }
        public string UpdatedDateTime { get; set; }
    }
}
