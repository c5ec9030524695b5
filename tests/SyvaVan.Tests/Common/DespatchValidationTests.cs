/*
 * Tests the despatch validators for trolleys, store locations and trolley repair. DespatchCheck
 * implements all five despatch check interfaces, so Pass and Fail can fill any injected slot.
 * Trolleys fills each of the four TrolleyValidator checks with an accepting one unless a test
 * passes its own, so each test changes a single check.
 */
using System;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.Validation.Despatch;
using SyvaVan.Common.Validation.Despatch.CustomValidation;
using Xunit;

namespace SyvaVan.Tests.Common
{
	public class DespatchValidationTests
	{
		private sealed class DespatchCheck : Check, IDespatchStoreLocationDescriptionValidator, ITrolleyDescriptionValidator,
			ITrolleyAlternativeCodeValidator, ITrolleyDescriptionLengthValidator, ITrolleyUniqueDisplayNameValidator
		{
			public DespatchCheck(Func<object, bool> isValid) : base(isValid) { }
		}

		private static DespatchCheck Pass() => new DespatchCheck(v => true);
		private static DespatchCheck Fail() => new DespatchCheck(v => false);

		/// <summary>
		/// Constructor order is description, alternative code, description length and uniqueness.
		/// </summary>
		private static TrolleyValidator Trolleys(DespatchCheck description = null, DespatchCheck altCode = null, DespatchCheck length = null, DespatchCheck unique = null)
		{
			return new TrolleyValidator(description ?? Pass(), altCode ?? Pass(), length ?? Pass(), unique ?? Pass());
		}

		[Fact]
		public void Trolley_needs_description_and_transfer_point_when_preset()
		{
			Run.All(Trolleys(), new TrolleyFullDTO { Description = "T1" }).Passes();

			// With no description and a rejecting length check, exactly one Description error is
			// expected, so the missing value does not also produce a length error. The preset
			// transfer point demands a primary transfer point, and a 51-character AltCode fails.
			var result = Run.All(Trolleys(length: Fail()), new TrolleyFullDTO { IsTransferPointPreSet = true, AltCode = new string('a', 51) });
			result.Fails("Description");
			Assert.Single(result.Errors, e => e.PropertyName == "Description");
			result.Says("Primary Transfer Point Must Be Selected");
			result.Fails("AltCode");
		}

		[Fact]
		public void Trolley_description_and_alternative_code_are_checked_by_client()
		{
			var dto = new TrolleyFullDTO { Description = "T1" };
			Run.All(Trolleys(description: Fail()), dto).Fails("Description");
			// Either the description check or the length check can fail Description.
			Run.All(Trolleys(length: Fail()), dto).Fails("Description");
			// A rejecting alternative-code check has no effect while AltCode is unset; once
			// AltCode is set, it fails.
			Run.All(Trolleys(altCode: Fail()), dto).Passes();

			dto.AltCode = "ALT1";
			Run.All(Trolleys(altCode: Fail()), dto).Fails("AltCode");
		}

		[Fact]
		public void Trolley_description_must_be_unique_in_a_new_owner_site()
		{
			const string message = "Trolley with the same description was found within the new site, descriptions must be unique";
			var dto = new TrolleyFullDTO { Description = "T1", OwnerSiteId = Guid.NewGuid() };
			// While the owner site matches the original, a rejecting uniqueness check is ignored.
			// Moving to a different site brings the uniqueness message.
			dto.OriginalOwnerSiteId = dto.OwnerSiteId;
			Run.All(Trolleys(unique: Fail()), dto).Passes();

			dto.OriginalOwnerSiteId = Guid.NewGuid();
			Run.All(Trolleys(unique: Fail()), dto).Says(message);
		}

		[Fact]
		public void Store_location_and_repair_service_fields()
		{
			// A missing description, a 51-character description and a rejecting client check each
			// fail Description.
			Run.All(new DespatchStoreLocationValidator(Pass()), new DespatchStoreLocationDTO()).Fails("Description");
			Run.All(new DespatchStoreLocationValidator(Pass()), new DespatchStoreLocationDTO { Description = new string('d', 51) }).Fails("Description");
			Run.All(new DespatchStoreLocationValidator(Fail()), new DespatchStoreLocationDTO { Description = "Bay 1" }).Fails("Description");

			// A 151-character reason and a missing repair location both fail. A short reason with
			// a location passes.
			Run.All(new TrolleyRepairServiceValidator(), new DespatchTrolleySendToRepairServiceDTO { Reason = new string('r', 151) }).Fails("Reason", "RepairServiceLocationId");
			Run.All(new TrolleyRepairServiceValidator(), new DespatchTrolleySendToRepairServiceDTO { Reason = "Wheel", RepairServiceLocationId = Guid.NewGuid() }).Passes();

			// The return comment is limited too: 151 characters fail.
			Run.All(new TrolleyRepairServiceReturnValidator(), new DespatchTrolleyReturnFromRepairServiceDTO { ReturnComment = new string('c', 151) }).Fails("ReturnComment");
		}
	}
}
