/*
 * Abstract base for per-pack report rows: date, pack codes and description, operator, lot,
 * quantity, status, owning site, and item quantity and type.
 */
#region

using System;

#endregion

namespace SyvaVan.Common.TransferObjects.Report
{
    public abstract class ReportPackDetailDTO : TransferObject
    {
        public DateTime Date { get; set; }
        public string UniqueCode { get; set; }
        public string UserCode { get; set; }
        public string GIAI { get; set; }
        public string Description { get; set; }
        public string OperatorName { get; set; }
        public string LotNumber { get; set; }
        /// <summary>
        /// Quantity and ItemQty are separate values; neither is derived from the other here.
        /// </summary>
        public int Quantity { get; set; }
        public string Status { get; set; }
        public string SiteOwner { get; set; }
        public int ItemQty { get; set; }
        public string ItemType { get; set; }
    }
}
