/*
 * Describes a soft pack with its code, description, lot, transfer point id, an optional shelf-life
 * override and its items.
 */
using System;
using System.Collections.Generic;
using Agatha.Common;

namespace SyvaVan.Common.TransferObjects.IAP
{
    public class GetSoftPackDTO : TransferObject
    {
        public String UniqueCode { get; set; }
        public String Description { get; set; }
        public Int32 Lot { get; set; }
        public Guid TranferPointId { get; set; }
        public Int32? PackShelfLifeOverride { get; set; }

        /// <summary>
        /// Not initialised here, so it stays null until set.
        /// </summary>
        public List<GetSoftPackItemDTO> Items { get; set; }
    }
}
