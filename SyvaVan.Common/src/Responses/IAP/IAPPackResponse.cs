/*
 * Carries an IAPPackDTO through EntityResponse and declares no members.
 */
namespace SyvaVan.Common.Responses.IAP
{
    using SyvaVan.Common.Responses.Admin;
    using SyvaVan.Common.TransferObjects.IAP;

    public sealed class IAPPackResponse : EntityResponse<IAPPackDTO>
    {
    }
}
