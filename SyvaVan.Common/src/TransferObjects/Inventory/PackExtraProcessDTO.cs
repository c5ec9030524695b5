/*
 * Asks for extra processes on one pack: the pack's identity, an action id, a list of process ids
 * and a comment.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackExtraProcessDTO : TransferObject
    {
        public Guid PackId { get; set; }

        public string Description { get; set; }

        public string UniqueCode { get; set; }

        public string UserCode { get; set; }

        public string GIAI { get; set; }

        public Guid ExtraProcessActionId { get; set; }

        /// <summary>
        /// Nothing here limits the list to one entry when IsExtraProcessMultiSelect is false.
        /// </summary>
        public List<Guid> ExtraProcessIds { get; set; }

        public string Comment { get; set; }

        public bool IsExtraProcessMultiSelect { get; set; }
    }
}
