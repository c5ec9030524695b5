/*
 * Saves a ManualWashProcessDTO and carries a WarningDTO alongside it, which is null unless the
 * caller sets it.
 */
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Washer;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class SaveManualWashProcessRequest : SaveEntityRequest<ManualWashProcessDTO>
    {
        public WarningDTO Warning { get; set; }
    }
}
