/*
 * Carries an ExternalMachineCheckDTO through EntityResponse and declares no members.
 */
namespace SyvaVan.Common.Responses.External
{
    using SyvaVan.Common.TransferObjects.External;

    public sealed class ExternalMachineCheckResponse : EntityResponse<ExternalMachineCheckDTO>
    {
    }
}
