/*
 * Derives from BooleanResponse and declares no members of its own.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    public sealed class CheckHeaderIsOnlyUsedAtCurrentSiteResponse : BooleanResponse
    {

    }
}
