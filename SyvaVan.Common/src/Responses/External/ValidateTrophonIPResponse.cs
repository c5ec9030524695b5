/*
 * Carries a TrophonBasicInfoDTO through EntityResponse and declares no members.
 */
namespace SyvaVan.Common.Responses.External
{
    using SyvaVan.Common.TransferObjects.External;

    public sealed class ValidateTrophonIPResponse : EntityResponse<TrophonBasicInfoDTO>
    {
    }
}
