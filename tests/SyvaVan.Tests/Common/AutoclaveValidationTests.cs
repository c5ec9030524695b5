/*
 * Unit tests for the autoclave validators, built like the admin tests. AutoclaveCheck implements
 * every autoclave check interface, Pass and Fail fix its answer, and Run reports which properties
 * and messages a validator gives. AutoclaveValidator takes two checks: the first is reported on
 * Name, the second as the external ID message. Autoclave() builds a machine that passes, and tests
 * change it one field at a time.
 */
using System;
using System.Collections.Generic;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.Autoclave;
using SyvaVan.Common.Validation.Autoclave;
using SyvaVan.Common.Validation.Autoclave.CustomValidation;
using Xunit;

namespace SyvaVan.Tests.Common
{
	public class AutoclaveValidationTests
	{
		private sealed class AutoclaveCheck : Check, IAutoclaveNameValidator, IAutoclaveExternalNameValidator,
			IAutoclaveTrolleyNameValidator, IAutoclaveNoteTextValidator, IAutoclaveFailureNoteTextValidator
		{
			public AutoclaveCheck(Func<object, bool> isValid) : base(isValid) { }
		}

		private static AutoclaveCheck Pass() => new AutoclaveCheck(v => true);
		private static AutoclaveCheck Fail() => new AutoclaveCheck(v => false);

		/// <summary>
		/// Cycle 12 follows previous cycle 11, a name is set and one sterile method is chosen, so
		/// this DTO passes.
		/// </summary>
		private static AutoclaveFullDTO Autoclave()
		{
			return new AutoclaveFullDTO
			{
				Name = "Autoclave 1", Cycle = 12, PreviousCycle = 11,
				SterileMethods = new List<ForeignKeyItem> { new ForeignKeyItem() },
			};
		}

		[Fact]
		public void Autoclave_cycle_must_move_past_previous_and_stay_below_limit()
		{
			var v = new AutoclaveValidator(Pass(), Pass());
			Run.All(v, Autoclave()).Passes();

			var dto = Autoclave();
			// A cycle equal to the previous one fails. 9999999 also fails, even with previous
			// cycle 0.
			dto.Cycle = 11;
			Run.All(v, dto).Fails("Cycle");

			dto.Cycle = 9999999;
			dto.PreviousCycle = 0;
			Run.All(v, dto).Fails("Cycle");
		}

		[Fact]
		public void Autoclave_name_is_required_limited_and_checked_by_client()
		{
			var dto = Autoclave();
			dto.Name = null;
			Run.All(new AutoclaveValidator(Pass(), Pass()), dto).Fails("Name");
			// 61 characters is too long.
			dto.Name = new string('n', 61);
			Run.All(new AutoclaveValidator(Pass(), Pass()), dto).Fails("Name");
			Run.All(new AutoclaveValidator(Fail(), Pass()), Autoclave()).Fails("Name");
		}

		[Fact]
		public void External_reference_and_system_go_together_and_reference_must_be_free()
		{
			var systemOnly = Autoclave();
			systemOnly.ExternalSystemId = Guid.NewGuid();
			Run.All(new AutoclaveValidator(Pass(), Pass()), systemOnly).Says("External Machine Reference required if External System selected");

			// External system and machine reference are required together. The baseline has no
			// reference, so it gets no external ID message even with a failing check.
			var referenceOnly = Autoclave();
			referenceOnly.ExternalMachineReference = "AC-7";
			Run.All(new AutoclaveValidator(Pass(), Pass()), referenceOnly).Says("External System must be selected if External Machine Reference provided");

			referenceOnly.ExternalSystemId = Guid.NewGuid();
			Run.All(new AutoclaveValidator(Pass(), Pass()), referenceOnly).Passes();
			Run.All(new AutoclaveValidator(Pass(), Fail()), referenceOnly).Says("External ID already in use");
			Run.All(new AutoclaveValidator(Pass(), Fail()), Autoclave()).SaysNot("External ID already in use");
		}

		[Fact]
		public void Sterile_method_is_required_on_save_but_not_in_basic()
		{
			var dto = Autoclave();
			dto.SterileMethods = new List<ForeignKeyItem>();
			var v = new AutoclaveValidator(Pass(), Pass());
			// An empty sterile method list fails Run.All but passes Run.Basic.
			Run.All(v, dto).Says("At least one Sterile Method must be selected");
			Run.Basic(v, dto).Passes();
		}

