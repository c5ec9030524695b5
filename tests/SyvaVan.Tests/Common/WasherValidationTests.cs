/*
 * Tests the washer validators against DTOs that start valid and change one field each.
 * WasherValidator is tested for cycle numbers, name, tunnel chambers, external system pairing and
 * rating rules driven by Settings flags, followed by WasherCartValidator, scope checks, extra
 * processes, loads and notes. Client-side checks are WasherCheck objects whose lambda accepts or
 * rejects every value. Each test asserts on the property names or messages that Run.All reports.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Washer;
using SyvaVan.Common.Validation.Washer;
using SyvaVan.Common.Validation.Washer.CustomValidation;
using Xunit;

namespace SyvaVan.Tests.Common
{
	public class WasherValidationTests
	{
		/// <summary>
		/// One class carries all five check interfaces, so the same Pass or Fail instance fits
		/// whichever check a validator's constructor asks for.
		/// </summary>
		private sealed class WasherCheck : Check, IWasherNameValidator, IWasherExternalNameValidator,
			IWasherCartNameValidator, IWasherNoteTextValidator, IWasherFailureNoteTextValidator
		{
			public WasherCheck(Func<object, bool> isValid) : base(isValid) { }
		}

		private static WasherCheck Pass() => new WasherCheck(v => true);
		private static WasherCheck Fail() => new WasherCheck(v => false);

		/// <summary>
		/// Baseline that passes every WasherValidator rule: Cycle 42 is one above PreviousCycle 41,
		/// and the Standard type has matching items allowed and one rating validation.
		/// </summary>
		private static WasherFullDTO Washer()
		{
			return new WasherFullDTO
			{
				Name = "Washer 1", Cycle = 42, PreviousCycle = 41, SaveProcess = "AddEdit",
				WasherType = LookupNameEnum.Standard, AllowMatchingItems = true,
				PackRatingValidations = new List<LookupHeaderDTO> { new LookupHeaderDTO() },
			};
		}

		/// <summary>
		/// Defaults to empty Settings and accepting name and external-reference checks; tests
		/// replace one of them by named argument.
		/// </summary>
		private static WasherValidator WasherValidator(Settings settings = null, WasherCheck name = null, WasherCheck external = null)
		{
			return new WasherValidator(settings ?? new Settings(), name ?? Pass(), external ?? Pass());
		}

		[Fact]
		public void Washer_cycle_must_move_past_previous_and_stay_below_limit()
		{
			var v = WasherValidator();
			Run.All(v, Washer()).Passes();

			var same = Washer();
			// A cycle equal to the previous one (41) fails.
			same.Cycle = 41;
			Run.All(v, same).Fails("Cycle");

			var top = Washer();
			// 9999998 is the highest cycle accepted; 9999999 fails.
			top.Cycle = 9999998;
			Run.All(v, top).FailsNot("Cycle");
			top.Cycle = 9999999;
			Run.All(v, top).Fails("Cycle");
		}

		[Fact]
		public void Washer_name_is_required_limited_and_checked_by_client()
		{
			var dto = Washer();
			// Name fails when it is empty, when it is 61 characters long, and when the client
			// check rejects an otherwise valid name.
			dto.Name = "";
			Run.All(WasherValidator(), dto).Fails("Name");

			dto.Name = new string('n', 61);
			Run.All(WasherValidator(), dto).Fails("Name");

			Run.All(WasherValidator(name: Fail()), Washer()).Fails("Name");
		}

		[Fact]
		public void Tunnel_washer_needs_processing_chambers()
		{
			var dto = Washer();
			// The chamber count is required only once IsTunnel is set.
			Run.All(WasherValidator(), dto).FailsNot("NoOfProcessingChambers");

			dto.IsTunnel = true;
			Run.All(WasherValidator(), dto).Fails("NoOfProcessingChambers");
		}

		[Fact]
		public void External_reference_and_system_go_together()
		{
			var v = WasherValidator();

			// Each of external system and machine reference needs the other. Once both are given,
			// a set HasExternalValidationFailed still fails with its own message.
			var systemOnly = Washer();
			systemOnly.ExternalSystemId = Guid.NewGuid();
			Run.All(v, systemOnly).Says("External Machine Reference required if External System selected");

			var referenceOnly = Washer();
			referenceOnly.ExternalMachineReference = "10.0.0.1";
			Run.All(v, referenceOnly).Says("External System must be selected if External Machine Reference provided");

			referenceOnly.ExternalSystemId = Guid.NewGuid();
			Run.All(v, referenceOnly).Passes();

			referenceOnly.HasExternalValidationFailed = true;
			Run.All(v, referenceOnly).Says("IP Address must be successfully validated");
		}

		[Fact]
		public void External_reference_in_use_is_checked_only_when_given()
		{
			// The rejecting in-use check is reported only when a reference and a system are given.
			var v = WasherValidator(external: Fail());
			Run.All(v, Washer()).SaysNot("External ID already in use");

			var dto = Washer();
			dto.ExternalMachineReference = "10.0.0.1";
			dto.ExternalSystemId = Guid.NewGuid();
			Run.All(v, dto).Says("External ID already in use");
		}

		[Fact]
		public void Rating_validation_is_mandatory_for_standard_washers_when_the_setting_is_on()
		{
			var settings = new Settings();
			var dto = Washer();
			// Without matching items or ratings the washer still passes while the mandatory flag
			// is off.
			dto.AllowMatchingItems = null;
			dto.PackRatingValidations = new List<LookupHeaderDTO>();
			Run.All(WasherValidator(settings), dto).Passes();

			// Switching the flag on in Settings.Flags gives both messages for a Standard washer.
			// An Ultrasonic washer is not held to them and passes again.
			settings.Flags[SettingEnum.WashAreaPackRatingValidationMandatory] = true;
			Run.All(WasherValidator(settings), dto).Says("Item Load Validation is mandatory", "At least one Item Rating must be selected");

			dto.WasherType = LookupNameEnum.Ultrasonic;
			Run.All(WasherValidator(settings), dto).Passes();
		}

		[Fact]
		public void Additional_load_validation_needs_a_rating_or_a_site()
		{
			const string message = "At least one Rating or Site Location must be selected";
			// The baseline's single rating satisfies additional load validation. With no ratings
			// the message appears, and one site validation is enough to clear it. A cart with the
			// flag on and no ratings gets the same message.
			var dto = Washer();
			dto.EnableAdditionalLoadValidation = true;
			Run.All(WasherValidator(), dto).SaysNot(message);

			dto.PackRatingValidations = null;
			Run.All(WasherValidator(), dto).Says(message);

			dto.SiteValidations = new List<ForeignKeyItem> { new ForeignKeyItem() };
			Run.All(WasherValidator(), dto).SaysNot(message);

			var cart = new WasherCartFullDTO { Name = "Cart", EnableAdditionalLoadValidation = true };
			var cartValidator = new WasherCartValidator(Pass());
			Run.All(cartValidator, cart).Says(message);
			cart.PackRatingValidations = new List<LookupHeaderDTO> { new LookupHeaderDTO() };
			Run.All(cartValidator, cart).Passes();
		}

		[Fact]
		public void Cart_name_is_required_limited_and_checked_by_client()
		{
			// A single space counts as no name; 51 characters and a rejecting check also fail.
			Run.All(new WasherCartValidator(Pass()), new WasherCartFullDTO { Name = " " }).Fails("Name");
			Run.All(new WasherCartValidator(Pass()), new WasherCartFullDTO { Name = new string('n', 51) }).Fails("Name");
			Run.All(new WasherCartValidator(Fail()), new WasherCartFullDTO { Name = "Cart" }).Fails("Name");
		}

		[Fact]
		public void Scope_check_results_are_required_only_when_recorded()
		{
			var v = new WashAreaScopeCheckValidator();
			// Nothing is required on an empty scope check. Each IsRecord flag makes its matching
			// result required, and a BrushBatchNumber over 50 or a Comment over 100 characters
			// fails.
			Run.All(v, new WashAreaScopeCheckDTO()).Passes();

			Run.All(v, new WashAreaScopeCheckDTO { IsRecordValve = true, IsRecordLeak = true, IsRecordInspection = true }).Fails("ValveSeperationResult", "LeakTestResult", "VisualInspectionResult");

			Run.All(v, new WashAreaScopeCheckDTO { BrushBatchNumber = new string('b', 51), Comment = new string('c', 101) }).Fails("BrushBatchNumber", "Comment");
		}

		[Fact]
		public void Extra_process_needs_action_result_and_cancel_note()
		{
			var v = new WasherExtraProcessValidator();
			// Valid case: an action, cycle 5 above previous 4, and a pass result.
			var ok = new WasherExtraProcessDTO { ExtraProcessActionId = Guid.NewGuid(), CycleNo = 5, PreviousCycleNo = 4, IsPass = true };
			Run.All(v, ok).Passes();

			// Having no action, a cycle equal to the previous one and no result each fail.
			var result = Run.All(v, new WasherExtraProcessDTO { CycleNo = 4, PreviousCycleNo = 4 });
			result.Says("Extra Process Must Be Entered");
			result.Fails("CycleNo", "IsPass");

			// ForceUpdateHESSDACycle lets cycle 1 sit below previous 4, and IsStart without IsPass
			// is accepted.
			var forced = new WasherExtraProcessDTO { ExtraProcessActionId = Guid.NewGuid(), CycleNo = 1, PreviousCycleNo = 4, ForceUpdateHESSDACycle = true, IsStart = true };
			Run.All(v, forced).Passes();

			// Cancelling needs a note but no pass result, and a 51-character lot batch number
			// fails.
			var cancel = new WasherExtraProcessDTO { ExtraProcessActionId = Guid.NewGuid(), CycleNo = 5, PreviousCycleNo = 4, IsCancel = true, LotBatchNumber = new string('l', 51) };
			result = Run.All(v, cancel);
			result.Says("Note Must Be Entered On Cancel");
			result.Fails("LotBatchNumber");
			result.FailsNot("IsPass");
		}

		[Fact]
		public void Load_cycle_may_not_drop_below_minimum_unless_forced()
		{
			var v = new WasherLoadValidator();
			// Cycle 41 below the minimum of 42 fails even with IsCycleChangeAllowed; only
			// ForceUpdateHESSDACycle lets it through.
			var load = new WasherLoadDTO { CycleNo = 41, MinimumCycleNo = 42 };
			Run.All(v, load).Fails("CycleNo");

			load.IsCycleChangeAllowed = true;
			Run.All(v, load).Fails("CycleNo");

			load.ForceUpdateHESSDACycle = true;
			Run.All(v, load).FailsNot("CycleNo");

			// At the minimum cycle, a 251-character note still fails on NoteText.
			var note = new WasherLoadDTO { CycleNo = 42, MinimumCycleNo = 42, NoteText = new string('n', 251) };
			Run.All(v, note).Fails("NoteText");
		}

		[Fact]
		public void Notes_are_limited_and_checked_by_client()
		{
			// An empty description fails a washer note but not a failure note. Failure notes fail
			// past 250 characters, and both validators fail when their client check rejects.
			var note = new MachineNoteFullDTO { Description = "" };
			Run.All(new WasherNoteValidator(Pass()), note).Fails("Description");
			Run.All(new WasherFailureNoteValidator(Pass()), note).Passes();

			note.Description = new string('d', 251);
			Run.All(new WasherFailureNoteValidator(Pass()), note).Fails("Description");

			note.Description = "Door seal";
			Run.All(new WasherNoteValidator(Fail()), note).Fails("Description");
			Run.All(new WasherFailureNoteValidator(Fail()), note).Fails("Description");
		}
	}
}
