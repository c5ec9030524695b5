/*
 * Describes an item for the mobile side: its codes, GIAI, description, owner and location, and
 * flags for loan set, fast track and lock state.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class ItemDTO : TransferObject
    {
        public string Type { get; set; }
        public string Code { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public string Owner { get; set; }
        public string Location { get; set; }
        public bool IsLoanSet { get; set; }
        public bool HasFastTrack { get; set; }
        public bool IsLocked { get; set; }
    }
}
