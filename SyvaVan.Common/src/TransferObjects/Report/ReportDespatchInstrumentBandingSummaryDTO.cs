/*
 * One band's totals in the despatch instrument banding summary: its name with overall, item,
 * instrument and component counts.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportDespatchInstrumentBandingSummaryDTO : TransferObject
    {
        public string BandName { get; set; }
        public int Quantity { get; set; }
        public int ItemQty { get; set; }
        public int InstrumentQty { get; set; }
        public int ComponentQty { get; set; }

        public ReportDespatchInstrumentBandingSummaryDTO()
        {

        }
    }
}
