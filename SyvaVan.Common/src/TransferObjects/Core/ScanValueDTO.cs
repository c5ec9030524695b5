using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.TransferObjects.Core
{
    /// <summary>
    /// Data-transfer object representing details that allow the application
    /// to determine what a scanned barcode actually represents.
    /// </summary>
    public sealed class ScanValueDTO : TransferObject
    {
        #region Properties

        public string UniqueCode { get; set; }

        /// <summary>
        /// The kind of record the scanned UniqueCode stands for.
        /// </summary>
        public ScanValueTypeEnum Type { get; set; }

        #endregion
    }
}
