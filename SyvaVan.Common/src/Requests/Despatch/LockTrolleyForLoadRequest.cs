/*
 * Custom request identifying one trolley by Guid plus a free-text Area string.
 */
using System;

namespace SyvaVan.Common.Requests.Despatch
{
    public sealed class LockTrolleyForLoadRequest : CustomRequest
    {
        public Guid TrolleyId { get; set; }
        public string Area { get; set; }
    }
}
