using System;
using System.Collections.Generic;

namespace SyvaVan.Common.Requests
{
    /// <summary>
    /// Base for removal of several entities in one call.
    /// </summary>
    public abstract class RemoveEntityListRequest : CustomRequest
    {
        public IList<Guid> EntityIdList { get; set; }
    }
}
