/*
 * EntityResponse over LicenceDTO, the item type LicenceListResponse also lists.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class LicenceResponse : EntityResponse<LicenceDTO>
    {
    }
}
