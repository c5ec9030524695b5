/*
 * Represents a despatch invoice by its unique code, a split reference and the lists of packs and
 * trolleys on it.
 */
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO object form the Despatch Invoice Table
    /// </summary>
    public sealed class DespatchInvoiceDTO : TransferObject
    {
        #region Public Properties

        /// <summary>
        /// Both lists start out empty, so callers can add to them at once. A setter can still
        /// replace either list with null.
        /// </summary>
        public DespatchInvoiceDTO()
        {
            InvoicePacks = new List<DespatchInvoicePackDTO>();
            InvoiceTrolleys = new List<DespatchInvoiceTrolleyDTO>();
        }

        public string UniqueCode { get; set; }

        public string ReferenceSplitOn { get; set; }

        public List<DespatchInvoicePackDTO> InvoicePacks { get; set; }

        public List<DespatchInvoiceTrolleyDTO> InvoiceTrolleys { get; set; }


        #endregion

    }
}
