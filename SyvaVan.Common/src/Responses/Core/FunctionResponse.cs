/*
 * EntityResponse over FunctionDTO; ActiveFunctionListResponse lists the same DTO type.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class FunctionResponse : EntityResponse<FunctionDTO>
    {
    }
}
