/*
 * Sealed SearchEntityRequest filtered by a ScanValueModifierFilterDTO, adding nothing else.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class SearchScanValueModifierRequest: SearchEntityRequest<ScanValueModifierFilterDTO>
    { }
}
