/*
 * Search response of ContactHeaderDTO rows with an empty class body.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class ContactSearchResponse : SearchEntityResponse<ContactHeaderDTO>
    {
    }
}
