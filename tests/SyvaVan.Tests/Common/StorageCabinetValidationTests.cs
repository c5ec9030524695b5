/*
 * Tests the storage cabinet name, note and extra-process validators. CabinetCheck implements both
 * cabinet custom validator interfaces with a fixed predicate, so each case chooses whether the
 * name or note check accepts the value. The name is required and capped, and the note is optional
 * and capped. Extra-process requirements change with the IsPass, IsCancel and IsStart flags.
 */
using System;
using SyvaVan.Common.TransferObjects.Admin;
using SyvaVan.Common.TransferObjects.StorageCabinet;
using SyvaVan.Common.Validation.StorageCabinet;
using SyvaVan.Common.Validation.StorageCabinet.CustomValidation;
using Xunit;

namespace SyvaVan.Tests.Common
{
	public class StorageCabinetValidationTests
	{
		private sealed class CabinetCheck : Check, IStorageCabinetNameValidator, IStorageCabinetNoteTextValidator
		{
			public CabinetCheck(Func<object, bool> isValid) : base(isValid) { }
		}

		[Fact]
		public void Cabinet_name_is_required_limited_and_checked_by_client()
		{
			// Empty and 51-character names fail, while a nine-character name passes.
			Run.All(new StorageCabinetValidator(new CabinetCheck(v => true)), new StorageCabinetFullDTO { Name = "" }).Fails("Name");
			Run.All(new StorageCabinetValidator(new CabinetCheck(v => true)), new StorageCabinetFullDTO { Name = new string('n', 51) }).Fails("Name");
			Run.All(new StorageCabinetValidator(new CabinetCheck(v => true)), new StorageCabinetFullDTO { Name = "Cabinet 1" }).Passes();
			// The failing custom check is run through Run.Basic rather than Run.All and still
			// reports on Name.
			Run.Basic(new StorageCabinetValidator(new CabinetCheck(v => false)), new StorageCabinetFullDTO { Name = "Cabinet 1" }).Fails("Name");
		}

		[Fact]
		public void Cabinet_note_is_optional_limited_and_checked_by_client()
		{
			// An empty note passes, 251 characters fails, and a failing custom check rejects even
			// a short note.
			Run.All(new StorageCabinetNoteValidator(new CabinetCheck(v => true)), new MachineNoteFullDTO { Description = "" }).Passes();
			Run.All(new StorageCabinetNoteValidator(new CabinetCheck(v => true)), new MachineNoteFullDTO { Description = new string('d', 251) }).Fails("Description");
			Run.All(new StorageCabinetNoteValidator(new CabinetCheck(v => false)), new MachineNoteFullDTO { Description = "Door" }).Fails("Description");
		}

		[Fact]
		public void Extra_process_needs_action_result_and_cancel_note()
		{
			var v = new StorageCabinetExtraProcessValidator();
			Run.All(v, new StorageCabinetExtraProcessDTO { ExtraProcessActionId = Guid.NewGuid(), IsPass = true }).Passes();

			// A missing action, a missing pass result and a 51-character lot number each fail.
			var result = Run.All(v, new StorageCabinetExtraProcessDTO { LotBatchNumber = new string('l', 51) });
			result.Says("Extra Process Must Be Entered", "Pass or Fail Must Be Entered (unless cancelling process)");
			result.Fails("LotBatchNumber");

			// Cancelling needs a note, and the pass-or-fail requirement is lifted.
			result = Run.All(v, new StorageCabinetExtraProcessDTO { ExtraProcessActionId = Guid.NewGuid(), IsCancel = true });
			result.Says("Note Must Be Entered On Cancel");
			result.FailsNot("IsPass");
			// Starting with no pass result passes, so IsStart also lifts that requirement.
			Run.All(v, new StorageCabinetExtraProcessDTO { ExtraProcessActionId = Guid.NewGuid(), IsStart = true }).Passes();
		}
	}
}
