/*
 * Search response whose rows are ScanValueModifierHeaderDTO; declares no members.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class ScanValueModifierSearchResponse : SearchEntityResponse<ScanValueModifierHeaderDTO>
    {
    }
}
