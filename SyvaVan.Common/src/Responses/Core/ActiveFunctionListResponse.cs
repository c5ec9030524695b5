/*
 * List response of FunctionDTO items; FunctionResponse uses the same DTO through EntityResponse.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class ActiveFunctionListResponse : EntityListResponse<FunctionDTO>
    {
    }
}
