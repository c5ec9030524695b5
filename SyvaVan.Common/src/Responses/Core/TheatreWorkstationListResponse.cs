/*
 * Core-namespace list response of TheatreWorkstationDTO items from the Theatre transfer objects.
 */
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class TheatreWorkstationListResponse : EntityListResponse<TheatreWorkstationDTO>
    {
    }
}
