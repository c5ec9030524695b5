/*
 * Carries the same TrolleyWarningDTO payload as SaveTrolleyPacksWarningRequest; only the type
 * differs.
 */
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Common.Requests.Core
{
    public sealed class SaveTrolleyWarningRequest : SaveEntityRequest<TrolleyWarningDTO>
    { }
}
