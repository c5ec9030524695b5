/*
 * Carries a CycleExternalDetailDTO from the Admin transfer objects via EntityResponse.
 */
namespace SyvaVan.Common.Responses.External
{
    using SyvaVan.Common.TransferObjects.Admin;

    public sealed class ExternalCycleDetailResponse : EntityResponse<CycleExternalDetailDTO>
    {
    }
}
