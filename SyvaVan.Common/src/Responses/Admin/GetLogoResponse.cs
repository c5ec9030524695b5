/*
 * Single-entity response carrying a LogoDTO, adding nothing beyond EntityResponse.
 */
using SyvaVan.Common.TransferObjects.Admin;


namespace SyvaVan.Common.Responses.Admin
{
    public sealed class GetLogoResponse : EntityResponse<LogoDTO>
    {
    }
}
