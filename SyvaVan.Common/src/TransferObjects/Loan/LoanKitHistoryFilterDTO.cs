/*
 * Filter that selects history entries for the one loan kit named by LoanKitId.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Loan
{
    public sealed class LoanKitHistoryFilterDTO : FilterTransferObject
    {
        public Guid LoanKitId { get; set; }
    }
}
