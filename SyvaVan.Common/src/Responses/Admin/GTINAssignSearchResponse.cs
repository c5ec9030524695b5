/*
 * Search response that returns GTINAssignSearchDTO rows and adds no members of its own.
 */
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class GTINAssignSearchResponse : SearchEntityResponse<GTINAssignSearchDTO>
    {
    }
}
