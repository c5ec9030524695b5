/*
 * Carries print data for a despatch: operator and site text, creation date, invoice type and a
 * list of per-transfer-point print entries.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO object form the Despatch Invoice Header Table
    /// </summary>
    public sealed class DespatchPrintServiceDTO : TransferObject
    {
        #region Public Properties

        public string OperatorName { get; set; }

        public string SiteDescription { get; set; }

        public string SiteAddress { get; set; }

        public DateTime CreationDate { get; set; }

        public string InvoiceType { get; set; }

        /// <summary>
        /// The list is never created here and is null until a caller assigns it.
        /// </summary>
        public IList<TransferPointPrintDTO> TransferPointPrints { get; set; }

        #endregion

    }
}
