/*
 * Builds IAP DTOs, runs each validator over them with Run.All, and asserts which properties fail
 * or which messages appear. Most tests set up a passing case first, then change the DTO to sit
 * just past each limit. Validators that need a name checker or site settings are given a
 * MachineNameCheck or a Settings object. Those settings flags are set before the validator is
 * constructed.
 */
using System;
using SyvaVan.Common.Enums;
using SyvaVan.Common.TransferObjects.IAP;
using SyvaVan.Common.TransferObjects.Stock;
using SyvaVan.Common.Validation.IAP;
using SyvaVan.Common.Validation.IAP.CustomValidation;
using Xunit;

namespace SyvaVan.Tests.Common
{
	public class IAPValidationTests
	{
		/// <summary>
		/// Combines Check with IPackingMachineNameValidator so a test can hand
		/// PackingMachineValidator a checker whose answer comes from a fixed lambda.
		/// </summary>
		private sealed class MachineNameCheck : Check, IPackingMachineNameValidator
		{
			public MachineNameCheck(Func<object, bool> isValid) : base(isValid) { }
		}

		[Fact]
		public void Soft_pack_batch_needs_number_future_expiry_and_supplier()
		{
			var v = new BatchInfoValidator();
			Run.All(v, new SoftPackItemBatchDTO { BatchNumber = "B1", ExpiryDate = DateTime.Today.AddDays(1), SupplierId = Guid.NewGuid() }).Passes();

			// 151 characters is one past the batch number limit, and an expiry of today fails
			// where tomorrow passed. No SupplierId is given, so all three rules fail together.
			Run.All(v, new SoftPackItemBatchDTO { BatchNumber = new string('b', 151), ExpiryDate = DateTime.Today }).Fails("BatchNumber", "ExpiryDate", "SupplierId");
		}

		[Fact]
		public void Batch_issue_needs_quantity_codes_and_stock()
		{
			Run.All(new BatchIssueHistoryValidator(), new BatchIssueHistoryDTO { BatchNumber = "", ScannedCode = new string('s', 61) }).Fails("Quantity", "BatchNumber", "ScannedCode", "Stock");
		}

		[Fact]
		public void Alternative_packing_needs_result_and_machine_when_required()
		{
			var v = new IAPAlternativePackingValidator();
			Run.All(v, new IAPAlternativePackingDTO { PackingResult = true }).Passes();

			// IsMachineRequired without a selected machine and no PackingResult give the two
			// messages. The 51-character reference and 101-character comment are each one past
			// their limits.
			var result = Run.All(v, new IAPAlternativePackingDTO { IsMachineRequired = true, PackingReference = new string('p', 51), Comment = new string('c', 101) });
			result.Says("Packing Result must be selected", "Machine must be selected");
			result.Fails("PackingReference", "Comment");
		}

		[Fact]
		public void Washer_info_is_needed_when_the_setting_is_on_unless_marked_unavailable()
		{
			var settings = new Settings();
			var dto = new IAPPackWasherInfoDTO { ScannedCode = "P1" };
			Run.All(new IAPPackWasherInfoValidator(settings), dto).Passes();

			// Turning this flag on makes washer and cycle required unless WasherInfoUnavailable is
			// marked. The same DTO passed above while the flag was off.
			settings.Flags[SettingEnum.IAPWasherInformationUnavailable] = true;
			Run.All(new IAPPackWasherInfoValidator(settings), dto).Fails("SelectedWasher", "SelectedWasherCycle", "WasherInfoUnavailable");

			dto.WasherInfoUnavailable = true;
			Run.All(new IAPPackWasherInfoValidator(settings), dto).Passes();

			// Once a washer is chosen, WasherInfoUnavailable is no longer demanded. Only the
			// 61-character cycle, one past its limit, fails.
			dto = new IAPPackWasherInfoDTO { ScannedCode = "P1", SelectedWasher = "W1", SelectedWasherCycle = new string('c', 61) };
			var result = Run.All(new IAPPackWasherInfoValidator(settings), dto);
			result.Fails("SelectedWasherCycle");
			result.FailsNot("WasherInfoUnavailable");

			Run.All(new IAPPackWasherInfoValidator(new Settings()), new IAPPackWasherInfoDTO()).Fails("ScannedCode");
		}

		[Fact]
		public void Packing_machine_name_is_required_limited_and_checked_by_client()
		{
			Run.All(new PackingMachineValidator(new MachineNameCheck(v => true)), new PackingMachineFullDTO { Name = "" }).Fails("Name");
			Run.All(new PackingMachineValidator(new MachineNameCheck(v => true)), new PackingMachineFullDTO { Name = new string('n', 51) }).Fails("Name");
			// A non-empty name within the length limit still fails when the injected checker
			// returns false.
			Run.All(new PackingMachineValidator(new MachineNameCheck(v => false)), new PackingMachineFullDTO { Name = "Sealer" }).Fails("Name");
		}

		[Fact]
		public void Linen_needs_alphanumeric_code_description_cycles_supplier_and_flag_message()
		{
			var v = new RegisterLinenValidator();
			Run.All(v, new LinenDTO { UniqueCode = "LIN01", Description = "Gown", MaxCycles = 1, SupplierId = Guid.NewGuid(), FlagMessage = "Replace" }).Passes();

			// The hyphen in "LIN-01" breaks the letters-and-digits rule and MaxCycles 0 is below
			// the allowed range. The next line shows that 21 letters, though alphanumeric, is too
			// long.
			Run.All(v, new LinenDTO { UniqueCode = "LIN-01", Description = new string('d', 61), MaxCycles = 0, FlagMessage = "" }).Fails("UniqueCode", "Description", "MaxCycles", "SupplierId", "FlagMessage");
			Run.All(v, new LinenDTO { UniqueCode = new string('L', 21) }).Fails("UniqueCode");
		}
	}
}
