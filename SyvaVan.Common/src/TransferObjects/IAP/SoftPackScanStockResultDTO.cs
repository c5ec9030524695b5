/*
 * Returns the outcome of scanning stock for a soft pack: a status, the stock with its batch
 * details, and information or warning text.
 */
using System;
using Agatha.Common;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.IAP
{
    public sealed class SoftPackScanStockResultDTO : TransferObject
    {
        public ScanStatusEnum Status { get; set; }
        public SoftPackStockHeaderDTO Stock { get; set; }
        public String Information { get; set; }
        public String Warning { get; set; }
    }
}
