using System.Collections.Generic;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public sealed partial class AddEditInventoryViewModel : AddEditRecordViewModel<PackFullDTO>, IAddEditInventoryViewModel, IPackItemTypeDependent
    {
        /// <summary>
        /// Checks the GIAI code of the single item a new single-item pack is built from.
        /// </summary>
        [Import(AllowDefault = true)]
        private IPackItemGIAICodeValidator _packItemGIAICodeValidator;

        /// <summary>
        /// Validates the wrapped single item (a PackItemDTO) under ruleSet.
        /// </summary>
        private void Validate(ObjectValidationWrapper wrapper, string ruleSet)
        {
            wrapper.Validate(new PackItemValidator(_packItemGIAICodeValidator), ruleSet);
        }

        /// <summary>
        /// Loads the item's pick lists as the screen opens (an edited item keeps its own entries).
        /// The item type list comes last, as its defaults read the lists before it: a new item
        /// takes the default type before the list is shown (its setter needs the model's type in
        /// the list), and a single made from stock is of the SINGLE instrument type.
        /// </summary>
        protected override void InitViewData()
        {
            base.InitViewData();
            AddAsyncInitAction(callback => _dataService.GetAllInstrumentPackItemTypes(callback, false), InitInstrumentPackItemTypes);
            AddAsyncInitAction(callback => _dataService.GetAllLimitedUsePackItemTypes(callback, false), InitLimitedUsePackItemTypes);
            AddAsyncInitAction(callback => _dataService.GetAllImplantPackItemTypes(callback, false), InitImplantPackItemTypes);
            AddAsyncInitAction(callback => _dataService.GetAllPackSpecialities(callback, false), InitSpecialities);
            AddAsyncInitAction(callback => _dataService.GetAllPackGroups(callback, false), InitGroups);
            AddAsyncInitAction<IList<ForeignKeyItemWithCode>>(callback => _dataService.GetAllTransferPointsByDefaultSiteWithPrefixCode(callback, false), InitTransferPoints);
            AddAsyncInitAction(callback => _dataService.GetAllPackManufacturers(callback, false), InitPackManufacturers);
            AddAsyncInitAction(callback => _dataService.GetSuppliers(callback, false), InitManufacturerSuppliers);
            AddAsyncInitAction(callback => _dataService.GetAllPackModels(callback, false), SetDefaultPackModel);
            AddAsyncInitAction(callback => _dataService.GetAllPackCategories(callback, false), SetDefaultPackCategory);
            AddAsyncInitAction(callback => _dataService.GetAllInstrumentPackItemSizes(callback, false), SetDefaultInstrumentPackSize);
            AddAsyncInitAction(callback => _dataService.GetAllLimitedUsePackItemSizes(callback, false), SetDefaultLimitedUsePackSize);
            AddAsyncInitAction(callback => _dataService.GetAllImplantPackItemSizes(callback, false), SetDefaultImplantPackSize);
            AddAsyncInitAction(callback => _dataService.GetAllPackSterileMethods(callback, false), SetDefaultPackSterileMethod);
            AddAsyncInitAction(callback => _dataService.GetAllPackWashMethods(callback, false), SetDefaultWashMethod);
            AddAsyncInitAction(callback => _dataService.GetAllWasherProgramTypes(callback, false), SetDefaultWahserProgramType);
            AddAsyncInitAction(callback => _dataService.GetAllAutoclaveProgramTypes(callback, false), SetDefaultAutoclaveProgramType);
            AddAsyncInitAction(callback => _dataService.GetAllPackRatings(callback, false), SetDefaultPackRating);
            AddAsyncInitAction(callback => _dataService.GetAllPackSkillLevels(callback, false), SetDefaultPackSkillLevel);
            AddAsyncInitAction<IList<ForeignKeyItemWithCode>>(callback => _dataService.GetAllProcessingSiteLocationsWithPackPrefix(callback, false), SetDefaultOwnerSiteLocation);
            AddAsyncInitAction(callback => _dataService.GetTheatreItemGroupsByDefaultSite(callback, false), SetDefaultTheatreItemGroup);
            AddAsyncInitAction(callback => _dataService.GetAllPackItemTypes(callback, false), list =>
            {
                if (!IsEditing)
                {
                    SetDefaultPackItemType(list);
                }
                InitPackItemTypes(list);
            });
            if (_isCreateSingleItem)
            {
                AddAsyncInitAction(callback => _dataService.GetAllInstrumentPackItemTypes(callback, false), SetSingleInstrumentPackItemType);
            }
        }

        /// <summary>
        /// A new item takes the default entry (IsDefault) of each lookup list already loaded:
        /// speciality, group, sterile and wash methods, washer and autoclave programs, skill level
        /// and rating. Lists not loaded yet are left alone.
        /// </summary>
        private void InitDefaultLookups()
        {
            InitDefaultLookup(PackSpecialities, InitDefaultSpeciality);
            InitDefaultLookup(PackGroups, InitDefaultGroup);
            InitDefaultLookup(PackSterileMethods, InitSterilizeMethods);
            InitDefaultLookup(PackWashMethods, InitWashMethods);
            InitDefaultLookup(WasherProgramTypes, InitWasherProgramTypes);
            InitDefaultLookup(AutoclaveProgramTypes, InitAutoclaveProgramTypes);
            InitDefaultLookup(PackSkillLevels, InitSkillLevels);
            InitDefaultLookup(PackRatings, InitRatings);
        }

        private static void InitDefaultLookup(IList<LookupHeaderDTO> list, System.Action<IList<LookupHeaderDTO>> init)
        {
            if (list != null)
            {
                init(list);
            }
        }
    }
}
