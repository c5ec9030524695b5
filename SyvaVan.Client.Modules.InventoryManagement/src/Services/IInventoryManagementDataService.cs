/*
 * Supplies the lookup lists that inventory editing screens use for pick lists. Each method returns
 * nothing and delivers its list through the callback, so callers must handle the result inside
 * that delegate and not right after the call. Most lists arrive as LookupHeaderDTO entries.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.InventoryManagement.Services
{
    public interface IInventoryManagementDataService
    {
        void GetItemTypes(Action<IList<LookupHeaderDTO>> callback);
        void GetCategorys(Action<IList<LookupHeaderDTO>> callback);
        void GetProductCodes(Action<IList<LookupHeaderDTO>> callback);
        void GetItemSizes(Action<IList<LookupHeaderDTO>> callback);
        void GetExpenseCodes(Action<IList<LookupHeaderDTO>> callback);
        void GetDepots(Action<IList<LookupHeaderDTO>> callback);
        void GetShelfLocations(Action<IList<LookupHeaderDTO>> callback);
        void GetCaseNames(Action<IList<LookupHeaderDTO>> callback);
        /// <summary>
        /// Suppliers and transfer points come back as ForeignKeyItem rather than LookupHeaderDTO,
        /// so code that fills a pick list has to handle both entry types.
        /// </summary>
        void GetSuppliers(Action<IList<ForeignKeyItem>> callback);
        void GetTransferPoints(Action<IList<ForeignKeyItem>> callback);
        void GetPackWashes(Action<IList<LookupHeaderDTO>> callback);
        void GetPackSkills(Action<IList<LookupHeaderDTO>> callback);
        void GetPackRatings(Action<IList<LookupHeaderDTO>> callback);
        void GetManufacturers(Action<IList<LookupHeaderDTO>> callback);
        void GetPackModels(Action<IList<LookupHeaderDTO>> callback);
        void GetPackSterileMethods(Action<IList<LookupHeaderDTO>> callback);
        void GetPackSectionGroups(Action<IList<LookupHeaderDTO>> callback);
    }
}
