/*
 * SaveEntityRequest specialised to WasherCartLoadDTO, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class SaveWasherCartLoadRequest : SaveEntityRequest<WasherCartLoadDTO>
    {
    }
}
