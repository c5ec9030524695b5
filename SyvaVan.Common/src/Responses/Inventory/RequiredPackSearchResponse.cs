/*
 * Derives from SearchEntityResponse with RequiredPackDTO items from the Despatch transfer objects.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Despatch;

    public sealed class RequiredPackSearchResponse : SearchEntityResponse<RequiredPackDTO>
    {
    }
}
