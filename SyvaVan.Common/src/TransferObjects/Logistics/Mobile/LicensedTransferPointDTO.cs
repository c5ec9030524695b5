/*
 * Describes a transfer point for the mobile side: its code, description, active flag, GLN, cost
 * centre, and the Level1 and Level2 fields.
 */
namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class LicensedTransferPointDTO : TransferObject
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
        public string GLN { get; set; }
        public string CostCentre { get; set; }
        public string Level1 { get; set; }
        public string Level2 { get; set; }
    }
}
