/*
 * Maps one CSV import row onto properties through LINQtoCSV column attributes. Each row carries
 * pack fields next to stock fields and a stock quantity.
 */
using LINQtoCSV;
using System.Globalization;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public class ImportCSVPackV1DTO : TransferObject
    {
        /// <summary>
        /// The CsvColumn Name is the header text matched in the file. Renaming the property keeps
        /// the mapping, but changing the attribute's Name breaks it.
        /// </summary>
        [CsvColumn(Name = "PackCode")]
        public string PackUserCode { get; set; }

        [CsvColumn(Name = "PackName")]
        public string PackDescription { get; set; }

        [CsvColumn(Name = "PackGIAI")]
        public string PackGIAI { get; set; }

        [CsvColumn(Name = "StockCode")]
        public string StockUserCode { get; set; }

        [CsvColumn(Name = "StockName")]
        public string StockDescription { get; set; }

        /// <summary>
        /// Parsed with NumberStyles.Integer, so "3" reads as 3, while "3.0" or "1,000" fail to
        /// parse.
        /// </summary>
        [CsvColumn(Name = "StockQty", NumberStyle = NumberStyles.Integer)]
        public int PackItemQuantity { get; set; }

        [CsvColumn(Name = "StockGIAI")]
        public string PackItemGIAI { get; set; }
    }
}
