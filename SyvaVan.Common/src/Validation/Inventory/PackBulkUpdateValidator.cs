/*
 * Validates one pack DTO in a bulk pack update. The rules fall into two groups. The "Basic" rule
 * set checks that each referenced lookup id is still active through the lookup validator, and
 * bounds the numeric, text and alert fields. The rules outside any rule set check versioning
 * consistency between PackId, Id, BasedOnVersionNo and the change-reason fields, and that each
 * removal flag comes with no id. The injected services are captured in lambdas, so settings and
 * lookups are read each time an object is validated, not when the validator is built.
 */
using System;
using FluentValidation;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;
using SyvaVan.Common.Validation.Inventory.Services;

namespace SyvaVan.Common.Validation.Inventory
{
    /// <summary>
    /// This validator is for the bulk update of Packs
    /// </summary>
    public sealed class PackBulkUpdateValidator : AbstractValidator<InventoryPackFullDTO>
    {
        #region Private Variables
        /// <summary>
        /// Public name a caller can use when selecting rule sets for pack versioning checks.
        /// </summary>
        public const string VersioningValidation = "VersioningValidation";  // this constants is for inventory pack versioning validation.

        /// <summary>
        /// Accepts only ASCII letters, digits and hyphens. Because of the "*", an empty string also
        /// matches.
        /// </summary>
        private const string AlphaNumericRegExWithNumbering = "^[-0-9a-zA-Z]*$"; /* For Automatic Instrument Numbering to allow Instrument ID starts with - (Hyphin) in AlphaNumericMask*/
        /// <summary>
        /// Same as the pattern above but without the hyphen, so "AB-1" fails while "AB1" and ""
        /// pass.
        /// </summary>
        private const string AlphaNumericRegEx = "^[0-9a-zA-Z]*$";
        #endregion

        #region Constants
        /// <summary>
        /// FluentValidation replaces {PropertyName} with the display name of the property that
        /// failed.
        /// </summary>
        private const string InActiveItemMsg = "'{PropertyName}' must be active";
        #endregion

