namespace SyvaVan.Common.Requests.Report
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Request object for Create
    /// </summary>
    public sealed class CreatePackPrintHistoryRequest : CustomRequest
    {
        /// <summary>
        /// Gets or sets the PackIds
        /// </summary>
        public List<Guid> PackIds
        {
            // A single print history request can cover several packs. The list is null until the
            // client assigns it.
            get; set;
        }

        /// <summary>
        /// Gets or sets the DocumentsPrinted
        /// </summary>
        public string DocumentsPrinted
        {
            // A free string that is null unless set, so nothing in this type limits what is
            // recorded.
            get; set;
        }

        /// <summary>
        /// Gets or sets the QuantityPrinted
        /// </summary>
        public int QuantityPrinted
        {
            // A plain int with no range check here, so zero and negative values pass through
            // unchanged.
            get; set;
        }
    }
}
