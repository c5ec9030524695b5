/*
 * Declares the FluentValidation rules that a PackFullDTO must pass, all registered once in the
 * PackValidator constructor and then run together each time the validator is used, with every
 * failing rule adding its own error. The first group applies to any pack: it checks lengths,
 * patterns and numeric ranges, and sends each referenced id through
 * DataValidationManager.IsValidItem, reporting GeneralSystemMessages.InActiveItemMsg on failure. A
 * second group, gated on CreationType being PackCreationType.ImportSetup, makes many otherwise
 * optional fields mandatory and adds cross-field constraints. The GIAI and user code are also
 * checked against each other and the item code, and then handed to nested validators held in
 * instance fields.
 */
using FluentValidation;
using SyvaVan.Common.Validation.Inventory;
using SyvaVan.Common.TransferObjects.Inventory;
using System;
using SyvaVan.Common.ValidationResources;
using SyvaVan.Common.Core.Constants;

namespace SyvaVan.Common.Validation.Inventory
{
    public sealed partial class PackValidator : AbstractValidator<PackFullDTO>
    {
        //CR#451 - Add class member - Validate UserCode with the Package Validation[s] Start
        private PackUserCodeValidator packUserCodeValidator = new PackUserCodeValidator();
        //CR#451 - Add class member - Validate UserCode with the Package Validation[s] End

        //CR#451 - Add class member - Validate GIAI with the Package Validation[s] Start
        private PackGIAICodeValidator packGIAICodeValidator = new PackGIAICodeValidator();
        //CR#451 - Add class member - Validate GIAI with the Package Validation[s] End
       
