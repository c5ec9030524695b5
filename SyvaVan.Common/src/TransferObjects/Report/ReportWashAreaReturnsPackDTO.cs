/*
 * Wash area returns row that adds a patient id and the transfer point and cost centre, each as
 * both id and name.
 */
#region

using System;

#endregion

namespace SyvaVan.Common.TransferObjects.Report
{
    public sealed class ReportWashAreaReturnsPackDTO : ReportPackDetailDTO
    {
        public string PatientId { get; set; }
        public string TransferPointName { get; set; }
        public string CostCentreName { get; set; }
        public Guid TransferPointId { get; set; }
        public Guid CostCentreId { get; set; }
    }
}
