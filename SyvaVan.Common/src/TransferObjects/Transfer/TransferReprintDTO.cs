/*
 * Holds one past transfer's date, code, operator, quantity and destination as a plain list row for
 * reprint, with no logic of its own.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SyvaVan.Common.TransferObjects.Transfer
{
    /// <summary>
    /// One past transfer row offered for reprint.
    /// </summary>
    public sealed class TransferReprintDTO : TransferObject
    {
        public DateTime CreationDate { get; set; }
        public string UniqueCode { get; set; }
        public string OperatorName { get; set; }
        public int Quantity { get; set; }
        public string SentTo { get; set; }
    }
}
