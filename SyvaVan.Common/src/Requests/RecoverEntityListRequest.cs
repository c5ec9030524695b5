using System;
using System.Collections.Generic;

namespace SyvaVan.Common.Requests
{
    /// <summary>
    /// Base for recovery of several removed entities in one call.
    /// </summary>
    public abstract class RecoverEntityListRequest : CustomRequest
    {
        public IList<Guid> EntityIdList { get; set; }
    }
}
