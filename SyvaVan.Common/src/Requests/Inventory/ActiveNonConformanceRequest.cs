using System;
using System.Collections.Generic;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Asks which of the given packs have a non-conformance still open.
    /// </summary>
    public sealed class ActiveNonConformanceRequest : CustomRequest
    {
        public IList<Guid> EntityIdList { get; set; }
    }
}
