/*
 * Finds transfers to reprint by an optional creation date range, a unique code and a transfer
 * point. Paging is always required.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Transfer
{
    public sealed class TransferReprintFilterDTO : FilterTransferObject
    {
        public override bool IsPagingRequired => true;

        public DateTime? FromCreationDate { get; set; }
        public DateTime? ToCreationDate { get; set; }
        public string UniqueCode { get; set; }
        public Guid? TransferPointId { get; set; }
    }
}
