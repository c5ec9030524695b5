/*
 * List response of LicenceDTO items; LicenceResponse uses the same DTO.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class LicenceListResponse : EntityListResponse<LicenceDTO>
    {
    }
}
