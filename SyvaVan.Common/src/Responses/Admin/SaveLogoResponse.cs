/*
 * Single-entity response carrying a LogoSaveDTO, adding no members of its own.
 */
using SyvaVan.Common.TransferObjects.Admin;


namespace SyvaVan.Common.Responses.Admin
{
    public sealed class SaveLogoResponse : EntityResponse<LogoSaveDTO>
    {
    }
}
