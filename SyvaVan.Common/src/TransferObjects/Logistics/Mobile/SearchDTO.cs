/*
 * Holds one page of search results with its page number and size and the total page and result
 * counts. Each result is a code, location and type.
 */
using System;
using System.Collections.Generic;

namespace SyvaVan.Common.TransferObjects.Logistics.Mobile
{
    public class SearchResultDTO : TransferObject
    {
        public string Code { get; set; }
        public string Location { get; set; }
        public string Type { get; set; }
    }

    public class SearchDTO : TransferObject
    {
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public int TotalPages { get; set; }
        public int TotalNumber { get; set; }
        public IList<SearchResultDTO> Results { get; set; }
    }
}
