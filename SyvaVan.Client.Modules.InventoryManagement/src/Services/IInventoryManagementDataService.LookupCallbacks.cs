using System.Collections.Generic;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.InventoryManagement.Services
{
    /// <summary>
    /// Callback-based lookups for inventory screens; callers receive the list in the callback,
    /// never as a return value.
    /// </summary>
    public interface IInventoryManagementDataService
    {
        void GetItemTypes(System.Action<IList<LookupHeaderDTO>> callback);
        void GetCategorys(System.Action<IList<LookupHeaderDTO>> callback);
        void GetProductCodes(System.Action<IList<LookupHeaderDTO>> callback);
        void GetItemSizes(System.Action<IList<LookupHeaderDTO>> callback);
        void GetExpenseCodes(System.Action<IList<LookupHeaderDTO>> callback);
        void GetDepots(System.Action<IList<LookupHeaderDTO>> callback);
        void GetShelfLocations(System.Action<IList<LookupHeaderDTO>> callback);
        void GetCaseNames(System.Action<IList<LookupHeaderDTO>> callback);
        /// <summary>
        /// These two return ForeignKeyItem lists, so code that binds to them cannot treat them like
        /// the LookupHeaderDTO lookups.
        /// </summary>
        void GetSuppliers(System.Action<IList<ForeignKeyItem>> callback);
        void GetTransferPoints(System.Action<IList<ForeignKeyItem>> callback);
        
        void GetPackWashes(System.Action<IList<LookupHeaderDTO>> callback);
        
        void GetPackSkills(System.Action<IList<LookupHeaderDTO>> callback);
        
        void GetPackRatings(System.Action<IList<LookupHeaderDTO>> callback);
        
        void GetManufacturers(System.Action<IList<LookupHeaderDTO>> callback);
        
        void GetPackModels(System.Action<IList<LookupHeaderDTO>> callback);
        
        void GetPackSterileMethods(System.Action<IList<LookupHeaderDTO>> callback);
        
        void GetPackSectionGroups(System.Action<IList<LookupHeaderDTO>> callback);
    }
}