        /// <summary>
        /// This validator is for the bulk update of Packs
        /// </summary>
        public PackBulkUpdateValidator(ISettingsReader reader, ILookupValidator lookupValidator, IPackItemTypeService packItemService, IPackDescriptionLengthValidator packDescriptionLengthValidator)
        {

            // These rules run only when a caller asks for the "Basic" rule set by name. The
            // versioning and removal rules further down are in the default set and run when no
            // rule set is named.
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
                // Lookup items need to be validated against the Active cache items
                // Validation for Speciality  
                // Speciality may/may not be exist
                When(p => p.SpecialityId.HasValue && !p.IsRemoveSpeciality, () =>
                {
                    // The check is skipped when IsRemoveSpeciality is set, because a removal
                    // request is checked separately below and must carry no id at all.
                    RuleFor(p => p.SpecialityId).Must((p, id) => lookupValidator.IsPackSpecialityActive(id.Value))
                        .WithMessage(InActiveItemMsg);
                });

                // Validation for PackGroup  
                // PackGroup may/may not be exist
                When(p => p.PackGroupId.HasValue, () =>
                {
                    RuleFor(p => p.PackGroupId).Must((p, id) => lookupValidator.IsPackGroupActive(id.Value))
                        .WithMessage(InActiveItemMsg);
                });

                // Validation for PackSterileMethod  
                When(p => p.PackSterileMethodId.HasValue, () =>
                {
                    // Primary and secondary sterile methods are checked against the same active
                    // list, so one method id is valid in either slot.
                    RuleFor(p => p.PackSterileMethodId).Must((p, id) => lookupValidator.IsPackSterileMethodActive(id.Value))
                        .WithMessage(InActiveItemMsg);
                });

                // Validation for SecondarySterileMethod  
                When(p => p.SecondarySterileMethodId.HasValue, () =>
                {
                    RuleFor(p => p.SecondarySterileMethodId).Must((p, id) => lookupValidator.IsPackSterileMethodActive(id.Value))
                        .WithMessage(InActiveItemMsg);
                });

                // Validation for Category  
                When(p => p.PackCategoryId.HasValue && !p.IsRemoveCategory, () =>
                {
                    RuleFor(p => p.PackCategoryId).Must((p, id) => lookupValidator.IsPackCategoryActive(id.Value))
                        .WithMessage(InActiveItemMsg);
                });

                // Validation for PackMachineWashMethod  
                When(p => p.PackMachineWashMethodId.HasValue, () =>
                {
                    // Machine, manual and ultrasonic wash method ids all go through the same
                    // active-wash-method check.
                    RuleFor(p => p.PackMachineWashMethodId).Must((p, id) => lookupValidator.IsPackWashMethodActive(id.Value))
                        .WithMessage(InActiveItemMsg);
                });

                // Validation for PackManualWashMethod  
                When(p => p.PackManualWashMethodId.HasValue, () =>
                {
                    RuleFor(p => p.PackManualWashMethodId).Must((p, id) => lookupValidator.IsPackWashMethodActive(id.Value))
                        .WithMessage(InActiveItemMsg);
                });

                // Validation for PackUltrasonicWashMethod  
                When(p => p.PackUltrasonicWashMethodId.HasValue, () =>
                {
                    RuleFor(p => p.PackUltrasonicWashMethodId).Must((p, id) => lookupValidator.IsPackWashMethodActive(id.Value))
                        .WithMessage(InActiveItemMsg);
                });

                // Validation for SkillLevel  
                When(p => p.PackSkillLevelId.HasValue, () =>
                {
                    RuleFor(p => p.PackSkillLevelId).Must((p, id) => lookupValidator.IsPackSkillLevelActive(id.Value))
                        .WithMessage(InActiveItemMsg);
                });

                // Validation for PackManufacturer
                When(p => p.PackManufacturerId.HasValue && !p.IsRemoveManufacturer, () =>
                {
                    // Like speciality and category, the manufacturer and model checks are bypassed
                    // when the matching removal flag is set.
                    RuleFor(p => p.PackManufacturerId).Must((p, id) => lookupValidator.IsPackManufacturerActive(id.Value))
                        .WithMessage(InActiveItemMsg);
                });

                // Validation for PackModel
                When(p => p.PackModelId.HasValue && !p.IsRemoveModel, () =>
                {
                    RuleFor(p => p.PackModelId).Must((p, id) => lookupValidator.IsPackModelActive(id.Value))
                        .WithMessage(InActiveItemMsg);
                });

                // Validation for TransferPoint  
                When(p => p.DefaultTransferPointId.HasValue, () =>
                {
                    RuleFor(p => p.DefaultTransferPointId).Must((p, id) => lookupValidator.IsTransferPointActive(id.Value))
                        .WithMessage(InActiveItemMsg);
                });

                // Validation for PackRating  
                When(p => p.PackRatingId.HasValue, () =>
                {
                    RuleFor(p => p.PackRatingId).Must((p, id) => lookupValidator.IsPackRatingActive(id.Value))
                        .WithMessage(InActiveItemMsg);
                });

                // Validation for Weight  
                When(p => p.Weight.HasValue, () =>
                {
                    // Zero is rejected, so 0 fails while 0.1 passes. A null Weight is not checked
                    // at all.
                    RuleFor(p => p.Weight).GreaterThan(0);
                });

                // Validation for Product  
                When(p => !string.IsNullOrEmpty(p.Product), () =>
                {
                    // At most five characters, letters and digits only. For example, "AB12"
                    // passes, while "AB-12" and "ABCDEF" fail.
                    RuleFor(p => p.Product).Length(0, 5).Matches(AlphaNumericRegEx);
                });

                // Validation for Temp  
                When(p => p.Temp.HasValue, () =>
                {
                    // Only an upper bound is set, so negative temperatures pass.
                    RuleFor(p => p.Temp).LessThanOrEqualTo(99999999);
                });

                // Validation for Description
                When(p => !string.IsNullOrEmpty(p.Description), () =>
                {
                    // The length limit for Description comes from the injected validator, not from
                    // a fixed number here.
                    RuleFor(p => p.Description).SetValidator(packDescriptionLengthValidator);
                });

                // Validation for QualityControl  
                When(p => !string.IsNullOrEmpty(p.QualityControl), () =>
                {
                    RuleFor(p => p.QualityControl).Length(0, 12);
                });

                // Validation for SerialNumber  
                When(p => !string.IsNullOrEmpty(p.SerialNumber), () =>
                {
                    RuleFor(p => p.SerialNumber).Length(0, 64);
                });

                // Validation for TraySMV  
                When(p => p.TraySMV.HasValue, () =>
                {
                    // The SMV and cost fields share the inclusive range 0 to 100000000.
                    RuleFor(p => p.TraySMV).GreaterThanOrEqualTo(0).LessThanOrEqualTo(100000000);
                });

                // Validation for TrayCost  
                When(p => p.TrayCost.HasValue, () =>
                {
                    RuleFor(p => p.TrayCost).GreaterThanOrEqualTo(0).LessThanOrEqualTo(100000000);
                });

                // Validation for Stock SMV  
                When(p => p.StockSMV.HasValue, () =>
                {
                    RuleFor(p => p.StockSMV).GreaterThanOrEqualTo(0).LessThanOrEqualTo(100000000);
                });

                // Validation for Stock Cost  
                When(p => p.StockCost.HasValue, () =>
                {
                    RuleFor(p => p.StockCost).GreaterThanOrEqualTo(0).LessThanOrEqualTo(100000000);
                });

                // Validation for MustInspectIAP  
                When(p => p.MustInspectIAP.HasValue && p.IsPackingSkipped.HasValue, () =>
                {
                    // Fails only when both flags are true. For example, MustInspectIAP=true with
                    // IsPackingSkipped=true gives the message, while IsPackingSkipped=false lets
                    // either MustInspectIAP value pass.
                    RuleFor(p => p.MustInspectIAP).Equal(p => false).When(p => p.MustInspectIAP.HasValue && p.MustInspectIAP.HasValue && p.IsPackingSkipped.HasValue && (bool)p.IsPackingSkipped).WithMessage("You can't select 'Skip IAP' and 'Inspect after Packing'");
                });

                // Validation for Alerts Item
                RuleForEach(p => p.Alerts).SetValidator(new PackAlertValidator());
            });

