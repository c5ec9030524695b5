/*
 * Search response of OperatorHeaderDTO rows; adds no members.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class OperatorSearchResponse : SearchEntityResponse<OperatorHeaderDTO>
    {
    }
}
