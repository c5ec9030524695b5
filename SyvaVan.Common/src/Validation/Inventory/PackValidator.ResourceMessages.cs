/*
 * Checks a PackFullDTO before it is saved, using FluentValidation rules that are all registered
 * once, in the constructor. The pack item type decides which fields apply: the injected item-type
 * service classes it as instrumentation, limited-use or implant, and each rule's When condition
 * asks it again on every validation call. Lookup references are checked as active through the
 * lookup validator, and many "required" rules switch on only when a settings flag read from the
 * settings reader is true. Because the conditions are lambdas, settings and lookups are read live
 * on each Validate call rather than cached. Rules run in declaration order, and a failing rule
 * does not stop later ones, so one property can collect several messages.
 */
using System;
using System.Linq;
using SyvaVan.Common.TransferObjects.Inventory;
using FluentValidation;
using SyvaVan.Common.Validation.Inventory.Services;

using SyvaVan.Common.Enums;
using SyvaVan.Common.Resources;

namespace SyvaVan.Common.Validation.Inventory
{
    /// <summary>
    /// Sealed validator with no state of its own; its only inputs are the DTO and the three
    /// services captured in the rule lambdas.
    /// </summary>
    public sealed class PackValidator : AbstractValidator<PackFullDTO>
    {
        /// <summary>
        /// The three dependencies are never stored in fields; each is captured by the When and Must
        /// lambdas and called each time a DTO is validated. Every WithMessage argument is built
        /// with string.Format right here, so message text is fixed from the resource values in
        /// effect when the validator is constructed.
        /// </summary>
        public PackValidator(IPackItemTypeService packItemService, ILookupValidator lookupValidator, ISettingsReader reader)
        {
            #region PackItemType rules
            
            // For an instrumentation item the instrument sub-type is required; NotEmpty on a
            // nullable Guid fails both on null and on Guid.Empty. Checking PackItemTypeId against
            // Guid.Empty first short-circuits the condition, so the service is never consulted for
            // an unset type.
            RuleFor(p => p.InstrumentPackItemTypeId).
                NotEmpty().
                WithMessage(string.Format(Row.FieldRequired,Labels.Instrument + " " + Row.ItemType)).
                WithName(Labels.Instrument + " " + Row.ItemType).When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsInstrumentationPackItem(p.PackItemTypeId));

            // Runs only when a value is present, so the (Guid) cast never meets null; a null value
            // is left to the required rule above. An id that is set but not active in the lookup
            // fails here.
            RuleFor(p => p.InstrumentPackItemTypeId).Must(id => lookupValidator.IsInstrumentPackItemTypeActive((Guid)id)).
                WithMessage(string.Format(Row.FieldIsInvalid,Row.InstrumentPackItemType)).When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.InstrumentPackItemTypeId.HasValue);
                
            // The reverse of the rule before it: for a type that is not instrumentation, any
            // instrument sub-type id, even Guid.Empty, must be null. An unset PackItemTypeId skips
            // all three instrument sub-type checks.
            RuleFor(p => p.InstrumentPackItemTypeId).
                Null().
                WithMessage(string.Format(Row.FieldMustBeEmpty, Row.InstrumentPackItemType)).When(p => p.PackItemTypeId != Guid.Empty && !packItemService.IsInstrumentationPackItem(p.PackItemTypeId));
            
