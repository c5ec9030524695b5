using System;
using System.Collections.Generic;

namespace SyvaVan.Common.Requests
{
    /// <summary>
    /// Base for asking whether an entity about to be replaced is in any of the given packs.
    /// </summary>
    public abstract class CheckEntityExistsInPackRequest : CustomRequest
    {
        public List<Guid> PackEntityList { get; set; }

        public Guid EntityToReplaceId { get; set; }
    }
}
