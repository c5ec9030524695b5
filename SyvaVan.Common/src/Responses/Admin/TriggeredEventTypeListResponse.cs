/*
 * List response typed to TriggeredEventTypeDTO, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class TriggeredEventTypeListResponse : EntityListResponse<TriggeredEventTypeDTO>
    {
    }
}
