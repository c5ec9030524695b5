/*
 * Shows when ScheduleValidator consults its two schedule checks and that a route is required. Each
 * check is a ScheduleCheck whose lambda accepts or rejects every value.
 */
using System;
using SyvaVan.Common.TransferObjects.Logistics;
using SyvaVan.Common.Validation.Transport;
using SyvaVan.Common.Validation.Transport.CustomValidation;
using Xunit;

namespace SyvaVan.Tests.Common
{
	public class TransportValidationTests
	{
		private sealed class ScheduleCheck : Check, IScheduleEndDateValidator, IScheduleStartDateTimeValidator
		{
			public ScheduleCheck(Func<object, bool> isValid) : base(isValid) { }
		}

		/// <summary>
		/// ScheduleValidator takes the end-date check first and the start check second, as the
		/// failing properties below show.
		/// </summary>
		private static ScheduleCheck Pass() => new ScheduleCheck(v => true);
		private static ScheduleCheck Fail() => new ScheduleCheck(v => false);

		[Fact]
		public void Schedule_needs_a_route()
		{
			Run.All(new ScheduleValidator(Pass(), Pass()), new ScheduleDTO()).Says("You must select a route");
			Run.All(new ScheduleValidator(Pass(), Pass()), new ScheduleDTO { RouteId = Guid.NewGuid() }).Passes();
		}

		[Fact]
		public void New_schedule_start_is_checked_by_client()
		{
			var dto = new ScheduleDTO { RouteId = Guid.NewGuid(), StartDate = DateTime.Today, StartTime = DateTime.Today.AddHours(8) };
			Run.All(new ScheduleValidator(Pass(), Fail()), dto).Fails("StartDate", "StartTime");

			// Giving the schedule an Id stops the failing start check from failing it, so that
			// check applies only while the schedule has no Id.
			dto.Id = Guid.NewGuid();
			Run.All(new ScheduleValidator(Pass(), Fail()), dto).Passes();
		}

		[Fact]
		public void Schedule_end_is_checked_by_client_only_with_both_dates()
		{
			var dto = new ScheduleDTO { RouteId = Guid.NewGuid(), EndDate = DateTime.Today };
			// With an end date alone the failing end check has no effect; it applies once a start
			// date is also set.
			Run.All(new ScheduleValidator(Fail(), Pass()), dto).Passes();

			dto.StartDate = DateTime.Today;
			Run.All(new ScheduleValidator(Fail(), Pass()), dto).Fails("EndDate");
		}
	}
}
