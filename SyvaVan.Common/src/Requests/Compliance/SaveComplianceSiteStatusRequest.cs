/*
 * Request message carrying one compliance site status to save, with an optional nullable operator
 * Id.
 */
using Agatha.Common;
using System;
using SyvaVan.Common.TransferObjects.Compliance;

namespace SyvaVan.Common.Requests.Compliance
{
    public sealed class SaveComplianceSiteStatusRequest : CustomRequest
    {
        public ComplianceSiteStatusDTO SiteStatus { get; set; }

        public Guid? OperatorId { get; set; }
    }
}
