/*
 * Classifies a nullable pack item type id as instrumentation, limited-use or implant, and checks
 * instrumentation type scope.
 */
using System;

namespace SyvaVan.Common.Validation.Inventory.Services
{
    public interface IPackItemTypeService
    {
        bool IsInstrumentationPackItem(Guid? id);
        bool IsLimitedUsePackItem(Guid? id);
        bool IsImplantPackItem(Guid? id);
        bool IsInstrumentationPackTypeScope(Guid? id);
    }
}
