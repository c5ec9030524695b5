/*
 * Tests the compliance shift validator, which takes three injected checks in the order start, end
 * and period. ShiftCheck lets one predicate stand in for all three. Shift builds the DTO from
 * optional days and whole hours, leaving a time null when no hour is given.
 */
using System;
using SyvaVan.Common.TransferObjects.Compliance;
using SyvaVan.Common.Validation.Compliance;
using SyvaVan.Common.Validation.Compliance.CustomValidation;
using Xunit;

namespace SyvaVan.Tests.Common
{
	public class ComplianceValidationTests
	{
		private sealed class ShiftCheck : Check, IComplianceShiftStartValidator, IComplianceShiftEndValidator, IComplianceShiftPeriodValidator
		{
			public ShiftCheck(Func<object, bool> isValid) : base(isValid) { }
		}

		private static ShiftCheck Pass() => new ShiftCheck(v => true);
		private static ShiftCheck Fail() => new ShiftCheck(v => false);

		private static ComplianceShiftFullDTO Shift(DayOfWeek? startDay, int? startHour, DayOfWeek? endDay, int? endHour)
		{
			return new ComplianceShiftFullDTO
			{
				StartDay = startDay, StartTime = startHour.HasValue ? TimeSpan.FromHours(startHour.Value) : (TimeSpan?)null,
				EndDay = endDay, EndTime = endHour.HasValue ? TimeSpan.FromHours(endHour.Value) : (TimeSpan?)null,
			};
		}

		[Fact]
		public void Shift_needs_start_and_end_day_and_time()
		{
			// With everything null, the four required fields fail and the same-day ordering
			// message is not expected, so that rule needs both days and times.
			var result = Run.All(new ComplianceShiftValidator(Pass(), Pass(), Pass()), Shift(null, null, null, null));
			result.Fails("StartDay", "StartTime", "EndDay", "EndTime");
			result.SaysNot("Shift End Must Be After Shift Start When On Same Day");
		}

		[Fact]
		public void Shift_end_must_follow_start_on_the_same_day()
		{
			const string message = "Shift End Must Be After Shift Start When On Same Day";
			var v = new ComplianceShiftValidator(Pass(), Pass(), Pass());
			// Monday 09:00 to 09:00 is rejected, so the end must be strictly later. Monday 22:00
			// to Tuesday 06:00 passes because the ordering rule applies only on the same day.
			Run.All(v, Shift(DayOfWeek.Monday, 9, DayOfWeek.Monday, 9)).Says(message);
			Run.All(v, Shift(DayOfWeek.Monday, 9, DayOfWeek.Monday, 17)).Passes();
			Run.All(v, Shift(DayOfWeek.Monday, 22, DayOfWeek.Tuesday, 6)).Passes();
		}

		[Fact]
		public void Shift_start_end_and_period_must_be_free()
		{
			var shift = Shift(DayOfWeek.Monday, 9, DayOfWeek.Monday, 17);
			// Only the rejecting start check reports here; the end message must not appear, so
			// each check is tied to its own message.
			var result = Run.All(new ComplianceShiftValidator(Fail(), Pass(), Pass()), shift);
			result.Says("Start Day And Time Already Allocated To Another Shift");
			result.SaysNot("End Day And Time Already Allocated To Another Shift");

			Run.All(new ComplianceShiftValidator(Pass(), Fail(), Pass()), shift).Says("End Day And Time Already Allocated To Another Shift");

			Run.All(new ComplianceShiftValidator(Pass(), Pass(), Fail()), shift).Says("This shift overlaps one or more already in place.  Please reconfigure.");

			// With the times missing, neither allocation message is expected, even though the
			// start and end checks both reject.
			Run.All(new ComplianceShiftValidator(Fail(), Fail(), Pass()), Shift(DayOfWeek.Monday, null, DayOfWeek.Monday, null)).SaysNot("Start Day And Time Already Allocated To Another Shift", "End Day And Time Already Allocated To Another Shift");
		}
	}
}
