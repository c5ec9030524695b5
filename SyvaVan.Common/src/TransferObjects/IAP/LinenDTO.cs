/*
 * Describes a linen item: its supplier, code and description, its current and maximum cycle
 * counts, a flag message, its active state, and the IsUpdateSoftPackItem flag.
 */
using System;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.IAP
{
    public sealed class LinenDTO : TransferObject
    {
        public Guid SupplierId { get; set; }
        public string UniqueCode { get; set; }
        public string Description { get; set; }
        public int MaxCycles { get; set; }
        public int Cycle { get; set; }
        public string FlagMessage { get; set; }
        public Boolean IsActive { get; set; }
        public String SupplierName { get; set; }
        public bool IsUpdateSoftPackItem { get; set; }
    }
}
