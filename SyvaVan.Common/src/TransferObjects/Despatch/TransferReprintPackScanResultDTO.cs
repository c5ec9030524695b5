using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Extensions;

namespace SyvaVan.Common.TransferObjects.Despatch
{
    /// <summary>
    /// DTO object to return the status of operation after a operator scans a pack
    /// </summary>
    public sealed class TransferReprintPackScanResultDTO : TransferObject
    {
        #region Public Properties

        /// <summary>
        /// Scan outcome; InvoiceId is null when no invoice is resolved for the scanned pack.
        /// </summary>
        public ScanStatusEnum Status { get; set; }

        public Guid? InvoiceId { get; set; }

        public string Information { get; set; }

        public string ScannedPackUniqueCode { get; set; }


        #endregion
    }
}