            #region ValidationLevelForInventoryPackVersioning

            // GetBooleanSetting is called each time this condition is evaluated. A change to the
            // EnableUpdateVersion setting therefore takes effect on the next validation without
            // rebuilding the validator.
            When(p => p.PackId != Guid.Empty && reader.GetBooleanSetting(SyvaVan.Common.Enums.SettingEnum.EnableUpdateVersion), () =>
            {
                // With an existing PackId and versioning enabled, the DTO must not carry an Id.
                RuleFor(p => p.Id).Must((p, id) => id == Guid.Empty);
            });

            #region Add or Edit for versioning
            // An existing PackId with an empty Id needs a BasedOnVersionNo. NotEmpty on a nullable
            // number rejects both null and 0.
            When(p => p.PackId != Guid.Empty && p.Id == Guid.Empty, () =>
            {
                RuleFor(p => p.BasedOnVersionNo).NotEmpty();
            });

            // With no PackId, any BasedOnVersionNo value fails, including 0.
            When(p => p.PackId == Guid.Empty, () =>
            {
                RuleFor(p => p.BasedOnVersionNo).Must((p, v) => !p.BasedOnVersionNo.HasValue);
            });
            #endregion

            #region ValidationForReasonsFields
            // The three change fields are required only for an existing pack with no Id whose
            // items are being edited. If IsEditingPackItems is false, they may be empty.
            When(p => p.PackId != Guid.Empty && p.Id == Guid.Empty && p.IsEditingPackItems, () =>
            {
                // NotEmpty on a string also rejects whitespace-only text.
                RuleFor(p => p.ChangeRequestedBy).NotEmpty();
            });

