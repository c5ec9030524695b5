/*
 * Describes one stock item next to a pack that contains it. It holds the stock's type, codes and
 * description and the pack's id, type, speciality, codes and description.
 */
using System;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class StockWithPacksDTO : TransferObject
    {
        public string StockItemType { get; set; }

        public string StockUniqueCode { get; set; }

        public string StockUserCode { get; set; }

        public string StockDescription { get; set; }

        /// <summary>
        /// PackId is the only id here; the stock side is given only by codes and text.
        /// </summary>
        public Guid PackId { get; set; }

        public string PackItemType { get; set; }

        public string PackSpeciality { get; set; }

        public string PackUniqueCode { get; set; }

        public string PackUserCode { get; set; }

        public string PackGIAI { get; set; }

        public string PackDescription { get; set; }
    }
}
