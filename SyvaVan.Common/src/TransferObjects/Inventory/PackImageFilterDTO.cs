/*
 * Holds the criteria for searching pack images by one pack id or a list of them, the pack codes
 * and description, and the image name.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class PackImageFilterDTO : FilterTransferObject
    {
        public Guid? PackId { get; set; }
        /// <summary>
        /// Not initialised here, so it is null until assigned.
        /// </summary>
        public List<Guid> PackIds { get; set; }
        public string PackUniqueCode { get; set; }
        public string PackUserCode { get; set; }
        public string PackDescription { get; set; }
        public string ImageName { get; set; }
    }
}
