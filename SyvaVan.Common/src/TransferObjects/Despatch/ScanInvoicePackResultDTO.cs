using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO object to return the status of operation after a operator scans a pack
    /// </summary>
    public sealed class ScanInvoicePackResultDTO : TransferObject
    {
        #region Public Properties

        /// <summary>
        /// Scan outcome with the invoice it resolved to, if any, and the code that was scanned.
        /// </summary>
        public ScanStatusEnum Status { get; set; }

        public DespatchInvoiceDTO Invoice { get; set; }

        public string Information { get; set; }

        public string ScannedPackUniqueCode { get; set; }


        #endregion
    }
}
