/*
 * Carries a PackingMachineFullDTO through EntityResponse and declares no members.
 */
namespace SyvaVan.Common.Responses.IAP
{
    using SyvaVan.Common.TransferObjects.IAP;

    public sealed class PackingMachineResponse : EntityResponse<PackingMachineFullDTO>
    {
    }
}
