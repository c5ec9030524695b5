using Agatha.Common;
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// Description of ReportBarcodeBookDTO.
    /// </summary>
    public sealed class ReportBarcodeBookDTO : TransferObject
    {
        #region Constructors


        #endregion

        /// <summary>
        /// Report Title
        /// </summary>
        public string ReportTitle { get; set; }

        /// <summary>
        /// Field name to order by
        /// </summary>
        public string OrderBy { get; set; }

        /// <summary>Identifier to group items</summary>
        public Boolean GroupItems { get; set; }

        /// <summary>Barcodes</summary>
        public List<ReportBarcodeDTO> Barcodes { get; set; }
    }
}
