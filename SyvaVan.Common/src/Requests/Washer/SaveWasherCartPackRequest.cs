/*
 * Saves a ProcessPackWasherCartDTO together with an optional WarningDTO.
 */
using SyvaVan.Common.TransferObjects.Core;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Washer
{
    public sealed class SaveWasherCartPackRequest : SaveEntityRequest<ProcessPackWasherCartDTO>
    {
        /// <summary>
        /// Starts as null, so a request sent without a warning carries none.
        /// </summary>
        public WarningDTO warning { get; set; } = null;

    }
}
