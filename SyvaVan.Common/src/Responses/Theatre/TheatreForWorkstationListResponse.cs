/*
 * Returns an unpaged list of theatre header records for a workstation.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Theatre;

namespace SyvaVan.Common.Responses.Theatre
{
    public sealed class TheatreForWorkstationListResponse : EntityListResponse<TheatreHeaderDTO>
    {
    }
}
