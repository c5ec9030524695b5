/*
 * Custom request that carries a list of issue ids to one handler.
 */
using Agatha.Common;
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class GetIssuedListForPrintRequest : CustomRequest { 
        /// <summary>
        /// Nothing here checks this list, so null, empty or repeated ids reach the handler
        /// unchanged.
        /// </summary>
        public List<Guid> IssueIds { get; set; }
    }
}
