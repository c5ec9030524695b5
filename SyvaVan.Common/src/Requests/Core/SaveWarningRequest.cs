/*
 * Sealed SaveEntityRequest carrying a WarningDTO, with no further members.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class SaveWarningRequest : SaveEntityRequest<WarningDTO>
    { }
}
