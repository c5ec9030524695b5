/*
 * Sealed EmptyResponse subtype that declares no members of its own.
 */
namespace SyvaVan.Common.Responses.Core
{
    public sealed class WorkstationLicenseSwapResponse : EmptyResponse
    {
    }
}
