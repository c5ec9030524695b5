/*
 * Base data of an autoclave trolley: status, name, code, deactivation reason, active session count
 * and two item limits. The full and header trolley views build on it.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Autoclave
{
    public class AutoclaveTrolleyDTO : VersionedObject
    {
        public TrackedEntityStatusEnum Status { get; set; }
        public string Name { get; set; }
        public string UniqueCode { get; set; }
        public string DeactivationReason { get; set; }
        public int NoOfActiveSessions { get; set; }

        public int MaxItems { get; set; }

        public int MaxStockItems { get; set; }
    }
}
