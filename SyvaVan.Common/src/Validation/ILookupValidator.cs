/*
 * Declares yes-or-no checks, each taking one Guid and returning whether the matching lookup record
 * is active. They cover pack item types and sizes, other pack attributes, transfer points and
 * suppliers.
 */
using System;

namespace SyvaVan.Common.Validation
{
    public interface ILookupValidator
    {
        /// <summary>
        /// Ids here are non-nullable Guids, unlike the nullable ids in IPackItemTypeDependent, so a
        /// caller needs a value before asking.
        /// </summary>
        bool IsPackItemTypeActive(Guid id);
        bool IsInstrumentPackItemTypeActive(Guid id);
        bool IsLimitedUsePackItemTypeActive(Guid id);
        bool IsImplantPackItemTypeActive(Guid id);
        bool IsPackSpecialityActive(Guid id);
        bool IsPackGroupActive(Guid id);
        bool IsTransferPointActive(Guid id);
        bool IsInstrumentPackItemSizeActive(Guid id);
        bool IsLimitedUsePackItemSizeActive(Guid id);
        bool IsImplantPackItemSizeActive(Guid id);
        bool IsPackManufacturerActive(Guid id);
        bool IsPackModelActive(Guid id);
        bool IsPackCategoryActive(Guid id);
        bool IsPackSterileMethodActive(Guid id);
        bool IsPackWashMethodActive(Guid id);
        bool IsPackRatingActive(Guid id);
        bool IsPackSkillLevelActive(Guid id);
        bool IsSupplierActive(Guid id);
    }
}