		[Fact]
		public void Trolley_name_is_required_limited_and_checked_by_client()
		{
			// Trolley names are required, 51 characters is too long, and a failing check is
			// reported on Name.
			Run.All(new AutoclaveTrolleyValidator(Pass()), new AutoclaveTrolleyDTO { Name = "" }).Fails("Name");
			Run.All(new AutoclaveTrolleyValidator(Pass()), new AutoclaveTrolleyDTO { Name = new string('t', 51) }).Fails("Name");
			Run.All(new AutoclaveTrolleyValidator(Pass()), new AutoclaveTrolleyDTO { Name = "Trolley" }).Passes();
			Run.All(new AutoclaveTrolleyValidator(Fail()), new AutoclaveTrolleyDTO { Name = "Trolley" }).Fails("Name");
		}

		[Fact]
		public void Extra_process_needs_action_result_and_cancel_note()
		{
			var v = new AutoclaveExtraProcessValidator();
			// Cycle 13 after 12, with an action and IsPass set, passes. A cycle equal to the
			// previous one, no action and no IsPass give three errors.
			Run.All(v, new AutoclaveExtraProcessDTO { ExtraProcessActionId = Guid.NewGuid(), CycleNo = 13, PreviousCycleNo = 12, IsPass = false }).Passes();

			var result = Run.All(v, new AutoclaveExtraProcessDTO { CycleNo = 12, PreviousCycleNo = 12 });
			result.Says("Extra Process Must Be Entered");
			result.Fails("CycleNo");
			result.Says("Pass or Fail Must Be Entered (unless cancelling process)");

			// ForceUpdateHESSDACycle lets cycle 1 follow 12, and IsCancel drops the IsPass rule. A
			// cancel still needs a note, and a 51-character lot number fails.
			result = Run.All(v, new AutoclaveExtraProcessDTO { ExtraProcessActionId = Guid.NewGuid(), CycleNo = 1, PreviousCycleNo = 12, ForceUpdateHESSDACycle = true, IsCancel = true, LotBatchNumber = new string('l', 51) });
			result.FailsNot("CycleNo", "IsPass");
			result.Says("Note Must Be Entered On Cancel");
			result.Fails("LotBatchNumber");
		}

		[Fact]
		public void Load_cycle_may_not_drop_below_minimum_unless_forced()
		{
			var v = new AutoclaveLoadValidator();
			// Cycle 7 below minimum 8 fails even with IsCycleChangeAllowed; only
			// ForceUpdateHESSDACycle lifts the rule.
			var load = new AutoclaveLoadDTO { CycleNo = 7, MinimumCycleNo = 8 };
			Run.All(v, load).Fails("CycleNo");
			load.IsCycleChangeAllowed = true;
			Run.All(v, load).Fails("CycleNo");
			load.ForceUpdateHESSDACycle = true;
			Run.All(v, load).FailsNot("CycleNo");

			// Load notes fail at 251 characters.
			Run.All(v, new AutoclaveLoadDTO { CycleNo = 8, MinimumCycleNo = 8, NoteText = new string('n', 251) }).Fails("NoteText");
		}

		[Fact]
		public void Notes_and_headers_are_optional_but_limited_and_checked_by_client()
		{
			// Both note validators allow empty text, fail at 251 characters and report a failing
			// check on Description. The header validator takes no check but keeps the same length
			// rule.
			var empty = new MachineNoteFullDTO { Description = "" };
			Run.All(new AutoclaveNoteValidator(Pass()), empty).Passes();
			Run.All(new AutoclaveFailureNoteValidator(Pass()), empty).Passes();

			var tooLong = new MachineNoteFullDTO { Description = new string('d', 251) };
			Run.All(new AutoclaveNoteValidator(Pass()), tooLong).Fails("Description");
			Run.All(new AutoclaveFailureNoteValidator(Pass()), tooLong).Fails("Description");

			var note = new MachineNoteFullDTO { Description = "Chamber leak" };
			Run.All(new AutoclaveNoteValidator(Fail()), note).Fails("Description");
			Run.All(new AutoclaveFailureNoteValidator(Fail()), note).Fails("Description");

			Run.All(new PackItemHeaderValidator(), new LookupFullDTO { Description = new string('h', 251) }).Fails("Description");
			Run.All(new PackItemHeaderValidator(), new LookupFullDTO { Description = "" }).Passes();
		}
	}
}
