/*
 * Checks the report validators by running every rule set against a transfer object and asserting
 * which properties get errors. The client-side checks the validators take are supplied as
 * ReportCheck instances that accept or reject every value. Comparing Pass and Fail on the same
 * input shows which property a validator hands to that check.
 */
using System;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Report;
using SyvaVan.Common.Validation.Report;
using SyvaVan.Common.Validation.Report.CustomValidation;
using Xunit;

namespace SyvaVan.Tests.Common
{
	public class ReportValidationTests
	{
		/// <summary>
		/// Carries all three check interfaces, so one class can be passed to any of the three
		/// validator constructors; the lambda given to Check decides the outcome.
		/// </summary>
		private sealed class ReportCheck : Check, IReportFilterFileNameValidator, IReportInstrumentBandingValidator, IReportProductionHoursFromValidator
		{
			public ReportCheck(Func<object, bool> isValid) : base(isValid) { }
		}

		/// <summary>
		/// Pass accepts any value and Fail rejects any value, so every other rule on the property
		/// decides whether it passes.
		/// </summary>
		private static ReportCheck Pass() => new ReportCheck(v => true);
		private static ReportCheck Fail() => new ReportCheck(v => false);

		[Fact]
		public void Machine_cycle_filter_needs_machine_and_cycle()
		{
			// An empty filter has errors on both MachineId and Cycle. Fails only requires each
			// named property to appear, so extra errors would not break this line.
			Run.All(new MachineCycleContentValidator(), new ReportMachineCycleContentFilterDTO()).Fails("MachineId", "Cycle");
			Run.All(new MachineCycleContentValidator(), new ReportMachineCycleContentFilterDTO { MachineId = Guid.NewGuid(), Cycle = 3 }).Passes();
		}

		[Fact]
		public void Saved_filter_needs_a_file_name_up_to_50()
		{
			// A blank name of one space is rejected even though it is not empty.
			Run.All(new ReportFilterParameterValidator(Pass()), new ReportFilterParameterDTO { FileName = " " }).Fails("FileName");
			// 51 characters is rejected, one over the limit the test name gives.
			Run.All(new ReportFilterParameterValidator(Pass()), new ReportFilterParameterDTO { FileName = new string('f', 51) }).Fails("FileName");
			Run.All(new ReportFilterParameterValidator(Pass()), new ReportFilterParameterDTO { FileName = "My filter" }).Passes();
			// With a valid name, the FileName error can only come from the injected check, which
			// shows the check is attached to FileName.
			Run.All(new ReportFilterParameterValidator(Fail()), new ReportFilterParameterDTO { FileName = "My filter" }).Fails("FileName");
		}

		[Fact]
		public void Band_starts_are_checked_by_client()
		{
			Run.All(new ReportInstrumentBandingValidator(Fail()), new InstrumentBandingSettingFullDTO { From = 5 }).Fails("From");
			Run.All(new ReportInstrumentBandingValidator(Pass()), new InstrumentBandingSettingFullDTO { From = 5 }).Passes();
			// Hours = 1 satisfies the minimum period, so the From error comes from the failing
			// check alone.
			Run.All(new ReportProductionHoursValidator(Fail()), new ProductionHoursSettingFullDTO { From = 5, Hours = 1 }).Fails("From");
		}

		[Fact]
		public void Production_hours_period_is_at_least_a_minute()
		{
			var v = new ReportProductionHoursValidator(Pass());
			// Zero hours and zero minutes fails on Minutes, while one minute or two whole hours
			// passes, so the minimum is judged on both fields together.
			Run.All(v, new ProductionHoursSettingFullDTO { Hours = 0, Minutes = 0 }).Fails("Minutes");
			Run.All(v, new ProductionHoursSettingFullDTO { Hours = 0, Minutes = 1 }).Passes();
			Run.All(v, new ProductionHoursSettingFullDTO { Hours = 2, Minutes = 0 }).Passes();
		}
	}
}