        public PackValidator()
        {
            // NotEmpty rejects null and the property type's default value, so the item type is
            // required on every pack whatever its creation type.
            RuleFor(p => p.PackItemTypeId).NotEmpty();

            // For the optional item type ids, a null value skips both rules. A supplied value must
            // not be the type's default and must also pass IsValidItem, and the two failures are
            // reported separately.
            RuleFor(p => p.InstrumentPackItemTypeId).NotEmpty().When(p => p.InstrumentPackItemTypeId.HasValue);
            RuleFor(p => p.InstrumentPackItemTypeId).Must(DataValidationManager.IsValidItem).WithMessage(GeneralSystemMessages.InActiveItemMsg).When(p => p.InstrumentPackItemTypeId.HasValue);

            RuleFor(p => p.LimitedUsePackItemTypeId).NotEmpty().When(p => p.LimitedUsePackItemTypeId.HasValue);
            RuleFor(p => p.LimitedUsePackItemTypeId).Must(DataValidationManager.IsValidItem).WithMessage(GeneralSystemMessages.InActiveItemMsg).When(p => p.LimitedUsePackItemTypeId.HasValue);

            RuleFor(p => p.ImplantPackItemTypeId).NotEmpty().When(p => p.ImplantPackItemTypeId.HasValue);
            RuleFor(p => p.ImplantPackItemTypeId).Must(DataValidationManager.IsValidItem).WithMessage(GeneralSystemMessages.InActiveItemMsg).When(p => p.ImplantPackItemTypeId.HasValue);

            // Speciality and pack group are only checked for validity here; a null id passes. For
            // imports, the speciality id is also made mandatory further down.
            RuleFor(p => p.SpecialityId).Must(DataValidationManager.IsValidItem).WithMessage(GeneralSystemMessages.InActiveItemMsg).When(p => p.SpecialityId.HasValue);

            RuleFor(p => p.PackGroupId).Must(DataValidationManager.IsValidItem).WithMessage(GeneralSystemMessages.InActiveItemMsg).When(p => p.PackGroupId.HasValue);

            // Both the five-character limit and the alphanumeric pattern are guarded by the When,
            // so a null or empty product is never checked.
            RuleFor(p => p.Product).Length(0, 5).Matches(DataValidationManager.AlphaNumericRegEx).When(p => !string.IsNullOrEmpty(p.Product));

            // The 34-character limit runs on every pack, while the pattern check is skipped for an
            // empty code so that a blank GIAI is not reported as a pattern mismatch.
            RuleFor(p => p.GIAI).Length(0, 34);
            RuleFor(p => p.GIAI).Matches(DataValidationManager.AlphaNumericRegExWithSpecialCharacter).When(p => !string.IsNullOrEmpty(p.GIAI));
            // The comparison with true means only an explicit internal-loan flag makes the GIAI
            // mandatory.
            RuleFor(p => p.GIAI).NotEmpty().WithMessage("GIAI Code Must Be Set For Internally Loaned Items").When(p => p.IsInternalLoan == true);

            // A non-empty user code must satisfy both patterns here. A value that fails both
            // produces two separate errors.
            RuleFor(p => p.UserCode).Length(0, 20);
            RuleFor(p => p.UserCode).Matches(DataValidationManager.AlphaNumericRegExWithNumberingIncludingSpecialAndSpace).When(p => !string.IsNullOrEmpty(p.UserCode));

            RuleFor(p => p.UserCode).Matches(DataValidationManager.AlphaNumericRegExWithNumberingIncludingSpecial).When(p => !string.IsNullOrEmpty(p.UserCode));

            RuleFor(packDTO => packDTO.DefaultTransferPointId).NotEmpty();
            // An empty transfer point id is excluded here, so it yields only the NotEmpty error
            // from the rule above and not the inactive-item message as well.
            RuleFor(packDTO => packDTO.DefaultTransferPointId).Must(DataValidationManager.IsValidItem).WithMessage(GeneralSystemMessages.InActiveItemMsg).When(p => !p.DefaultTransferPointId.Equals(Guid.Empty));

            RuleFor(p => p.PackSterileMethodId).Must(DataValidationManager.IsValidItem).WithMessage(GeneralSystemMessages.InActiveItemMsg).When(p => p.PackSterileMethodId.HasValue);
            RuleFor(p => p.SecondarySterileMethodId).Must(DataValidationManager.IsValidItem).WithMessage(GeneralSystemMessages.InActiveItemMsg).When(p => p.SecondarySterileMethodId.HasValue);

            // Once a sterile method is chosen, both the autoclave and the washer program types
            // must be supplied. Without a sterile method, neither is required.
            RuleFor(p => p.PackAutoclaveProgramTypeId).NotNull().When(p => p.PackSterileMethodId.HasValue);
            RuleFor(p => p.PackWasherProgramTypeId).NotNull().When(p => p.PackSterileMethodId.HasValue);

            RuleFor(p => p.Temp).LessThanOrEqualTo(99999999);

            RuleFor(p => p.PackCategoryId).Must(DataValidationManager.IsValidItem).WithMessage(GeneralSystemMessages.InActiveItemMsg).When(p => p.PackCategoryId.HasValue);

            RuleFor(p => p.Description).NotEmpty();
            // The length validator runs only for a non-empty description, so a missing description
            // reports only the NotEmpty failure.
            RuleFor(p => p.Description).SetValidator(packDescriptionLengthValidator).When(p => !string.IsNullOrEmpty(p.Description));

            // Quality control text may be up to 12 characters. For imports it also becomes
            // mandatory.
            RuleFor(p => p.QualityControl).Length(0, 12).When(p => !string.IsNullOrEmpty(p.QualityControl));

            RuleFor(p => p.InstrumentPackItemSizeId).Must(DataValidationManager.IsValidItem).WithMessage(GeneralSystemMessages.InActiveItemMsg).When(p => p.InstrumentPackItemSizeId.HasValue);
            RuleFor(p => p.LimitedUsePackItemSizeId).Must(DataValidationManager.IsValidItem).WithMessage(GeneralSystemMessages.InActiveItemMsg).When(p => p.LimitedUsePackItemSizeId.HasValue);
            RuleFor(p => p.ImplantPackItemSizeId).Must(DataValidationManager.IsValidItem).WithMessage(GeneralSystemMessages.InActiveItemMsg).When(p => p.ImplantPackItemSizeId.HasValue);

            RuleFor(p => p.PackManualWashMethodId).Must(DataValidationManager.IsValidItem).WithMessage(GeneralSystemMessages.InActiveItemMsg).When(p => p.PackManualWashMethodId.HasValue);
            RuleFor(p => p.PackMachineWashMethodId).Must(DataValidationManager.IsValidItem).WithMessage(GeneralSystemMessages.InActiveItemMsg).When(p => p.PackMachineWashMethodId.HasValue);
            RuleFor(p => p.PackUltrasonicWashMethodId).Must(DataValidationManager.IsValidItem).WithMessage(GeneralSystemMessages.InActiveItemMsg).When(p => p.PackUltrasonicWashMethodId.HasValue);

            RuleFor(p => p.PackSkillLevelId).Must(DataValidationManager.IsValidItem).WithMessage(GeneralSystemMessages.InActiveItemMsg).When(p => p.PackSkillLevelId.HasValue);

            RuleFor(p => p.PackManufacturerId).Must(DataValidationManager.IsValidItem).WithMessage(GeneralSystemMessages.InActiveItemMsg).When(p => p.PackManufacturerId.HasValue);

            RuleFor(p => p.PackModelId).Must(DataValidationManager.IsValidItem).WithMessage(GeneralSystemMessages.InActiveItemMsg).When(p => p.PackModelId.HasValue);

            // The serial number limit of 64 characters applies on every pack, and no pattern check
            // is made on it.
            RuleFor(p => p.SerialNumber).Length(0, 64);

            // The stock and tray money values share an inclusive range of 0 to 100,000,000. For
            // example, -0.01 fails the lower bound and 100,000,000 itself passes.
            RuleFor(p => p.StockSMV).GreaterThanOrEqualTo(0).LessThanOrEqualTo(100000000);
            RuleFor(p => p.StockCost).GreaterThanOrEqualTo(0).LessThanOrEqualTo(100000000);

            RuleFor(p => p.SupplierId).Must(DataValidationManager.IsValidItem).WithMessage(GeneralSystemMessages.InActiveItemMsg).When(p => p.SupplierId.HasValue);

            RuleFor(p => p.PackRatingId).Must(DataValidationManager.IsValidItem).WithMessage(GeneralSystemMessages.InActiveItemMsg).When(p => p.PackRatingId.HasValue);

            RuleFor(p => p.TraySMV).GreaterThanOrEqualTo(0).LessThanOrEqualTo(100000000);
            RuleFor(p => p.TrayCost).GreaterThanOrEqualTo(0).LessThanOrEqualTo(100000000);
            // The complexity rating must lie from 0 to 100 inclusive.
            RuleFor(p => p.ComplexityRating).InclusiveBetween(0, 100);

            /////////////////////////////////////////////////////////////////
            /// For Validation Only 
            /////////////////////////////////////////////////////////////////
            RuleFor(p => p.SpecialityId).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            // From here, each field that is optional elsewhere must be present when the pack comes
            // from an import setup. Other creation types skip these rules entirely.
            RuleFor(p => p.UserCode).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            RuleFor(p => p.QualityControl).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            RuleFor(p => p.PackSterileMethodId).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            RuleFor(p => p.Temp).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup); 
            RuleFor(p => p.InstrumentPackItemSizeId).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            RuleFor(p => p.LimitedUsePackItemSizeId).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            RuleFor(p => p.ImplantPackItemSizeId).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);

