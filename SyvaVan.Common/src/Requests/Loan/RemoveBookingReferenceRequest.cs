using System;
using Agatha.Common;
using System.Collections.Generic;

namespace SyvaVan.Common.Requests.Loan
{
    /// <summary>
    /// Removes the booking reference from every loan kit in the list in one call.
    /// </summary>
    public sealed class RemoveBookingReferenceRequest : CustomRequest
    {
        /// <summary>
        /// Id for the loan kit
        /// </summary>
        public IList<Guid> LoanKitIds { get; set; }
    }
}
