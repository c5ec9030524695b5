/*
 * Carries the same TrolleyWarningDTO payload as SaveTrolleyWarningRequest; only the type differs.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class SaveTrolleyPacksWarningRequest : SaveEntityRequest<TrolleyWarningDTO>
    { }
}
