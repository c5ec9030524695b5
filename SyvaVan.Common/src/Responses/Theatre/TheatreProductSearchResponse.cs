/*
 * Paged search results of theatre product header records with totals.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Responses.Theatre
{
    public sealed class TheatreProductSearchResponse : SearchEntityResponse<TheatreProductHeaderDTO>
    { 
    }
}
