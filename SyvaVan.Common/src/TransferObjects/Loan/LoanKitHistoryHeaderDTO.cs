/*
 * Holds one row of a loan kit's history: the kit's code and description, the entry's CreationDate,
 * the event description, who made the change and any comment.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Loan
{
    public sealed class LoanKitHistoryHeaderDTO : TransferObject
    {
        public string UniqueCode { get; set; }
        public string Description { get; set; }
        public DateTime CreationDate { get; set; }
        public string EventDescription { get; set; }
        public string ChangedBy { get; set; }
        public string Comment { get; set; }
    }
}