            When(p => p.PackId == Guid.Empty, () =>
            {
                // With no PackId, any non-empty value fails, but null and "" pass.
                RuleFor(p => p.ChangeRequestedBy).Must((p, u) => string.IsNullOrEmpty(p.ChangeRequestedBy));
            });

            // Applies in every case. A null value passes, because FluentValidation length checks
            // skip null.
            RuleFor(p => p.ChangeRequestedBy).Length(0, 50);

            When(p => p.PackId != Guid.Empty && p.Id == Guid.Empty && p.IsEditingPackItems, () =>
            {
                RuleFor(p => p.ChangeImplementedBy).NotEmpty();
            });

            When(p => p.PackId == Guid.Empty, () =>
            {
                // Same emptiness rule as ChangeRequestedBy when there is no PackId.
                RuleFor(p => p.ChangeImplementedBy).Must((p, u) => string.IsNullOrEmpty(p.ChangeImplementedBy));
            });

            // Unconditional 50-character limit, as for ChangeRequestedBy.
            RuleFor(p => p.ChangeImplementedBy).Length(0, 50);

            When(p => p.PackId != Guid.Empty && p.Id == Guid.Empty && p.IsEditingPackItems, () =>
            {
                // Required under the same condition as the other two change fields.
                RuleFor(p => p.ChangeReason).NotEmpty();
            });

            When(p => p.PackId == Guid.Empty, () =>
            {
                // With no PackId, ChangeReason must be null or empty.
                RuleFor(p => p.ChangeReason).Must((p, r) => string.IsNullOrEmpty(p.ChangeReason));
            });

            When(p => !string.IsNullOrEmpty(p.ChangeReason), () =>
            {
                // The limit applies only to non-empty reasons, so a 51-character reason fails and
                // an empty one passes.
                RuleFor(p => p.ChangeReason).Length(0, 50);
            });
            #endregion ValidationForReasonsFields
            #endregion ValidationLevelForInventoryPackVersioning

            #region RemoveValidationBeforeBulkUpdate
            // Speciality may/may not be exist
            When(p => p.IsRemoveSpeciality, () =>
            {
                // A removal request must not also name a speciality. IsRemoveSpeciality=true with
                // SpecialityId=5 fails here in the default set, even though the Basic active check
                // was skipped.
                RuleFor(p => p.SpecialityId).Must((p, id) => { return !id.HasValue; });
            });

            // Category may/may not be exist
            When(p => p.IsRemoveCategory, () =>
            {
                // Category follows the same rule: removal means the id must be null.
                RuleFor(p => p.PackCategoryId).Must((p, id) => { return !id.HasValue; });
            });

            // PackManufacturer
            When(p => p.IsRemoveManufacturer, () =>
            {
                // Manufacturer follows the same rule as speciality and category.
                RuleFor(p => p.PackManufacturerId).Must((p, id) => { return !id.HasValue; });
            });

            // PackModel
            When(p => p.IsRemoveModel, () =>
            {
                // Model follows the same rule as the other removal flags.
                RuleFor(p => p.PackModelId).Must((p, id) => { return !id.HasValue; });
            });

            // The item size, supplier and theatre item group removal flags have no matching active
            // check in the Basic set. Only this null-id rule applies to them.
            When(p => p.IsRemoveItemSize, () =>
            {
                RuleFor(p => p.InstrumentPackItemSizeId).Must((p, id) => { return !id.HasValue; });
            });

            // Supplier
            When(p => p.IsRemoveSupplier, () =>
            {
                // Setting IsRemoveSupplier with a SupplierId fails.
                RuleFor(p => p.SupplierId).Must((p, id) => { return !id.HasValue; });
            });

            // TheatreItemGroup
            When(p => p.IsRemoveTheatreItemGroup, () =>
            {
                // The theatre item group id must be null when its removal flag is set.
                RuleFor(p => p.TheatreItemGroupId).Must((p, id) => { return !id.HasValue; });
            });
            #endregion
        }
    }
}
