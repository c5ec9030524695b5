/*
 * EntityResponse over OperatorFullDTO, declaring no members of its own.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class OperatorResponse : EntityResponse<OperatorFullDTO>
    {
    }
}
