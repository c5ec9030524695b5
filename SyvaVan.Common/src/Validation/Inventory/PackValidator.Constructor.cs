/*
 * Validates a pack transfer object with FluentValidation, building every rule once in the
 * constructor. Most rules belong to a named Basic rule set. They branch on which family the pack
 * item type falls in (instrumentation, limited use or implant) according to the injected item type
 * service, and on boolean settings that make fields mandatory. The rules after that block sit in
 * the default rule set and cover SLA periods and version-control fields. The injected services are
 * captured in lambdas, so settings and lookups are read on each validation call rather than at
 * construction.
 */
using FluentValidation;
using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;
using SyvaVan.Common.Validation.Inventory.Services;

namespace SyvaVan.Common.Validation.Inventory
{
    public sealed partial class PackValidator : AbstractValidator<PackFullDTO>
    {
        /// <summary>
        /// Every dependency is only closed over by rule lambdas here, so each Validate call queries
        /// the settings reader and lookup services again and picks up their current answers.
        /// </summary>
        public PackValidator(ISettingsReader reader, ILookupValidator lookupValidator, IPackItemTypeService packItemService
            , IPackUserCodeValidator packUserCodeValidator
            , IPackGIAICodeValidator packGIAICodeValidator
            , IPackDescriptionLengthValidator packDescriptionLengthValidator)
        {
            // Rules inside this block run only when a caller asks for the rule set named by
            // ValidationLevel.Basic.ToString(). The rules after the block form the default set, so
            // a caller wanting both sets must request both.
            RuleSet(ValidationLevel.Basic.ToString(), () =>
            {
				// PackItemTypeId is a plain Guid, so NotEmpty rejects Guid.Empty. Many later rules
				// also test for Guid.Empty, which keeps the type-dependent rules quiet when this
				// one already fails.
				RuleFor(p => p.PackItemTypeId)
					.NotEmpty();

				// Each item type family follows a three-rule pattern: the subtype id is required
				// when the type matches, it is checked as active when present, and it must be null
				// when the type does not match. For example, an instrumentation type with a null
				// subtype fails here, while the activity check is skipped because HasValue is
				// false.
				RuleFor(p => p.InstrumentPackItemTypeId)
					.NotEmpty().When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsInstrumentationPackItem(p.PackItemTypeId));

				// The HasValue test in When keeps id.Value from being read on a null id.
				RuleFor(p => p.InstrumentPackItemTypeId)
					.Must(id => lookupValidator.IsInstrumentPackItemTypeActive(id.Value))
					.WithMessage(InActiveItemMsg)
					.When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.InstrumentPackItemTypeId.HasValue);

				//InstrumentPackItemTypeId should be null if Pack Item Type is not Instrumentation
				RuleFor(p => p.InstrumentPackItemTypeId)
					.Must(id => !id.HasValue)
					.When(p => p.PackItemTypeId != Guid.Empty && !packItemService.IsInstrumentationPackItem(p.PackItemTypeId));

				// Same required, active and must-be-null pattern as the instrumentation subtype,
				// driven by IsLimitedUsePackItem.
				RuleFor(p => p.LimitedUsePackItemTypeId)
					.NotEmpty().When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsLimitedUsePackItem(p.PackItemTypeId));

				RuleFor(p => p.LimitedUsePackItemTypeId)
					.Must(id => lookupValidator.IsLimitedUsePackItemTypeActive(id.Value))
					.WithMessage(InActiveItemMsg)
					.When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsLimitedUsePackItem(p.PackItemTypeId) && p.LimitedUsePackItemTypeId.HasValue);

				//LimitedUsePackItemTypeId should be null if Pack Item Type is not Limited
				RuleFor(p => p.LimitedUsePackItemTypeId)
					.Must(id => !id.HasValue)
					.When(p => p.PackItemTypeId != Guid.Empty && !packItemService.IsLimitedUsePackItem(p.PackItemTypeId));

