/*
 * Request message carrying a list of compliance Ids to cancel in one call, plus a single operator
 * Id.
 */
using Agatha.Common;
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Compliance;

namespace SyvaVan.Common.Requests.Compliance
{
    public sealed class CancelCompliancePackRequest : CustomRequest
    {
        public List<Guid> ComplianceIds { get; set; }

        public Guid OperatorId { get; set; }
    }
}
