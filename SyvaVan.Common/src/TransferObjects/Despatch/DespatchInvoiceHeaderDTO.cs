/*
 * A summary row for one invoice: date, type, code, operator, quantity and destination. Nothing
 * here computes the quantity or the multiple-destination flag.
 */
using System;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO object form the Despatch Invoice Header Table
    /// </summary>
    public sealed class DespatchInvoiceHeaderDTO : TransferObject
    {
        #region Public Properties

        public DateTime CreationDate { get; set; }

        public string InvoiceType { get; set; }

        public string UniqueCode { get; set; }

        public string OperatorName { get; set; }

        public int Quantity { get; set; }

        public string DespatchedTo { get; set; }

        public bool DespatchedToMultipleTP { get; set; }



        #endregion

    }
}
