using System.Collections.Generic;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Requests
{
    /// <summary>
    /// Base for saves of several transfer objects in one call.
    /// </summary>
    public abstract class SaveEntityListRequest<T> : CustomRequest
        where T : ITransferObject
    {
        /// <summary>
        /// The objects to save; left null until the caller assigns it.
        /// </summary>
        public IList<T> Entities { get; set; }
    }
}
