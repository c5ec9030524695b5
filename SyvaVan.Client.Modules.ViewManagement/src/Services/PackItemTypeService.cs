/*
 * Answers whether a pack item type id matches a named lookup type. On every call it fetches the
 * type list from the injected lookups data service and compares the id against the entry whose
 * Name matches. The class is exported through MEF under one IPackItemTypeService interface while
 * also implementing the validation namespace's interface of the same name. A null id always yields
 * false without querying the data service.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Validation.Inventory.Services;

namespace SyvaVan.Client.Modules.ViewManagement.Services
{
    [Export(typeof(IPackItemTypeService))]
    public class PackItemTypeService : IPackItemTypeService, SyvaVan.Common.Validation.Inventory.Services.IPackItemTypeService
    {
        private readonly ISyncLookupsDataService _dataService;

        [ImportingConstructor]
        public PackItemTypeService(ISyncLookupsDataService dataService)
        {
            _dataService = dataService;
        }

        public bool IsInstrumentationPackItem(Guid? id)
        {
            if (!id.HasValue) return false;
            
            // First throws InvalidOperationException when no entry is named Instrument, so this
            // check depends on that lookup existing; the limited-use check below behaves the same
            // way.
            var instrumentPackType = _dataService.GetAllPackItemTypes(false).First(pi => pi.Name == LookupNameEnum.Instrument);
            return instrumentPackType.Id == id.Value;
        }

        public bool IsLimitedUsePackItem(Guid? id)
        {
            if (!id.HasValue) return false;

            var limitedUsePackType = _dataService.GetAllPackItemTypes(false).First(pi => pi.Name == LookupNameEnum.LimitedUse);

            return limitedUsePackType.Id == id.Value;
        }

        public bool IsImplantPackItem(Guid? id)
        {
            if (!id.HasValue) return false;

            var allPackItems = _dataService.GetAllPackItemTypes(false);
            // Unlike the two checks above, a null or empty list or a missing Implant entry gives
            // false instead of throwing.
            if (allPackItems == null || !allPackItems.Any()) return false;

            var implantPackType = allPackItems.FirstOrDefault(pi => pi.Name == LookupNameEnum.Implant);
            if (implantPackType != null && implantPackType.Id == id.Value)
            {
                return true;
            }
            
            return false;
        }

        public bool IsInstrumentationPackTypeScope(Guid? id)
        {
            // Guid.Empty counts as absent here too; the id is matched against every entry named
            // InstrumentationSetPackType, so any one of several such entries can produce true.
            if (id == null || id.Value == Guid.Empty)
                return false;

            var packTypes = _dataService.GetAllInstrumentPackItemTypes(false)
                .Where(x => x.Name == LookupNameEnum.InstrumentationSetPackType);

            if (packTypes.Any() && packTypes.FirstOrDefault(x => x.Id == id.Value) != null)
            {
                return true;
            }

            return false;
        }
    }
}
