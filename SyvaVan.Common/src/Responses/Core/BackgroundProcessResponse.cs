/*
 * EntityResponse over BackgroundProcessDTO; the class itself is empty.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class BackgroundProcessResponse : EntityResponse<BackgroundProcessDTO>
    {
    }
}
