using System.Linq;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO to be used to return data from "ReportDespatchInstrumentBandingDTO" report.
    /// </summary>
    public sealed class ReportDespatchInstrumentBandingDTO : ReportPackDetailDTO
    {
        /* location fields */
        public string TransferPointName { get; set; }
        /// <summary>
        /// PackItemCount is a long while the instrument and component counts are int.
        /// </summary>
        public long PackItemCount { get; set; }

        /// <summary>
        /// Instrument and component counts are added to the pack detail fields from the base class.
        /// </summary>
        public int InstrumentQty { get; set; }
        public int ComponentQty { get; set; }

        public ReportDespatchInstrumentBandingDTO()
        {
        }

    }
}
