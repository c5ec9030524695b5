/*
 * Search response of LicenceHeaderDTO rows, adding nothing to SearchEntityResponse.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class LicenceSearchResponse : SearchEntityResponse<LicenceHeaderDTO>
    {
    }
}
