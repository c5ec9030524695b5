/*
 * Declares a print contract that takes unloaded packs plus two flags: one for lot number increase
 * and one for printing specified documents.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.WashRoom.Services
{
    public interface IWashAreaPrintService
    {
        void UnloadPrintRequest(IList<PackTrackingWasherDTO> packs, bool isLotNumberIncrease, bool printSpecifiedDocuments);
    }
}
