/*
 * Requests a change of pack item header on the selected pack items or on all packs, with an option
 * to remove and details of the pack version change.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackItemHeaderPackUpdateDTO : TransferObject
    {
        public PackVersionChangeDTO PackVersionChange { get; set; }
        public bool IsRemove { get; set; }
        public bool IsAllPacks { get; set; }
        public IList<Guid> SelectedPackItemIds { get; set; }
        /// <summary>
        /// Nullable, so it can be left unset.
        /// </summary>
        public Guid? NewHeaderId { get; set; }
    }
}
