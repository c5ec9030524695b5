using System.Linq;
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Report
{
    /// <summary>
    /// DTO to be used to return data from "Despatch Transfer" report.
    /// </summary>
    public sealed class ReportDespatchTransferDTO : ReportPackDetailDTO
    {
        /* location fields */
        public string SentTransferPointName { get; set; }
        public string DestTransferPointName { get; set; }
        /// <summary>
        /// OffsiteValue carries the display text for IsStillOffsite.
        /// </summary>
        public bool IsStillOffsite { get; set; }
        public string OffsiteValue { get; set; }

        public string Requestor { get; set; }
        /// <summary>
        /// True when Requestor is null, empty or whitespace only, so the report can hide that
        /// column.
        /// </summary>
        public bool IsHideRequestor
        {
            get
            {
                //this is here as a filter for ssrs report
                if (string.IsNullOrWhiteSpace(Requestor))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public ReportDespatchTransferDTO() : base() { }
    }
}
