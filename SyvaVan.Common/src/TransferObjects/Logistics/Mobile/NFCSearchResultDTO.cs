/*
 * Holds one batch of NFC search results and whether more results remain; each result pairs a
 * description with its NFCContent.
 */
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class NFCSearchResultDTO
    {
        /// <summary>
        /// Results starts empty, so a search with no hits still yields a usable empty list.
        /// </summary>
        public NFCSearchResultDTO()
        {
            this.Results = new List<NFCSearchResultValueDTO>();
        }
        public IList<NFCSearchResultValueDTO> Results { get; set; }
        public bool HasMoreResults { get; set; }
    }

    public class NFCSearchResultValueDTO
    {
        public string Description { get; set; }
        public string NFCContent { get; set; }
    }
}
