/*
 * Checks two transfer validators against hand-built DTOs: the offsite store location description
 * must be present, at most 50 characters and accepted by the uniqueness check, and the
 * workstation's default copy count must stay in range.
 */
using System;
using SyvaVan.Common.TransferObjects.Transfer;
using SyvaVan.Common.Validation.Admin.CustomValidation;
using SyvaVan.Common.Validation.Transfer;
using Xunit;

namespace SyvaVan.Tests.Common
{
	public class TransferValidationTests
	{
		/// <summary>
		/// Joins Check with the uniqueness interface, so the lambda given here decides whether the
		/// validator treats the description as free.
		/// </summary>
		private sealed class UniqueCheck : Check, IOffsiteStoreLocationUniqueValidator
		{
			public UniqueCheck(Func<object, bool> isValid) : base(isValid) { }
		}

		[Fact]
		public void Offsite_store_location_needs_a_free_description_up_to_50()
		{
			Run.All(new OffsiteStoreLocationValidator(new UniqueCheck(v => true)), new OffsiteStoreLocationDTO()).Fails("Description");
			Run.All(new OffsiteStoreLocationValidator(new UniqueCheck(v => true)), new OffsiteStoreLocationDTO { Description = new string('d', 51) })
				.Says("Description must be less than or equal 50 characters");
			Run.All(new OffsiteStoreLocationValidator(new UniqueCheck(v => true)), new OffsiteStoreLocationDTO { Description = "Ward store" }).Passes();
			// A rejecting uniqueness check fails an otherwise valid description, and the failure
			// is reported on the Description property.
			Run.All(new OffsiteStoreLocationValidator(new UniqueCheck(v => false)), new OffsiteStoreLocationDTO { Description = "Ward store" }).Fails("Description");
		}

		[Fact]
		public void Workstation_default_copies_are_0_to_99()
		{
			var v = new WorkstationAssignValidator();
			// 0 and 99 are the accepted ends of the range, and 100 is the first rejected value.
			Run.All(v, new TransferWorkstationDTO { DefaultCopies = 0 }).Passes();
			Run.All(v, new TransferWorkstationDTO { DefaultCopies = 99 }).Passes();
			Run.All(v, new TransferWorkstationDTO { DefaultCopies = 100 }).Fails("DefaultCopies");
		}
	}
}
