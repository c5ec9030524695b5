using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Client.Modules.IAP.Services
{
    /// <summary>
    /// The IAP lookups: the packing machines offered for alternative packing.
    /// </summary>
    public interface IIAPDataService
    {
        void GetAllTyphoonPackingMachines(Action<IList<ForeignKeyItem>> callback);

        void GetAllVacuumPackingMachines(Action<IList<ForeignKeyItem>> callback);
    }
}
