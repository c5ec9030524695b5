/*
 * Extends a pack item line with display fields of the pack that holds it. These are its codes,
 * description, category, type, GIAI, transfer point and owner site, its concession state and
 * expiry date, an active flag and PackId.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackItemHeaderDTO : PackItemDTO
    {
        public string PackUniqueCode { get; set; }
        public string PackUserCode { get; set; }
        public string PackDescription { get; set; }
        public string PackCategory { get; set; }
        public string PackType { get; set; }
        public string PackGIAI { get; set; }
        public string PackTransferPoint { get; set; }
        public string PackOwnerSite { get; set; }
        public bool PackActiveConcession { get; set; }
        public bool PackExpiredConcession { get; set; }
        public DateTime PackConcessionExpiryDate { get; set; }
        public bool IsActive { get; set; }
        public Guid PackId { get; set; }
    }
}
