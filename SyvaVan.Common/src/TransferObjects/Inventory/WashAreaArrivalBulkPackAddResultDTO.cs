/*
 * Holds the result of a bulk pack add at wash area arrival: a reference code, type and label, and
 * each pack's scan result.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class WashAreaArrivalBulkPackAddResultDTO : TransferObject
    {
        public string ReferenceCode { get; set; }

        public string Type { get; set; }

        public string ReferenceLabel { get; set; }

        public List<ScanPackWashAreaArrivalDTO> PacksWithScanStatus { get; set; }
    }
}
