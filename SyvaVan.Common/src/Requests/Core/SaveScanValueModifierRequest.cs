/*
 * Sealed SaveEntityRequest carrying a ScanValueModifierFullDTO, with no further members.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class SaveScanValueModifierRequest: SaveEntityRequest<ScanValueModifierFullDTO>
    { }
}
