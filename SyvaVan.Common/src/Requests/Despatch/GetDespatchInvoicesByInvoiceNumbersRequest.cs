using System.Collections.Generic;

namespace SyvaVan.Common.Requests.Despatch
{
    /// <summary>
    /// Fetches the despatch invoices that have the given invoice references, for reprinting.
    /// </summary>
    public sealed class GetDespatchInvoicesByInvoiceNumbersRequest : CustomRequest
    {
        public List<string> InvoiceReferences { get; set; }
    }
}
