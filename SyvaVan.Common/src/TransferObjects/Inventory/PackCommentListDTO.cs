/*
 * A pack's unique code and description together with its list of comments, which is null until
 * assigned.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackCommentListDTO:VersionedObject
    {
        public string UniqueCode { get; set; }
        public string Description { get; set; }
        public List<PackCommentDTO> PackComments { get; set; }

    }
}
