/*
 * Returns issued stock note records for printing together with a copy count.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    public sealed class PrintIssuedListResponse : CustomResponse
    { 
        public List<PrintIssuedStockNoteDTO> Results { get; set; }

        public int NoOfCopies { get; set; }
    }
}
