/*
 * Declares a returning counterpart of the callback lookups. Each member takes only
 * includeInactiveRecords and gives its list back as the return value, so the caller has the data
 * as soon as the call completes. It covers a subset of the pack, transfer-point, repair-location
 * and supplier lookups, with LookupHeaderDTO or ForeignKeyItem elements.
 */
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects;


namespace SyvaVan.Client.Infrastructure.Services
{
    public interface ISyncLookupsDataService
    {
        IList<LookupHeaderDTO> GetAllPackItemTypes(bool includeInactiveRecords);
        IList<LookupHeaderDTO> GetAllInstrumentPackItemTypes(bool includeInactiveRecords);
        IList<LookupHeaderDTO> GetAllLimitedUsePackItemTypes(bool includeInactiveRecords);
        IList<LookupHeaderDTO> GetAllImplantPackItemTypes(bool includeInactiveRecords);
        IList<LookupHeaderDTO> GetAllPackSpecialities(bool includeInactiveRecords);
        IList<LookupHeaderDTO> GetAllPackGroups(bool includeInactiveRecords);

        /// <summary>
        /// This lone transfer-point list sits among the pack lookups and yields ForeignKeyItem
        /// rather than LookupHeaderDTO.
        /// </summary>
        IList<ForeignKeyItem> GetAllTransferPoints(bool includeInactiveRecords);

        IList<LookupHeaderDTO> GetAllInstrumentPackItemSizes(bool includeInactiveRecords);
        IList<LookupHeaderDTO> GetAllLimitedUsePackItemSizes(bool includeInactiveRecords);
        IList<LookupHeaderDTO> GetAllImplantPackItemSizes(bool includeInactiveRecords);
        IList<LookupHeaderDTO> GetAllPackManufacturers(bool includeInactiveRecords);
        IList<LookupHeaderDTO> GetAllPackModels(bool includeInactiveRecords);
        IList<LookupHeaderDTO> GetAllPackCategories(bool includeInactiveRecords);
        IList<LookupHeaderDTO> GetAllPackSterileMethods(bool includeInactiveRecords);
        IList<LookupHeaderDTO> GetAllPackWashMethods(bool includeInactiveRecords);
        IList<LookupHeaderDTO> GetAllPackRatings(bool includeInactiveRecords);
        IList<LookupHeaderDTO> GetAllPackSkillLevels(bool includeInactiveRecords);

        IList<ForeignKeyItem> GetAllRepairServiceLocations(bool includeInactiveRecords);

        /// <summary>
        /// This member is named GetAllSuppliers, whereas the callback interface declares
        /// GetSuppliers.
        /// </summary>
        IList<ForeignKeyItem> GetAllSuppliers(bool includeInactiveRecords);


        IList<ForeignKeyItem> GetAllTransferPointsAssocatedToWorkstationDisplayLevel(bool includeInactiveRecords);
    }
}
