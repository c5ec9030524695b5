/*
 * Custom request whose only payload is one issue id.
 */
using Agatha.Common;
using System;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class LockUnlockIssueRequest : CustomRequest {
        /// <summary>
        /// A non-nullable Guid, so an unset id arrives as Guid.Empty.
        /// </summary>
        public Guid IssueId { get; set; }
    }
}
