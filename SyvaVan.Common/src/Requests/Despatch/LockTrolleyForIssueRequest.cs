/*
 * Custom request identifying one trolley by its Guid.
 */
using System;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class LockTrolleyForIssueRequest : CustomRequest
    {
        public Guid TrolleyId { get; set; }
    }
}
