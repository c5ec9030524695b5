/*
 * Single-entity response typed to TriggeredEventFullDTO, adding nothing beyond EntityResponse.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class TriggeredEventResponse : EntityResponse<TriggeredEventFullDTO>
    {
    }
}
