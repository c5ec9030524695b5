using System.Collections.Generic;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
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
