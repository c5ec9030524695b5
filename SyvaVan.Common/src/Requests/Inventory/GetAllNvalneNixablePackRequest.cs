using System;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request returns all NvalneNixable packs
    /// </summary>
    public sealed class GetAllNvalneNixablePackRequest : CustomRequest
    {
        /// <summary>
        /// Primary key for pack to get (optional - if blank return all packs)
        /// </summary>
        public Guid PackId { get; set; }
    }
}
