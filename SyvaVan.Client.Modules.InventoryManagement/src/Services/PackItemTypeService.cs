/*
 * Answers questions about pack item types from lookup lists held by a synchronous lookup service.
 * The Is methods turn a null or empty id into false without reading lookups; otherwise they keep
 * only the entries with a given Name and report whether any has the id. SetPackItemDefaults finds
 * the default pack item type and, based on its Name, copies the default entry of the matching
 * sub-list into one id property of the dto.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.CompilerServices;

using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.Services
{
    /// <summary>
    /// Exported only under the client interface, while also implementing the validation-layer
    /// interface of the same name.
    /// </summary>
    [Export(typeof(IPackItemTypeService))]
    public sealed class PackItemTypeService : SyvaVan.Common.Validation.Inventory.Services.IPackItemTypeService, IPackItemTypeService
    {
        /// <summary>
        /// Lookups are read from this service on every call; nothing is cached in this class.
        /// </summary>
        private readonly ISyncLookupsDataService _dataService;

        [ImportingConstructor]
        public PackItemTypeService(ISyncLookupsDataService dataService)
        {
            _dataService = dataService;
        }

        public bool IsInstrumentationPackItem(Guid? id)
        {
            if (!id.HasValue || id.Value == Guid.Empty)
            {
                return false;
            }

            // Only entries named Instrument remain, so an id belonging to a LimitedUse or Implant
            // entry gives false here.
            IEnumerable<LookupHeaderDTO> pi = from x in _dataService.GetAllPackItemTypes(false) where x.Name == LookupNameEnum.Instrument select x;

            // The outer Any check does not change the result: with no matching entries,
            // FirstOrDefault would also find nothing and false would follow.
            if (pi.Any())
            {
                if (pi.FirstOrDefault(x => x.Id == id.Value) != null)
                    return true;
                return false;
            }

            return false;
        }

        public bool IsLimitedUsePackItem(Guid? id)
        {
            if (!id.HasValue || id.Value == Guid.Empty)
            {
                return false;
            }

            IEnumerable<LookupHeaderDTO> pi = from x in _dataService.GetAllPackItemTypes(false) where x.Name == LookupNameEnum.LimitedUse select x;

            if (pi.Any())
            {
                if (pi.FirstOrDefault(x => x.Id == id.Value) != null)
                    return true;
                return false;
            }

            return false;
        }

        public bool IsImplantPackItem(Guid? id)
        {
            if (!id.HasValue || id.Value == Guid.Empty)
            {
                return false;
            }

            IEnumerable<LookupHeaderDTO> pi = from x in _dataService.GetAllPackItemTypes(false) where x.Name == LookupNameEnum.Implant select x;

            if (pi.Any())
            {
                if (pi.FirstOrDefault(x => x.Id == id.Value) != null)
                    return true;
                return false;
            }

            return false;
        }

        public bool IsInstrumentationPackTypeScope(Guid? id)
        {
            if (!id.HasValue || id.Value == Guid.Empty)
            {
                return false;
            }

            // The same test as above, but run against the instrument pack item type list instead
            // of the full pack item type list.
            IEnumerable<LookupHeaderDTO> pi = from x in _dataService.GetAllInstrumentPackItemTypes(false) where x.Name == LookupNameEnum.Instrument select x;

            if (pi.Any())
            {
                if (pi.FirstOrDefault(x => x.Id == id.Value) != null)
                    return true;
                return false;
            }

            return false;
        }
        
        /// <summary>
        /// Leaves the dto untouched when there is no default pack item type, or when the matching
        /// sub-list has no default. For example, a default pack item type named Implant whose
        /// implant list default has id X sets only ImplantPackItemTypeId to X.
        /// </summary>
        public void SetPackItemDefaults(IPackItemTypeDependent dto)
        {
            LookupHeaderDTO packItemLookup = _dataService.GetAllPackItemTypes(false).FirstOrDefault(pi => pi.IsDefault);

            if (packItemLookup != null)
            {
                // The lookup has one Name, so at most one of these three branches runs and at most
                // one dto id is assigned.
                if (packItemLookup.Name == LookupNameEnum.Instrument)
                {
                    LookupHeaderDTO instrumentItem = _dataService.GetAllInstrumentPackItemTypes(false).FirstOrDefault(pi => pi.IsDefault);

                    if (instrumentItem != null)
                    {
                        dto.InstrumentPackItemTypeId = instrumentItem.Id;
                    }
                }

                if (packItemLookup.Name == LookupNameEnum.LimitedUse)
                {
                    LookupHeaderDTO limitedUseItem = _dataService.GetAllLimitedUsePackItemTypes(false).FirstOrDefault(pi => pi.IsDefault);

                    if (limitedUseItem != null)
                    {
                        // Here the id assigned is that of the default limited-use pack item type.
                        dto.LimitedUsePackItemTypeId = limitedUseItem.Id;
                    }
                }

                if (packItemLookup.Name == LookupNameEnum.Implant)
                {
                    LookupHeaderDTO implantItem = _dataService.GetAllImplantPackItemTypes(false).FirstOrDefault(pi => pi.IsDefault);

                    if (implantItem != null)
                    {
                        // As with limited use, the id of the default implant pack item type is
                        // stored.
                        dto.ImplantPackItemTypeId = implantItem.Id;
                    }
                }
            }
        }
    }
}
