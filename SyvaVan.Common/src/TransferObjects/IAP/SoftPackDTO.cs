/*
 * Base soft pack data: a quantity, a lot number and the list of items, which is not initialised
 * here and stays null until set.
 */
using System;
using System.Collections.Generic;
using Agatha.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.TransferObjects.IAP
{
    public class SoftPackDTO : TransferObject
    {
        public Int64 Quantity { get; set; }
        public Int64 LotNumber { get; set; }
        
        public IList<SoftPackItemDTO> SoftPackItems { get; set; }
    }
}
