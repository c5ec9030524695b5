using System;
using System.Collections.Generic;
using Agatha.Common;

namespace SyvaVan.Common.Requests.Loan
{
    /// <summary>
    /// Gets the packs of a loan kit; ExtraPackIds are added to the list even if the kit does not
    /// hold them.
    /// </summary>
    public sealed class GetLoanKitPacksRequest : CustomRequest
    {
        /// <summary>
        /// Id of loan kit
        /// </summary>
        public Guid LoanKitId { get; set; }

        /// <summary>
        /// Packs to include in list regardless of retrieved loan kit
        /// </summary>
        public List<Guid> ExtraPackIds { get; set; }
            
    }
}
