/*
 * Carries one pack's codes and description with float SMV and cost figures for the tray and for
 * its stock, as plain values with no totals computed here.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportPackSMVCostDTO : TransferObject
    {
        public String UniqueCode { get; set; }
        public String UserCode { get; set; }
        public String Description { get; set; }
        public float TraySMV { get; set; }
        public float TrayCost { get; set; }
        public float StockSMV { get; set; }
        public float StockCost { get; set; }
    }
}
