/*
 * Contract for fetching transfer workstation data asynchronously. Each method returns nothing and
 * delivers its result through the supplied callback.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.Transfer.Services
{
    public interface ITransferDataService
    {
        void GetTransferWorkstation(Action<TransferWorkstationDTO> callback);
        void GetTransferWorkstationList(Action<IList<ForeignKeyItem>> callback);
    }
}