            // Same required, active and must-be-null trio as the instrument block, keyed on the
            // limited-use test of the item type.
            RuleFor(p => p.LimitedUsePackItemTypeId).
                NotEmpty().
                WithMessage(string.Format(Row.FieldRequired,Labels.LimitedUse + " " + Row.ItemType)).
                WithName(Labels.LimitedUse + " " + Row.ItemType).When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsLimitedUsePackItem(p.PackItemTypeId));

            // The HasValue guard keeps null away from the cast; the active check is made only for
            // limited-use items that carry a sub-type id.
            RuleFor(p => p.LimitedUsePackItemTypeId).Must(id => lookupValidator.IsLimitedUsePackItemTypeActive((Guid)id)).
                WithMessage(string.Format(Row.FieldIsInvalid, Row.LimitedUsePackItemType)).When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsLimitedUsePackItem(p.PackItemTypeId) && p.LimitedUsePackItemTypeId.HasValue);
            
            // A non-limited-use item must leave this id null, so a value kept after switching item
            // type is rejected.
            RuleFor(p => p.LimitedUsePackItemTypeId).
                Null().
                WithMessage(string.Format(Row.FieldMustBeEmpty, Row.LimitedUsePackItemType)).When(p => p.PackItemTypeId != Guid.Empty && !packItemService.IsLimitedUsePackItem(p.PackItemTypeId));

            // Third trio of the pattern, for implant items; like the other two, it is skipped
            // completely while PackItemTypeId is Guid.Empty.
            RuleFor(p => p.ImplantPackItemTypeId).
                NotEmpty().
                WithMessage(string.Format(Row.FieldRequired, Labels.Implant + " " + Row.ItemType)).
                WithName(Labels.Implant + " " + Row.ItemType).When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsImplantPackItem(p.PackItemTypeId));

            // Only reached when the implant sub-type id has a value, so the cast cannot throw.
            RuleFor(p => p.ImplantPackItemTypeId).Must(id => lookupValidator.IsImplantPackItemTypeActive((Guid)id)).
                WithMessage(string.Format(Row.FieldIsInvalid, Row.ImplantPackItemType)).When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsImplantPackItem(p.PackItemTypeId) && p.ImplantPackItemTypeId.HasValue);

            // Any implant sub-type id on a non-implant item fails.
            RuleFor(p => p.ImplantPackItemTypeId).
                Null().
                WithMessage(string.Format(Row.FieldMustBeEmpty, Row.ImplantPackItemType)).When(p => p.PackItemTypeId != Guid.Empty && !packItemService.IsImplantPackItem(p.PackItemTypeId));

            #endregion

            // Unlike the sub-type rules, this condition passes PackItemTypeId to the service
            // without an empty check, so for an unset type the outcome rests on what the service
            // answers for Guid.Empty.
            RuleFor(p => p.SpecialityId).Must(id => lookupValidator.IsPackSpecialityActive((Guid)id)).
                WithMessage(string.Format(Row.FieldIsInvalid, Row.Speciality)).When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.SpecialityId.HasValue);

            // Checks the group against the active lookup only for instrumentation items that carry
            // a group id.
            RuleFor(p => p.PackGroupId).Must(id => lookupValidator.IsPackGroupActive((Guid)id)).
                WithMessage(string.Format(Row.FieldIsInvalid, Row.Group)).When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.PackGroupId.HasValue);

            // Speciality is required for instrumentation items; the chained When calls are
            // combined, so the rule runs only if all of them hold.
            RuleFor(p => p.SpecialityId).
                NotEmpty().
                WithMessage(string.Format(Row.FieldRequired,Row.Speciality)).
                WithName(Row.Speciality).When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId)).When(p => p.PackItemTypeId != Guid.Empty ).When(p => p.PackItemTypeId != Guid.Empty );

            // Group is required for every instrumentation item, with no settings flag involved.
            RuleFor(p => p.PackGroupId).
                NotEmpty().
                WithMessage(string.Format(Row.FieldRequired,Row.Group)).
                WithName(Row.Group).When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId));

            #region Description rules
            // NotEmpty on a string fails for null, an empty string and a string of only
            // whitespace.
            RuleFor(p => p.ItemDescription).
                NotEmpty().
                WithMessage(string.Format(Row.DescriptionMustBeFilled, Labels.ItemDescription));

            // MaximumLength(800) lets exactly 800 characters through and fails at 801; a null
            // description passes this rule and is caught by the one above.
            RuleFor(p => p.ItemDescription).
                MaximumLength(800).
                WithMessage(string.Format(Row.FieldExcceedsMaximumSizeOfChars, Labels.ItemDescription,Convert.ToInt32(800).ToString()));
            #endregion

            // Caps UserCode at 4 characters using the plain MaxLength message; FluentValidation's
            // length rules treat null as valid.
            RuleFor(p => p.UserCode).Length(0, 4).WithMessage(Row.MaxLength);

            // UserCode becomes required for non-template packs when the GIAI setting is on; the
            // later rule keyed on the user-code setting gives the same requirement, so either flag
            // is enough.
            RuleFor(p => p.UserCode).
                NotEmpty().
                WithMessage(string.Format(Row.FieldRequired,Labels.UserCode)).
                WithName(Labels.UserCode).
                When(p => !p.IsTemplate && reader.GetBooleanSetting(SettingEnum.RequiredFieldGIAI));
            
            // Length(4) demands exactly four characters whenever a value is present: "AB" fails
            // here, "ABCDE" fails here and in the 0–4 rule, while null passes both.
            RuleFor(p => p.UserCode).
                Length(4).
                WithMessage(string.Format(Row.FieldMustBe4Chars, Row.UserCode)).
                WithName(Labels.UserCode);
            
            // With the allow-space setting on, letters, digits and spaces are accepted, so "AB 1"
            // passes; the * quantifier also lets an empty string match.
            RuleFor(p => p.UserCode).
                Matches("^[a-zA-Z0-9 ]*$").
                When(p => reader.GetSystemSettingBoolean(SystemSettingEnum.UserCodeAllowSpace));

            // With the setting off, only letters and digits match, so "AB 1" fails. Exactly one of
            // these two pattern rules runs for a given setting value.
            RuleFor(p => p.UserCode).
                Matches("^[a-zA-Z0-9]*$").
                When(p => !reader.GetSystemSettingBoolean(SystemSettingEnum.UserCodeAllowSpace));
            
            // RidCode is limited to 4 characters, with no minimum, so shorter codes and null pass.
            RuleFor(p => p.RidCode).Length(0, 4).WithMessage(Row.MaxLength);

            // RidCode never allows spaces, whatever the UserCode space setting says.
            RuleFor(p => p.RidCode).
                Matches("^[a-zA-Z0-9]*$");

            // GiaiCode may be up to 50 characters; it has no pattern or required rule here.
            RuleFor(p => p.GiaiCode).Length(0, 50).WithMessage(Row.MaxLength);

            #region Destination Transfer Point
            // Destination is required for every pack, whatever its item type.
            RuleFor(p => p.DestinationTransferPointId).
                NotEmpty().
                WithMessage(string.Format(Row.FieldRequired, Labels.Destination)).
                WithName(Labels.Destination);

            RuleFor(p => p.DestinationTransferPointId).
                NotNull().
                WithName(Labels.Destination);

            // The destination id is passed straight to the lookup without a cast or a HasValue
            // guard.
            RuleFor(p => p.DestinationTransferPointId).
                Must(id => lookupValidator.IsTransferPointActive(id)).
                WithMessage(string.Format(Row.FieldIsInvalid, Labels.Destination)).
                WithName(Labels.Destination);
            #endregion

            #region PackSterileMethod rules
            // Primary sterile method is checked as active only for instrumentation items that
            // carry an id.
            RuleFor(p => p.PackSterileMethodId).Must(id => lookupValidator.IsPackSterileMethodActive((Guid)id)).
                WithMessage(string.Format(Row.FieldIsInvalid, Row.PackSterileMethod)).When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.PackSterileMethodId.HasValue);

            // The secondary sterile method uses the same active lookup as the primary one.
            RuleFor(p => p.SecondarySterileMethodId).Must(id => lookupValidator.IsPackSterileMethodActive((Guid)id)).
                WithMessage(string.Format(Row.FieldIsInvalid,Labels.SecondarySterileMethod)).When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.SecondarySterileMethodId.HasValue);
            
            // This condition reads only the autoclave-program setting, not the item type, so with
            // the flag on every item type needs a secondary sterile method.
            RuleFor(p => p.SecondarySterileMethodId).
                NotEmpty().
                WithMessage(string.Format(Row.FieldRequired,Labels.SecondarySterileMethod)).
                WithName(Labels.SecondarySterileMethod).
                When(p => reader.GetBooleanSetting(SettingEnum.RequiredFieldAutoclaveProgram));
            #endregion

            #region PackWashMethod rules
            // NotNull and NotEqual(Guid.Empty) reject a missing and an empty washer id separately;
            // both When conditions apply, so the washer program setting and the instrumentation
            // test must both be true. No custom message is set, so FluentValidation's default
            // texts are used.
            RuleFor(p => p.WasherId).NotNull().NotEqual(Guid.Empty).When(p => reader.GetBooleanSetting(SettingEnum.RequiredFieldWasherProgram)).When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId));
            #endregion

            #region Main Lookup Rules
            //Validation of PackCategory
            RuleFor(p => p.PackCategoryId).Must(id => lookupValidator.IsPackCategoryActive((Guid)id)).
                WithMessage(string.Format(Row.FieldIsInvalid,Row.PackCategory)).When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.PackCategoryId.HasValue);

            // Category is required for instrumentation items whatever the settings say; the
            // setting-based rule further down adds a second check under a flag.
            RuleFor(p => p.PackCategoryId).
                NotEmpty().
                WithMessage(string.Format(Row.FieldRequired,Row.PackCategory)).
                WithName(Row.PackCategory).
                When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId));

            //Validation of Instrument pack item size
            RuleFor(p => p.InstrumentPackItemSizeId).Must(id => lookupValidator.IsInstrumentPackItemSizeActive((Guid)id)).
                WithMessage(string.Format(Row.FieldIsInvalid, Labels.Size)).When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.InstrumentPackItemSizeId.HasValue);

            // There is no required rule for the instrument size id; it is only checked as active
            // when present and must be null for any other item type.
            RuleFor(p => p.InstrumentPackItemSizeId).
                Null().
                WithMessage(string.Format(Row.FieldMustBeEmpty, Row.Size)).When(p => p.PackItemTypeId != Guid.Empty && !packItemService.IsInstrumentationPackItem(p.PackItemTypeId));

            //Validation of LimitedUse pack item size
            RuleFor(p => p.LimitedUsePackItemSizeId).Must(id => lookupValidator.IsLimitedUsePackItemSizeActive((Guid)id)).
                WithMessage(string.Format(Row.FieldIsInvalid, Row.LimitedUseSize)).When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsLimitedUsePackItem(p.PackItemTypeId) && p.LimitedUsePackItemSizeId.HasValue);

            // A limited-use size id on an item that is not limited-use fails.
            RuleFor(p => p.LimitedUsePackItemSizeId).
                Null().
                WithMessage(string.Format(Row.FieldMustBeEmpty, Row.LimitedUseSize)).When(p => p.PackItemTypeId != Guid.Empty && !packItemService.IsLimitedUsePackItem(p.PackItemTypeId));

            //Validation of Implant pack item size
            RuleFor(p => p.ImplantPackItemSizeId).Must(id => lookupValidator.IsImplantPackItemSizeActive((Guid)id)).
                WithMessage(string.Format(Row.FieldIsInvalid,Row.ImplantSize)).When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsImplantPackItem(p.PackItemTypeId) && p.ImplantPackItemSizeId.HasValue);

            // An implant size id on a non-implant item must be null; when the item type is unset,
            // none of the three size rules run.
            RuleFor(p => p.ImplantPackItemSizeId).
                Null().
                WithMessage(string.Format(Row.FieldMustBeEmpty, Row.ImplantSize)).When(p => p.PackItemTypeId != Guid.Empty && !packItemService.IsImplantPackItem(p.PackItemTypeId));

            //Validation of Manual Wash Method
            RuleFor(p => p.PackManualWashMethodId).Must(id => lookupValidator.IsPackWashMethodActive((Guid)id)).
                WithMessage(string.Format(Row.FieldIsInvalid, Row.PackManualWashMethod)).When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.PackManualWashMethodId.HasValue);

            //Validation of Machine Wash Method
            RuleFor(p => p.PackMachineWashMethodId).Must(id => lookupValidator.IsPackWashMethodActive((Guid)id)).
                WithMessage(string.Format(Row.FieldIsInvalid, Row.PackMachineWashMethod)).When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.PackMachineWashMethodId.HasValue);

            //Validation of Ultrasonic Wash Method
            RuleFor(p => p.PackUltrasonicWashMethodId).Must(id => lookupValidator.IsPackWashMethodActive((Guid)id)).
                WithMessage(string.Format(Row.FieldIsInvalid, Row.PackUltrasonicWashMethod)).When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.PackUltrasonicWashMethodId.HasValue);

            //Validation of Skill Level
            RuleFor(p => p.PackSkillLevelId).Must(id => lookupValidator.IsPackSkillLevelActive((Guid)id)).
                WithMessage(string.Format(Row.FieldIsInvalid, Row.PackSkillLevel)).When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.PackSkillLevelId.HasValue);

            //Validation of Manufacturer
            RuleFor(p => p.PackManufacturerId).Must(id => lookupValidator.IsPackManufacturerActive((Guid)id)).
                WithMessage(string.Format(Row.FieldIsInvalid, Row.PackManufacturer)).When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.PackManufacturerId.HasValue);

            //Validation of Model
            RuleFor(p => p.PackModelId).Must(id => lookupValidator.IsPackModelActive((Guid)id)).
                WithMessage(string.Format(Row.FieldIsInvalid, Row.PackModel)).When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.PackModelId.HasValue);

            // Manufacturer and model are both mandatory for instrumentation items, without any
            // settings flag.
            RuleFor(p => p.PackManufacturerId).
                NotEmpty().
                WithMessage(string.Format(Row.FieldRequired, Row.PackManufacturer)).
                WithName(Row.PackManufacturer).
                When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId));

            RuleFor(p => p.PackModelId).
                NotEmpty().
                WithMessage(string.Format(Row.FieldRequired, Row.PackModel)).
                WithName(Row.PackModel).
                When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId));

            //Validation of Master Supplier
            RuleFor(p => p.SupplierId).Must(id => lookupValidator.IsSupplierActive((Guid)id)).
                WithMessage(string.Format(Row.FieldIsInvalid,Labels.MasterSupplier)).When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.SupplierId.HasValue);

            //Validation of Pack Rating
            RuleFor(p => p.PackRatingId).Must(id => lookupValidator.IsPackRatingActive((Guid)id)).
                WithMessage(string.Format(Row.FieldIsInvalid, Row.PackRating)).When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.PackRatingId.HasValue);

            // Master supplier is mandatory for instrumentation items, in addition to the active
            // check above.
            RuleFor(p => p.SupplierId).
                NotEmpty().
                WithMessage(string.Format(Row.FieldRequired,Labels.MasterSupplier)).
                WithName(Labels.MasterSupplier).
                When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId));

            // PackRatingId is required here; the separate Rating property has its own
            // setting-based rule further down.
            RuleFor(p => p.PackRatingId).
                NotEmpty().
                WithMessage(string.Format(Row.FieldRequired, Row.PackRating)).
                WithName(Row.PackRating).
                When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId));
            #endregion

            #region Specification Rules
            // This requirement repeats the speciality check above but is tied to the speciality
            // setting; when both apply, an empty speciality can be reported more than once.
            RuleFor(p => p.SpecialityId).NotEmpty().WithMessage(string.Format(Row.FieldRequired,Row.Speciality)).WithName(Row.Speciality).
                When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && reader.GetBooleanSetting(SettingEnum.RequiredFieldSpeciality));

            // Same requirement as the GIAI-driven UserCode rule, under another setting; template
            // packs are exempt from both.
            RuleFor(p => p.UserCode).NotEmpty().WithMessage(string.Format(Row.FieldRequired,Labels.UserCode)).WithName(Labels.UserCode).
                When(p => !p.IsTemplate && reader.GetBooleanSetting(SettingEnum.RequiredFieldUserCode));

            // Quality control number is required only when the item is instrumentation and the
            // setting is on; the service is called before the setting is read.
            RuleFor(p => p.QualityControlNo).NotEmpty().WithMessage(string.Format(Row.FieldRequired,Labels.QualityControlNo)).WithName(Labels.QualityControlNo).
                When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && reader.GetBooleanSetting(SettingEnum.RequiredFieldQualityControlNo));

            // Sterile method is enforced only when its setting is on; the active check above
            // applies either way.
            RuleFor(p => p.PackSterileMethodId).NotEmpty().WithMessage(string.Format(Row.FieldRequired, Row.PackSterileMethod)).WithName(Row.PackSterileMethod).
                When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && reader.GetBooleanSetting(SettingEnum.RequiredFieldSterileMethod));

            // Temperature is required for instrumentation items under its own setting.
            RuleFor(p => p.Temperature).NotEmpty().WithMessage(string.Format(Row.FieldRequired,Labels.Temperature)).WithName(Labels.Temperature).
                When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && reader.GetBooleanSetting(SettingEnum.RequiredFieldTemperature));

            // ItemSize is required under one shared setting, with a separate rule for each of the
            // three item families; the display name here is ItemSize but the formatted message
            // uses the plain Size label.
            RuleFor(p => p.ItemSize).
                NotEmpty().
                WithMessage(string.Format(Row.FieldRequired,Labels.Size)).
                WithName(Labels.ItemSize).
                When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
                reader.GetBooleanSetting(SettingEnum.RequiredFieldItemSize));

            // Limited-use variant of the ItemSize requirement; an unset PackItemTypeId skips all
            // three variants.
            RuleFor(p => p.ItemSize).
                NotEmpty().
                WithMessage(string.Format(Row.FieldRequired,Labels.Size)).
                WithName(Labels.ItemSize).
                When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsLimitedUsePackItem(p.PackItemTypeId) && reader.GetBooleanSetting(SettingEnum.RequiredFieldItemSize));

            // Implant variant; an item that is none of the three types never has ItemSize
            // enforced.
            RuleFor(p => p.ItemSize).
                NotEmpty().
                WithMessage(string.Format(Row.FieldRequired,Labels.Size)).
                WithName(Labels.ItemSize).
                When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsImplantPackItem(p.PackItemTypeId) &&
                reader.GetBooleanSetting(SettingEnum.RequiredFieldItemSize));

            // The formatted message uses the label resource while the display name comes from the
            // Row resource.
            RuleFor(p => p.PackSMV).NotEmpty().WithMessage(string.Format(Row.FieldRequired, Labels.PackSMV)).WithName(Row.PackSMV).
                When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && reader.GetBooleanSetting(SettingEnum.RequiredFieldPackSMV));

            // NotEmpty treats the type's default as empty, so for a numeric cost a value of 0 is
            // rejected just like null.
            RuleFor(p => p.PackCost).NotEmpty().WithMessage(string.Format(Row.FieldRequired, Labels.PackCost)).WithName(Labels.PackCost).
                When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && reader.GetBooleanSetting(SettingEnum.RequiredFieldPackCost));

            // Setting-driven duplicate of the category requirement; with the flag on, an empty
            // category on an instrumentation item gets two messages.
            RuleFor(p => p.PackCategoryId).NotEmpty().WithMessage(string.Format(Row.FieldRequired,Row.PackCategory)).WithName(Row.PackCategory).
                When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && reader.GetBooleanSetting(SettingEnum.RequiredFieldCategory));

            // Skill level becomes required only under its setting; otherwise it is only checked as
            // active when present.
            RuleFor(p => p.PackSkillLevelId).NotEmpty().WithMessage(string.Format(Row.FieldRequired,Row.PackSkillLevel)).WithName(Row.PackSkillLevel).
                When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && reader.GetBooleanSetting(SettingEnum.RequiredFieldSkillLevel));

            // As with cost, a weight of 0 counts as empty and fails when the setting is on.
            RuleFor(p => p.Weight).NotEmpty().WithMessage(string.Format(Row.FieldRequired,Row.Weight)).WithName(Row.Weight).
                When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && reader.GetBooleanSetting(SettingEnum.RequiredFieldWeight));
            
            // One setting, RequiredFieldWashMethod, makes all three wash methods required at once:
            // manual here, then machine and ultrasonic.
            RuleFor(p => p.PackManualWashMethodId)
                .NotEmpty()
                .WithMessage(string.Format(Row.FieldRequired,Row.PackManualWashMethod))
                .WithName(Row.PackManualWashMethod)
                .When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId)
                    && reader.GetBooleanSetting(SettingEnum.RequiredFieldWashMethod));
            
            // Machine wash method: same flag and same instrumentation condition as the manual
            // rule.
            RuleFor(p => p.PackMachineWashMethodId)
                .NotEmpty()
                .WithMessage(string.Format(Row.FieldRequired,Row.PackMachineWashMethod))
                .WithName(Row.PackMachineWashMethod)
                .When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId)
                    && reader.GetBooleanSetting(SettingEnum.RequiredFieldWashMethod));
            
            // Ultrasonic wash method completes the set; a pack missing all three gets three
            // separate messages.
            RuleFor(p => p.PackUltrasonicWashMethodId)
                .NotEmpty()
                .WithMessage(string.Format(Row.FieldRequired,Row.PackUltrasonicWashMethod))
                .WithName(Row.PackUltrasonicWashMethod)
                .When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId)
                    && reader.GetBooleanSetting(SettingEnum.RequiredFieldWashMethod));

            // Unlike most settings rules, this one applies to every item type. When the setting is
            // on, SkipPacking has to be true.
            RuleFor(p => p.SkipPacking).Equal(true).WithMessage(string.Format(Row.FieldMustBeTrue,Labels.SkipPacking)).WithName(Labels.SkipPacking)
                .When(p => reader.GetBooleanSetting(SettingEnum.RequiredFieldSkipPacking));

            // NotEmpty rejects null and the type's default value, so if CEMark is a flag, false
            // fails.
            RuleFor(p => p.CEMark).NotEmpty().WithMessage(string.Format(Row.FieldRequired,Labels.CEMark)).WithName(Labels.CEMark)
                .When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && reader.GetBooleanSetting(SettingEnum.RequiredFieldPrintCEMark));

            // The setting here works the other way round: when it is on, RecordPatientId must not
            // be true, so false passes, and a null nullable flag passes too.
            RuleFor(p => p.RecordPatientId).NotEqual(true).WithMessage(Row.PatientIDMustNotBeChecked).WithName(Labels.RecordPatientId)
                .When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && reader.GetBooleanSetting(SettingEnum.RequiredFieldRecordPatientID));

            // Same inverted pattern: with the setting on, the contents checklist flag must not be
            // true for instrumentation items.
            RuleFor(p => p.CheckList).NotEqual(true).WithMessage(Row.PackContentsChecklistMustNotBeChecked).WithName(Labels.Checklists)
                .When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && reader.GetBooleanSetting(SettingEnum.RequiredFieldCheckList));

            // For the label counts a value of 0 counts as empty, so at least one main label is
            // needed when the setting is on.
            RuleFor(p => p.MainLabels).NotEmpty().WithMessage(string.Format(Row.FieldRequired,Labels.MainLabelQuantity)).WithName(Labels.MainLabelQuantity)
                .When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && reader.GetBooleanSetting(SettingEnum.RequiredFieldMainLabels));

            // Secondary label count follows the same zero-fails rule.
            RuleFor(p => p.SecondaryLabels).NotEmpty().WithMessage(string.Format(Row.FieldRequired,Labels.SecondaryLabels)).WithName(Labels.SecondaryLabels)
                .When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && reader.GetBooleanSetting(SettingEnum.RequiredFieldSecondaryLabels));

            // Heavy label count: zero fails when its setting is on.
            RuleFor(p => p.NoOfHLabels).NotEmpty().WithMessage(string.Format(Row.FieldRequired,Labels.NoOfHeavyLabels)).WithName(Labels.NoOfHeavyLabels)
                .When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && reader.GetBooleanSetting(SettingEnum.RequiredFieldNoOfHeavyLabels));

            // The message names the priority label count while the display name uses the shorter
            // Priority label.
            RuleFor(p => p.NoOfPLabels).NotEmpty().WithMessage(string.Format(Row.FieldRequired,Labels.NumberOfPriorityLabels)).WithName(Labels.Priority)
                .When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && reader.GetBooleanSetting(SettingEnum.RequiredFieldNoOfPriorityLabels));

            // Missing-item label count is required under its own setting.
            RuleFor(p => p.NoOfMissingItemsLabels).NotEmpty().WithMessage(string.Format(Row.FieldRequired,Labels.NoOfMissingItemLabels)).WithName(Labels.LabelOrMissingItem)
                .When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && reader.GetBooleanSetting(SettingEnum.RequiredFieldNoOfMissingItemsLabels));

            // Free-format label count: zero or null fails when enabled.
            RuleFor(p => p.NoOfFreeFormatLabels).NotEmpty().WithMessage(string.Format(Row.FieldRequired,Labels.NoOfFreeFormatLabels)).WithName(Labels.FreeFormatLabels)
                .When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && reader.GetBooleanSetting(SettingEnum.RequiredFieldNoOfFreeFormatLabels));

            // Rating is a separate property from PackRatingId and is required only under its own
            // setting.
            RuleFor(p => p.Rating).NotEmpty().WithMessage(string.Format(Row.FieldRequired,Row.PackRating)).WithName(Row.PackRating)
                .When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && reader.GetBooleanSetting(SettingEnum.RequiredFieldRating));
            

            // Applies to limited-use items and to trackable items of any type; false fails and any
            // other value passes. This rule sets no display name.
            RuleFor(p => p.InspectWashArea).NotEqual(false).WithMessage(string.Format(Row.FieldMustBeTrue,Labels.InspectWashArea))
                .When(p => (packItemService.IsLimitedUsePackItem(p.PackItemTypeId) || p.IsTrackable == true) &&
                          reader.GetBooleanSetting(SettingEnum.RequiredFieldInspectWashArea));

            // Same scope as the wash-area inspection: limited-use or trackable items, with false
            // rejected when the setting is on.
            RuleFor(p => p.InspectIAP).NotEqual(false).WithMessage(string.Format(Row.FieldMustBeTrue,Labels.InspectIAP)).WithName(Labels.InspectIAP)
                .When(p => (packItemService.IsLimitedUsePackItem(p.PackItemTypeId) || p.IsTrackable == true) &&
                          reader.GetBooleanSetting(SettingEnum.RequiredFieldInspectIAP));

            // No setting is involved: every instrumentation item must have WeldingLocation not
            // false.
            RuleFor(p => p.WeldingLocation).NotEqual(false).WithMessage(string.Format(Row.FieldMustBeTrue,Labels.WeldingLocation)).WithName(Labels.WeldingLocation)
                .When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId));

            // Purchase date applies to trackable items that are not limited-use; the setting is
            // read first, so when it is off the service is not called.
            RuleFor(p => p.PurchaseDate).NotEmpty().WithMessage(string.Format(Row.FieldRequired,Labels.PurchaseDate)).WithName(Labels.PurchaseDate).
                When(p => reader.GetBooleanSetting(SettingEnum.RequiredFieldPurchaseDate) && p.IsTrackable && !packItemService.IsLimitedUsePackItem(p.PackItemTypeId));

            // Purchase price uses the same scope, so limited-use items never need a price even
            // when trackable.
            RuleFor(p => p.PurchasePrice).NotEmpty().WithMessage(string.Format(Row.FieldRequired,Labels.PurchasePrice)).WithName(Labels.PurchasePrice).
                When(p => reader.GetBooleanSetting(SettingEnum.RequiredFieldPurchasePrice) && p.IsTrackable && !packItemService.IsLimitedUsePackItem(p.PackItemTypeId));
            #endregion

            #region Wash Area Lookup Rules
            // Runs only when the wash-area scope setting is on, an instrument pack type id is set
            // and the service reports that id as in scope; the predicate then checks that the same
            // id is neither null nor Guid.Empty.
            RuleFor(p => p.InstrumentPackItemTypeId)
                .Must(id => id != null && id != default(Guid))
                .WithName(Row.InstrumentPackType)
                .WithMessage(string.Format(Row.FieldRequired,Row.InstrumentPackType))
                .When(p => reader.GetBooleanSetting(SettingEnum.EnableWashAreaScopeCheck)
                    && p.InstrumentPackItemTypeId != null && p.InstrumentPackItemTypeId != Guid.Empty
                    && packItemService.IsInstrumentationPackTypeScope(p.InstrumentPackItemTypeId));

            RuleFor(p => p.InstrumentPackItemTypeId)
                .Must(id => id != null && id != default(Guid))
                .WithName(Row.InstrumentPackType)
                .WithMessage(string.Format(Row.FieldRequired,Row.InstrumentPackType))
                .When(p => reader.GetBooleanSetting(SettingEnum.EnableWashAreaScopeCheck)
                    && p.InstrumentPackItemTypeId != null && p.InstrumentPackItemTypeId != Guid.Empty
                    && packItemService.IsInstrumentationPackTypeScope(p.InstrumentPackItemTypeId));
                
            RuleFor(p => p.InstrumentPackItemTypeId)
                .Must(id => id != null && id != default(Guid))
                .WithName(Row.InstrumentPackType)
                .WithMessage(string.Format(Row.FieldRequired, Row.InstrumentPackType))
                .When(p => reader.GetBooleanSetting(SettingEnum.EnableWashAreaScopeCheck)
                    && p.InstrumentPackItemTypeId != null && p.InstrumentPackItemTypeId != Guid.Empty
                    && packItemService.IsInstrumentationPackTypeScope(p.InstrumentPackItemTypeId));

            #endregion
            
                
            // The rule targets the whole DTO and its predicate always returns false, so it reports
            // an error every time its When condition holds: a new pack (PackId is Guid.Empty)
            // whose type is limited-use.
            RuleFor(p => p)
                .Must(p => false)
                .WithMessage(string.Format(Row.FieldMustBeEmpty, Labels.LimitedUse))
                .WithName(Labels.LimitedUse).When(p => p.PackId == Guid.Empty && p.PackItemTypeId != Guid.Empty && packItemService.IsLimitedUsePackItem(p.PackItemTypeId));


            // Also always fails when reached, for new packs that are limited-use or implant. A new
            // limited-use pack meets both this condition and the previous one and so gets two
            // messages; a new implant pack gets one.
            RuleFor(p => p)
                .Must(p => false)
                .WithMessage(string.Format(Row.FieldMustBeEmpty, Labels.LimitedUse ))
                .WithName(Labels.LimitedUse).When(p => p.PackId == Guid.Empty && p.PackItemTypeId != Guid.Empty && (packItemService.IsLimitedUsePackItem(p.PackItemTypeId) || packItemService.IsImplantPackItem(p.PackItemTypeId)));
      
        }
        
    }
}
