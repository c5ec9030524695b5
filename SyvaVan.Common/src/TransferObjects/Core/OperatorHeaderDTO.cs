/*
 * Adds a nullable last scan date, which is null when none is set.
 */
using System;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Core
{
    public sealed class OperatorHeaderDTO : OperatorDTO
    {
        #region Properties

        public DateTime? LastScanDate { get; set; }

        #endregion
    }
}
