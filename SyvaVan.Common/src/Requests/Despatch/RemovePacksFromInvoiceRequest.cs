/*
 * Custom request naming one invoice Guid and a list of pack Guids.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class RemovePacksFromInvoiceRequest: CustomRequest
    {
        /// <summary>
        /// The list may be null or empty; this type sets no default.
        /// </summary>
        public List<Guid> PackIds { get; set; }
        public Guid InvoiceId { get; set; }
    }
}
