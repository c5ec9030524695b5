/*
 * Drives the inventory validators for packs, stock, alerts, decontamination, non-conformance and
 * pack item actions through Run.All against DTOs built in each test. Collaborators are replaced by
 * local fakes that tests configure to control each validator's answers. InventoryCheck returns a
 * fixed verdict. Lookups reports one named lookup as inactive. PackTypes reports a chosen pack
 * item type. Settings carries site and system flags. The helpers BulkValidator and PackValidator
 * supply passing defaults, so a test only names the collaborator it changes. Pack() and Stock()
 * build DTOs that pass with those defaults, letting tests alter one field and attribute any
 * failure to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.Validation;
using SyvaVan.Common.Validation.Inventory;
using SyvaVan.Common.Validation.Inventory.CustomValidation;
using SyvaVan.Common.Validation.Inventory.Services;
using Xunit;

namespace SyvaVan.Tests.Common
{
	public class InventoryValidationTests
	{
		/// <summary>
		/// One fake stands in for every injected code and description checker. Tests choose Pass()
		/// or Fail() per constructor argument, so the user code checker can fail while the
		/// description checker passes, for example.
		/// </summary>
		private sealed class InventoryCheck : Check, IPackDescriptionLengthValidator, IPackUserCodeValidator, IPackGIAICodeValidator, IDuplicatePackDescriptionLengthValidator,
			INonConformanceLogNumberValidator, IPackItemGIAICodeValidator, IStockUserCodeValidator, IStockDescriptionLengthValidator
		{
			public InventoryCheck(Func<object, bool> isValid) : base(isValid) { }
		}

		private static InventoryCheck Pass() => new InventoryCheck(v => true);
		private static InventoryCheck Fail() => new InventoryCheck(v => false);

		/// <summary>Answers every lookup as active except the one named in Inactive.</summary>
		private sealed class Lookups : ILookupValidator
		{
			/// <summary>
			/// Left null, it matches no lookup name, so every lookup reports active. Both sterile
			/// method lookups share "PackSterileMethod", and all three wash methods share
			/// "PackWashMethod".
			/// </summary>
			public string Inactive;
			private bool Active(string lookup) => lookup != Inactive;
			public bool IsPackItemTypeActive(Guid id) => Active("PackItemType");
			public bool IsInstrumentPackItemTypeActive(Guid id) => Active("InstrumentPackItemType");
			public bool IsLimitedUsePackItemTypeActive(Guid id) => Active("LimitedUsePackItemType");
			public bool IsImplantPackItemTypeActive(Guid id) => Active("ImplantPackItemType");
			public bool IsPackSpecialityActive(Guid id) => Active("PackSpeciality");
			public bool IsPackGroupActive(Guid id) => Active("PackGroup");
			public bool IsTransferPointActive(Guid id) => Active("TransferPoint");
			public bool IsInstrumentPackItemSizeActive(Guid id) => Active("InstrumentPackItemSize");
			public bool IsLimitedUsePackItemSizeActive(Guid id) => Active("LimitedUsePackItemSize");
			public bool IsImplantPackItemSizeActive(Guid id) => Active("ImplantPackItemSize");
			public bool IsPackManufacturerActive(Guid id) => Active("PackManufacturer");
			public bool IsPackModelActive(Guid id) => Active("PackModel");
			public bool IsPackCategoryActive(Guid id) => Active("PackCategory");
			public bool IsPackSterileMethodActive(Guid id) => Active("PackSterileMethod");
			public bool IsPackWashMethodActive(Guid id) => Active("PackWashMethod");
			public bool IsPackRatingActive(Guid id) => Active("PackRating");
			public bool IsPackSkillLevelActive(Guid id) => Active("PackSkillLevel");
			public bool IsSupplierActive(Guid id) => Active("Supplier");
		}

		/// <summary>Answers the pack item type questions from its fields.</summary>
		private sealed class PackTypes : IPackItemTypeService
		{
			/// <summary>
			/// All four default to false, so new PackTypes() reports the pack as none of the types.
			/// </summary>
			public bool Instrument, Limited, Implant, Scope;
			public bool IsInstrumentationPackItem(Guid? id) => Instrument;
			public bool IsLimitedUsePackItem(Guid? id) => Limited;
			public bool IsImplantPackItem(Guid? id) => Implant;
			public bool IsInstrumentationPackTypeScope(Guid? id) => Scope;
		}

		private static PackBulkUpdateValidator BulkValidator(Lookups lookups = null, Settings settings = null, InventoryCheck description = null)
		{
			// A fresh PackTypes with every answer false is always passed, so bulk tests never
			// depend on the pack item type.
			return new PackBulkUpdateValidator(settings ?? new Settings(), lookups ?? new Lookups(), new PackTypes(), description ?? Pass());
		}

		private static void InactiveBulkLookupFails(InventoryPackFullDTO dto, string lookup, string property)
		{
			// The all-active run must pass first, so the failure that follows can only come from
			// the one inactive lookup. Assert.Single then rules out side errors on other
			// properties.
			Run.All(BulkValidator(), dto).Passes();
			var result = Run.All(BulkValidator(new Lookups { Inactive = lookup }), dto);
			result.Fails(property);
			Assert.Single(result.Errors);
		}

		[Fact]
		public void Bulk_update_rejects_each_inactive_lookup()
		{
			InactiveBulkLookupFails(new InventoryPackFullDTO { SpecialityId = Guid.NewGuid() }, "PackSpeciality", "SpecialityId");
			InactiveBulkLookupFails(new InventoryPackFullDTO { PackGroupId = Guid.NewGuid() }, "PackGroup", "PackGroupId");
			InactiveBulkLookupFails(new InventoryPackFullDTO { PackSterileMethodId = Guid.NewGuid() }, "PackSterileMethod", "PackSterileMethodId");
			InactiveBulkLookupFails(new InventoryPackFullDTO { SecondarySterileMethodId = Guid.NewGuid() }, "PackSterileMethod", "SecondarySterileMethodId");
			InactiveBulkLookupFails(new InventoryPackFullDTO { PackCategoryId = Guid.NewGuid() }, "PackCategory", "PackCategoryId");
			InactiveBulkLookupFails(new InventoryPackFullDTO { PackMachineWashMethodId = Guid.NewGuid() }, "PackWashMethod", "PackMachineWashMethodId");
			InactiveBulkLookupFails(new InventoryPackFullDTO { PackManualWashMethodId = Guid.NewGuid() }, "PackWashMethod", "PackManualWashMethodId");
			InactiveBulkLookupFails(new InventoryPackFullDTO { PackUltrasonicWashMethodId = Guid.NewGuid() }, "PackWashMethod", "PackUltrasonicWashMethodId");
			InactiveBulkLookupFails(new InventoryPackFullDTO { PackSkillLevelId = Guid.NewGuid() }, "PackSkillLevel", "PackSkillLevelId");
			InactiveBulkLookupFails(new InventoryPackFullDTO { PackManufacturerId = Guid.NewGuid() }, "PackManufacturer", "PackManufacturerId");
			InactiveBulkLookupFails(new InventoryPackFullDTO { PackModelId = Guid.NewGuid() }, "PackModel", "PackModelId");
			InactiveBulkLookupFails(new InventoryPackFullDTO { DefaultTransferPointId = Guid.NewGuid() }, "TransferPoint", "DefaultTransferPointId");
			InactiveBulkLookupFails(new InventoryPackFullDTO { PackRatingId = Guid.NewGuid() }, "PackRating", "PackRatingId");
		}

		[Fact]
		public void Bulk_update_removal_skips_active_check_and_needs_no_new_value()
		{
			// The removal flag suppresses the "must be active" error even though the speciality is
			// inactive. SpecialityId still fails because a value is given alongside the removal.
			var result = Run.All(BulkValidator(new Lookups { Inactive = "PackSpeciality" }), new InventoryPackFullDTO { IsRemoveSpeciality = true, SpecialityId = Guid.NewGuid() });
			Assert.DoesNotContain(result.Errors, e => e.ErrorMessage.Contains("must be active"));
			result.Fails("SpecialityId");

			var v = BulkValidator();
			Run.All(v, new InventoryPackFullDTO { IsRemoveCategory = true, PackCategoryId = Guid.NewGuid() }).Fails("PackCategoryId");
			Run.All(v, new InventoryPackFullDTO { IsRemoveManufacturer = true, PackManufacturerId = Guid.NewGuid() }).Fails("PackManufacturerId");
			Run.All(v, new InventoryPackFullDTO { IsRemoveModel = true, PackModelId = Guid.NewGuid() }).Fails("PackModelId");
			Run.All(v, new InventoryPackFullDTO { IsRemoveItemSize = true, InstrumentPackItemSizeId = Guid.NewGuid() }).Fails("InstrumentPackItemSizeId");
			Run.All(v, new InventoryPackFullDTO { IsRemoveSupplier = true, SupplierId = Guid.NewGuid() }).Fails("SupplierId");
			Run.All(v, new InventoryPackFullDTO { IsRemoveTheatreItemGroup = true, TheatreItemGroupId = Guid.NewGuid() }).Fails("TheatreItemGroupId");
			// Removal with no id supplied is the accepted form.
			Run.All(v, new InventoryPackFullDTO { IsRemoveSupplier = true }).Passes();
		}

		[Fact]
		public void Bulk_update_values_are_in_range()
		{
			var dto = new InventoryPackFullDTO
			{
				Weight = 0, Product = "AB-12", Temp = 100000000, QualityControl = new string('q', 13), SerialNumber = new string('s', 65),
				TraySMV = -1, TrayCost = 200000000, StockSMV = -1, StockCost = 200000000,
			};
			Run.All(BulkValidator(), dto).Fails("Weight", "Product", "Temp", "QualityControl", "SerialNumber", "TraySMV", "TrayCost", "StockSMV", "StockCost");

			// Boundary values that pass: weight 0.5, TraySMV 0, a negative temperature, and
			// TrayCost 100000000, which shows the cost cap is not below that figure.
			dto = new InventoryPackFullDTO { Weight = 0.5m, Product = "AB12", Temp = -5, TraySMV = 0, TrayCost = 100000000 };
			Run.All(BulkValidator(), dto).Passes();
		}

		[Fact]
		public void Bulk_update_description_is_checked_only_when_given_and_IAP_inspection_needs_packing()
		{
			// The description checker returns false, yet an empty DTO passes, so the checker runs
			// only when a description is present.
			Run.All(BulkValidator(description: Fail()), new InventoryPackFullDTO()).Passes();
			Run.All(BulkValidator(description: Fail()), new InventoryPackFullDTO { Description = "Hip set" }).Fails("Description");

			var dto = new InventoryPackFullDTO { MustInspectIAP = true, IsPackingSkipped = true };
			Run.All(BulkValidator(), dto).Says("You can't select 'Skip IAP' and 'Inspect after Packing'");
			dto.IsPackingSkipped = false;
			Run.All(BulkValidator(), dto).Passes();
		}

		[Fact]
		public void Bulk_update_alerts_are_validated_each()
		{
			var dto = new InventoryPackFullDTO { Alerts = new List<PackAlertDTO> { new PackAlertDTO { FlagMessage = "", IsCycleTrigger = true } } };
			// Each alert in the collection is validated on its own, so the error's property name
			// carries a collection prefix. That is why only its ending is matched.
			Assert.Contains(Run.All(BulkValidator(), dto).Errors, e => e.PropertyName.EndsWith("FlagMessage"));
		}

		[Fact]
		public void Bulk_update_versioning_rules()
		{
			var settings = new Settings();
			settings.Flags[SettingEnum.EnableUpdateVersion] = true;
			var dto = new InventoryPackFullDTO { PackId = Guid.NewGuid(), Id = Guid.NewGuid() };
			// With EnableUpdateVersion on, giving both PackId and Id fails on Id. The same DTO
			// passes with default settings.
			Run.All(BulkValidator(settings: settings), dto).Fails("Id");
			Run.All(BulkValidator(), dto).Passes();

			dto = new InventoryPackFullDTO { PackId = Guid.NewGuid(), IsEditingPackItems = true };
			// With a PackId, IsEditingPackItems makes all four version-history fields required.
			Run.All(BulkValidator(), dto).Fails("BasedOnVersionNo", "ChangeRequestedBy", "ChangeImplementedBy", "ChangeReason");

			dto = new InventoryPackFullDTO { PackId = Guid.NewGuid(), BasedOnVersionNo = 2, ChangeRequestedBy = new string('r', 51), ChangeImplementedBy = "Bo", ChangeReason = new string('c', 51), IsEditingPackItems = true };
			var result = Run.All(BulkValidator(), dto);
			// ChangeRequestedBy and ChangeReason at 51 characters are over the bulk limit, while
			// the short implementer and version number pass. Exactly two errors confirm nothing
			// else fires.
			result.Fails("ChangeRequestedBy", "ChangeReason");
			Assert.Equal(2, result.Errors.Count);

			dto = new InventoryPackFullDTO { BasedOnVersionNo = 2, ChangeRequestedBy = "Al", ChangeImplementedBy = "Bo", ChangeReason = "Fix" };
			// Without a PackId, supplying any version-history values fails all four fields, the
			// reverse of the case above.
			Run.All(BulkValidator(), dto).Fails("BasedOnVersionNo", "ChangeRequestedBy", "ChangeImplementedBy", "ChangeReason");
		}

		[Fact]
		public void Stock_reference_and_serial_bulk_values_are_8_to_16_letters_and_digits()
		{
			var v = new BulkUpdateValidator();
			// Eight characters mixing letters and digits pass, and a null serial number is not
			// checked.
			Run.All(v, new StockUpdateChangesDTO { ReferenceNo = "ABC12345", SerialNumber = null }).Passes();
			// "ABCDEFGH" has the right length but no digits, and "A123456" has only seven
			// characters, so both fail.
			Run.All(v, new StockUpdateChangesDTO { ReferenceNo = "ABCDEFGH", SerialNumber = "A123456" }).Fails("ReferenceNo", "SerialNumber");
		}

		[Fact]
		public void Alert_update_values_are_in_range_and_expiring_alerts_need_a_date()
		{
			var v = new AlertUpdateValidator();
			// Each value is one step outside its range. IsExpirable without a FlagMessageExpiry
			// fails that field, and the year-1700 trigger date is rejected.
			Run.All(v, new AlertUpdateFullDTO { Message = new string('m', 256), FlagFirstCycle = 100000, FlagNextCycle = -1, FlagOccurence = 100000, IsExpirable = true, TriggerDate = new DateTime(1700, 1, 1) }).Fails("Message", "FlagFirstCycle", "FlagNextCycle", "FlagOccurence", "FlagMessageExpiry", "TriggerDate");

			Run.All(v, new AlertUpdateFullDTO { IsExpirable = true, FlagMessageExpiry = DateTime.Today }).Passes();
			// The lock rule fires when IsExpirable is explicitly false. The next line leaves it
			// unset and passes, so the unset default does not trigger it here.
			Run.All(v, new AlertUpdateFullDTO { IsExpirable = false, IsLockedWhenMsgRead = true, IsRecurringEvent = true }).Says("A recurring event with no expiry date can not be locked");
			Run.All(v, new AlertUpdateFullDTO { IsLockedWhenMsgRead = true, IsRecurringEvent = true }).Passes();
		}

		[Fact]
		public void Pack_alert_rules()
		{
			var v = new PackAlertValidator();
			// An expirable alert without FlagMessageExpiry fails, as do a 100000 flag cycle and an
			// empty message.
			Run.All(v, new PackAlertDTO { FlagMessage = "", IsCycleTrigger = true, FlagCycle = 100000, IsExpirable = true }).Fails("FlagMessage", "FlagCycle", "FlagMessageExpiry");

			// Unlike AlertUpdateValidator, PackAlertValidator raises the lock message without
			// IsExpirable being set to false.
			Run.All(v, new PackAlertDTO { FlagMessage = "Check", IsCycleTrigger = true, IsLockedWhenMsgRead = true, IsRecurringEvent = true }).Says("A recurring event with no expiry date can not be locked");
			// A date-triggered alert, with IsCycleTrigger false, needs a TriggerDate.
			Run.All(v, new PackAlertDTO { FlagMessage = "Check", IsCycleTrigger = false }).Fails("TriggerDate");
			Run.All(v, new PackAlertDTO { FlagMessage = "Check", IsCycleTrigger = false, TriggerDate = DateTime.Today }).Passes();
		}

		[Fact]
		public void Reactivated_cycle_alert_needs_next_cycle_not_below_current_lot()
		{
			const string message = "If you are reactivating an alert then you must set next flag cycle";
			var v = new PackAlertValidator();
			// Reactivating means OriginalyInactive and IsActiveEvent are both set. The current lot
			// is 20 and the first cycle is 10, so with no next cycle the message appears.
			var dto = new PackAlertDTO { FlagMessage = "Check", IsCycleTrigger = true, OriginalyInactive = true, IsActiveEvent = true, PackCurrentLotNumber = 20, FlagFirstCycle = 10 };
			Run.All(v, dto).Says(message);
			dto.FlagNextCycle = 19;
			// A next cycle of 19 is below the current lot 20, so it still fails. At 20 it passes,
			// showing the bound is inclusive.
			Run.All(v, dto).Says(message);
			dto.FlagNextCycle = 20;
			Run.All(v, dto).Passes();
			dto.FlagNextCycle = null;
			dto.FlagFirstCycle = 20;
			// With no next cycle, a first cycle equal to the current lot (20) satisfies the rule
			// instead.
			Run.All(v, dto).Passes();
		}

		[Fact]
		public void Cycle_change_needs_start_new_number_and_reason()
		{
			// 101 characters is one past the reason limit. A missing start id and new cycle number
			// fail alongside it.
			Run.All(new CycleChangeValidator(), new CycleChangeDTO { Reason = new string('r', 101) }).Fails("CycleStartId", "CycleNoNew", "Reason");
			Run.All(new CycleChangeValidator(), new CycleChangeDTO { CycleStartId = Guid.NewGuid(), CycleNoNew = 12, Reason = "Reset" }).Passes();
		}

		[Fact]
		public void Decontamination_needs_consignee_and_reasons()
		{
			var multi = new DecontaminationMultiAddDTO { IsContaminationReasonRequired = true, IsContaminated = true, ContaminationTypeIds = new List<Guid>() };
			var result = Run.All(new DecontaminationMultiAddValidator(), multi);
			result.Says("Please select Consignee.");
			// The empty ContaminationTypeIds list is reported on ContaminationButton. The reason
			// fields fail because contamination is flagged as required and present.
			result.Fails("ContaminationReason", "DecontaminationReason", "ContaminationButton");

			var done = new DecontaminationMultiAddDTO { RepairServiceLocationId = Guid.NewGuid(), IsDecontaminated = true, ContaminationReason = "" };
			// For the multi-add DTO an empty ContaminationReason passes once decontaminated with a
			// consignee.
			Run.All(new DecontaminationMultiAddValidator(), done).Passes();

			var single = new DecontaminationDTO { IsDecontaminated = false, IsContaminated = true, IsAdhoc = true, Reference = new string('r', 61) };
			result = Run.All(new DecontaminationValidator(), single);
			result.Says("Please select Consignee.");
			result.Fails("DecontaminationReason");
			result.Says("At least one Contaminaton Type Must Be Selected");
			// In ad hoc mode an empty Description and a 61-character Reference fail. The single
			// DTO reports missing contamination types as a message, not on a named property.
			result.Fails("Description", "Reference");

			var plain = new DecontaminationDTO { RepairServiceLocationId = Guid.NewGuid(), IsDecontaminated = true, ContaminationReason = "" };
			// The single DTO differs from multi-add here. An empty-string reason fails, while
			// null, set next, passes.
			Run.All(new DecontaminationValidator(), plain).Fails("ContaminationReason");
			plain.ContaminationReason = null;
			Run.All(new DecontaminationValidator(), plain).Passes();
		}

		[Fact]
		public void Duplicate_pack_user_code_copies_and_description()
		{
			var settings = new Settings();
			var dto = new PackDuplicateOptionsDTO { Copies = 1 };
			Run.All(new DuplicatePackValidator(settings, Pass()), dto).Passes();

			settings.Flags[SettingEnum.RequiredFieldUserCode] = true;
			// RequiredFieldUserCode makes NewUserCode mandatory, and IsTemplate below lifts that
			// again.
			Run.All(new DuplicatePackValidator(settings, Pass()), dto).Fails("NewUserCode");
			dto.IsTemplate = true;
			Run.All(new DuplicatePackValidator(settings, Pass()), dto).Passes();

			dto = new PackDuplicateOptionsDTO { Copies = 10, NewUserCode = new string('u', 18), SuffixLength = 1 };
			var result = Run.All(new DuplicatePackValidator(new Settings(), Fail()), dto);
			// An 18-character code with a one-character suffix is not too long. The description
			// checker fails even though no Description is set, so this validator does not skip the
			// check when empty.
			result.SaysNot("Existing User Code plus suffix will be too long");
			// Ten copies fails, and Copies 0 below fails too, while the earlier value of 1 passed.
			result.Fails("Copies", "Description");

			dto.NewUserCode = new string('u', 19);
			dto.Copies = 0;
			result = Run.All(new DuplicatePackValidator(new Settings(), Pass()), dto);
			// At 19 characters plus a one-character suffix the combined code becomes too long.
			result.Says("Existing User Code plus suffix will be too long");
			result.Fails("Copies");
		}

		[Fact]
		public void Pack_lock_comment_and_small_pack_texts()
		{
			// Unlocking, with IsLocked false, needs a comment, and locking does not.
			Run.All(new LockPackValidator(), new PackLockUnlockDTO { IsLocked = false }).Fails("Comment");
			Run.All(new LockPackValidator(), new PackLockUnlockDTO { IsLocked = true }).Passes();

			// Each text is one character past its limit: 80 for comments, 50 for priority, 150 for
			// return and 250 for external decontamination.
			Run.All(new PackCommentValidator(), new PackCommentDTO { Text = new string('t', 81) }).Fails("Text");
			Run.All(new PackPriorityValidator(), new PackPriorityFullDTO { Comment = new string('c', 51) }).Fails("Comment");
			Run.All(new RepairServiceReturnValidator(), new PackReturnFromRepairServiceDTO { ReturnComment = new string('c', 151) }).Fails("ReturnComment");

			Run.All(new PackExternalDeconValidator(), new PackExternalDeconDTO { SendComment = new string('s', 251), ReturnComment = new string('r', 251) }).Fails("SendComment", "ReturnComment");
		}

		[Fact]
		public void Pack_extra_process_needs_action_unless_multi_select()
		{
			var v = new PackExtraProcessValidator();
			// With no action chosen the message appears. IsExtraProcessMultiSelect waives it on
			// the next line.
			Run.All(v, new PackExtraProcessDTO()).Says("Extra Process Must Be Entered");
			Run.All(v, new PackExtraProcessDTO { IsExtraProcessMultiSelect = true }).Passes();
			Run.All(v, new PackExtraProcessDTO { ExtraProcessActionId = Guid.NewGuid(), Comment = new string('c', 251) }).Fails("Comment");
		}

		[Fact]
		public void Pack_video_title_rules()
		{
			var v = new PackVideoValidator();
			Run.All(v, new VideoSaveDTO { Name = "clip.mp4" }).Passes();
			Run.All(v, new VideoSaveDTO { Name = "clip.mp4", Title = new string('t', 51) }).Fails("Title");
			// With an external URL, both an empty and a missing title give the same message. With
			// only a file name, no title is needed.
			Run.All(v, new VideoSaveDTO { ExternalUrl = "http://video", Title = "" }).Says("Title is required, if external URL");
			Run.All(v, new VideoSaveDTO { ExternalUrl = "http://video" }).Says("Title is required, if external URL");
			Run.All(v, new VideoSaveDTO { Note = new string('n', 251) }).Fails("Note");
		}

		[Fact]
		public void Repair_and_work_order_need_their_fields()
		{
			// A reason of a single space counts as missing, along with the absent location.
			Run.All(new RepairServiceValidator(), new PackSendToRepairServiceDTO { Reason = " " }).Fails("Reason", "RepairServiceLocationId");
			Run.All(new RepairServiceValidator(), new PackSendToRepairServiceDTO { Reason = "Blunt", RepairServiceLocationId = Guid.NewGuid() }).Passes();

			Run.All(new WorkOrderValidator(), new WorkOrderDTO { PackScannableCode = new string('p', 61) }).Fails("Quantity", "PackScannableCode", "TransferPointId");
			Run.All(new WorkOrderValidator(), new WorkOrderDTO { Quantity = 1, PackScannableCode = "P1", TransferPointId = Guid.NewGuid() }).Passes();
		}

		[Fact]
		public void Item_removal_needs_reason_quantity_and_location_for_repair()
		{
			var v = new PackItemActionRemoveValidator();
			// Removing all 4 of 4 removable items passes. The Missing type needs no repair
			// location.
			var dto = new PackItemActionRemoveDTO { Reason = "Bent", QuantityToRemove = 4, RemovableQuantity = 4, Type = RepairServiceTypeEnum.Missing };
			Run.All(v, dto).Passes();

			dto.QuantityToRemove = 5;
			// 5 exceeds RemovableQuantity and 0 is below the minimum, so both fail.
			Run.All(v, dto).Fails("QuantityToRemove");
			dto.QuantityToRemove = 0;
			Run.All(v, dto).Fails("QuantityToRemove");

			// The Service type requires a repair service location.
			Run.All(v, new PackItemActionRemoveDTO { Reason = "", QuantityToRemove = 1, RemovableQuantity = 1, Type = RepairServiceTypeEnum.Service }).Fails("Reason", "RepairServiceLocationId");

			// The edit validator also requires a location for the Repair type and caps the reason
			// below 151 characters.
			var edit = Run.All(new PackItemActionEditValidator(), new PackItemActionEditDTO { Reason = new string('r', 151), Type = RepairServiceTypeEnum.Repair });
			edit.Fails("Reason", "RepairServiceLocationId");
		}

		[Fact]
		public void Item_action_concession_rules()
		{
			var remove = new PackItemActionRemoveDTO { Reason = "Bent", QuantityToRemove = 1, RemovableQuantity = 1, PackConcession = new PackConcessionDTO { LockOnConcessionExpiryDate = true } };
			var result = Run.All(new PackItemActionRemoveValidator(), remove);
			// Lock-on-expiry without a ConcessionExpiryDate fails that nested property. Any
			// concession option without AllowConcession gives the continue-to-use message.
			result.Fails("PackConcession.ConcessionExpiryDate");
			result.Says("Continue To Use Under Concession Must Be Set If Other Concession Options Are Entered");

			remove.PackConcession = new PackConcessionDTO { ConcessionExpiryDate = DateTime.Today.AddDays(-1), Comment = "" };
			remove.AllowConcession = true;
			// A new concession dated yesterday breaks the today-or-later rule. An empty Comment is
			// reported as the who-agreed message.
			Run.All(new PackItemActionRemoveValidator(), remove).Says("Concession Expiry Date Must Be Equal To Or Greater Than Today", "Who Agreed Concession Must Be Entered, Up To 500 Characters Allowed");

			remove.PackConcession = new PackConcessionDTO { Id = Guid.NewGuid() };
			// With an Id set, the missing expiry date is not reported, only the missing agreement
			// comment.
			Run.All(new PackItemActionRemoveValidator(), remove).Says("Who Agreed Concession Must Be Entered, Up To 500 Characters Allowed");

			remove.PackConcession = new PackConcessionDTO { Id = Guid.NewGuid(), ConcessionExpiryDate = DateTime.Today.AddDays(-1), Comment = "Dr Who" };
			// A concession with an Id may carry yesterday's expiry date and still pass, so the
			// date rule applies only to new concessions.
			Run.All(new PackItemActionRemoveValidator(), remove).Passes();

			var edit = new PackItemActionEditDTO { Reason = "Bent", AllowConcession = true, PackConcession = new PackConcessionDTO { ConcessionExpiryDate = DateTime.Today.AddDays(-1), Comment = "" } };
			Run.All(new PackItemActionEditValidator(), edit).Says("Concession Expiry Date Must Be Equal To Or Greater Than Today", "Who Agreed Concession Must Be Entered, Up To 500 Characters Allowed");
			edit.PackConcession = new PackConcessionDTO { Id = Guid.NewGuid() };
			Run.All(new PackItemActionEditValidator(), edit).Says("Who Agreed Concession Must Be Entered, Up To 500 Characters Allowed");
			edit.PackConcession = new PackConcessionDTO { ConcessionExpiryDate = DateTime.Today.AddDays(-1), Comment = "" };
			edit.AllowConcession = false;
			// Dropping AllowConcession while concession details remain brings the continue-to-use
			// message back for edits too.
			Run.All(new PackItemActionEditValidator(), edit).Says("Continue To Use Under Concession Must Be Set If Other Concession Options Are Entered");
		}

		[Fact]
		public void Pack_item_GIAI_is_checked_on_item_lines_and_headers_need_a_header()
		{
			// A failing GIAI checker only matters on Item lines, and Blank lines pass with the
			// same checker.
			Run.All(new PackItemValidator(Fail()), new PackItemDTO { LineType = PackItemLineTypeEnum.Item }).Fails("GIAI");
			Run.All(new PackItemValidator(Fail()), new PackItemDTO { LineType = PackItemLineTypeEnum.Blank }).Passes();
			// Header lines need PackItemHeaderId even when the GIAI checker passes.
			Run.All(new PackItemValidator(Pass()), new PackItemDTO { LineType = PackItemLineTypeEnum.Header }).Fails("PackItemHeaderId");
			Run.All(new PackItemValidator(Pass()), new PackItemDTO { LineType = PackItemLineTypeEnum.Header, PackItemHeaderId = Guid.NewGuid() }).Passes();
		}

		[Fact]
		public void Non_conformance_comments_follow_their_options()
		{
			var v = new NonConformancePackValidator(Pass());
			// An empty DTO passes, so every rule in this test depends on an option being switched
			// on.
			Run.All(v, new NonConformancePackFullDTO()).Passes();

			var dto = new NonConformancePackFullDTO
			{
				IsInAdhocMode = true, AdhocCode = new string('a', 51), AdhocDescription = "",
				AllowConcession = true, ConcessionDetails = "", IsReinstated = true, ReinstateDetails = "",
				IsSignedOff = true, SignOffDetails = "", ReasonDetails = new string('r', 2001),
			};
			var result = Run.All(v, dto);
			// In ad hoc mode a 51-character code and an empty description fail. Each switched-on
			// option with an empty detail gives its comment message, and 2001 characters of
			// ReasonDetails is over the limit.
			result.Fails("AdhocCode", "AdhocDescription");
			result.Says("Comment Must Be Entered When Concession Allowed", "Comment Must Be Entered When Reinstated", "Comment Must Be Entered On Sign Off");
			result.Fails("ReasonDetails");
		}

		[Fact]
		public void Non_conformance_concession_and_target_dates()
		{
			var v = new NonConformancePackValidator(Pass());
			// The target-date rule is tested on a new record. The next case, not new, passes with
			// the same past date once the concession has an Id.
			var dto = new NonConformancePackFullDTO { IsNewNC = true, TargetDate = DateTime.Today.AddDays(-1) };
			// PackConcession is used without being assigned, so the DTO starts with a concession
			// object already present.
			dto.PackConcession.LockOnConcessionExpiryDate = true;
			var result = Run.All(v, dto);
			result.Fails("PackConcession.ConcessionExpiryDate");
			result.Says("Continue To Use Under Concession Must Be Set If Other Concession Options Are Entered", "Target Date Must Be Equal To Or Greater Than Today");

			dto = new NonConformancePackFullDTO { AllowConcession = true, ConcessionDetails = "Agreed", TargetDate = DateTime.Today.AddDays(-1) };
			dto.PackConcession.ConcessionExpiryDate = DateTime.Today.AddDays(-1);
			Run.All(v, dto).Says("Concession Expiry Date Must Be Equal To Or Greater Than Today");
			dto.PackConcession.Id = Guid.NewGuid();
			// Giving the concession an Id removes the past-expiry message. The remaining past
			// TargetDate is accepted because IsNewNC is false.
			Run.All(v, dto).Passes();

			// Concession details without AllowConcession give the continue-to-use message.
			Run.All(v, new NonConformancePackFullDTO { ConcessionDetails = "Agreed" }).Says("Continue To Use Under Concession Must Be Set If Other Concession Options Are Entered");
		}

		[Fact]
		public void Non_conformance_log_number_is_checked_only_for_new_records()
		{
			var v = new NonConformancePackValidator(Fail());
			// The log-number checker runs only when IsNewNC is set and UniqueCode is non-empty.
			Run.All(v, new NonConformancePackFullDTO { IsNewNC = true, UniqueCode = "NC1" }).Fails("UniqueCode");
			Run.All(v, new NonConformancePackFullDTO { IsNewNC = false, UniqueCode = "NC1" }).Passes();
			Run.All(v, new NonConformancePackFullDTO { IsNewNC = true, UniqueCode = "" }).Passes();
		}

		private static StockFullDTO Stock()
		{
			// Only the type id and description are set, which is the minimum StockValidator
			// accepts with default settings and passing checkers.
			return new StockFullDTO { ItemTypeId = Guid.NewGuid(), Description = "Scissors" };
		}

		[Fact]
		public void Stock_needs_type_description_and_in_range_values()
		{
			var v = new StockValidator(new Settings(), Pass(), Pass());
			Run.All(v, Stock()).Passes();

			var result = Run.All(v, new StockFullDTO
			{
				UserCode = new string('u', 31), ReferenceNo = new string('r', 13), SerialNumber = new string('s', 25),
				CasePrice = -1, Charge = -1, StockSMV = -1, ComplexityRating = 101,
			});
			// Each length is one past its limit: 30 for user code, 12 for reference, 24 for
			// serial. Negatives and a complexity of 101 are out of range.
			result.Fails("ItemTypeId", "Description", "UserCode", "ReferenceNo", "SerialNumber", "CasePrice", "Charge", "StockSMV", "ComplexityRating");
		}

		[Fact]
		public void Stock_user_code_has_no_outer_spaces_and_is_checked_by_client()
		{
			var dto = Stock();
			dto.UserCode = "AB 12";
			// An inner space is allowed, but a leading space on the next check fails with a format
			// message.
			Run.All(new StockValidator(new Settings(), Pass(), Pass()), dto).Passes();
			dto.UserCode = " AB12";
			Run.All(new StockValidator(new Settings(), Pass(), Pass()), dto).Says("User code incorrect format. Remove leading or trailing spaces");

			dto.UserCode = "AB12";
			Run.All(new StockValidator(new Settings(), Fail(), Pass()), dto).Fails("UserCode");
			// The user code checker fails only when a user code is given, while the description
			// checker runs on the default "Scissors".
			Run.All(new StockValidator(new Settings(), Fail(), Pass()), Stock()).Passes();
			Run.All(new StockValidator(new Settings(), Pass(), Fail()), Stock()).Fails("Description");
		}

		[Fact]
		public void Stock_type_specific_fields()
		{
			var v = new StockValidator(new Settings(), Pass(), Pass());
			var dto = Stock();
			dto.ItemTypeEnum = LookupNameEnum.SubComponent;
			// For sub-components the ReferenceNo error names the field as Part No.
			Assert.Contains(Run.All(v, dto).Errors, e => e.PropertyName == "ReferenceNo" && e.ErrorMessage.Contains("Part No"));

			dto = Stock();
			dto.ItemTypeEnum = LookupNameEnum.Implant;
			// Implant stock must have IsBatchNumberRequired set.
			Run.All(v, dto).Fails("IsBatchNumberRequired");

			dto = Stock();
			dto.ProductCodeInvalid = true;
			Run.All(v, dto).Says("Product Code does not exist");

			var bulk = new StockBulkUpdateDTO { StockChanges = new StockUpdateChangesDTO(), ProductCodeInvalid = true };
			// ProductCodeInvalid is a flag set on the DTO that the validator turns into a message.
			Run.All(new StockBulkUpdateValidator(new Settings(), Pass()), bulk).Says("Product Code does not exist");
			bulk.ProductCodeInvalid = false;
			Run.All(new StockBulkUpdateValidator(new Settings(), Pass()), bulk).Passes();
		}

		private static PackFullDTO Pack()
		{
			// These fields make a pack pass against the PackValidator defaults, where PackTypes
			// reports an instrument pack.
			return new PackFullDTO
			{
				PackItemTypeId = Guid.NewGuid(), InstrumentPackItemTypeId = Guid.NewGuid(), DefaultTransferPointId = Guid.NewGuid(),
				Description = "Hip set", OwnerSiteId = Guid.NewGuid(), IsTrackable = true,
			};
		}

		private static PackValidator PackValidator(PackTypes types = null, Settings settings = null, Lookups lookups = null,
			InventoryCheck userCode = null, InventoryCheck giai = null, InventoryCheck description = null)
		{
			// Instrument is the default type so that Pack(), which sets InstrumentPackItemTypeId,
			// fits the reported type.
			return new PackValidator(settings ?? new Settings(), lookups ?? new Lookups(), types ?? new PackTypes { Instrument = true },
				userCode ?? Pass(), giai ?? Pass(), description ?? Pass());
		}

		[Fact]
		public void Pack_sub_type_matches_the_item_type()
		{
			Run.All(PackValidator(), Pack()).Passes();

			var dto = Pack();
			dto.InstrumentPackItemTypeId = null;
			// An instrument pack without its instrument sub-type fails on that sub-type.
			Run.All(PackValidator(), dto).Fails("InstrumentPackItemTypeId");

			var limited = new PackTypes { Limited = true };
			// Under a limited-use type, the instrument sub-type from Pack() is rejected and the
			// limited-use sub-type is missing.
			Run.All(PackValidator(limited), Pack()).Fails("InstrumentPackItemTypeId", "LimitedUsePackItemTypeId");

			dto = Pack();
			dto.InstrumentPackItemTypeId = null;
			dto.LimitedUsePackItemTypeId = Guid.NewGuid();
			dto.InstrumentPackItemSizeId = Guid.NewGuid();
			// For implants, a limited-use sub-type and an instrument size are both rejected
			// because they belong to other types.
			Run.All(PackValidator(new PackTypes { Implant = true }), dto).Fails("ImplantPackItemTypeId", "LimitedUsePackItemTypeId", "InstrumentPackItemSizeId");

			dto = Pack();
			dto.PackItemTypeId = Guid.Empty;
			var result = Run.All(PackValidator(limited), dto);
			result.Fails("PackItemTypeId");
			// With PackItemTypeId set to Guid.Empty, only the main type fails and the sub-type
			// checks are skipped.
			result.FailsNot("InstrumentPackItemTypeId");
		}

		private static void InactivePackLookupFails(PackTypes types, Action<PackFullDTO> set, string lookup, string property)
		{
			var dto = Pack();
			set(dto);
			// The baseline must pass so any error afterwards comes from the inactive lookup.
			// Assert.All then allows several errors as long as all sit on the one property.
			Run.All(PackValidator(types), dto).Passes();
			var result = Run.All(PackValidator(types, lookups: new Lookups { Inactive = lookup }), dto);
			result.Fails(property);
			Assert.All(result.Errors, e => Assert.Equal(property, e.PropertyName));
		}

		[Fact]
		public void Pack_rejects_each_inactive_lookup()
		{
			var instrument = new PackTypes { Instrument = true };
			InactivePackLookupFails(instrument, p => { }, "InstrumentPackItemType", "InstrumentPackItemTypeId");
			InactivePackLookupFails(instrument, p => { }, "TransferPoint", "DefaultTransferPointId");
			InactivePackLookupFails(instrument, p => p.InstrumentPackItemSizeId = Guid.NewGuid(), "InstrumentPackItemSize", "InstrumentPackItemSizeId");
			InactivePackLookupFails(instrument, p => p.SpecialityId = Guid.NewGuid(), "PackSpeciality", "SpecialityId");
			InactivePackLookupFails(instrument, p => p.PackGroupId = Guid.NewGuid(), "PackGroup", "PackGroupId");
			InactivePackLookupFails(instrument, p => p.PackSterileMethodId = Guid.NewGuid(), "PackSterileMethod", "PackSterileMethodId");
			InactivePackLookupFails(instrument, p => p.SecondarySterileMethodId = Guid.NewGuid(), "PackSterileMethod", "SecondarySterileMethodId");
			InactivePackLookupFails(instrument, p => p.PackCategoryId = Guid.NewGuid(), "PackCategory", "PackCategoryId");
			InactivePackLookupFails(instrument, p => p.PackManualWashMethodId = Guid.NewGuid(), "PackWashMethod", "PackManualWashMethodId");
			InactivePackLookupFails(instrument, p => p.PackMachineWashMethodId = Guid.NewGuid(), "PackWashMethod", "PackMachineWashMethodId");
			InactivePackLookupFails(instrument, p => p.PackUltrasonicWashMethodId = Guid.NewGuid(), "PackWashMethod", "PackUltrasonicWashMethodId");
			InactivePackLookupFails(instrument, p => p.PackSkillLevelId = Guid.NewGuid(), "PackSkillLevel", "PackSkillLevelId");
			InactivePackLookupFails(instrument, p => p.PackManufacturerId = Guid.NewGuid(), "PackManufacturer", "PackManufacturerId");
			InactivePackLookupFails(instrument, p => p.PackModelId = Guid.NewGuid(), "PackModel", "PackModelId");
			InactivePackLookupFails(instrument, p => p.SupplierId = Guid.NewGuid(), "Supplier", "SupplierId");
			InactivePackLookupFails(instrument, p => p.PackRatingId = Guid.NewGuid(), "PackRating", "PackRatingId");

			// Limited-use packs also need FlagCycle and FlagMessage, and implants a FlagMessage,
			// or the baseline run would not pass.
			Action<PackFullDTO> limited = p => { p.InstrumentPackItemTypeId = null; p.LimitedUsePackItemTypeId = Guid.NewGuid(); p.LimitedUsePackItemSizeId = Guid.NewGuid(); p.FlagCycle = 1; p.FlagMessage = "Replace"; };
			InactivePackLookupFails(new PackTypes { Limited = true }, limited, "LimitedUsePackItemType", "LimitedUsePackItemTypeId");
			InactivePackLookupFails(new PackTypes { Limited = true }, limited, "LimitedUsePackItemSize", "LimitedUsePackItemSizeId");
			Action<PackFullDTO> implant = p => { p.InstrumentPackItemTypeId = null; p.ImplantPackItemTypeId = Guid.NewGuid(); p.ImplantPackItemSizeId = Guid.NewGuid(); p.FlagMessage = "Implant"; };
			InactivePackLookupFails(new PackTypes { Implant = true }, implant, "ImplantPackItemType", "ImplantPackItemTypeId");
			InactivePackLookupFails(new PackTypes { Implant = true }, implant, "ImplantPackItemSize", "ImplantPackItemSizeId");

			var notInstrument = Pack();
			notInstrument.InstrumentPackItemTypeId = null;
			notInstrument.SpecialityId = Guid.NewGuid();
			// When no pack type is reported, an inactive speciality is not checked.
			Run.All(PackValidator(new PackTypes(), lookups: new Lookups { Inactive = "PackSpeciality" }), notInstrument).Passes();
		}

		private static void RequiredBySetting(SettingEnum setting, params string[] properties)
		{
			var settings = new Settings();
			settings.Flags[setting] = true;
			// Distinct removes repeated messages on one property, and sorting makes the comparison
			// order-free. The setting must fail exactly the listed properties and nothing else on
			// Pack().
			var failed = Run.All(PackValidator(settings: settings), Pack()).Errors.Select(e => e.PropertyName).Distinct().OrderBy(n => n);
			Assert.Equal(properties.OrderBy(n => n), failed);
		}

		[Fact]
		public void Pack_fields_required_by_site_settings()
		{
			RequiredBySetting(SettingEnum.RequiredFieldSpeciality, "SpecialityId");
			RequiredBySetting(SettingEnum.RequiredFieldUserCode, "UserCode");
			RequiredBySetting(SettingEnum.RequiredFieldGIAI, "GIAI");
			RequiredBySetting(SettingEnum.RequiredFieldQualityControlNo, "QualityControl");
			RequiredBySetting(SettingEnum.RequiredFieldSterileMethod, "PackSterileMethodId");
			RequiredBySetting(SettingEnum.RequiredFieldTemperature, "Temp");
			RequiredBySetting(SettingEnum.RequiredFieldItemSize, "InstrumentPackItemSizeId");
			RequiredBySetting(SettingEnum.RequiredFieldPackSMV, "TraySMV");
			RequiredBySetting(SettingEnum.RequiredFieldPackCost, "TrayCost");
			RequiredBySetting(SettingEnum.RequiredFieldCategory, "PackCategoryId");
			RequiredBySetting(SettingEnum.RequiredFieldSkillLevel, "PackSkillLevelId");
			RequiredBySetting(SettingEnum.RequiredFieldWeight, "Weight");
			// One wash-method setting makes all three wash-method ids required.
			RequiredBySetting(SettingEnum.RequiredFieldWashMethod, "PackManualWashMethodId", "PackMachineWashMethodId", "PackUltrasonicWashMethodId");
			RequiredBySetting(SettingEnum.RequiredFieldSkipPacking, "IsPackingSkipped");
			RequiredBySetting(SettingEnum.RequiredFieldPrintCEMark, "IsCEMarkPrinted");
			RequiredBySetting(SettingEnum.RequiredFieldRecordPatientID, "IsPatientIdRequired");
			RequiredBySetting(SettingEnum.RequiredFieldCheckList, "NoOfCheckLists");
			RequiredBySetting(SettingEnum.RequiredFieldMainLabels, "NoOfMainLabels");
			RequiredBySetting(SettingEnum.RequiredFieldSecondaryLabels, "NoOfSecondaryLabels");
			RequiredBySetting(SettingEnum.RequiredFieldNoOfHeavyLabels, "NoOfHeavyLabels");
			RequiredBySetting(SettingEnum.RequiredFieldNoOfPriorityLabels, "NoOfPriorityLabels");
			RequiredBySetting(SettingEnum.RequiredFieldNoOfMissingItemsLabels, "NoOfMissingItemsLabels");
			RequiredBySetting(SettingEnum.RequiredFieldNoOfFreeFormatLabels, "NoOfFreeFormatLabels");
			RequiredBySetting(SettingEnum.RequiredFieldRating, "PackRatingId");
			RequiredBySetting(SettingEnum.RequiredFieldAutoclaveProgram, "PackAutoclaveProgramTypeId");
			RequiredBySetting(SettingEnum.RequiredFieldWasherProgram, "PackWasherProgramTypeId");
			RequiredBySetting(SettingEnum.RequiredFieldInspectWashArea, "MustInspectWashArea");
			RequiredBySetting(SettingEnum.RequiredFieldInspectIAP, "MustInspectIAP");
			RequiredBySetting(SettingEnum.RequiredFieldPurchaseDate, "PurchaseDate");
			RequiredBySetting(SettingEnum.RequiredFieldPurchasePrice, "PurchasePrice");
		}

		[Fact]
		public void Pack_required_fields_depend_on_the_item_type()
		{
			var settings = new Settings();
			settings.Flags[SettingEnum.RequiredFieldSpeciality] = true;
			settings.Flags[SettingEnum.RequiredFieldItemSize] = true;
			settings.Flags[SettingEnum.RequiredFieldPurchaseDate] = true;
			settings.Flags[SettingEnum.RequiredFieldUserCode] = true;
			var dto = Pack();
			dto.InstrumentPackItemTypeId = null;
			dto.LimitedUsePackItemTypeId = Guid.NewGuid();
			var result = Run.All(PackValidator(new PackTypes { Limited = true }, settings), dto);
			// For a limited-use pack the item-size setting applies to LimitedUsePackItemSizeId.
			// Speciality and purchase date stay optional even with their settings on.
			result.Fails("LimitedUsePackItemSizeId", "UserCode");
			result.FailsNot("SpecialityId", "PurchaseDate");

			dto = Pack();
			dto.IsTemplate = true;
			// Templates skip the required user code.
			Run.All(PackValidator(settings: settings), dto).FailsNot("UserCode");
		}

		[Fact]
		public void Pack_GIAI_and_user_code_formats()
		{
			var dto = Pack();
			// A GIAI may start with "]C1", and a user code may contain hyphens, slashes, dots,
			// underscores and tildes.
			dto.GIAI = "]C1ABC123";
			dto.UserCode = "AB-1/2.3_4~";
			Run.All(PackValidator(), dto).Passes();

			dto.GIAI = "AB-1";
			dto.UserCode = "AB 1";
			// "AB-1" fails the GIAI format. The space in "AB 1" fails the user code unless the
			// UserCodeAllowSpace system flag is set.
			Run.All(PackValidator(), dto).Fails("GIAI", "UserCode");

			var settings = new Settings();
			settings.SystemFlags[SystemSettingEnum.UserCodeAllowSpace] = true;
			Run.All(PackValidator(settings: settings), dto).FailsNot("UserCode");

			dto = Pack();
			dto.GIAI = new string('G', 35);
			dto.UserCode = new string('U', 21);
			// 35 GIAI characters and 21 user code characters are each over their limits.
			Run.All(PackValidator(), dto).Fails("GIAI", "UserCode");

			dto = Pack();
			dto.LoanStatus = PackLoanStatusEnum.LoanedInInternal;
			// Internally loaned packs must have a GIAI, which Pack() leaves empty.
			Run.All(PackValidator(), dto).Says("GIAI Code Must Be Set For Internally Loaned Items");
		}

		[Fact]
		public void Pack_codes_must_differ_from_each_other()
		{
			var dto = Pack();
			dto.UniqueCode = "P100";
			dto.GIAI = "P100";
			Run.All(PackValidator(), dto).Says("GIAI Must Not Be The Same As Item Code");

			dto.GIAI = "G1";
			dto.UserCode = "G1";
			// Equal GIAI and user code give a message from each side.
			Run.All(PackValidator(), dto).Says("GIAI Must Not Be The Same As User Code", "User Code Must Not Be The Same As GIAI");

			dto.GIAI = null;
			dto.UserCode = "P100";
			Run.All(PackValidator(), dto).Says("User Code Must Not Be The Same As Item Code");
		}

		[Fact]
		public void Pack_codes_and_description_are_checked_by_client_when_given()
		{
			// Both checkers fail, yet Pack() passes because it has no GIAI or user code to check.
			Run.All(PackValidator(userCode: Fail(), giai: Fail()), Pack()).Passes();

			var dto = Pack();
			dto.GIAI = "G1";
			dto.UserCode = "U1";
			Run.All(PackValidator(userCode: Fail(), giai: Fail(), description: Fail()), dto).Fails("GIAI", "UserCode", "Description");

			dto.Description = "";
			Run.All(PackValidator(), dto).Fails("Description");
		}

		[Fact]
		public void Pack_labels_weight_and_inspection_options()
		{
			var dto = Pack();
			dto.Weight = 0;
			dto.FreeFormatLabel = new string('f', 81);
			dto.PrintHeavyLabel = true;
			dto.NoOfHeavyLabels = 0;
			dto.MustInspectIAP = true;
			dto.IsPackingSkipped = true;
			var result = Run.All(PackValidator(), dto);
			// Weight 0 and an 81-character label fail. The label text also makes
			// NoOfFreeFormatLabels fail, and PrintHeavyLabel with zero labels fails
			// NoOfHeavyLabels.
			result.Fails("Weight", "FreeFormatLabel", "NoOfFreeFormatLabels", "NoOfHeavyLabels");
			result.Says("You can't select 'Skip IAP' and 'Inspect after Packing'");

			dto = Pack();
			dto.IsTrackable = false;
			dto.MustSetCheckWashArea = true;
			dto.PurchaseDate = DateTime.Today;
			dto.PurchasePrice = 10;
			// Non-trackable packs may not set wash-area checks, purchase date or purchase price.
			Run.All(PackValidator(), dto).Says("Must Set Check In Wash Area Only Applies To Trackable Items'", "Purchase date not valid for Non Trackable Item", "Purchase price not valid for non trackable item");

			dto = Pack();
			dto.PurchasePrice = 100001;
			// 100001 is over the cap and -1 is below zero, and each has its own message.
			Run.All(PackValidator(), dto).Says("Purchase price must be less than 100,000");
			dto.PurchasePrice = -1;
			Run.All(PackValidator(), dto).Says("Purchase price must be greater than 0");
		}

		[Fact]
		public void Pack_instrument_values_are_in_range()
		{
			var dto = Pack();
			dto.Product = "AB-12";
			dto.Temp = 100000000;
			dto.QualityControl = new string('q', 13);
			dto.SerialNumber = new string('s', 65);
			dto.TraySMV = -1;
			dto.TrayCost = 200000000;
			dto.StockSMV = 200000000;
			dto.StockCost = -1;
			dto.ComplexityRating = 101;
			dto.Comments = new List<PackCommentDTO> { new PackCommentDTO { Text = new string('c', 81) } };
			// The comment is checked by index, so its error is named Comments[0].Text.
			Run.All(PackValidator(), dto).Fails("Product", "Temp", "QualityControl", "SerialNumber", "TraySMV", "TrayCost", "StockSMV", "StockCost", "ComplexityRating", "Comments[0].Text");

			// For limited-use packs, Product and the comment length are not checked.
			Run.All(PackValidator(new PackTypes { Limited = true }), dto).FailsNot("Product", "Comments[0].Text");
		}

		[Fact]
		public void Scope_packs_must_record_scope_checks_when_enabled()
		{
			var settings = new Settings();
			settings.Flags[SettingEnum.EnableWashAreaScopeCheck] = true;
			// With scope checks enabled, a scope pack must set all three recording options. The
			// next line shows a non-scope instrument passing.
			Run.All(PackValidator(new PackTypes { Instrument = true, Scope = true }, settings), Pack()).Says("Record Value Seperation Must Be Set For Scope", "Record Leak Test Must Be Set For Scope", "Record Visual Inspection Must Be Set For Scope");
			Run.All(PackValidator(new PackTypes { Instrument = true }, settings), Pack()).Passes();
		}

		[Fact]
		public void New_limited_use_pack_needs_flag_cycle_and_message()
		{
			var dto = Pack();
			dto.InstrumentPackItemTypeId = null;
			dto.LimitedUsePackItemTypeId = Guid.NewGuid();
			// A new limited-use pack needs a flag cycle and message.
			Run.All(PackValidator(new PackTypes { Limited = true }), dto).Fails("FlagCycle", "FlagMessage");

			dto.FlagCycle = 50;
			dto.FlagMessage = "Replace after 50 uses";
			Run.All(PackValidator(new PackTypes { Limited = true }), dto).Passes();

			dto.PackId = Guid.NewGuid();
			dto.FlagCycle = 0;
			dto.BasedOnVersionNo = 1;
			// Once the pack exists, with a PackId and BasedOnVersionNo, FlagCycle 0 is no longer
			// rejected.
			Run.All(PackValidator(new PackTypes { Limited = true }), dto).FailsNot("FlagCycle");
		}

		[Fact]
		public void Pack_SLA_breach_and_priority_period()
		{
			var dto = Pack();
			dto.SLASetPriority = true;
			dto.SLAPriorityPeriod = 6;
			var result = Run.All(PackValidator(), dto);
			result.Fails("SLABreachTime");
			// Setting the priority needs a breach time, and a priority period needs an SLA period.
			result.Says("SLA Period Must Be Set If Priority Period Is Set");

			dto.SLABreachTime = 1;
			dto.SLAPeriod = 6;
			// A priority period of 6 equal to an SLA period of 6 fails. At 7 it passes, so the
			// priority period must be strictly less.
			Run.All(PackValidator(), dto).Says("SLA Priority Period Must Be Less Then SLA Period");
			dto.SLAPeriod = 7;
			Run.All(PackValidator(), dto).Passes();
		}

		[Fact]
		public void Pack_owner_site_and_version_history()
		{
			var dto = Pack();
			dto.OwnerSiteId = Guid.Empty;
			dto.BasedOnVersionNo = 1;
			dto.ChangeReason = "Fix";
			var result = Run.All(PackValidator(), dto);
			result.Says("Owner Site Must Be Specified");
			// Without a PackId, version history values are rejected, the same rule the bulk
			// validator keeps.
			result.Fails("BasedOnVersionNo", "ChangeReason");

			dto = Pack();
			dto.PackId = Guid.NewGuid();
			dto.IsEditingPackItems = true;
			Run.All(PackValidator(), dto).Fails("BasedOnVersionNo", "ChangeRequestedBy", "ChangeImplementedBy", "ChangeReason");

			dto.BasedOnVersionNo = 3;
			dto.ChangeRequestedBy = "Al";
			dto.ChangeImplementedBy = "Bo";
			dto.ChangeReason = new string('r', 250);
			// On a single pack, 250 characters of ChangeReason pass and 251 fail, a wider limit
			// than the bulk update's 50.
			Run.All(PackValidator(), dto).Passes();
			dto.ChangeReason = new string('r', 251);
			Run.All(PackValidator(), dto).Fails("ChangeReason");
		}
	}
}