            RuleFor(p => p.TraySMV).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            RuleFor(p => p.TrayCost).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            RuleFor(p => p.PackCategoryId).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            RuleFor(p => p.PackSkillLevelId).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            RuleFor(p => p.Weight).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            // The positive-weight check requires a value, so a missing weight reports only the
            // NotEmpty error from the line above and not a second range error.
            RuleFor(p => p.Weight).GreaterThan(decimal.Zero).When(p => (p.CreationType == PackCreationType.ImportSetup) && p.Weight.HasValue);
            RuleFor(p => p.PackManualWashMethodId).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            RuleFor(p => p.PackMachineWashMethodId).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            RuleFor(p => p.PackUltrasonicWashMethodId).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);

            // These flags are also required for imports. NotEmpty fails on null and on the type's
            // default value.
            RuleFor(p => p.IsPackingSkipped).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            RuleFor(p => p.IsCEMarkPrinted).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            RuleFor(p => p.IsPatientIdRequired).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);

            RuleFor(p => p.NoOfCheckLists).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            RuleFor(p => p.NoOfMainLabels).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            RuleFor(p => p.NoOfSecondaryLabels).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            RuleFor(p => p.NoOfHeavyLabels).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            RuleFor(p => p.NoOfPriorityLabels).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            RuleFor(p => p.NoOfMissingItemsLabels).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            RuleFor(p => p.NoOfFreeFormatLabels).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);

            // For imports, free-format and heavy label counts must be above zero. A count of 0
            // therefore fails here in addition to any NotEmpty failure above.
            RuleFor(p => p.NoOfFreeFormatLabels).NotEmpty().GreaterThan(0).When(p => p.CreationType == PackCreationType.ImportSetup);
            RuleFor(p => p.NoOfHeavyLabels).GreaterThan(0).When(p => p.CreationType == PackCreationType.ImportSetup);

            RuleFor(p => p.PackRatingId).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);

            RuleFor(p => p.MustInspectWashArea).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            RuleFor(p => p.MustInspectIAP).NotEmpty().When(p => p.CreationType == PackCreationType.ImportSetup);
            
            // When an import marks packing as skipped, inspection after packing must be false. The
            // message names the two options that conflict.
            RuleFor(p => p.MustInspectIAP).Equal(p => false).When(p => p.CreationType == PackCreationType.ImportSetup && p.IsPackingSkipped == true).WithMessage("You can't select 'Skip IAP' and 'Inspect after Packing'");
            // Every import must leave the check-in-wash-area flag false, whatever the other fields
            // hold.
            RuleFor(p => p.MustSetCheckWashArea).Equal(p => false).When(p => p.CreationType == PackCreationType.ImportSetup).WithMessage("Must Set Check In Wash Area Only Applies To Trackable Items'");
            /////////////////////////////////////////////////////////////////
            /////////////////////////////////////////////////////////////////

            RuleFor(p => p.Comments).SetCollectionValidator(new PackCommentValidator()).When(p => p.CreationType == PackCreationType.ImportSetup);
            // Each comment is validated by PackCommentValidator only for imports, while the alerts
            // pass through PackAlertValidator on every pack. In both cases every element is
            // validated individually.
            RuleFor(p => p.Alerts).SetCollectionValidator(new PackAlertValidator());

            // When an SLA is required, the breach time must be present and greater than zero.
            // Otherwise it is not checked at all.
            RuleFor(p => p.SLABreachTime).NotEmpty().GreaterThan(0).When(p => p.IsSLARequired);


            // An empty free-format label is accepted. Any other value must be 1 to 80 characters
            // long.
            RuleFor(a => a.FreeFormatLabel).Length(1, 80).When(i => !string.IsNullOrEmpty(i.FreeFormatLabel));

            // Both When calls guard the whole chain, so the date check runs only when the date is
            // not DateTime.MinValue and the product identification type is DepartmentNvalneNixable.
            RuleFor(p => p.PurchaseDate).Must(DataValidationManager.ValidateDate).When(p => !p.PurchaseDate.Equals(DateTime.MinValue))
                                        .WithMessage("Purchase date not valid for Non Trackable Item").When(p => Enums.ItemIdentificationType.DepartmentNvalneNixable == DataValidationManager.ProductIdentificationType);

            // A limited-use item size makes the purchase date mandatory, and the same rule for the
            // purchase price appears below.
            RuleFor(p => p.PurchaseDate).NotEmpty().When(p => p.LimitedUsePackItemSizeId != null);

            // Together with the next rule, the purchase price must fall within 0 to 100,000
            // inclusive. For example, exactly 100,000 passes and 100,000.01 fails.
            RuleFor(p => p.PurchasePrice).LessThanOrEqualTo(new decimal(100000))
                                            .WithMessage("Purchase price must be less than 100,000");

            RuleFor(p => p.PurchasePrice).GreaterThanOrEqualTo(decimal.Zero).WithMessage("Purchase price must be greater than 0");

            // Both When calls guard the whole chain, so ValidatePrice runs only for a non-zero
            // price while the product identification type is DepartmentNvalneNixable. A zero price
            // is never passed to it.
            RuleFor(p => p.PurchasePrice).Must(DataValidationManager.ValidatePrice).When(p => !p.PurchasePrice.Equals(Decimal.Zero))
                                        .WithMessage("Purchase price not valid for non trackable item").When(p => Enums.ItemIdentificationType.DepartmentNvalneNixable == DataValidationManager.ProductIdentificationType);
            
            // Whenever a limited-use item size is set, NotEmpty also rejects a zero purchase
            // price, even though 0 passes the range rules above.
            RuleFor(p => p.PurchasePrice).NotEmpty().When(p => p.LimitedUsePackItemSizeId != null);

            //Valve Seperation
            RuleFor(p => p.IsRecordValve).NotEmpty().WithMessage("Record Value Seperation Must Be Set For Scope").When(p => (p.CreationType == PackCreationType.ImportSetup) || (p.IsScopePack == true));
            // The scope recording flags are required for every import and for any pack flagged as
            // a scope pack, because the two conditions are joined with OR.
            RuleFor(p => p.IsRecordLeak).NotEmpty().WithMessage("Record Leak Test Must Be Set For Scope").When(p => (p.CreationType == PackCreationType.ImportSetup) || (p.IsScopePack == true));
            RuleFor(p => p.IsRecordInspection).NotEmpty().WithMessage("Record Visual Inspection Must Be Set For Scope").When(p => (p.CreationType == PackCreationType.ImportSetup) || (p.IsScopePack == true));

            //Check if the GIAI and Item Code is the same  and if the GIAI and User Code is the same
            RuleFor(p => p.GIAI).NotEqual(p => p.UniqueCode).WithMessage("GIAI Must Not Be The Same As Item Code").NotEqual(p => p.UserCode).WithMessage("GIAI Must Not Be The Same As User Code").When(p => !string.IsNullOrEmpty(p.GIAI));
            // Each code is compared in both directions. So if GIAI and user code are both "A1",
            // the GIAI rule and the user code rule each report an error, giving two messages.
            RuleFor(p => p.UserCode).NotEqual(p => p.UniqueCode).WithMessage("User Code Must Not Be The Same As Item Code").NotEqual(p => p.GIAI).WithMessage("User Code Must Not Be The Same As GIAI").When(p => !string.IsNullOrEmpty(p.UserCode));

            // Validitation For Flag 
            RuleFor(pack => pack.FlagCycle).InclusiveBetween(1, 99999).When(pack => pack.IsFlagged);
            RuleFor(a => a.FlagMessage).NotEmpty().Length(1, 80).When(p => p.IsFlagged == true);

            //CR#451 - Validate GIAI items Start
            RuleFor(p => p.GIAI).SetValidator(packGIAICodeValidator).When(p => !string.IsNullOrEmpty(p.GIAI));
            //CR#451 - Validate GIAI items End

            //CR#451 - Validate UserCode items Start
            RuleFor(p => p.UserCode).SetValidator(packUserCodeValidator).When(p => !string.IsNullOrEmpty(p.UserCode));
            //CR#451 - Validate UserCode items End
        }
    }
}