				// Same pattern again for the implant family, driven by IsImplantPackItem.
				RuleFor(p => p.ImplantPackItemTypeId)
					.NotEmpty().When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsImplantPackItem(p.PackItemTypeId));

				RuleFor(p => p.ImplantPackItemTypeId)
					.Must(id => lookupValidator.IsImplantPackItemTypeActive(id.Value))
					.WithMessage(InActiveItemMsg)
					.When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsImplantPackItem(p.PackItemTypeId) && p.ImplantPackItemTypeId.HasValue);

				//ImplantPackItemTypeId should be null if Pack Item Type is not Implant
				RuleFor(p => p.ImplantPackItemTypeId)
					.Must(id => !id.HasValue)
					.When(p => p.PackItemTypeId != Guid.Empty && !packItemService.IsImplantPackItem(p.PackItemTypeId));


				// These activity checks lack the Guid.Empty guard, so the item type service is
				// asked about whatever PackItemTypeId holds.
				RuleFor(p => p.SpecialityId)
					.Must(id => lookupValidator.IsPackSpecialityActive(id.Value))
					.WithMessage(InActiveItemMsg)
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.SpecialityId.HasValue);

				RuleFor(p => p.PackGroupId)
					.Must(id => lookupValidator.IsPackGroupActive(id.Value))
					.WithMessage(InActiveItemMsg)
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.PackGroupId.HasValue);

				// Product may be at most 5 characters and must match the pattern. A null Product
				// passes both, because FluentValidation's length and regex validators skip null
				// values.
				RuleFor(p => p.Product)
					.Length(0, 5).Matches(AlphaNumericRegEx)
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId));

				// The 34-character cap applies only to instrumentation items, while the pattern
				// rule below applies to any non-empty GIAI regardless of type.
				RuleFor(p => p.GIAI)
					.Length(0, 34)
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId));

				RuleFor(p => p.GIAI)
					.Matches(AlphaNumericRegExWithSpecialCharacter)
					.When(p => !string.IsNullOrEmpty(p.GIAI));

				// Templates are exempt from the setting-driven GIAI requirement.
				RuleFor(p => p.GIAI)
					.NotEmpty()
					.When(p => !p.IsTemplate && reader.GetBooleanSetting(SettingEnum.RequiredFieldGIAI));

				// Items loaned in internally need a GIAI whatever the template flag or settings
				// say.
				RuleFor(p => p.GIAI)
					.NotEmpty().WithMessage("GIAI Code Must Be Set For Internally Loaned Items")
					.When(p => p.LoanStatus == PackLoanStatusEnum.LoanedInInternal);

				// The 20-character cap applies to every user code; the pattern then depends on the
				// system setting below.
				RuleFor(p => p.UserCode)
				   .Length(0, 20);

				// Exactly one of this rule and the next applies on each call, depending on whether
				// the UserCodeAllowSpace system setting is on. That setting is read through
				// GetSystemSettingBoolean, not GetBooleanSetting.
				RuleFor(p => p.UserCode)
				  .Matches(AlphaNumericRegExWithNumberingIncludingSpecialAndSpace)
				  .When(p => reader.GetSystemSettingBoolean(SystemSettingEnum.UserCodeAllowSpace));

				RuleFor(p => p.UserCode)
				  .Matches(AlphaNumericRegExWithNumberingIncludingSpecial)
				  .When(p => !reader.GetSystemSettingBoolean(SystemSettingEnum.UserCodeAllowSpace));

				// DefaultTransferPointId is a plain Guid, so Guid.Empty fails here.
				RuleFor(p => p.DefaultTransferPointId)
					.NotEmpty();

				// The activity lookup is skipped for Guid.Empty, so a missing transfer point
				// yields only the NotEmpty error above.
				RuleFor(p => p.DefaultTransferPointId)
					.Must(id => lookupValidator.IsTransferPointActive(id))
					.WithMessage(InActiveItemMsg)
					.When(p => p.DefaultTransferPointId != Guid.Empty);

				RuleFor(p => p.PackSterileMethodId)
					.Must(id => lookupValidator.IsPackSterileMethodActive(id.Value))
					.WithMessage(InActiveItemMsg)
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.PackSterileMethodId.HasValue);

				RuleFor(p => p.SecondarySterileMethodId)
					.Must(id => lookupValidator.IsPackSterileMethodActive(id.Value))
					.WithMessage(InActiveItemMsg)
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.SecondarySterileMethodId.HasValue);


				// NotNull only demands that a value be present; unlike NotEmpty it does not reject
				// a default value.
				RuleFor(p => p.PackAutoclaveProgramTypeId)
					.NotNull()
					.When(p => reader.GetBooleanSetting(SettingEnum.RequiredFieldAutoclaveProgram));

				RuleFor(p => p.PackWasherProgramTypeId)
					.NotNull()
					.When(p => reader.GetBooleanSetting(SettingEnum.RequiredFieldWasherProgram));

				// The upper bound of 99999999 applies only to instrumentation items. A null Temp
				// passes, because comparison validators skip null.
				RuleFor(p => p.Temp)
					.LessThanOrEqualTo(99999999)
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId));

				RuleFor(p => p.PackCategoryId)
					.Must(id => lookupValidator.IsPackCategoryActive(id.Value))
					.WithMessage(InActiveItemMsg)
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.PackCategoryId.HasValue);

                RuleFor(p => p.Description)
                    .NotEmpty();

                // The injected length validator runs only on a non-empty description, so an empty
                // one reports only the NotEmpty failure above.
                RuleFor(p => p.Description)
                    .SetValidator(packDescriptionLengthValidator).When(p => !string.IsNullOrEmpty(p.Description));


                // Quality control numbers are capped at 12 characters for instrumentation items;
                // whether they are required is decided in the settings region.
                RuleFor(p => p.QualityControl)
					.Length(0, 12)
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId));

				// Size ids follow the subtype pattern without the required rule here. Requiring a
				// size depends on RequiredFieldItemSize and is declared in the settings region.
				RuleFor(p => p.InstrumentPackItemSizeId)
					.Must(id => lookupValidator.IsInstrumentPackItemSizeActive(id.Value))
					.WithMessage(InActiveItemMsg)
					.When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.InstrumentPackItemSizeId.HasValue);

				//InstrumentPackItemSizeId should be null if Pack Item Type is not Instrumentation
				RuleFor(p => p.InstrumentPackItemSizeId)
					.Must(id => !id.HasValue)
					.When(p => p.PackItemTypeId != Guid.Empty && !packItemService.IsInstrumentationPackItem(p.PackItemTypeId));

				RuleFor(p => p.LimitedUsePackItemSizeId)
					.Must(id => lookupValidator.IsLimitedUsePackItemSizeActive(id.Value))
					.WithMessage(InActiveItemMsg)
					.When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsLimitedUsePackItem(p.PackItemTypeId) && p.LimitedUsePackItemSizeId.HasValue);

				//LimitedUsePackItemSizeId should be null if Pack Item Type is not Limited
				RuleFor(p => p.LimitedUsePackItemSizeId)
					.Must(id => !id.HasValue)
					.When(p => p.PackItemTypeId != Guid.Empty && !packItemService.IsLimitedUsePackItem(p.PackItemTypeId));

				RuleFor(p => p.ImplantPackItemSizeId)
					.Must(id => lookupValidator.IsImplantPackItemSizeActive(id.Value))
					.WithMessage(InActiveItemMsg)
					.When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsImplantPackItem(p.PackItemTypeId) && p.ImplantPackItemSizeId.HasValue);

				//ImplantPackItemSizeId should be null if Pack Item Type is not Implant
				RuleFor(p => p.ImplantPackItemSizeId)
					.Must(id => !id.HasValue)
					.When(p => p.PackItemTypeId != Guid.Empty && !packItemService.IsImplantPackItem(p.PackItemTypeId));

				RuleFor(p => p.PackManualWashMethodId)
					.Must(id => lookupValidator.IsPackWashMethodActive(id.Value))
					.WithMessage(InActiveItemMsg)
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.PackManualWashMethodId.HasValue);

				RuleFor(p => p.PackMachineWashMethodId)
					.Must(id => lookupValidator.IsPackWashMethodActive(id.Value))
					.WithMessage(InActiveItemMsg)
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.PackMachineWashMethodId.HasValue);

				RuleFor(p => p.PackUltrasonicWashMethodId)
					.Must(id => lookupValidator.IsPackWashMethodActive(id.Value))
					.WithMessage(InActiveItemMsg)
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.PackUltrasonicWashMethodId.HasValue);

				RuleFor(p => p.PackSkillLevelId)
					.Must(id => lookupValidator.IsPackSkillLevelActive(id.Value))
					.WithMessage(InActiveItemMsg)
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.PackSkillLevelId.HasValue);

				RuleFor(p => p.PackManufacturerId)
					.Must(id => lookupValidator.IsPackManufacturerActive(id.Value))
					.WithMessage(InActiveItemMsg)
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.PackManufacturerId.HasValue);

				RuleFor(p => p.PackModelId)
					.Must(id => lookupValidator.IsPackModelActive(id.Value))
					.WithMessage(InActiveItemMsg)
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.PackModelId.HasValue);

				// The 64-character serial number cap holds for every item type.
				RuleFor(p => p.SerialNumber)
					.Length(0, 64);

				// Stock and tray SMV and cost values must lie between 0 and 100000000 inclusive,
				// and only instrumentation items are checked.
				RuleFor(p => p.StockSMV)
					.GreaterThanOrEqualTo(0).LessThanOrEqualTo(100000000)
                    .When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId));

                RuleFor(p => p.StockCost)
                  .GreaterThanOrEqualTo(0).LessThanOrEqualTo(100000000)
                  .When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId));

                RuleFor(p => p.SupplierId)
					.Must(id => lookupValidator.IsSupplierActive(id.Value))
					.WithMessage(InActiveItemMsg)
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.SupplierId.HasValue);

                RuleFor(p => p.PackRatingId)
                    .Must(id => lookupValidator.IsPackRatingActive(id.Value))
                    .WithMessage(InActiveItemMsg)
                    .When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) && p.PackRatingId.HasValue);

                RuleFor(p => p.TraySMV)
					.GreaterThanOrEqualTo(0).LessThanOrEqualTo(100000000)
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId));

				RuleFor(p => p.TrayCost)
					.GreaterThanOrEqualTo(0).LessThanOrEqualTo(100000000)
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId));

				// ComplexityRating must be within 0 to 100 inclusive for every item type.
				RuleFor(p => p.ComplexityRating)
					.InclusiveBetween(0, 100);

                #region Validate if System Settings is Set

                // Each rule in this region makes a field mandatory only while its named setting is
                // true. Most of them also apply only to instrumentation items.
                RuleFor(p => p.SpecialityId)
                    .NotEmpty()
                    .When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
                            reader.GetBooleanSetting(SettingEnum.RequiredFieldSpeciality));

                // Templates are exempt from the required user code setting, as they are from the
                // GIAI one.
                RuleFor(p => p.UserCode)
                    .NotEmpty()
                    .When(p => !p.IsTemplate && reader.GetBooleanSetting(SettingEnum.RequiredFieldUserCode));

				RuleFor(p => p.QualityControl)
					.NotEmpty()
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
							   reader.GetBooleanSetting(SettingEnum.RequiredFieldQualityControlNo));

				RuleFor(p => p.PackSterileMethodId)
					.NotEmpty()
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
							  reader.GetBooleanSetting(SettingEnum.RequiredFieldSterileMethod));

				RuleFor(p => p.Temp)
					.NotEmpty()
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
							   reader.GetBooleanSetting(SettingEnum.RequiredFieldTemperature));

				// One RequiredFieldItemSize setting drives the size requirement for all three item
				// families, each matched against its own size field.
				RuleFor(p => p.InstrumentPackItemSizeId)
					.NotEmpty()
					.When(p => p.PackItemTypeId != Guid.Empty &&
                              packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
							  reader.GetBooleanSetting(SettingEnum.RequiredFieldItemSize));

				RuleFor(p => p.LimitedUsePackItemSizeId)
					.NotEmpty()
					.When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsLimitedUsePackItem(p.PackItemTypeId)
							  && reader.GetBooleanSetting(SettingEnum.RequiredFieldItemSize));

				RuleFor(p => p.ImplantPackItemSizeId)
					.NotEmpty()
					.When(p => p.PackItemTypeId != Guid.Empty && packItemService.IsImplantPackItem(p.PackItemTypeId)
							  && reader.GetBooleanSetting(SettingEnum.RequiredFieldItemSize));

				RuleFor(p => p.TraySMV)
					.NotEmpty()
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
							  reader.GetBooleanSetting(SettingEnum.RequiredFieldPackSMV));

				RuleFor(p => p.TrayCost)
					.NotEmpty()
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
							  reader.GetBooleanSetting(SettingEnum.RequiredFieldPackCost));

				RuleFor(p => p.PackCategoryId)
					.NotEmpty()
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
							  reader.GetBooleanSetting(SettingEnum.RequiredFieldCategory));

				RuleFor(p => p.PackSkillLevelId)
					.NotEmpty()
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
							  reader.GetBooleanSetting(SettingEnum.RequiredFieldSkillLevel));

				// The setting only demands a weight. The next rule, for any item type, rejects a
				// present weight of zero or below.
				RuleFor(p => p.Weight)
					.NotEmpty()
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
							  reader.GetBooleanSetting(SettingEnum.RequiredFieldWeight));

				RuleFor(p => p.Weight)
					.GreaterThan(0m)
					.When(p => p.Weight.HasValue);

				// RequiredFieldWashMethod requires all three wash method ids (manual, machine and
				// ultrasonic) at once.
				RuleFor(p => p.PackManualWashMethodId)
					.NotEmpty()
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
							  reader.GetBooleanSetting(SettingEnum.RequiredFieldWashMethod));

				RuleFor(p => p.PackMachineWashMethodId)
					.NotEmpty()
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
							  reader.GetBooleanSetting(SettingEnum.RequiredFieldWashMethod));

				RuleFor(p => p.PackUltrasonicWashMethodId)
					.NotEmpty()
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
							  reader.GetBooleanSetting(SettingEnum.RequiredFieldWashMethod));				

				// Unlike most rules in this region, this one is not limited to instrumentation
				// items.
				RuleFor(p => p.IsPackingSkipped)
					.NotEmpty()
					.When(p => reader.GetBooleanSetting(SettingEnum.RequiredFieldSkipPacking));

				RuleFor(p => p.IsCEMarkPrinted)
					.NotEmpty()
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
						      reader.GetBooleanSetting(SettingEnum.RequiredFieldPrintCEMark));

				RuleFor(p => p.IsPatientIdRequired)
					.NotEmpty()
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
							  reader.GetBooleanSetting(SettingEnum.RequiredFieldRecordPatientID));

				RuleFor(p => p.NoOfCheckLists)
					.NotEmpty()
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
							  reader.GetBooleanSetting(SettingEnum.RequiredFieldCheckList));

				RuleFor(p => p.NoOfMainLabels)
					.NotEmpty()
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
							  reader.GetBooleanSetting(SettingEnum.RequiredFieldMainLabels));

				RuleFor(p => p.NoOfSecondaryLabels)
					.NotEmpty()
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
							  reader.GetBooleanSetting(SettingEnum.RequiredFieldSecondaryLabels));

				RuleFor(p => p.NoOfHeavyLabels)
					.NotEmpty()
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
							  reader.GetBooleanSetting(SettingEnum.RequiredFieldNoOfHeavyLabels));

				RuleFor(p => p.NoOfPriorityLabels)
					.NotEmpty()
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
							  reader.GetBooleanSetting(SettingEnum.RequiredFieldNoOfPriorityLabels));

				RuleFor(p => p.NoOfMissingItemsLabels)
					.NotEmpty()
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
							  reader.GetBooleanSetting(SettingEnum.RequiredFieldNoOfMissingItemsLabels));

				RuleFor(p => p.NoOfFreeFormatLabels)
					.NotEmpty()
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
							  reader.GetBooleanSetting(SettingEnum.RequiredFieldNoOfFreeFormatLabels));

				// A free-format label text that is not blank requires a positive label count,
				// independent of any setting.
				RuleFor(p => p.NoOfFreeFormatLabels)
					.NotEmpty()
					.GreaterThan(0)
					.When(p => !string.IsNullOrWhiteSpace(p.FreeFormatLabel));

				// GreaterThan skips a null count, so when heavy labels are to be printed, only the
				// settings rule above can demand a value.
				RuleFor(p => p.NoOfHeavyLabels)
					.GreaterThan(0)
					.When(p => p.PrintHeavyLabel);

				RuleFor(p => p.PackRatingId)
					.NotEmpty()
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId) &&
							  reader.GetBooleanSetting(SettingEnum.RequiredFieldRating));

				// Wash area and IAP inspection flags are required for limited-use items and for
				// any trackable item, while the matching setting is on.
				RuleFor(p => p.MustInspectWashArea)
					.NotEmpty()
					.When(p => (packItemService.IsLimitedUsePackItem(p.PackItemTypeId) || p.IsTrackable) &&
							   reader.GetBooleanSetting(SettingEnum.RequiredFieldInspectWashArea));

				RuleFor(p => p.MustInspectIAP)
					.NotEmpty()
					.When(p => (packItemService.IsLimitedUsePackItem(p.PackItemTypeId) || p.IsTrackable) &&
							   reader.GetBooleanSetting(SettingEnum.RequiredFieldInspectIAP));

				// Both flags must be present before this applies: when packing is skipped,
				// MustInspectIAP has to be false.
				RuleFor(p => p.MustInspectIAP)
					.Equal(p => false)
					.When(p => p.MustInspectIAP.HasValue && p.IsPackingSkipped.HasValue && p.IsPackingSkipped.Value)
					.WithMessage("You can't select 'Skip IAP' and 'Inspect after Packing'");

				// For non-trackable items MustSetCheckWashArea has to equal false.
				RuleFor(p => p.MustSetCheckWashArea)
					.Equal(p => false)
					.When(p => !p.IsTrackable)
					.WithMessage("Must Set Check In Wash Area Only Applies To Trackable Items'");

				#endregion

				// Comment elements are validated only for instrumentation items, while alert
				// elements are always validated. Both child validators are created once, at
				// construction.
				RuleForEach(p => p.Comments)
					.SetValidator(new PackCommentValidator())
					.When(p => packItemService.IsInstrumentationPackItem(p.PackItemTypeId));

				RuleForEach(p => p.Alerts)
					.SetValidator(new PackAlertValidator());

                // When SLASetPriority is true, a breach time must be given and be above zero.
                RuleFor(p => p.SLABreachTime)
                    .NotEmpty()
                    .GreaterThan(0)
                    .When(p => p.SLASetPriority.HasValue && p.SLASetPriority.Value);

                // Only labels that are not whitespace are length-checked (1 to 80 characters), so
                // a whitespace-only label triggers neither this rule nor the count rule above.
                RuleFor(p => p.FreeFormatLabel)
                    .Length(1,80)
                    .When(p => !string.IsNullOrWhiteSpace(p.FreeFormatLabel));

                // Non-trackable items must carry no purchase date. Trackable items that are not
                // limited-use need one only when the setting requires it.
                RuleFor(p => p.PurchaseDate)
                    .Must(date => !date.HasValue).WithMessage("Purchase date not valid for Non Trackable Item")
                    .When(p => !p.IsTrackable);

                RuleFor(p => p.PurchaseDate)
                    .NotEmpty()
                    .When(p => reader.GetBooleanSetting(SettingEnum.RequiredFieldPurchaseDate)
                        && p.IsTrackable && !packItemService.IsLimitedUsePackItem(p.PackItemTypeId));

                // Together with the next rule this bounds a price to 0 through 100000 inclusive. A
                // null price passes both, because comparison validators skip null.
                RuleFor(p => p.PurchasePrice)
                    .LessThanOrEqualTo(100000).WithMessage("Purchase price must be less than 100,000");

                RuleFor(p => p.PurchasePrice)
                    .GreaterThanOrEqualTo(0).WithMessage("Purchase price must be greater than 0");

                // As with the purchase date, non-trackable items must leave the price null.
                RuleFor(p => p.PurchasePrice)
                    .Must(price => !price.HasValue).WithMessage("Purchase price not valid for non trackable item")
                    .When(p => !p.IsTrackable);

                RuleFor(p => p.PurchasePrice)
                    .NotEmpty()
                    .When(p => reader.GetBooleanSetting(SettingEnum.RequiredFieldPurchasePrice)
                        && p.IsTrackable && !packItemService.IsLimitedUsePackItem(p.PackItemTypeId));

                // The three scope recording flags are required only when the wash area scope check
                // setting is on and the service reports a present, non-empty instrument subtype id
                // as a scope type.
                RuleFor(p => p.IsRecordValve)
                    .NotEmpty().WithMessage("Record Value Seperation Must Be Set For Scope")
                    .When(p => reader.GetBooleanSetting(SettingEnum.EnableWashAreaScopeCheck)
                        && p.InstrumentPackItemTypeId.HasValue &&
                        p.InstrumentPackItemTypeId != Guid.Empty
                        && packItemService.IsInstrumentationPackTypeScope(p.InstrumentPackItemTypeId));

                RuleFor(p => p.IsRecordLeak)
                    .NotEmpty().WithMessage("Record Leak Test Must Be Set For Scope")
                    .When(p => reader.GetBooleanSetting(SettingEnum.EnableWashAreaScopeCheck) &&
                        p.InstrumentPackItemTypeId.HasValue &&
                        p.InstrumentPackItemTypeId != Guid.Empty && packItemService.IsInstrumentationPackTypeScope(p.InstrumentPackItemTypeId));

                RuleFor(p => p.IsRecordInspection)
                    .NotEmpty().WithMessage("Record Visual Inspection Must Be Set For Scope")
                    .When(p => reader.GetBooleanSetting(SettingEnum.EnableWashAreaScopeCheck) &&
                        p.InstrumentPackItemTypeId.HasValue &&
                        p.InstrumentPackItemTypeId != Guid.Empty && packItemService.IsInstrumentationPackTypeScope(p.InstrumentPackItemTypeId));

                // The When applies to both NotEqual checks. If GIAI and UserCode hold the same
                // text, this rule and the UserCode rule below each report an error, giving two
                // messages.
                RuleFor(p => p.GIAI)
                    .NotEqual(p => p.UniqueCode).WithMessage("GIAI Must Not Be The Same As Item Code")
					.NotEqual(p => p.UserCode).WithMessage("GIAI Must Not Be The Same As User Code")
                    .When(p => !string.IsNullOrEmpty(p.GIAI));

                RuleFor(p => p.UserCode)
                    .NotEqual(p => p.UniqueCode).WithMessage("User Code Must Not Be The Same As Item Code")
					.NotEqual(p => p.GIAI).WithMessage("User Code Must Not Be The Same As GIAI")
                    .When(p => !string.IsNullOrEmpty(p.UserCode));

				// FlagCycle must be 1 to 99999, checked only for limited-use items whose PackId is
				// still Guid.Empty.
				RuleFor(p => p.FlagCycle)
					.InclusiveBetween(1, 99999)
					.When(p => p.PackId.Equals(Guid.Empty) &&
							   p.PackItemTypeId != Guid.Empty && 
							   packItemService.IsLimitedUsePackItem(p.PackItemTypeId));

				// Under the same empty-PackId condition, limited-use and implant items need a flag
				// message of 1 to 80 characters.
				RuleFor(a => a.FlagMessage)
					.NotEmpty().Length(1,80)
					.When(p => p.PackId.Equals(Guid.Empty) &&
							   p.PackItemTypeId != Guid.Empty && 
							  (packItemService.IsLimitedUsePackItem(p.PackItemTypeId) || packItemService.IsImplantPackItem(p.PackItemTypeId)));

				// The injected GIAI and user code validators run last in this set, and only on
				// non-empty values.
				RuleFor(p => p.GIAI)
					.SetValidator(packGIAICodeValidator)
					.When(p => !string.IsNullOrEmpty(p.GIAI));

				RuleFor(p => p.UserCode)
					.SetValidator(packUserCodeValidator)
					.When(p => !string.IsNullOrEmpty(p.UserCode));
			});

            // From here on the rules sit in the default rule set, so a call limited to the Basic
            // set skips them.
            RuleFor(p => p.SLAPeriod)
                .NotNull()
                .WithMessage("SLA Period Must Be Set If Priority Period Is Set")
                .When(p => p.SLAPriorityPeriod.HasValue);

            // The When limits this to cases where both periods are present. The comparison is
            // strict: a priority period of 4 with an SLA period of 4 fails, while 3 passes.
            RuleFor(p => p.SLAPriorityPeriod.Value)
                .LessThan(p => p.SLAPeriod.Value)
                .WithMessage("SLA Priority Period Must Be Less Then SLA Period")
                .When(p => p.SLAPriorityPeriod.HasValue && p.SLAPeriod.HasValue);

			#region Version Control

            // Every pack needs an owner site, whatever its version state.
            RuleFor(p => p.OwnerSiteId)
                .NotEmpty().WithMessage("Owner Site Must Be Specified");

			// A record with a PackId but an empty Id must name the version it is based on. A
			// record whose PackId is empty must leave BasedOnVersionNo null.
			RuleFor(p => p.BasedOnVersionNo)
				.NotEmpty()
				.When(p => p.PackId != Guid.Empty && p.Id == Guid.Empty);

			// The predicate reads the property from the parent object instead of the passed value;
			// both refer to BasedOnVersionNo.
			RuleFor(p => p.BasedOnVersionNo)
			   .Must((p, v) => !p.BasedOnVersionNo.HasValue).When(p => p.PackId == Guid.Empty);

			// The requester, implementer and reason are required only when PackId is set, Id is
			// empty and IsEditingPackItems is true. When PackId is empty, each must be null or
			// empty.
			RuleFor(p => p.ChangeRequestedBy)
				.NotEmpty()
				.When(p => p.PackId != Guid.Empty && p.Id == Guid.Empty && p.IsEditingPackItems);

			RuleFor(p => p.ChangeRequestedBy)
				.Must((p, u) => string.IsNullOrEmpty(p.ChangeRequestedBy)).When(p => p.PackId == Guid.Empty);

			// The 50-character cap applies whether or not the field is required.
			RuleFor(p => p.ChangeRequestedBy)
				.Length(0, 50);

			RuleFor(p => p.ChangeImplementedBy)
				.NotEmpty()
				.When(p => p.PackId != Guid.Empty && p.Id == Guid.Empty && p.IsEditingPackItems);

			RuleFor(p => p.ChangeImplementedBy)
			.Must((p, u) => string.IsNullOrEmpty(p.ChangeImplementedBy)).When(p => p.PackId == Guid.Empty);

			RuleFor(p => p.ChangeImplementedBy)
				.Length(0, 50);

			RuleFor(p => p.ChangeReason)
				.NotEmpty()
				.When(p => p.PackId != Guid.Empty && p.Id == Guid.Empty && p.IsEditingPackItems);

			RuleFor(p => p.ChangeReason)
			.Must((p, r) => string.IsNullOrEmpty(p.ChangeReason)).When(p => p.PackId == Guid.Empty);

			// The change reason allows up to 250 characters, against 50 for the two name fields.
			RuleFor(p => p.ChangeReason)
				.Length(0, 250);

			#endregion
		}
    }
}
