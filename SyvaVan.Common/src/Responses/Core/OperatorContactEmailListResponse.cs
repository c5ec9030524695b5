/*
 * List response of ContactEmailDTO items, adding nothing to EntityListResponse.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class OperatorContactEmailListResponse : EntityListResponse<ContactEmailDTO>
    {
    }
}
