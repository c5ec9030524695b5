/*
 * Pairs a stock issue header with its list of issued stock lines for printing an issued stock
 * note.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Stock
{
    public class PrintIssuedStockNoteDTO : TransferObject
    {
        public StockIssueHeaderDTO Issue { get; set; }

        public List<IssueStockDTO> IssuedStocks { get; set; }
    }
}
